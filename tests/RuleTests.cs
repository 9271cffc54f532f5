/*
 * Checks game rules by driving whole runs through the Play helper. Each test resets to the menu,
 * clicks into a level and moves the player by setting its position for one frame. It then asserts
 * on the world, thread, UI and audio state that the game left behind.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules and branches the jobs rest on.</summary>
public class RuleTests
{
    /// <summary>
    /// Gives the smallest distance from any point of a to any point of b. When the same list is
    /// passed twice, a point is not paired with itself, so patches at x = 0, 4 and 9 give 4, not 0.
    /// An empty list makes Min throw.
    /// </summary>
    static float MinGap(List<Vector3> a, List<Vector3> b)
    {
        return a.SelectMany((p, i) => b.Where((q, j) => a != b || i != j).Select(q => Vector3.Distance(p, q))).Min();
    }

    [Fact]
    public void PatchesAndHolesAreSpacedAndPatchesKeepClearOfHoles()
    {
        Play.Menu();
        Play.Do("click levels", "click large", "frames 1");
        WorldGenerator world = Play.Find<WorldGenerator>();
        var patches = world._spawnPatchs.Select(p => p.transform.position).ToList();
        var holes = world._spawnHoles.Select(h => h.transform.position).ToList();
        Assert.True(patches.Count > 40);
        Assert.True(MinGap(patches, patches) >= 4f - 1e-4f);
        // Holes must be at least 10 × 0.8 = 8 apart. The 1e-4 allows for float rounding.
        Assert.True(MinGap(holes, holes) >= 10f * 0.8f - 1e-4f);
        Assert.True(MinGap(patches, holes) >= 3f);
    }

    [Fact]
    public void MenuSwitchesOnlyToPanelsItLists()
    {
        Play.Menu();
        MainMenuController menu = Play.Find<MainMenuController>();
        CanvasGroup before = menu.activeModal;
        // This component targets a CanvasGroup that the menu never listed, so using it must leave
        // the active panel unchanged.
        TransitToModal stray = new GameObject("Stray").AddComponent<TransitToModal>();
        stray.targetModal = new GameObject("Unlisted").AddComponent<CanvasGroup>();
        stray.Use();
        Assert.Same(before, menu.activeModal);
    }

    [Fact]
    public void GoingBackGivesALinkBackAndTheSamePatchCostsNone()
    {
        GameController game = Play.Level();
        ThreadController thread = game.threadController;
        GameObject first = thread.anchorPoints[0], next = Play.OtherPatches(game)[0];
        // Flying to another patch and straight back to the first undoes that link, so nothing is
        // spent and only the first patch stays anchored.
        Play.MoveTo(next.transform.position);
        Play.MoveTo(first.transform.position);
        Assert.Equal(0, thread.linkUsed);
        Assert.Equal(new[] { first }, thread.anchorPoints);
        // Leaving for a spot 2 units off and returning to the same patch also costs nothing.
        Play.MoveTo(first.transform.position + new Vector3(2, 0, 0));
        Play.MoveTo(first.transform.position);
        Assert.Equal(0, thread.linkUsed);
        Assert.Equal("12 Links left", Play.UI.threadLeftText.text);
    }

    [Fact]
    public void LinksTextFollowsItsBandsAndRunningOutLoses()
    {
        GameController game = Play.Level();
        // With only two links allowed, three moves walk the text through every band: one left,
        // last link, then game over.
        game.setting.numberOfAllowedLinks = 2;
        var patches = Play.OtherPatches(game);
        Play.MoveTo(patches[0].transform.position);
        Assert.Equal("1 Links left", Play.UI.threadLeftText.text);
        Assert.Equal(Play.UI.warningColor, Play.UI.threadLeftText.color);
        Play.MoveTo(patches[1].transform.position);
        Assert.Equal("Last Link Left!", Play.UI.threadLeftText.text);
        Play.MoveTo(patches[2].transform.position);
        Assert.Equal("Game Over", Play.UI.threadLeftText.text);
        Assert.Equal(Play.UI.gameOverColor, Play.UI.threadLeftText.color);
        // These frames let the lose screen fade in.
        Play.Do("frames 50");
        Assert.Equal(1f, Play.UI.loseScreen.alpha);
        Assert.Equal(Play.UI.loseThreadString, Play.UI.loseText.text);
        Assert.Same(game.m_LoseSound, game.m_AudioPlayer.clip);
    }

    [Fact]
    public void WrongClothIsRefusedAndTheLastPointUsesUpTheRightOne()
    {
        GameController game = Play.Level();
        HoleBehaviour hole = game.activeHoles[0].GetComponent<HoleBehaviour>();
        var points = Play.SewPoints(hole.gameObject);
        GrabbableCloth cloth = Play.Carry(ClothType.Blue);
        Play.MoveTo(points[0].transform.position);
        // The point still exists because the wrong colour was refused.
        Assert.True(points[0]);
        // The player moves off the hole before the cloth is switched to the right colour.
        Play.MoveTo(hole.transform.position + new Vector3(0, 5, 0));
        cloth.m_ClothType = hole.targetCloth;
        Play.Sew(hole.gameObject);
        // Every point is destroyed, which a Unity object reports as false.
        Assert.All(points, p => Assert.False(p));
        Assert.Same(hole.completedSprite, hole.GetComponent<SpriteRenderer>().sprite);
        Assert.Null(Play.Mouse.m_CurrentCloth);
        Play.Do("frames 60");
        Assert.False(cloth);
        // After the delay the cloth is gone and exactly one hole remains.
        Assert.Single(game.activeHoles);
    }

    [Fact]
    public void PatchLifespanDropsTheHangingPlayer()
    {
        Play.Level();
        GameObject patch = Play.Find<ThreadController>().anchorPoints[0];
        // The 500-frame cap makes a patch that never expires fail the assert instead of looping
        // forever.
        for (int i = 0; i < 500 && patch.activeInHierarchy; i++)
            Play.Do("frames 1");
        Assert.False(patch.activeInHierarchy);
        Assert.False(Play.Mouse.IsHanging);
        Assert.Equal(1f, Play.Player.GetComponent<Rigidbody2D>().gravityScale);
        Assert.Same(Play.Mouse.m_DropSound, Play.Mouse.m_SoundPlayer.clip);
    }
}
