/*
 * Builds the two scenes in code. Register maps each scene name to a builder, and Engine.LoadScene
 * runs that builder after the old scene is gone. Each builder first empties the shared button
 * list, then creates objects and wires components together through their fields, as an inspector
 * would. The game scene makes prefabs first (sew particles, sew point, hole, patch, cloth), which
 * stay out of the scene until scripts clone them, and hands them to the components that spawn
 * things. It then builds the player, controllers, camera, HUD and background. Each button is
 * recorded with the panel that must be interactable before Program can click it.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// The two scenes as a Unity scene would hold them: objects, components and the values an
/// inspector would set, prefabs, and blank placeholder art and sound.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// A clickable action as Program sees it: a name, the panel that gates it, and the handler to
    /// run.
    /// </summary>
    public class Button
    {
        public string name;
        public CanvasGroup panel;
        public Action onClick;
    }

    /// <summary>The buttons of the scene now loaded; a null panel is always interactable.</summary>
    public static readonly List<Button> buttons = new List<Button>();

    /// <summary>
    /// Must run before the first LoadScene, which throws for a name that has not been added; adding
    /// a name again replaces its builder.
    /// </summary>
    public static void Register()
    {
        Engine.AddScene("MainMenu", MainMenu);
        Engine.AddScene("GameScene", GameScene);
    }

    /// <summary>
    /// x, y and z are set as local position after the parent, so they are offsets from the parent
    /// when one is given.
    /// </summary>
    static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    /// <summary>
    /// Collider and renderer bounds take their size from the scale, so this also sets the size for
    /// overlaps and visibility, e.g. 0.4 by 0.4 for a sew point.
    /// </summary>
    static GameObject Scaled(GameObject go, float x, float y)
    {
        go.transform.localScale = new Vector3(x, y, 1);
        return go;
    }

    static AudioClip Clip(string name) { return new AudioClip { name = name }; }

    /// <summary>
    /// The effect object is created inactive, so while it stays inactive it is not woken, updated
    /// or found among the scene's live objects.
    /// </summary>
    static ParticleSystem Particles(string name, Transform parent)
    {
        GameObject go = Obj(name, parent);
        go.SetActive(false);
        return go.AddComponent<ParticleSystem>();
    }

    /// <summary>
    /// A hidden panel gets alpha 0 and is not interactable, so Program's click skips the buttons
    /// that belong to it.
    /// </summary>
    static CanvasGroup Panel(string name, bool shown)
    {
        CanvasGroup group = Obj(name).AddComponent<CanvasGroup>();
        group.alpha = shown ? 1 : 0;
        group.interactable = group.blocksRaycasts = shown;
        return group;
    }

    /// <summary>
    /// The button list is static, so an entry lives until the next scene builder clears the list.
    /// </summary>
    static void AddButton(string name, CanvasGroup panel, Action onClick)
    {
        buttons.Add(new Button { name = name, panel = panel, onClick = onClick });
    }

    /// <summary>
    /// The holes list becomes numHoles, one ClothType per entry; e.g. Level(30, 20, 12, Pink, Blue)
    /// gives a 30 by 20 world, 12 allowed links and two entries. The spacing values are the same
    /// for every level.
    /// </summary>
    static DifficultySetting Level(float width, float height, int links, params ClothType[] holes)
    {
        return new DifficultySetting
        {
            patchRadiusFromEachOther = 4f,
            patchFromHoleAllowance = 3f,
            numHoles = new List<ClothType>(holes),
            numberOfAllowedLinks = links,
            holeBleedFromWorldBound = 0.8f,
            holeDistanceFromEachOther = 10f,
            worldWidth = width,
            worldHeight = height,
        };
    }

    /// <summary>
    /// The MainCamera tag is what Camera.main looks for, and z -10 keeps the camera in front of the
    /// scene's objects.
    /// </summary>
    static Camera MainCamera()
    {
        GameObject go = Obj("Main Camera", null, 0, 0, -10);
        go.tag = "MainCamera";
        return go.AddComponent<Camera>();
    }

    static void MainMenu()
    {
        // Buttons from the previous scene would otherwise stay clickable with handlers on
        // destroyed objects.
        buttons.Clear();
        MainCamera();

        MainMenuController menu = Obj("Menu").AddComponent<MainMenuController>();
        // Only Main starts visible; Levels and Credits wait for a transition.
        CanvasGroup main = Panel("Main", true), levels = Panel("Levels", false), credits = Panel("Credits", false);
        menu.canvasGroups = new List<CanvasGroup> { main, levels, credits };
        menu.activeModal = main;
        menu.smallDifficulty = Level(30, 20, 12, ClothType.Pink, ClothType.Blue);
        menu.mediumDifficulty = Level(40, 26, 20, ClothType.Pink, ClothType.Blue, ClothType.Yellow);
        menu.largeDifficulty = Level(50, 32, 30, ClothType.Pink, ClothType.Blue, ClothType.Yellow, ClothType.Green, ClothType.Purple);

        // Each tuple is a button name, the panel it sits on and the panel it opens. "back" appears
        // twice and is told apart only by which panel is interactable.
        foreach (var link in new[] { ("levels", main, levels), ("credits", main, credits), ("back", levels, main), ("back", credits, main) })
        {
            TransitToModal transit = Obj("Button " + link.Item1, link.Item2.transform).AddComponent<TransitToModal>();
            transit.targetModal = link.Item3;
            AddButton(link.Item1, link.Item2, transit.Use);
        }
        AddButton("play", main, menu.StartTransitToGameScene);
        AddButton("quit", main, menu.Quit);
        // Small, medium and large map to 1, 2 and 3 in that order.
        AddButton("small", levels, () => menu.SetNextLevelDifficulty(1));
        AddButton("medium", levels, () => menu.SetNextLevelDifficulty(2));
        AddButton("large", levels, () => menu.SetNextLevelDifficulty(3));

        GameObject musicObj = Obj("Menu Music");
        MenuMusic music = musicObj.AddComponent<MenuMusic>();
        music.m_AudioPlayer = musicObj.AddComponent<AudioSource>();
        music.m_MenuMusic = Clip("Menu Theme");
    }

    /// <summary>
    /// Its prefabs must exist before the components that reference them, because those references
    /// are plain field assignments.
    /// </summary>
    static void GameScene()
    {
        buttons.Clear();
        Camera camera = MainCamera();

        // Prefabs
        GameObject sewParticles = Engine.Prefab("Sew Particles");
        // The sew point stores this prefab's GameObject itself, not its ParticleSystem.
        sewParticles.AddComponent<ParticleSystem>();

        GameObject sewPoint = Scaled(Engine.Prefab("Sew Point"), 0.4f, 0.4f);
        sewPoint.AddComponent<CircleCollider2D>();
        sewPoint.AddComponent<WinSewPoints>().m_PS = sewParticles;

        // The hole prefab has no collider, so its 1.5 scale sizes only its renderer bounds.
        GameObject holePrefab = Scaled(Engine.Prefab("Hole"), 1.5f, 1.5f);
        holePrefab.AddComponent<SpriteRenderer>();
        // The particle child made below is part of the hole prefab's own hierarchy, so each
        // clone's m_PS points at that clone's own child, not at the prefab.
        HoleBehaviour hole = holePrefab.AddComponent<HoleBehaviour>();
        hole.minRadius = 1f;
        hole.sewPointPrefab = sewPoint;
        // The scene keeps this one sprite instance, and Show compares against it by reference to
        // report a hole as done.
        hole.completedSprite = new Sprite { name = "Sewn Hole" };
        hole.m_AudioPlayer = holePrefab.AddComponent<AudioSource>();
        hole.m_CollectedSound = Clip("Stitch");
        hole.m_FailCollectSound = Clip("Wrong Cloth");
        hole.m_PS = Particles("Complete Particles", holePrefab.transform);

        GameObject patchPrefab = Scaled(Engine.Prefab("Patch"), 1.5f, 1.5f);
        patchPrefab.AddComponent<SpriteRenderer>();
        patchPrefab.AddComponent<BoxCollider2D>();
        // Lifespan is 8 (seconds, if the script counts in seconds), and each cloned patch keeps
        // the value, because public fields are copied.
        patchPrefab.AddComponent<PatchBehaviour>().lifespan = 8f;

        GameObject clothPrefab = Engine.Prefab("Cloth");
        GrabbableCloth cloth = clothPrefab.AddComponent<GrabbableCloth>();
        cloth.m_Sprite = clothPrefab.AddComponent<SpriteRenderer>();
        cloth.m_Collider = clothPrefab.AddComponent<BoxCollider2D>();
        cloth.m_GrabbedPS = Particles("Grabbed Particles", clothPrefab.transform);
        // Both particle objects are children of the cloth prefab, so each clone gets its own pair.
        cloth.m_DeathPS = Particles("Death Particles", clothPrefab.transform);

        // Player
        GameObject player = Obj("Player");
        // Tagged Player so scripts can find it by tag.
        player.tag = "Player";
        player.AddComponent<CircleCollider2D>();
        // Overlaps are only tested from colliders whose object has a Rigidbody2D, so this body is
        // what lets the player touch holes, patches and cloth.
        Rigidbody2D body = player.AddComponent<Rigidbody2D>();
        MouseInputBehaviour input = player.AddComponent<MouseInputBehaviour>();
        MouseController mouse = player.AddComponent<MouseController>();
        mouse.slingSpeed = 4f;
        mouse.m_RB = body;
        mouse.m_SpriteRoot = Obj("Sprite", player.transform);
        mouse.m_SpriteRoot.AddComponent<SpriteRenderer>();
        mouse.m_MouseAnim = mouse.m_SpriteRoot.AddComponent<Animator>();
        mouse.m_MovementParticleLeft = Particles("Movement Left", player.transform).gameObject;
        mouse.m_MovementParticleRight = Particles("Movement Right", player.transform).gameObject;
        mouse.m_EffectsPlayer = player.AddComponent<AudioSource>();
        mouse.m_VoicePlayer = player.AddComponent<AudioSource>();
        mouse.m_SoundPlayer = player.AddComponent<AudioSource>();
        mouse.m_JumpingSound = Clip("Jump");
        mouse.m_JumpVoiceSounds = new List<AudioClip> { Clip("Wheee"), Clip("Hup") };
        mouse.m_StitchSound = Clip("Stitch");
        mouse.m_GrabClothSound = Clip("Grab Cloth");
        mouse.m_FlyingSound = Clip("Flying");
        mouse.m_GrabPatchSound = Clip("Grab Patch");
        mouse.m_DropSound = Clip("Drop");
        MouseInputRenderBehaviour preview = player.AddComponent<MouseInputRenderBehaviour>();
        // Trajectory preview settings: at most 21 lines of width 0.1, drawn by the child
        // LineRenderer.
        preview.maxLines = 21;
        preview.lineWidth = 0.1f;
        preview.lineRenderer = Obj("Trajectory", player.transform).AddComponent<LineRenderer>();

        GameObject controllerObj = Obj("GameController");
        GameController game = controllerObj.AddComponent<GameController>();
        // ColourManager sets its static instance in Awake, so scripts can reach it before they
        // Start.
        ColourManager colours = Obj("ColourManager").AddComponent<ColourManager>();

        // The arrow helper reads the controller and colour manager, and maxHoles 5 matches the
        // most holes any level here has.
        MouseArrowsController arrows = player.AddComponent<MouseArrowsController>();
        arrows.gameController = game;
        arrows.colourManager = colours;
        arrows.maxHoles = 5;
        arrows.arrowTexture = new Texture2D(16, 16);

        GameObject spawnerObj = Obj("Cloth Spawner");
        ClothSpawnManager spawner = spawnerObj.AddComponent<ClothSpawnManager>();
        spawner.m_ClothPrefab = clothPrefab;
        spawner.m_Player = player;
        // The spawn area is a 24 by 3 box 7 units above the spawner.
        spawner.m_SpawnBox = Scaled(Obj("Spawn Box", spawnerObj.transform, 0, 7), 24f, 3f).AddComponent<BoxCollider2D>();

        // Camera
        camera.gameObject.AddComponent<CameraFollow>().target = player.transform;
        // Zoom reads drag state from the player's input component and scales this camera.
        CameraZoomDragScaler zoom = camera.gameObject.AddComponent<CameraZoomDragScaler>();
        zoom.dragComp = input;
        zoom.targetCam = camera;

        // Game
        game.worldGenerator = controllerObj.AddComponent<WorldGenerator>();
        game.worldGenerator.patchPrefab = patchPrefab;
        game.worldGenerator.holePrefab = holePrefab;
        game.threadController = controllerObj.AddComponent<ThreadController>();
        game.threadController.lineRenderer = controllerObj.AddComponent<LineRenderer>();
        game.player = player;
        // The game controller's own level: 36 by 24, 16 links, orange and green holes.
        game.setting = Level(36, 24, 16, ClothType.Orange, ClothType.Green);
        game.m_AudioPlayer = controllerObj.AddComponent<AudioSource>();
        game.m_MusicPlayer = controllerObj.AddComponent<AudioSource>();
        game.m_MusicClip = Clip("Game Theme");
        game.m_LoseSound = Clip("Lose");
        game.m_WinSound = Clip("Win");

        // HUD
        GameObject hud = Obj("HUD");
        UIController ui = hud.AddComponent<UIController>();
        ui.threadLeftText = Obj("Links Text", hud.transform).AddComponent<TextMeshProUGUI>();
        ui.loseText = Obj("Lose Text", hud.transform).AddComponent<TextMeshProUGUI>();
        ui.jiggleTo = new Vector2(1.4f, 1.4f);
        ui.loseOutOfBoundString = "You fell off the quilt!";
        ui.loseThreadString = "You ran out of thread!";
        ui.winScreen = Panel("Win Screen", false);
        ui.loseScreen = Panel("Lose Screen", false);
        // The black screen starts fully opaque, unlike the other HUD screens.
        ui.blackScreen = Panel("Black Screen", true);
        ui.pauseScreen = Panel("Pause Screen", false);
        // With no panel, pause can always be clicked.
        AddButton("pause", null, ui.Pause);
        AddButton("resume", ui.pauseScreen, ui.Resume);
        // Win, lose and pause each get their own "restart" and "menu" buttons, clickable only
        // while that screen is interactable.
        foreach (CanvasGroup screen in new[] { ui.winScreen, ui.loseScreen, ui.pauseScreen })
        {
            AddButton("restart", screen, ui.RestartLevel);
            AddButton("menu", screen, ui.MainMenu);
        }

        // z 10 puts the background behind the play area; the scroller follows the player's body
        // and the camera.
        GameObject background = Obj("Background", null, 0, 0, 10);
        background.AddComponent<SpriteRenderer>();
        BackgroundScroller scroller = background.AddComponent<BackgroundScroller>();
        scroller.target = body;
        scroller.targetCam = camera;
    }
}
