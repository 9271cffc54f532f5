/*
 * A hole that must be sewn shut with cloth of its own colour. Start takes the next colour from the
 * GameController and fills the sprite's area with sew points. Each point reports contact through
 * SewPointCollectedCallback, which accepts it only while the mouse holds cloth of the matching
 * colour. When the last point is gone, HoleCompleteCallback swaps the sprite, uses up the held
 * cloth and raises holeCompleteHandler, which the GameController counts toward the win.
 */
using System.Collections.Generic;
using UnityEngine;

public class HoleBehaviour : MonoBehaviour
{
    public float minRadius = .4f;
    public GameObject sewPointPrefab;
    

    SpriteRenderer _renderer;
    Vector2 renderBounds = Vector2.one;

    public Sprite completedSprite;

    public ClothType targetCloth;

    List<GameObject> WinPoints = new List<GameObject>();

    int numSewLeft;

    public event HoleComplete holeCompleteHandler;

    public bool generateOnStart = true;


    public AudioSource m_AudioPlayer;
    public AudioClip m_CollectedSound;
    public AudioClip m_FailCollectSound;


    public ParticleSystem m_PS;

    void Start()
    {
        _renderer = GetComponent<SpriteRenderer>();
        // The bounds are read once here and set the size of the area sampled for sew points.
        renderBounds = _renderer.bounds.size;

        targetCloth = FindObjectOfType<GameController>().RequestForClothColor();

        if (generateOnStart)
            GenerateSewPoints();

        if (_renderer)
            _renderer.color = ColourManager.instance.GetClothColorFromEnum(targetCloth);
    }

    // Update is called once per frame
    void Update()
    {

    }

    void GenerateSewPoints()
    {
        PoissonDiscSampler generator = new PoissonDiscSampler(renderBounds.x, renderBounds.y, minRadius);

        foreach (Vector2 sample in generator.Samples())
        {

            // Samples fall between 0 and the size, so subtracting half the size centres them on
            // the hole's position: a 2x2 sprite gives points from -1 to +1 around it.
            Vector3 pos = this.transform.position + (Vector3)sample - (Vector3)renderBounds / 2f;
            GameObject point = Instantiate(sewPointPrefab);
            point.transform.position = pos;
            point.transform.parent = this.transform;
            WinSewPoints winSewPoints = point.GetComponent<WinSewPoints>();
            winSewPoints.SewPointHandler += SewPointCollectedCallback;
            WinPoints.Add(point);
        }

        Debug.Log(this.gameObject.name + " is generating " + WinPoints.Count + " SewPoints");

    }

    void SewPointCollectedCallback(GameObject obj)
    {
        Debug.Log("Sew point collected callback");
        //check for match
        MouseController mouseController = FindObjectOfType<MouseController>();
        // A wrong colour or an empty hand only logs a message; the point stays and can still be
        // collected later with the right cloth.
        if (mouseController && mouseController.m_CurrentCloth)
        {
            GrabbableCloth cloth = mouseController.m_CurrentCloth.GetComponent<GrabbableCloth>();
            if (cloth.m_ClothType != targetCloth)
            {
                // we're at the wrong cloth
                ErrorCallback(obj);
                return;
            }
        }
        else
        {
            // no cloth to sew with
            ErrorCallback(obj);
            return;
        }

        m_AudioPlayer.clip = m_CollectedSound;
        m_AudioPlayer.Play();

        // Removing the point before checking the count is what lets the last matching touch finish
        // the hole.
        WinPoints.Remove(obj);
        Destroy(obj);

        if (WinPoints.Count == 0)
        {
            HoleCompleteCallback();
        }
    }

    void ErrorCallback(GameObject obj)
    {
        Debug.Log(obj.name + "is touched but the player has the wrong cloth!");
    }

    void HoleCompleteCallback()
    {
        Debug.Log("Hole is complete!");

        _renderer.sprite = completedSprite;

        _renderer.color = ColourManager.instance.GetClothColorFromEnum(targetCloth);

        m_PS.Emit(50);

        //destroying cloth
        MouseController mouseController = FindObjectOfType<MouseController>();
        if (mouseController && mouseController.m_CurrentCloth)
        {
            GrabbableCloth cloth = mouseController.m_CurrentCloth.GetComponent<GrabbableCloth>();
            // The reference is cleared before the fade starts, so the mouse no longer holds the
            // cloth while it disappears.
            mouseController.m_CurrentCloth = null;

            cloth.DestroyCloth();


        }

        if (holeCompleteHandler != null)
        {

            holeCompleteHandler(this.gameObject);
        }
    }
}
