/*
 * Runs the game as a console program. It registers the scene and prefab builders, loads "startup"
 * and runs one frame, then reads standard input line by line until it ends, turning each command
 * into an engine call. "press" fires a shown button's action and runs an extra frame if that
 * action loaded a new scene. "click" hands grid coordinates to Engine.Click, and "wait" runs
 * frames at the fixed frame time. "show" prints the menu's UI positions or, once a "grid" object
 * is shown, a text map of the dig site.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host: loads "startup", runs the first frame, then reads press, click, wait and show
/// commands from standard input, one a line.
/// </summary>
public static class Program
{
    public static void Main()
    {
        // Prefabs are built here at once and scene builders are stored; this must come before
        // LoadLevel, whose lookup of an unregistered name throws KeyNotFoundException.
        Scenes.Register();
        Application.LoadLevel("startup");
        // Load only sends Awake, so this frame is what sends Start to the new scripts, followed by
        // their first Update.
        Engine.Frame();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Runs of spaces collapse, and a blank line gives the empty command, which the last
            // branch skips without printing usage.
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            var command = words.Length > 0 ? words[0] : "";
            if (command == "press" && words.Length == 2)
            {
                // Engine.Scene returns the scene list itself and a level load swaps in a new list,
                // so comparing references after the press shows whether the button loaded a scene.
                var scene = Engine.Scene;
                if (!Scenes.Press(words[1]))
                {
                    Console.WriteLine("no button shown named " + words[1]);
                }
                else if (Engine.Scene != scene)
                {
                    // A new scene gets its first frame, as the first one does at the start.
                    Engine.Frame();
                }
            }
            else if (command == "click" && words.Length == 3 && int.TryParse(words[1], out int x) && int.TryParse(words[2], out int y))
            {
                Engine.Click(x, y);
            }
            else if (command == "wait" && words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
            {
                // Frame count is seconds over 1/60, rounded: "wait 0.5" runs 30 frames, while
                // "wait 0.005" rounds 0.3 to zero frames.
                for (int i = 0; i < Math.Round(seconds / Time.deltaTime); i++)
                {
                    Engine.Frame();
                }
            }
            else if (command == "show")
            {
                Show();
            }
            else if (command != "")
            {
                // A known command with the wrong word count or an unparsable number also falls
                // through to this usage line.
                Console.WriteLine("commands: press NAME, click X Y, wait SECONDS, show");
            }
        }
    }

    private static void Show()
    {
        // Find matches only active objects, so an active grid means the game scene is up.
        var grid = GameObject.Find("grid");
        if (grid == null)
        {
            // Menu scene: prints each shown UI element's anchored position to one decimal, in
            // creation order.
            foreach (var element in Engine.Scene.Where(g => g.activeInHierarchy && g.GetComponent<RectTransform>() != null))
            {
                var at = element.GetComponent<RectTransform>().anchoredPosition;
                Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} ({1:0.0}, {2:0.0})", element.name, at.x, at.y));
            }
        }
        else
        {
            ShowGrid(grid);
        }
        Console.WriteLine("buttons: " + string.Join(" ", Scenes.ShownButtons()));
    }

    private static void ShowGrid(GameObject grid)
    {
        var player = grid.transform.Find("player").position;
        // Instantiate appends "(Clone)" to copies, so this matches only chests placed at run time.
        var chests = Engine.Scene.Where(g => g.name == "chest(Clone)").Select(g => g.transform.position).ToList();
        // Top row is the camera's rounded y plus 4, capped at 128; a camera at y 120 prints rows
        // 124 down to 115, and the loop also stops at row 0.
        int top = Math.Min((int)Math.Round(GameObject.Find("camera").transform.position.y) + 4, 128);
        for (int row = top; row > top - 10 && row >= 0; row--)
        {
            var chars = new char[14];
            for (int col = 0; col < 14; col++)
            {
                // Tiles are named row first, then column, and all 14 columns are assumed; a
                // missing tile makes Find return null and this line throw.
                var tile = grid.transform.Find("tile_" + row + "_" + col).GetComponent<GroundTile>();
                // Open ground is a space, stone 'o', other ground '#'; a chest then the player
                // overwrite the cell, so '@' wins.
                chars[col] = tile.diggedOut ? ' ' : tile.hasStone() ? 'o' : '#';
                if (chests.Any(c => c.x == col && c.y == row))
                {
                    chars[col] = 'C';
                }
                if (Math.Round(player.x) == col && Math.Round(player.y) == row)
                {
                    chars[col] = '@';
                }
            }
            // Row numbers are padded to three characters, e.g. " 99 |".
            Console.WriteLine(row.ToString().PadLeft(3) + " |" + new string(chars) + "|");
        }
        foreach (var shown in Engine.Scene.Where(g => g.activeInHierarchy && (g.transform.parent?.name == "prizecanvas" || g.transform.parent?.name == "gameend")))
        {
            // Newlines in a Text become " / " so each element stays on one output line.
            var text = shown.GetComponent<Text>()?.text?.Replace("\n", " / ");
            var sprite = shown.GetComponent<Image>()?.sprite?.name;
            Console.WriteLine(shown.transform.parent.name + ": " + shown.name + (text != null ? " \"" + text + "\"" : "") + (sprite != null ? " " + sprite : ""));
        }
        Console.WriteLine("chest icons left: " + Engine.Scene.Count(g => g.transform.parent?.name == "chesticons" && g.activeInHierarchy));
    }
}
