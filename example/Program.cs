/*
 * Drives the game from the console. It seeds Unity's random generator from the first argument or
 * the tick count, registers both scenes, loads MainMenu, and then reads one command per line until
 * input ends or Application.Quit has been called. Commands that act on the game end by running
 * engine frames (frames N runs N), so a click, mouse change or key press has taken effect before
 * the next line is read. The cursor position is kept between commands. Show reports the menu or
 * the game, depending on whether the active scene holds a MainMenuController.
 */
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The host's part: loads "MainMenu" and passes a player's mouse, keys and button clicks to the
/// game, one command a line, until the input ends or the game quits.
/// </summary>
public static class Program
{
    /// <summary>
    /// Starts at the screen's centre (integer halves of width and height) and keeps the last press
    /// or move point, so release lifts the button where the cursor last was.
    /// </summary>
    static Vector3 cursor = new Vector3(Screen.width / 2, Screen.height / 2, 0);

    public static void Main(string[] args)
    {
        // A numeric first argument fixes the seed, so the same commands replay the same run;
        // int.Parse throws if the argument is not a number.
        UnityEngine.Random.InitState(args.Length > 0 ? int.Parse(args[0]) : Environment.TickCount);
        Start();
        Console.WriteLine("Commands: frames N, click NAME, press X Y, move X Y, release, key NAME, show");
        string line;
        // The assignment inside the condition reads a line only while the game has not quit; a
        // null line means input has ended.
        while (!Application.quitCalled && (line = Console.ReadLine()) != null)
        {
            string output = Run(line);
            if (output.Length > 0)
                Console.WriteLine(output);
        }
    }

    public static void Start()
    {
        Scenes.Register();
        Engine.LoadScene("MainMenu");
    }

