/*
 * Drives the player character, which hangs from patches, is slung by mouse drags and carries one
 * cloth at a time. Awake subscribes to drag-finish events from the input component and to the
 * static patch events, and OnDestroy removes those subscriptions. While a patch reports contact,
 * OnPatch pulls the body toward it and snaps it into a hanging state with gravity off. A finished
 * drag launches the body opposite to the drag and restores the stored gravity. Update picks the
 * animation and particle side from velocity and makes a grabbed cloth trail behind.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CircleCollider2D))]
[RequireComponent(typeof(MouseInputBehaviour))]
[RequireComponent(typeof(Rigidbody2D))]
public class MouseController : MonoBehaviour {
	/// <summary>
	/// Multiplier from drag length to launch impulse. The trajectory preview reads it too.
	/// </summary>
	public float slingSpeed = 1.0f;
	/// <summary>
	/// Scale on the pull toward a patch centre while the mouse is not yet hanging.
	/// </summary>
	public float attractionFactor = 50f;

	private CircleCollider2D circle2D;
	private Rigidbody2D rigidbody2D;

	private bool isHanging;
	/// <summary>
	/// Gravity scale read from the rigidbody in Awake and put back whenever hanging ends.
	/// </summary>
	private float gravity;

	/// <summary>
	/// Patch the mouse last hung from. It is set to the mouse's own game object to mean none,
	/// because no patch is that object.
	/// </summary>
	private GameObject currentPatch;
    
    public GameObject m_CurrentCloth = null;
    /// <summary>
    /// Smoothed point that the grabbed cloth follows.
    /// </summary>
    public Vector3 m_ClothPosition = new Vector3();

    private Vector3 m_Velocity = new Vector3();

    public Animator m_MouseAnim = null;
    public bool m_IsFlying = false;
    public Rigidbody2D m_RB = null;

    public GameObject m_SpriteRoot = null;

    public GameObject m_MovementParticleLeft = null;
    public GameObject m_MovementParticleRight = null;
    public bool m_ContactPatch = false;

    public AudioSource m_EffectsPlayer;
    public AudioSource m_VoicePlayer;
    public AudioSource m_SoundPlayer;

    public AudioClip m_JumpingSound;
    public List<AudioClip> m_JumpVoiceSounds;
    public AudioClip m_StitchSound;
    public AudioClip m_GrabClothSound;
    public AudioClip m_FlyingSound;
    public AudioClip m_GrabPatchSound;
    public AudioClip m_DropSound;

    public float GravityScale
    {
        get { return gravity; }
	}

	public bool IsHanging {
		get { return isHanging; }
	}

	private void Awake()
	{
		currentPatch = gameObject;
		circle2D = gameObject.GetComponent<CircleCollider2D>();
		rigidbody2D = gameObject.GetComponent<Rigidbody2D>();

		isHanging = false;

		// Read before any hang sets gravityScale to zero, so it holds the configured value.
		gravity = rigidbody2D.gravityScale;

		gameObject.GetComponent<MouseInputBehaviour>().onDragFinishHandler += OnDragFinish;
		PatchBehaviour.onPatchHandler += OnPatch;
        PatchBehaviour.onPatchHandler += OnPatch;
        PatchBehaviour.onPatchExitHandler += OnPatchExit;
		PatchBehaviour.onPatchGgHandler += OnPatchGg;

        m_ClothPosition = transform.position;
    }

    public void Update()
    {
        // Hanging wins. Otherwise, upward speed above 2 units per second plays Flying and anything
        // else plays Falling.
        if(isHanging)
        {
            m_MouseAnim.Play("Grab");
            m_MovementParticleLeft.SetActive(false);
            m_MovementParticleRight.SetActive(false);
        }
        else if(m_RB.velocity.y > 2.0f)
        {
            m_MouseAnim.Play("Flying");

            if(m_RB.velocity.x > 0)
            {
                m_MovementParticleRight.SetActive(true);

                // The sprite root's x scale is flipped so that it is negative while moving right
                // and positive while moving left.
                if(m_SpriteRoot.transform.localScale.x > 0.0f)
                {
                    m_SpriteRoot.transform.localScale = new Vector3(m_SpriteRoot.transform.localScale.x * -1.0f, m_SpriteRoot.transform.localScale.y, m_SpriteRoot.transform.localScale.z);
                }
            }
            else if(m_RB.velocity.x <0)
            {
                m_MovementParticleLeft.SetActive(true);
                if (m_SpriteRoot.transform.localScale.x < 0.0f)
                {
                    m_SpriteRoot.transform.localScale = new Vector3(m_SpriteRoot.transform.localScale.x * -1.0f, m_SpriteRoot.transform.localScale.y, m_SpriteRoot.transform.localScale.z);
                }
            }
        }
        else
        {
            if (m_RB.velocity.x > 0)
            {

                m_MovementParticleRight.SetActive(true);

                if (m_SpriteRoot.transform.localScale.x > 0.0f)
                {
                    m_SpriteRoot.transform.localScale = new Vector3(m_SpriteRoot.transform.localScale.x * -1.0f, m_SpriteRoot.transform.localScale.y, m_SpriteRoot.transform.localScale.z);
                }
            }
            else if (m_RB.velocity.x < 0)
            {
                m_MovementParticleLeft.SetActive(true);
                if (m_SpriteRoot.transform.localScale.x < 0.0f)
                {
                    m_SpriteRoot.transform.localScale = new Vector3(m_SpriteRoot.transform.localScale.x * -1.0f, m_SpriteRoot.transform.localScale.y, m_SpriteRoot.transform.localScale.z);
                }
            }

        m_MouseAnim.Play("Falling");
        }

        // Everything below only moves a held cloth.
        if(m_CurrentCloth == null)
        {
            return;
        }

        // Beyond 4 units, the cloth point eases toward the mouse over about 0.75 s. Within that
        // range it drifts randomly in x and y by at most deltaTime per frame, so the cloth wobbles
        // instead of settling.
        if(Vector3.Distance(m_ClothPosition, transform.position) > 4.0f)
        {
            m_ClothPosition = Vector3.SmoothDamp(m_ClothPosition, transform.position, ref m_Velocity, 0.75f);
        }
        else
        {
            Vector3 move = Random.onUnitSphere;
            move.z = 0f;

            m_ClothPosition += move * Time.deltaTime;

        }
        // Lerp with 0.25 puts the cloth three quarters of the way toward the follow point's
        // position and one quarter at its own previous position each frame.
        m_CurrentCloth.transform.position = Vector3.Lerp(m_ClothPosition, m_CurrentCloth.transform.position, 0.25f);

    }
    


    private void OnDestroy()
	{
		gameObject.GetComponent<MouseInputBehaviour>().onDragFinishHandler -= OnDragFinish;
		PatchBehaviour.onPatchHandler -= OnPatch;
        PatchBehaviour.onPatchHandler -= OnPatch;
        PatchBehaviour.onPatchExitHandler -= OnPatchExit;
		PatchBehaviour.onPatchGgHandler -= OnPatchGg;
	}

	/// <summary>
	/// Launches only while hanging. A drag that ends while falling does nothing here.
	/// </summary>
	private void OnDragFinish(Vector2 delta)
	{
		if (isHanging)
        {
            
            m_ContactPatch = false;
            
            m_VoicePlayer.clip = m_JumpVoiceSounds[Random.Range(0, m_JumpVoiceSounds.Count)];
            m_VoicePlayer.Play();

            m_SoundPlayer.clip = m_FlyingSound;
            m_SoundPlayer.Play();

            m_EffectsPlayer.clip = m_JumpingSound;
            m_EffectsPlayer.Play();
            
            // The delta is negated so the impulse points away from the drag, like a slingshot.
            // Dragging 2 units left with slingSpeed 1 gives an impulse of 2 to the right.
            delta = -delta;
			rigidbody2D.gravityScale = gravity;
			rigidbody2D.AddForce(delta * slingSpeed, ForceMode2D.Impulse);
			isHanging = false;
		}
	}

	/// <summary>
	/// Runs through the static patch event while the player stays inside a patch trigger, and
	/// receives that patch.
	/// </summary>
	public void OnPatch(GameObject patch)
	{
		// Ignores the patch it last hung from until OnPatchExit clears currentPatch, so a launch
		// out of a patch is not pulled straight back.
		if (!isHanging && patch != currentPatch)
		{
			Vector2 target = new Vector2(patch.transform.position.x, patch.transform.position.y);

            // m_ContactPatch lets the grab sound play once per approach. It is cleared again on
            // launch.
            if (!m_ContactPatch)
            {
                m_EffectsPlayer.clip = m_GrabPatchSound;
                m_EffectsPlayer.Play();

                m_ContactPatch = true;
            }
                
			// Direction vector to target
			Vector2 diff = target - new Vector2(transform.position.x, transform.position.y);

			// Within 0.1 units the body snaps onto the patch centre and hangs, with gravity off
			// and velocity zeroed. Farther away, it gets a pull proportional to the distance.
			if (diff.magnitude < 0.1)
			{
				transform.position = new Vector3(target.x, target.y, transform.position.z);
				isHanging = true;
				rigidbody2D.gravityScale = 0.0f;
				rigidbody2D.velocity = Vector2.zero;

				currentPatch = patch;
			}
			else
			{
				// Attract to target
				rigidbody2D.AddForce(diff * attractionFactor);
				// Cutting velocity by a fifth each step damps the approach so the body can come
				// within the snap distance.
				rigidbody2D.velocity *= 0.8f;
            }
        }
	}

	/// <summary>
	/// Resets to the mouse's own object, which is the no-patch value, so the same patch can be
	/// grabbed again after leaving it.
	/// </summary>
	public void OnPatchExit()
	{
		currentPatch = gameObject;
	}

	/// <summary>
	/// Runs when a patch's lifespan ends. It drops the mouse by restoring gravity and plays the
	/// drop sound.
	/// </summary>
	public void OnPatchGg(GameObject patch)
	{
		if (isHanging)
		{
			isHanging = false;
			rigidbody2D.gravityScale = gravity;
                      
              m_SoundPlayer.clip = m_DropSound;
            m_SoundPlayer.Play();
        }
	}

    /// <summary>
    /// No cloth can be grabbed while hanging. Grabbing a new cloth destroys a different one already
    /// held, so at most one is carried.
    /// </summary>
    public void OnTriggerEnter2D(Collider2D collision)
    {
        if (isHanging)
            return;

        GrabbableCloth cloth = collision.GetComponent<GrabbableCloth>();

        if(cloth != null)
        {
            if (m_CurrentCloth != null)
            {
                if(m_CurrentCloth != collision.gameObject)
                {
                    GrabbableCloth otherCloth = m_CurrentCloth.GetComponent<GrabbableCloth>();
                    otherCloth.DestroyCloth();
                }
            }

            

            m_SoundPlayer.clip = m_GrabClothSound;
            m_SoundPlayer.Play();

            m_CurrentCloth = collision.gameObject;
            // Turning off the cloth's collider stops it from triggering this handler again. The
            // follow point starts at the cloth's own position so the cloth does not jump.
            cloth.m_DisableCloth = true;
            cloth.m_Collider.enabled = false;
            m_ClothPosition = cloth.transform.position;
            cloth.Grabbed();
        }
    }
}
