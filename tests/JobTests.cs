/*
 * xUnit tests that play the game through the Play helper and check scene objects, UI text and
 * alpha, audio clips and Time.timeScale. Each test begins with Play.Menu or Play.Level and then
 * sends string commands to Play.Do: "frames N" advances the simulation, and click, press, move,
 * release and key commands act as the player. Engine-wide state such as the active scene,
 * Time.timeScale and Camera.main is static, so a test can see it only after its own setup call.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>One test a job of the game, played through the example's scenes.</summary>
public class JobTests
{
    [Fact]
    public void StartOpensTheMenuWithItsMusic()
    {
        Play.Menu();
        // Five frames let the menu scripts update before the music and the modal's alpha are read.
        Play.Do("frames 5");
        MenuMusic music = Play.Find<MenuMusic>();
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Assert.True(music.m_AudioPlayer.isPlaying);
        Assert.Same(music.m_MenuMusic, music.m_AudioPlayer.clip);
        Assert.Equal(1f, Play.Find<MainMenuController>().activeModal.alpha);
    }

    [Fact]
    public void PanelButtonSwitchesTheMenu()
    {
        Play.Menu();
        MainMenuController menu = Play.Find<MainMenuController>();
        CanvasGroup main = menu.activeModal;
        // Ten frames in, the old panel is partway through its fade; 40 more frames complete the
        // swap to Levels.
        Play.Do("click levels", "frames 10");
        Assert.InRange(main.alpha, 0.1f, 0.9f);
        Play.Do("frames 40");
        Assert.Equal("Levels", menu.activeModal.name);
        Assert.Equal(1f, menu.activeModal.alpha);
        Assert.Equal(0f, main.alpha);
        // Program.Run returns its reply as text; with the Levels panel showing, the quit button
        // cannot be clicked.
        Assert.Equal("no button 'quit' can be clicked now", Program.Run("click quit"));
    }

    [Fact]
    public void LevelButtonCarriesItsSettingIntoTheGame()
    {
        Play.Menu();
        Play.Do("click levels", "click large", "frames 1");
        GameController game = Play.Find<GameController>();
        // The large level's setting, chosen on the Levels panel, reaches GameController: 30 links
        // and 5 holes.
        Assert.Equal(30, game.setting.numberOfAllowedLinks);
        Assert.Equal(5, game.activeHoles.Count);
    }

    [Fact]
    public void PlayAlonePlaysTheScenesOwnSetting()
    {
        Play.Menu();
        Play.Do("click play", "frames 1");
        GameController game = Play.Find<GameController>();
        // With no level chosen, the game scene's own setting gives an orange and a green hole and
        // 16 links.
        Assert.Equal(new[] { ClothType.Orange, ClothType.Green }, game.activeHoles.Select(h => h.GetComponent<HoleBehaviour>().targetCloth));
        Assert.Equal("16 Links left", Play.UI.threadLeftText.text);
    }

    [Fact]
    public void QuitEndsTheProgram()
    {
        Play.Menu();
        Play.Do("click quit");
        // Quitting is observed through the stub's flag rather than by the process ending.
        Assert.True(Application.quitCalled);
    }

    [Fact]
    public void LevelStartLaysOutTheWorld()
    {
        Play.Menu();
        Play.Do("click levels", "click small", "frames 1");
        GameController game = Play.Find<GameController>();
        var holes = game.activeHoles.Select(h => h.GetComponent<HoleBehaviour>()).ToList();
        Assert.Equal(new[] { ClothType.Pink, ClothType.Blue }, holes.Select(h => h.targetCloth));
        // Each hole's sprite takes the colour of the cloth it wants, and each hole has at least
        // one sew point.
        foreach (HoleBehaviour hole in holes)
        {
            Assert.Equal(ColourManager.instance.GetClothColorFromEnum(hole.targetCloth), hole.GetComponent<SpriteRenderer>().color);
            Assert.NotEmpty(Play.SewPoints(hole.gameObject));
        }
        // The player starts above the patch nearest the origin, at its x and 4.9 to 5 units
        // higher, which allows for the frame already run.
        Vector3 patch = game.worldGenerator._spawnPatchs.OrderBy(p => p.transform.position.sqrMagnitude).First().transform.position;
        Assert.Equal(patch.x, Play.Player.transform.position.x);
        Assert.InRange(Play.Player.transform.position.y - patch.y, 4.9f, 5f);
        Assert.True(game.m_MusicPlayer.isPlaying);
        // The small level has 12 links; the black screen starts opaque, and 200 frames later it
        // has faded to 0.
        Assert.Equal("12 Links left", Play.UI.threadLeftText.text);
        Assert.Equal(Play.UI.normalColor, Play.UI.threadLeftText.color);
        Assert.Equal(1f, Play.UI.blackScreen.alpha);
        Assert.Equal(5f, Camera.main.orthographicSize);
        Play.Do("frames 200");
        Assert.Equal(0f, Play.UI.blackScreen.alpha);
    }

    [Fact]
    public void PlayerHangsOnThePatchItFallsOnto()
    {
        Play.Level();
        // After Play.Level the player hangs on one patch, the only anchor so far, with gravity off
        // and the patch drawn partly transparent.
        GameObject patch = Assert.Single(Play.Find<ThreadController>().anchorPoints);
        Assert.True(Play.Mouse.IsHanging);
        Assert.Equal(patch.transform.position, Play.Player.transform.position);
        Assert.Equal(0f, Play.Player.GetComponent<Rigidbody2D>().gravityScale);
        Assert.InRange(patch.GetComponent<SpriteRenderer>().color.a, 0.1f, 0.9f);
    }

    [Fact]
    public void DragPreviewsTheFlightAndReleaseFlingsTheOtherWay()
    {
        Play.Level();
        // Dragging from the screen centre down and left to (540, 300) shows a 21-point flight
        // preview and zooms the camera out past size 5.5; releasing flings the player up and
        // right, opposite the drag.
        Play.Do("press 640 360", "move 540 300", "frames 30");
        LineRenderer preview = Play.Player.GetComponent<MouseInputRenderBehaviour>().lineRenderer;
        Assert.True(preview.enabled);
        Assert.Equal(21, preview.positionCount);
        Assert.True(Camera.main.orthographicSize > 5.5f);
        Play.Do("release");
        Vector2 velocity = Play.Player.GetComponent<Rigidbody2D>().velocity;
        Assert.False(Play.Mouse.IsHanging);
        Assert.True(velocity.x > 0 && velocity.y > 0);
        Assert.False(preview.enabled);
    }

    [Fact]
    public void EachNewPatchUsesALinkOfThread()
    {
        GameController game = Play.Level();
        // Reaching another patch adds it as the second anchor and second line point, uses one link
        // and pops the counter text above scale 1.2, which settles back to 1 within 150 frames.
        GameObject next = Play.OtherPatches(game)[0];
        Play.MoveTo(next.transform.position);
        Assert.Equal(2, game.threadController.anchorPoints.Count);
        Assert.Equal(next.transform.position, game.threadController.lineRenderer.GetPosition(1));
        Assert.Equal("11 Links left", Play.UI.threadLeftText.text);
        Assert.True(Play.UI.threadLeftText.transform.localScale.x > 1.2f);
        Play.Do("frames 150");
        Assert.Equal(1f, Play.UI.threadLeftText.transform.localScale.x, 2);
    }

    [Fact]
    public void ClothsSpawnInTheBoxDriftInTheLevelsColoursAndFadeWhenFar()
    {
        Play.Level();
        ClothSpawnManager spawner = Play.Find<ClothSpawnManager>();
        int before = Engine.FindAll<GrabbableCloth>().Count;
        // A zeroed timer forces a spawn on the next frame, after which the timer is set above 2.9
        // again.
        spawner.m_SpawnTimer = 0f;
        Play.Do("frames 1");
        Assert.True(spawner.m_SpawnTimer > 2.9f);
        Bounds box = spawner.m_SpawnBox.bounds;
        // Indexing by the old count picks the new cloth only if FindAll lists objects in creation
        // order.
        GrabbableCloth cloth = Engine.FindAll<GrabbableCloth>()[before];
        // The cloth lands inside the spawn box with 0.2 units of slack, then drifts, and its type
        // and sprite colour come from the level's two holes.
        Assert.True(Mathf.Abs(cloth.transform.position.x - box.center.x) < box.extents.x + 0.2f);
        Assert.True(Mathf.Abs(cloth.transform.position.y - box.center.y) < box.extents.y + 0.2f);
        Vector3 start = cloth.transform.position;
        Play.Do("frames 5");
        Assert.NotEqual(start, cloth.transform.position);
        Assert.Contains(cloth.m_ClothType, new[] { ClothType.Pink, ClothType.Blue });
        Assert.Equal(ColourManager.instance.GetClothColorFromEnum(cloth.m_ClothType), cloth.m_Sprite.color);
        // Placed 100 units from the player, the cloth is destroyed within 250 frames, so the
        // Unity-style bool check turns false.
        cloth.transform.position = Play.Player.transform.position + new Vector3(100, 0, 0);
        Play.Do("frames 250");
        Assert.False(cloth);
    }

    [Fact]
    public void FlyingIntoAClothPicksItUpAndASecondReplacesIt()
    {
        Play.Menu();
        Play.Do("click levels", "click small", "frames 1");
        ClothSpawnManager spawner = Play.Find<ClothSpawnManager>();
        // A cloth spawned on the player is grabbed within two frames, giving 30 grab particles and
        // the grab sound.
        spawner.SpawnCloth(Play.Player.transform.position);
        Play.Do("frames 2");
        GameObject first = Play.Mouse.m_CurrentCloth;
        Assert.True(first);
        Assert.Equal(30, first.GetComponent<GrabbableCloth>().m_GrabbedPS.emitted);
        Assert.Same(Play.Mouse.m_GrabClothSound, Play.Mouse.m_SoundPlayer.clip);
        // A second cloth on the player replaces the first, which is destroyed, and the held cloth
        // stays within 5 units of the player.
        spawner.SpawnCloth(Play.Player.transform.position);
        Play.Do("frames 60");
        Assert.False(first);
        Assert.True(Play.Mouse.m_CurrentCloth);
        Assert.True(Vector3.Distance(Play.Mouse.m_CurrentCloth.transform.position, Play.Player.transform.position) < 5f);
    }

    [Fact]
    public void SewingEveryHoleWins()
    {
        GameController game = Play.Level();
        var holes = game.activeHoles.Select(h => h.GetComponent<HoleBehaviour>()).ToList();
        // The sew point still exists after the player touches it with no cloth; the player then
        // moves 5 units above it before carrying and sewing each hole's cloth.
        WinSewPoints point = Play.SewPoints(holes[0].gameObject)[0];
        Play.MoveTo(point.transform.position);
        Assert.True(point);
        Play.MoveTo(point.transform.position + new Vector3(0, 5, 0));
        foreach (HoleBehaviour hole in holes)
        {
            Play.Carry(hole.targetCloth);
            Play.Sew(hole.gameObject);
        }
        Play.Do("frames 50");
        // When every hole is sewn, none stays active, each shows its completed sprite after
        // emitting 50 particles, and the win screen and win sound follow.
        Assert.Empty(game.activeHoles);
        Assert.All(holes, h => Assert.Same(h.completedSprite, h.GetComponent<SpriteRenderer>().sprite));
        Assert.All(holes, h => Assert.Equal(50, h.m_PS.emitted));
        Assert.Equal(1f, Play.UI.winScreen.alpha);
        Assert.Same(game.m_WinSound, game.m_AudioPlayer.clip);
    }

    [Fact]
    public void LeavingTheWorldLoses()
    {
        GameController game = Play.Level();
        // At x = 500 the player is out of bounds; within 50 frames the lose screen shows the
        // out-of-bounds text, the lose sound plays and the music stops.
        Play.MoveTo(new Vector3(500, 0, 0));
        Play.Do("frames 50");
        Assert.Equal(1f, Play.UI.loseScreen.alpha);
        Assert.Equal(Play.UI.loseOutOfBoundString, Play.UI.loseText.text);
        Assert.Same(game.m_LoseSound, game.m_AudioPlayer.clip);
        Assert.False(game.m_MusicPlayer.isPlaying);
    }

    [Fact]
    public void PauseStopsTimeAndResumeRestoresIt()
    {
        Play.Level();
        // Escape, pressed just after a fling, pauses the game: time scale 0 freezes the player and
        // brings up the pause screen.
        Play.Do("press 640 360", "move 540 300", "release", "key Escape");
        Vector3 at = Play.Player.transform.position;
        Play.Do("frames 30");
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(at, Play.Player.transform.position);
        Assert.Equal(1f, Play.UI.pauseScreen.alpha);
        Play.Do("click resume", "frames 5");
        Assert.Equal(1f, Time.timeScale);
        Assert.NotEqual(at, Play.Player.transform.position);
        // P toggles pause: the first press stops time, the second resumes it, and the pause button
        // then stops time again.
        Play.Do("key P");
        Assert.Equal(0f, Time.timeScale);
        Play.Do("key P", "click pause");
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void RestartReloadsTheLevelOnceTheScreenIsBlack()
    {
        GameController game = Play.Level();
        // Restart waits for the black screen: 20 frames in, it is still fading and the old
        // GameController exists; 10 frames later a new controller has replaced it and time scale
        // is back to 1.
        Play.Do("key P", "click restart", "frames 20");
        Assert.True(game);
        Assert.InRange(Play.UI.blackScreen.alpha, 0.5f, 0.99f);
        Play.Do("frames 10");
        Assert.False(game);
        Assert.True(Play.Find<GameController>());
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void MenuFromTheLoseScreenGoesBackToTheMainMenu()
    {
        Play.Level();
        Play.MoveTo(new Vector3(500, 0, 0));
        // From the lose screen, the menu button returns to the MainMenu scene within 30 frames.
        Play.Do("frames 30", "click menu", "frames 30");
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ArrowsPointAtTheOpenHoles()
    {
        GameController game = Play.Level();
        Vector3 holder = Play.Player.transform.position;
        // Arrows are matched to holes by index, so this check relies on both lists sharing one
        // order.
        var arrows = Engine.FindAll<SpriteRenderer>().Where(r => r.name.StartsWith("Arrow")).ToList();
        Assert.Equal(game.activeHoles.Count, arrows.Count);
        for (int i = 0; i < arrows.Count; i++)
        {
            Vector3 toHole = game.activeHoles[i].transform.position - holder;
            toHole.Normalize();
            Assert.True(Vector3.Distance(holder + toHole * 5f, arrows[i].transform.position) < 1e-3f);
            // Each arrow sits 5 units from the player toward its hole, with alpha 0 when the hole
            // is visible and 255 otherwise.
            Assert.Equal(game.activeHoles[i].GetComponent<SpriteRenderer>().isVisible ? 0f : 255f, arrows[i].color.a);
        }
        Play.Carry(game.activeHoles[0].GetComponent<HoleBehaviour>().targetCloth);
        Play.Sew(game.activeHoles[0]);
        // Sewing the first of the two holes removes its arrow, which leaves exactly one.
        Assert.Single(Engine.FindAll<SpriteRenderer>(), r => r.name.StartsWith("Arrow"));
    }

    [Fact]
    public void CameraAndBackgroundFollowThePlayer()
    {
        Play.Level();
        GameObject background = Play.Find<BackgroundScroller>().gameObject;
        // The background is scaled to the camera view for orthographic size 5: 10 units high and
        // 10 × 16/9 ≈ 17.78 wide.
        Assert.Equal(10f * 16 / 9, background.transform.localScale.x, 3);
        Assert.Equal(10f, background.transform.localScale.y, 3);
        Vector2 uv = background.GetComponent<SpriteRenderer>().material.mainTextureOffset;
        // After a fling, the camera and background both sit on the player in x and y, and the
        // background's texture offset has scrolled.
        Play.Do("press 640 360", "move 540 300", "release", "frames 10");
        Vector3 player = Play.Player.transform.position;
        Assert.Equal((Vector2)player, (Vector2)Camera.main.transform.position);
        Assert.Equal((Vector2)player, (Vector2)background.transform.position);
        Assert.NotEqual(uv, background.GetComponent<SpriteRenderer>().material.mainTextureOffset);
    }
}