    /// <summary>Runs one command and returns what it has to say.</summary>
    public static string Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return "";
        switch (words[0])
        {
            case "frames":
                // Stops early once the game quits, so no frames run after the quit button; a
                // missing or non-numeric count throws.
                for (int i = int.Parse(words[1]); i > 0 && !Application.quitCalled; i--)
                    Engine.Frame();
                return "";
            case "click":
                // Several buttons share a name ("back" on two panels, "restart" and "menu" on
                // three screens). The one clicked is the first whose panel is interactable, or
                // which has no panel, so the panel now shown decides which one acts.
                Scenes.Button button = Scenes.buttons.FirstOrDefault(b => b.name == words[1] && (b.panel == null || b.panel.interactable));
                if (button == null)
                    return "no button '" + words[1] + "' can be clicked now";
                button.onClick();
                // One frame after the handler lets Update and any coroutine the handler started
                // react before the next command.
                Engine.Frame();
                return "";
            case "press":
            case "move":
                // Both commands hold the left button, so a move after a press drags, and a press
                // after a move starts holding at the new point.
                cursor = new Vector3(float.Parse(words[1]), float.Parse(words[2]), 0);
                Input.SetMouse(true, cursor);
                Engine.Frame();
                return "";
            case "release":
                // Held turns false for the next frame, which is the frame where GetMouseButtonUp
                // reports the release at the kept cursor.
                Input.SetMouse(false, cursor);
                Engine.Frame();
                return "";
            case "key":
                // The name must match a KeyCode member exactly, or Enum.Parse throws; the key
                // counts as down for this one frame only.
                Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
                Engine.Frame();
                return "";
            case "show":
                return Show();
        }
        return "unknown command '" + words[0] + "'";
    }

    static string Alpha(float alpha) { return alpha.ToString("F2"); }

    static string Colour(Color c) { return string.Format("({0:F2}, {1:F2}, {2:F2})", c.r, c.g, c.b); }

    /// <summary>What a player would see, as text.</summary>
    public static string Show()
    {
        StringBuilder s = new StringBuilder("scene " + SceneManager.GetActiveScene().name + "\n");
        MainMenuController menu = UnityEngine.Object.FindObjectOfType<MainMenuController>();
        // The menu scene is told apart by its MainMenuController; Unity's bool conversion treats a
        // missing or destroyed object as false.
        if (menu)
        {
            foreach (CanvasGroup panel in menu.canvasGroups)
                s.AppendLine("panel " + panel.name + " alpha " + Alpha(panel.alpha) + (panel == menu.activeModal ? " (active)" : ""));
            MenuMusic music = UnityEngine.Object.FindObjectOfType<MenuMusic>();
            s.AppendLine("music " + music.m_AudioPlayer.clip + (music.m_AudioPlayer.isPlaying ? " playing" : " stopped"));
            return s.ToString().TrimEnd();
        }

        // Outside the menu these lookups expect the game scene's objects; if one is absent, the
        // lines below throw.
        GameController game = UnityEngine.Object.FindObjectOfType<GameController>();
        MouseController mouse = game.player.GetComponent<MouseController>();
        Rigidbody2D body = game.player.GetComponent<Rigidbody2D>();
        s.AppendLine("player at " + game.player.transform.position + " velocity " + body.velocity
            + (mouse.IsHanging ? " hanging" : " flying")
            + " cloth " + (mouse.m_CurrentCloth ? mouse.m_CurrentCloth.GetComponent<GrabbableCloth>().m_ClothType.ToString() : "none"));
        UIController ui = UnityEngine.Object.FindObjectOfType<UIController>();
        s.AppendLine("links text '" + ui.threadLeftText.text + "' colour " + Colour(ui.threadLeftText.color));
        foreach (var screen in new[] { ("win", ui.winScreen), ("lose", ui.loseScreen), ("black", ui.blackScreen), ("pause", ui.pauseScreen) })
        {
            // Only screens with some alpha are listed, and the lose screen adds its reason text.
            if (screen.Item2.alpha > 0)
                s.AppendLine(screen.Item1 + " screen up, alpha " + Alpha(screen.Item2.alpha) + (screen.Item1 == "lose" ? ": " + ui.loseText.text : ""));
        }
        s.AppendLine("music " + game.m_MusicPlayer.clip + (game.m_MusicPlayer.isPlaying ? " playing" : " stopped") + ", time scale " + Time.timeScale);
        s.AppendLine("camera at " + Camera.main.transform.position + " size " + Camera.main.orthographicSize.ToString("F2"));
        foreach (HoleBehaviour hole in Engine.FindAll<HoleBehaviour>())
        {
            // A hole's remaining sew points are the live WinSewPoints parented to it, so one that
            // has been destroyed or deactivated no longer counts.
            int left = Engine.FindAll<WinSewPoints>().Count(p => p.transform.parent == hole.transform);
            // A hole counts as done once its renderer shows the completedSprite that the scene
            // gave the prefab.
            bool done = hole.GetComponent<SpriteRenderer>().sprite == hole.completedSprite;
            s.AppendLine("hole " + hole.targetCloth + " at " + hole.transform.position + " sew points left " + left + (done ? " done" : ""));
        }
        foreach (GrabbableCloth cloth in Engine.FindAll<GrabbableCloth>())
            s.AppendLine("cloth " + cloth.m_ClothType + " at " + cloth.transform.position);
        foreach (PatchBehaviour patch in Engine.FindAll<PatchBehaviour>())
        {
            SpriteRenderer sprite = patch.GetComponent<SpriteRenderer>();
            // Patches outside the camera's view are left out.
            if (sprite.isVisible)
                s.AppendLine("patch at " + patch.transform.position + " alpha " + Alpha(sprite.color.a));
        }
        // A destroyed anchor is false through Unity's Object bool, so it prints as "gone" instead
        // of throwing.
        s.Append("thread anchors: " + string.Join(" ", game.threadController.anchorPoints.Select(a => a ? a.transform.position.ToString() : "gone")));
        return s.ToString();
    }
}
