/*
 * Marks a sew point that reacts when the Player enters its trigger, but only while something
 * subscribes to SewPointHandler. It then spawns a particle object, emits one particle and notifies
 * listeners with this object. The spawned particle object is removed after half a second.
 */
using UnityEngine;

public class WinSewPoints : MonoBehaviour
{
    public GameObject m_PS;

    public event SewPointCollected SewPointHandler;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if(other.tag == "Player")
        {
            if (SewPointHandler != null)
            {
                GameObject particle = Instantiate(m_PS);
                ParticleSystem particles = particle.GetComponent<ParticleSystem>();
                Debug.Log("spawn");
                particles.Emit(1);
                SewPointHandler(this.gameObject);
                particle.transform.position = this.transform.position;
                // The 0.5 s delay removes the spawned object after the single burst.
                Destroy(particle, 0.5f);
            }
        }
    }
}
