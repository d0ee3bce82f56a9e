using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test loads the example's scene and plays it through the stand-in, as a user would.
/// </summary>
public class DigTests
{
    private GroundGrid grid;

    public DigTests()
    {
        // Runs once per test, rebuilding the prefabs and replacing the scene list; Time.time is
        // not reset and keeps growing across tests.
        Scenes.Register();
        Load("gamescene");
        grid = GameObject.Find("grid").GetComponent<GroundGrid>();
    }

    private static void Load(string scene)
    {
        Application.LoadLevel(scene);
        Engine.Frame();
    }

    private static void Wait(float seconds)
    {
        // Fractional frame counts round up, since the loop runs while i is below seconds·60:
        // Wait(1) is 60 frames, while Wait(0.01f) still runs one.
        for (int i = 0; i < seconds * 60; i++)
        {
            Engine.Frame();
        }
    }

    /// <summary>
    /// Find only sees objects active in the hierarchy, so a hidden parent makes a child count as
    /// not shown.
    /// </summary>
    private static bool Shown(string name) => GameObject.Find(name) != null;

    /// <summary>
    /// Arguments come column first, but the tile's name puts the row first.
    /// </summary>
    private GroundTile Tile(int col, int row) => grid.transform.Find("tile_" + row + "_" + col).GetComponent<GroundTile>();

    private int Anim(string name) => grid.player.GetComponent<Animator>().GetInteger(name);

    /// <summary>
    /// Clicks, waits out the swing and the move, and closes a prize dialog that opens.
    /// </summary>
    private void Act(int col, int row)
    {
        Engine.Click(col, row);
        Wait(0.3f);
        // Runs single frames until the grid's move timer is negative, so Act returns only once the
        // player is at rest.
        while (grid.playerMoveTimer >= 0)
        {
            Engine.Frame();
        }
        if (Shown("prizecanvas"))
        {
            // Waits long enough for the close button to become pressable;
            // PrizeDialogRevealsALossAndCloses shows it is not pressable 6.2 seconds after the dig
            // but is 0.9 seconds later.
            Wait(5.1f);
            Assert.True(Scenes.Press("Button"));
        }
    }

    /// <summary>
    /// Digs down where a tile opens, else right, else left; when boxed in, walks to the row's
    /// leftmost dug tile.
    /// </summary>
    private void DigOn(int tiles)
    {
        // Tiles counts digs, not clicks, and the walk branch adds its count back.
        while (tiles > 0)
        {
            int x = grid.playerX, y = grid.playerY;
            tiles--;
            if (Open(x, y - 1))
            {
                Act(x, y - 1);
            }
            else if (x < 11 && Open(x + 1, y))
            {
                Act(x + 1, y);
            }
            else if (x > 2 && Open(x - 1, y))
            {
                Act(x - 1, y);
            }
            else
            {
                // Walks along the row toward column 2; a walk toward an undug tile ends at the
                // nearest dug one, as WalkToAnUndugTileStopsAtTheNearestDugOne checks.
                Act(2, y);
                tiles++;
            }
        }
    }

    /// <summary>
    /// A tile can be dug only if it is still solid and holds no stone.
    /// </summary>
    private bool Open(int col, int row) => !Tile(col, row).diggedOut && !Tile(col, row).hasStone();

    [Fact]
    public void MenuAnimatesAndHidesTheDigSites()
    {
        Load("startup");
        // The builder leaves both of these active, so after the first frame something must have
        // hidden them.
        Assert.False(Shown("mappoints") || Shown("choosedig"));
        var logo = GameObject.Find("logo").GetComponent<RectTransform>();
        var cloud = GameObject.Find("cloud1").GetComponent<RectTransform>();
        float x = cloud.anchoredPosition.x;
        Wait(1);
        // Sixty frames move the cloud 6 units, checked to one decimal place; the logo has moved
        // from 250 but stays within 4 of it.
        Assert.Equal(x + 6, cloud.anchoredPosition.x, 1);
        Assert.InRange(logo.anchoredPosition.y, 246, 254);
        Assert.NotEqual(250, logo.anchoredPosition.y);
    }

    [Fact]
    public void MenuLeadsToADigSite()
    {
        Load("startup");
        // buybutton lies inside the hidden buymenu, so it only becomes pressable after playbutton.
        Assert.False(Scenes.Press("buybutton"));
        Assert.True(Scenes.Press("playbutton"));
        Assert.False(Shown("playbutton"));
        Assert.True(Scenes.Press("buybutton"));
        Assert.False(Shown("buymenu") || Shown("logo") || Shown("ukko"));
        Assert.True(Shown("choosedig"));
        Assert.True(Scenes.Press("mappoint2"));
        // The map point's action loads the game scene at once, so grid can be found with no frame
        // in between.
        Assert.True(Shown("grid"));
    }

