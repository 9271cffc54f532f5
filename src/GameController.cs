/*
 * Runs one level: it applies the difficulty chosen in the menu, builds the world, places the
 * player, and decides win or loss. A loss comes either from the thread controller reporting more
 * links than the setting allows or from the player's collider leaving the world bounds. A win
 * comes when every hole reports completion. Outcomes go out through static events that other
 * scripts subscribe to, and OnDestroy clears them. StartGame fills presentColors before generating
 * the world, because holes draw their colours from it through RequestForClothColor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameController : MonoBehaviour
{
    /// <summary>
    /// These events are static, so subscribers stay attached to the type rather than to this
    /// instance; OnDestroy resets them to null.
    /// </summary>
    public static event GameStart GameStartHandler;
    public static event GameEnd GameEndHandler;
    public static event LoseEvent RanOutOfThread;
    public static event LoseEvent OutOfWorld;
    public static event WinEvent AllHolesFilled;

    public static event OnLinkUpdate LinkLeft;

    public WorldGenerator worldGenerator;
    public ThreadController threadController;
    public GameObject player;
    public List<GameObject> activeHoles = new List<GameObject>();

    public DifficultySetting setting;
    List<ClothType> presentColors;

    private int currNumThread = 0;


    //OFB stuff
    Bounds worldBounds;
    CircleCollider2D playerCollider2D;
    bool outOfBounds;

    //Audio harness
    public AudioSource m_AudioPlayer;
    public AudioSource m_MusicPlayer;
    public AudioClip m_MusicClip;
    public AudioClip m_LoseSound;
    public AudioClip m_WinSound;

    private void Awake()
    {
        //Reconfigure from Main Menu Config
        if (MainMenuController.hasPayload)
        {
            // Awake runs before Start, so the menu's setting is in place before the world is
            // generated and the bounds are sized.
            setting = MainMenuController.payload;
        }

        threadController.onLinkUpdateHandler += ListenForThreadChange;
    }

    // Start is called before the first frame update
    void Start()
    {
        m_MusicPlayer.clip = m_MusicClip;
        m_MusicPlayer.Play();


        // Reporting zero links used publishes the full allowance when the level begins.
        ListenForThreadChange(0);
        StartGame();

        playerCollider2D = player.GetComponent<CircleCollider2D>();

        outOfBounds = false;
        // The bounds are centred on the origin and padded on each axis by the patch allowance.
        worldBounds = new Bounds(Vector3.zero, new Vector3(setting.worldWidth + setting.patchFromHoleAllowance, setting.worldHeight + setting.patchFromHoleAllowance, 10f));
    }

    void ListenForThreadChange(int val)
    {
        currNumThread = val;

        // diff is the number of links still allowed: 10 allowed and 11 used gives -1, which loses
        // the level, while 0 is still playable.
        var diff = setting.numberOfAllowedLinks - currNumThread;

       
        if (diff < 0)
        {
            LinkLeft.Invoke(diff);

            if (RanOutOfThread != null)
            {
                m_AudioPlayer.clip = m_LoseSound;
                m_AudioPlayer.Play();
                m_MusicPlayer.Stop();

                Debug.Log("LOSE: Player Ran Out of Thread");
                RanOutOfThread.Invoke(); 
            }


            EndLevel();
        }
        else
        {
            if (LinkLeft != null)
            {
                Debug.Log(diff);
                LinkLeft.Invoke(diff);
            }
        }
    }

    void ListenForPlayerOutOfLevel()
    {

        m_AudioPlayer.clip = m_LoseSound;
        m_AudioPlayer.Play();
        m_MusicPlayer.Stop();

        Debug.Log("LOSE: Player out of level");
        if (OutOfWorld != null)
            OutOfWorld.Invoke();
        EndLevel();
    }

    void Update()
    {

        if (!outOfBounds)
        {
            if (!worldBounds.Intersects(playerCollider2D.bounds))
            {
                // Setting the flag means the out-of-world loss is raised once, even if the player
                // stays outside.
                outOfBounds = true;

                ListenForPlayerOutOfLevel();
            }
        }
    }

    void StartGame()
    {
        // Copies the setting's ClothType list so that RequestForClothColor can use it up front to
        // back without changing the setting.
        presentColors = new List<ClothType>(setting.numHoles);

        worldGenerator.Generate(setting);
        activeHoles = worldGenerator._spawnHoles;
        foreach (var item in worldGenerator._spawnHoles)
        {
            HoleBehaviour holeBehaviour = item.GetComponent<HoleBehaviour>();
            holeBehaviour.holeCompleteHandler += ListenForHoleComplete;
        }
        SpawnPlayerNextToNearbyPatch();

        if (GameStartHandler != null)
            GameStartHandler.Invoke();
    }

    public ClothType RequestForClothColor()
    {
        Debug.Log("Before: " + presentColors.Count);
        // Each hole takes the next colour in setting order; First throws if more holes ask than
        // there are entries.
        ClothType result = presentColors.First();

        presentColors.RemoveAt(0);

        Debug.Log("After: " + presentColors.Count);
        return result;
    }

    public ClothType ReturnRandomPresentColor()
    {
        // Draws from the full setting list, not the used-up copy, so loose cloth colours stay
        // available after every hole has its colour.
        return setting.numHoles[UnityEngine.Random.Range(0, setting.numHoles.Count)];
    }

    void SpawnPlayerNextToNearbyPatch()
    {
        List<GameObject> patches = worldGenerator._spawnPatchs;

        Debug.Log(patches.Count + " patches");

        // Picks the patch closest to the player's current spot; the player is then moved 5 units
        // above it, keeping its own z.
        GameObject nearbyPatch = patches.OrderBy(patch => Vector3.Distance(patch.transform.position, player.transform.position)).FirstOrDefault();

        float playerZ = player.transform.position.z;

        Vector3 newPlayerLoc = nearbyPatch.transform.position + Vector3.up * 5f;
        newPlayerLoc.z = playerZ;
        player.transform.position = newPlayerLoc;
    }

    void ListenForHoleComplete(GameObject holeObj)
    {
        Debug.Log(holeObj + " has been completed!");
        activeHoles.Remove(holeObj);

        // The level is won when the last active hole has been removed.
        if (activeHoles.Count == 0)
        {
            m_AudioPlayer.clip = m_WinSound;
            m_AudioPlayer.Play();
            m_MusicPlayer.Stop();

            if (AllHolesFilled != null)
                AllHolesFilled.Invoke();
            EndLevel();
        }
    }

    void EndLevel()
    {
        Debug.Log("<color=blue> Level End </color>");
        if (GameEndHandler != null)
            GameEndHandler.Invoke();
    }

    void OnDestroy()
    {
        GameStartHandler = null;
        GameEndHandler = null;
        RanOutOfThread = null;
        OutOfWorld = null;
        AllHolesFilled = null;
        LinkLeft = null;

        PatchBehaviour.Cleanup();
    }
}
