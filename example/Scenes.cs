/*
 * Builds the two scenes and two prefabs as object trees, with the names, references and button
 * wiring the scripts and the host look for. Every GameObject constructor adds the new object to
 * Engine.scene, so these builders fill whichever list Engine has set up for them: a throwaway list
 * for each prefab during Register, or the new scene on a level load. Buttons are modelled as a
 * static map from button object to action. Each scene build clears the map, and Press and
 * ShownButtons read it to imitate UI clicks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scene files' part: builds the "startup" and "gamescene" object trees and the groundtile and
/// chest prefabs, with the names, references and button wiring that the scripts expect.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Filled only by Button during a scene build and emptied when the next scene is built.
    /// </summary>
    private static readonly Dictionary<GameObject, Action> buttons = new Dictionary<GameObject, Action>();

    /// <summary>
    /// RegisterPrefab calls its builder right away, so both prefabs are built here; scenes are only
    /// stored and built on a later LoadLevel.
    /// </summary>
    public static void Register()
    {
        Engine.RegisterPrefab("groundtile", GroundTile);
        Engine.RegisterPrefab("chest", Chest);
        Engine.RegisterScene("startup", Startup);
        Engine.RegisterScene("gamescene", GameScene);
    }

    /// <summary>
    /// Clicks the shown button of that name; false when none is shown.
    /// </summary>
    public static bool Press(string name)
    {
        // With no match, FirstOrDefault gives a default pair whose Value is null, which doubles as
        // "not found"; a button under a hidden parent, such as buybutton before its menu is
        // opened, does not match.
        var button = buttons.FirstOrDefault(b => b.Key.name == name && b.Key.activeInHierarchy);
        // The pair is a local copy, so an action that loads a scene and clears the map still
        // reports true.
        button.Value?.Invoke();
        return button.Value != null;
    }

    public static IEnumerable<string> ShownButtons()
    {
        return buttons.Keys.Where(b => b.activeInHierarchy).Select(b => b.name);
    }

    /// <summary>
    /// Created in the current scene list, then parented, so its activeInHierarchy follows the
    /// parent chain from here on.
    /// </summary>
    private static GameObject Child(string name, GameObject parent, params Type[] types)
    {
        var child = new GameObject(name, types);
        child.transform.SetParent(parent.transform);
        return child;
    }

    /// <summary>
    /// Passing RectTransform makes it the object's transform, so anchoredPosition can be set
    /// straight away.
    /// </summary>
    private static GameObject Ui(string name, GameObject parent, float x, float y)
    {
        var element = Child(name, parent, typeof(RectTransform));
        element.GetComponent<RectTransform>().anchoredPosition = new Vector2(x, y);
        return element;
    }

    private static void Button(GameObject button, Action click)
    {
        buttons[button] = click;
    }

    /// <summary>
    /// Built while Engine.building is set, so the GroundTile script is not woken here; Instantiate
    /// wakes each copy.
    /// </summary>
    private static GameObject GroundTile()
    {
        var tile = new GameObject("groundtile", typeof(SpriteRenderer), typeof(GroundTile));
        foreach (var part in new[] { "edge1", "edge2", "hang", "stone" })
        {
            Child(part, tile, typeof(SpriteRenderer));
        }
        return tile;
    }

    private static GameObject Chest()
    {
        var chest = new GameObject("chest", typeof(SpriteRenderer));
        // Takes the first sprite in ordinal name order under Resources/tilegfx/chest; the folder
        // must exist and hold at least one sprite, or this throws while Register runs.
        chest.GetComponent<SpriteRenderer>().sprite = Resources.LoadAll<Sprite>("tilegfx/chest")[0];
        return chest;
    }

    private static void Startup()
    {
        // Without this, the last scene's button objects, still active in themselves, would stay
        // pressable.
        buttons.Clear();
        var canvas = new GameObject("canvas", typeof(RectTransform), typeof(MapMenu));
        var menu = canvas.GetComponent<MapMenu>();
        var clouds = Ui("clouds", canvas, 0, 0);
        for (int i = 0; i < 4; i++)
        {
            // Cloud i sits at x 200·i, y 420 − 30·i, so cloud1 starts at (200, 390).
            Ui("cloud" + i, clouds, 200 * i, 420 - 30 * i);
        }
        var buyMenu = Ui("buymenu", canvas, 0, 0);
        // Hidden at first, so buybutton cannot be pressed until ShowBuyMenu brings the menu up.
        buyMenu.SetActive(false);
        Button(Ui("buybutton", buyMenu, 0, -150), menu.BuyPressed);
        Button(Ui("playbutton", canvas, 0, -200), menu.ShowBuyMenu);
        Ui("logo", canvas, 0, 250);
        Ui("ukko", canvas, -300, -120);
        var map = Ui("map", canvas, 100, 0);
        var points = Ui("mappoints", map, 0, 0);
        for (int i = 0; i < 3; i++)
        {
            // Copies the loop index so that each lambda captures its own value; capturing i would
            // make every map point pass 3.
            int point = i;
            Button(Ui("mappoint" + i, points, -150 + 150 * i, 40 * i), () => menu.MapPointSelected(point));
        }
        var waves = Ui("aallot", map, 0, 0);
        for (int i = 0; i < 4; i++)
        {
            // The four waves sit at x −240, −80, 80 and 240, each with an Image.
            Ui("aalto" + i, waves, -240 + 160 * i, -200).AddComponent<Image>();
        }
        Ui("choosedig", canvas, 0, 300);
    }

    private static void GameScene()
    {
        buttons.Clear();
        var grid = new GameObject("grid", typeof(GroundGrid)).GetComponent<GroundGrid>();
        Child("player", grid.gameObject, typeof(Animator));
        Child("dustparticles", grid.gameObject, typeof(ParticleSystem));
        Child("sky", grid.gameObject);
        Child("bg", grid.gameObject);
        Child("music", grid.gameObject, typeof(AudioSource)).GetComponent<AudioSource>().loop = true;

        var clouds = new GameObject("clouds");
        for (int i = 0; i < 7; i++)
        {
            Child("cloud" + i, clouds);
        }
        var icons = new GameObject("chesticons");
        for (int i = 0; i < 3; i++)
        {
            Child("chesticon" + i, icons);
        }

        // Assigned straight onto the grid script, since GroundGrid reads these fields instead of
        // looking the panels up by name.
        grid.prizeCanvas = new GameObject("prizecanvas", typeof(PrizeCanvas)).GetComponent<PrizeCanvas>();
        var prize = grid.prizeCanvas.gameObject;
        // Both chest variants carry a child with the same name "Chest_cover".
        Child("Chest_cover", Child("Chest", prize));
        Child("Chest_cover", Child("Chestempty", prize));
        Button(Child("Button", prize), grid.prizeCanvas.CloseButtonPressed);
        Child("prizeimage", prize, typeof(Image));
        Child("title", prize);

        grid.gameEnd = new GameObject("gameend", typeof(GameEndPanel)).GetComponent<GameEndPanel>();
        var end = grid.gameEnd.gameObject;
        Child("text", end, typeof(Text));
        Child("titlesuccess", end);
        Child("titlefail", end);
        Button(Child("buybtn", end), grid.gameEnd.RetryDigging);
        Button(Child("mapbtn", end), grid.gameEnd.GoToMap);

        // Placed at x 6.5, z −10 and y 0; in the tests GridCamera has moved it to row 128 by the
        // end of the first frame.
        new GameObject("camera", typeof(GridCamera)).transform.position = new Vector3(6.5f, 0, -10);
    }
}