    [Fact]
    public void DigSiteIsSetUp()
    {
        // The top row 128 starts dug, while row 127 below it starts solid.
        Assert.True(Tile(13, 128).diggedOut && !Tile(13, 127).diggedOut);
        Assert.Equal("ground1top", Tile(0, 127).GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal(0.57f, Tile(3, 100).GetComponent<SpriteRenderer>().color.r);
        Assert.True(Tile(5, 126).hasStone() && Tile(6, 124).hasStone() && Tile(10, 124).hasStone());
        Assert.False(Tile(11, 124).hasStone());
        // The player starts in column 8 of the top row, with z −2.
        Assert.Equal(new Vector3(8, 128, -2), grid.player.position);
        Assert.InRange(GameObject.Find("cloud6").transform.position.y, 129, 132);
        Assert.Equal(16, GameObject.Find("cloud6").transform.position.z);
        Assert.True(Shown("chesticon0") && Shown("chesticon2"));
        Assert.False(Shown("prizecanvas") || Shown("gameend"));
        Assert.Equal(0.5f, grid.transform.Find("music").GetComponent<AudioSource>().volume);
    }

    [Fact]
    public void ClickBelowDigsAndStepsIn()
    {
        Engine.Click(8, 127);
        // The swing direction is set on the click, the tile opens between 0.2 and 0.3 seconds, and
        // the step down is done by 0.8 seconds.
        Assert.Equal(2, Anim("hackdir"));
        Wait(0.2f);
        Assert.False(Tile(8, 127).diggedOut);
        Wait(0.1f);
        Assert.True(Tile(8, 127).diggedOut);
        Wait(0.5f);
        Assert.Equal(127, grid.playerY);
    }

    [Fact]
    public void ClickOnTheRowWalksThere()
    {
        Engine.Click(10, 128);
        Assert.Equal(1, Anim("runningdir"));
        // A two-tile walk: still in column 8 after 1.1 seconds, in column 10 and stopped by 1.25
        // seconds.
        Wait(1.1f);
        Assert.Equal(8, grid.playerX);
        Wait(0.15f);
        Assert.Equal(10, grid.playerX);
        Assert.Equal(0, Anim("runningdir"));
    }

    [Fact]
    public void EighthDigFindsAChest()
    {
        // Seven digs, then an eighth at (11, 123) turns up a chest at z 5. The player stays on row
        // 124, the music drops from 0.5 into 0.08–0.2, the chest sprite changes to "chest1" by 1.9
        // seconds, and the first chest icon is hidden.
        DigOn(7);
        Engine.Click(11, 123);
        Wait(0.3f);
        Assert.Equal(new Vector3(11, 123, 5), GameObject.Find("chest(Clone)").transform.position);
        Wait(1.4f);
        Assert.Equal(124, grid.playerY);
        Assert.InRange(grid.transform.Find("music").GetComponent<AudioSource>().volume, 0.08f, 0.2f);
        Wait(0.2f);
        Assert.Equal("chest1", GameObject.Find("chest(Clone)").GetComponent<SpriteRenderer>().sprite.name);
        Assert.True(Shown("prizecanvas"));
        Assert.False(Shown("chesticon0"));
        Assert.True(Shown("chesticon1"));
    }

    [Fact]
    public void PrizeDialogRevealsALossAndCloses()
    {
        DigOn(7);
        Engine.Click(11, 123);
        Wait(1.9f);
        // At 1.9 seconds the empty chest shows with no prize image; the loss image shows by 6.2
        // seconds, and the close button responds only after a further 0.9 seconds.
        Assert.True(Shown("Chestempty") && !Shown("Chest") && !Shown("prizeimage"));
        Wait(4.3f);
        Assert.Equal("loose0", GameObject.Find("prizeimage").GetComponent<Image>().sprite.name);
        Assert.False(Scenes.Press("Button"));
        Wait(0.9f);
        Assert.True(Scenes.Press("Button"));
        Assert.False(Shown("prizecanvas"));
    }

    [Fact]
    public void RoundEndsWithWinningsAndRetry()
    {
        // Thirty-one digs end the round; the end panel's text and success title show, and retry
        // gives back the chest icons.
        DigOn(31);
        Assert.Equal("Voitit yhteensä 7 euroa!\nJatkatko kaivamista?", GameObject.Find("text").GetComponent<Text>().text);
        Assert.True(Shown("titlesuccess") && !Shown("titlefail"));
        Assert.True(Scenes.Press("buybtn"));
        Assert.False(Shown("gameend"));
        Assert.True(Shown("chesticon0"));
    }

    [Fact]
    public void CameraEasesToThePlayer()
    {
        var camera = GameObject.Find("camera").transform;
        // One dig down leaves the camera between rows 128 and 127; three seconds later it rests on
        // row 127.
        Assert.Equal(128, camera.position.y);
        Act(8, 127);
        Assert.InRange(camera.position.y, 127.01f, 127.99f);
        Wait(3);
        Assert.Equal(127, camera.position.y);
    }

    [Fact]
    public void StoneNeverOpens()
    {
        // Three digs reach row 125; clicking the stone below neither opens it nor moves the
        // player.
        DigOn(3);
        Act(8, 124);
        Assert.False(Tile(8, 124).diggedOut);
        Assert.Equal(125, grid.playerY);
    }

    [Fact]
    public void SideDigsStopBeforeColumnOne()
    {
        // Walks to column 2, digs down into row 127, then tries to dig left into column 1, which
        // is refused.
        Act(2, 128);
        Act(2, 127);
        Act(1, 127);
        Assert.False(Tile(1, 127).diggedOut);
        Assert.Equal(2, grid.playerX);
    }

    [Fact]
    public void ClicksWhileBusyAreIgnored()
    {
        // The dig click during the walk is ignored; once back at column 8, a dig click blocks the
        // walk click that follows; after the eighth dig turns up a chest, a click while the prize
        // dialog is up is ignored too.
        Engine.Click(10, 128);
        Act(8, 127);
        Assert.False(Tile(8, 127).diggedOut);
        Act(8, 128);
        Engine.Click(8, 127);
        Engine.Click(10, 128);
        Assert.Equal(0, Anim("runningdir"));
        Wait(0.8f);
        DigOn(6);
        Engine.Click(11, 123);
        Wait(1.9f);
        Engine.Click(11, 122);
        Wait(0.5f);
        Assert.False(Tile(11, 122).diggedOut);
    }

    [Fact]
    public void WalkToAnUndugTileStopsAtTheNearestDugOne()
    {
        // After digging columns 8 and 9 and returning to 8, a click on undug column 10 leaves the
        // player in column 9.
        Act(8, 127);
        Act(9, 127);
        Act(8, 127);
        Act(10, 127);
        Assert.Equal(9, grid.playerX);
    }

    [Fact]
    public void DigMarksEdgesAndOverhangs()
    {
        // Digging (8, 127) shows edge1 on its right neighbour and edge2 on its left, but not two
        // columns away; once (10, 126) below solid (10, 127) is dug, that tile shows its overhang.
        Act(8, 127);
        Assert.True(Tile(9, 127).edge1.gameObject.activeSelf && Tile(7, 127).edge2.gameObject.activeSelf);
        Assert.False(Tile(10, 127).edge1.gameObject.activeSelf);
        Act(9, 127);
        Act(9, 126);
        Act(10, 126);
        Assert.True(Tile(10, 127).hang.gameObject.activeSelf);
    }

    [Fact]
    public void RoundsChangePrizesAndTheFourthHasNoRetry()
    {
        // Four rounds of 31, 29, 32 and 26 digs: the second ends in a loss, the fourth has no
        // retry button, and mapbtn goes back to the menu scene.
        DigOn(31);
        Scenes.Press("buybtn");
        DigOn(29);
        Assert.Equal("Tällä kertaa ei käynyt tuuri!\nJatkatko kaivamista?", GameObject.Find("text").GetComponent<Text>().text);
        Assert.True(Shown("titlefail") && !Shown("titlesuccess"));
        Scenes.Press("buybtn");
        DigOn(32);
        Scenes.Press("buybtn");
        DigOn(26);
        Assert.False(Shown("buybtn"));
        Assert.True(Scenes.Press("mapbtn"));
        Assert.True(Shown("canvas"));
    }

    [Theory]
    [InlineData(0, 0)]
    [InlineData(0.25f, 0.125f)]
    [InlineData(0.5f, 0.5f)]
    [InlineData(0.75f, 0.875f)]
    [InlineData(1, 1)]
    public void EaseInEaseOutAtRateTwo(float at, float expected)
    {
        // The cases fit 2t² below one half and 1 − 2(1 − t)² above it, checked to five decimals;
        // for example 0.25 gives 0.125 and 0.75 gives 0.875.
        Assert.Equal(expected, GroundGrid.EaseInEaseOut(at, 2), 5);
    }
}
