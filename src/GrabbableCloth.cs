/*
 * Defines the cloth colours and a floating cloth that falls along a swaying path, tips back and
 * forth, and removes itself with a fade. Start randomises its speeds and tilt range and takes a
 * colour from the GameController. FixedUpdate advances a phase timer and moves the cloth using the
 * cos and sin speed helpers. Update checks from time to time and destroys the cloth once it is far
 * from the player.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public enum ClothType
{
    Pink = 0,
    Blue,
    White,
    Yellow,
    Orange,
    Green,
    Purple,
    /// <summary>
    /// As the last member, its value of 7 equals the number of colours listed above it.
    /// </summary>
    MaxClothTypes,
}

public class GrabbableCloth : MonoBehaviour
{
    private GameObject m_Player;

    public float m_VerticalSpeed = 1.5f;
    public float m_HorizontalSpeed = 4f;

    public float m_VerticalSpeedRandom = .2f;
    public float m_HorizontalSpeedRandom = .4f;

    /// <summary>
    /// This is one full period of sin and cos; the phase wraps back to 0 once it passes this value.
    /// </summary>
    public const float m_MaxTime = Mathf.PI * 2f;

    public ClothType m_ClothType;
    public float m_TimePassed = 0f;
    public float m_MinRotValue = 0f;
    public float m_MaxRotValue = 0f;
    public SpriteRenderer m_Sprite;
    public Collider2D m_Collider;

    public float m_CheckPlayerDistanceInterval = 3f;
    public float m_CheckPlayerDistanceTimer = 0f;
    public float m_DeleteIfDistanceFromPlayer = 30f;

    public bool m_DisableCloth = false;
    public ParticleSystem m_GrabbedPS;
    public ParticleSystem m_DeathPS;

    // Start is called before the first frame update
    void Start()
    {
        if (m_Player == null)
            m_Player = GameObject.FindGameObjectWithTag("Player");

        m_VerticalSpeed += Random.Range(-m_VerticalSpeedRandom, m_VerticalSpeedRandom);
        m_HorizontalSpeed += Random.Range(-m_HorizontalSpeedRandom, m_HorizontalSpeedRandom);

        m_MinRotValue = Random.Range(0f, 7.5f);
        m_MaxRotValue = Random.Range(50f, 65f);

        m_ClothType = FindObjectOfType<GameController>().ReturnRandomPresentColor();

        SpriteRenderer spriteRenderer = this.gameObject.GetComponent<SpriteRenderer>();
        if (spriteRenderer)
            spriteRenderer.color = ColourManager.instance.GetClothColorFromEnum(m_ClothType);

    }


    // Update is called once per frame
    void Update()
    {
        if (m_DisableCloth)
            return;

        if (m_Player != null)
        {
            m_CheckPlayerDistanceTimer += Time.deltaTime;
            if (m_CheckPlayerDistanceTimer > m_CheckPlayerDistanceInterval)
            {
                m_CheckPlayerDistanceTimer = 0f;
                // Casting to Vector2 ignores depth, and comparing squared distances avoids a
                // square root: beyond 30 units the cloth is removed.
                if (((Vector2)(m_Player.transform.position - transform.position)).sqrMagnitude > m_DeleteIfDistanceFromPlayer * m_DeleteIfDistanceFromPlayer)
                    DestroyCloth();
            }
        }
    }

    private void FixedUpdate()
    {
        if (m_DisableCloth)
            return;

        m_TimePassed += Time.fixedDeltaTime;

        if (m_TimePassed > m_MaxTime)
            m_TimePassed = 0f;

        // Each physics step, x sways by the cosine of the phase while y always falls, because the
        // vertical term is a negated absolute sine.
        Vector3 newPos = new Vector3(transform.position.x + GetHorizontalSpeed(), transform.position.y + GetVerticalSpeed(), 0f);

        transform.position = newPos;
    }

    public float GetVerticalSpeed()
    {
        float sinclampedValue = Mathf.Abs(Mathf.Sin(m_TimePassed));

        float result = -sinclampedValue * m_VerticalSpeed * Time.fixedDeltaTime;
        // Near the top of the swing (|sin| above 0.99) a new lower tilt is drawn, and near zero a
        // new upper tilt, so each swing reaches a slightly different angle.
        if (sinclampedValue > .99f)
        {
            m_MinRotValue = Random.Range(0f, 7.5f);
        }
        if (sinclampedValue - Mathf.Epsilon < 0f + Mathf.Epsilon)
        {
            // This is the int overload, giving whole degrees from 50 to 64, unlike the float range
            // used in Start.
            m_MaxRotValue = Random.Range(50, 65);
        }

        // The tilt about x follows the same sine: |sin| of 0.5 puts it midway between the two
        // limits.
        float currRot = Mathf.Lerp(m_MinRotValue, m_MaxRotValue, sinclampedValue);

        transform.rotation = Quaternion.Euler(currRot, 0, 0);

        return result;
    }

    public float GetHorizontalSpeed()
    {
        return Mathf.Cos(m_TimePassed) * m_HorizontalSpeed * Time.fixedDeltaTime;
    }

    public void Grabbed()
    {
        m_GrabbedPS.gameObject.SetActive(true);
        m_GrabbedPS.Emit(30);
    }

    [ContextMenu("dest")]
    public void DestroyCloth()
    {
        StartCoroutine(DestroyingCloth());
    }
    IEnumerator DestroyingCloth()
    {
        float timer = 0f;
        m_DeathPS.gameObject.SetActive(true);
        while (timer < 1f)
        {
            // Alpha is computed before the timer advances, so the first frame stays opaque; the
            // fade lasts about one second before the object is destroyed.
            float alphaValue = Mathf.Lerp(1f, 0, timer);
            timer += Time.deltaTime;

            Color col = m_Sprite.color;
            col.a = alphaValue;
            m_Sprite.color = col;
            yield return null;
        }

        Destroy(this.gameObject);
    }
}
