using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    public Transform target;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 followPos = CalculateFollowLocation(target);

        transform.position = followPos;
    }
    Vector3 CalculateFollowLocation(Transform actor)
    {
        return new Vector3(actor.position.x, actor.position.y,  transform.position.z);
    }
}
