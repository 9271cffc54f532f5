using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays the game as the example host does: its scenes on the stand-in, driven by its commands.</summary>
static class Play
{
    public static void Menu()
    {
        Random.InitState(8);
        Time.timeScale = 1f;
        MainMenuController.hasPayload = false;
        Application.quitCalled = false;
        Program.Start();
    }

    public static void Do(params string[] commands)
    {
        foreach (string command in commands)
            Assert.Equal("", Program.Run(command));
    }

    /// <summary>The small level, its countdown over and the player hanging on its first patch.</summary>
    public static GameController Level()
    {
        Menu();
        Do("click levels", "click small", "frames 200");
        return Find<GameController>();
    }

    public static T Find<T>() where T : Object { return Object.FindObjectOfType<T>(); }

    public static GameObject Player { get { return GameObject.FindGameObjectWithTag("Player"); } }
    public static MouseController Mouse { get { return Player.GetComponent<MouseController>(); } }
    public static UIController UI { get { return Find<UIController>(); } }

    /// <summary>Puts the player on a spot for one frame, as if it had flown there.</summary>
    public static void MoveTo(Vector3 spot)
    {
        Player.transform.position = spot;
        Do("frames 1");
    }

    /// <summary>The level's patches but the one the thread starts on.</summary>
    public static List<GameObject> OtherPatches(GameController game)
    {
        return game.worldGenerator._spawnPatchs.Where(p => p != game.threadController.anchorPoints[0]).ToList();
    }

    public static List<WinSewPoints> SewPoints(GameObject hole)
    {
        return Engine.FindAll<WinSewPoints>().Where(p => p.transform.parent == hole.transform).ToList();
    }

    public static void Sew(GameObject hole)
    {
        foreach (WinSewPoints point in SewPoints(hole))
            MoveTo(point.transform.position);
    }

    /// <summary>Hands the player a cloth of the given colour.</summary>
    public static GrabbableCloth Carry(ClothType type)
    {
        Find<ClothSpawnManager>().SpawnCloth(new Vector3(0, 100, 0));
        Do("frames 1");
        GrabbableCloth cloth = Engine.FindAll<GrabbableCloth>().Last();
        cloth.m_ClothType = type;
        Mouse.m_CurrentCloth = cloth.gameObject;
        return cloth;
    }
}
