/*
 * Eases the camera each frame toward the target's height plus yOffset, keeping its x and pinning z
 * to -10, until stopFollowingPlayer is called.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    public Transform target;
    public float speed;
    public float yOffset;
    public static CameraController instance;
    private bool stopFollow;

    void Start()
    {
        instance = this;
    }

    public void stopFollowingPlayer()
    {
        stopFollow = true;
    }

    void Update()
    {
        if(!stopFollow)
        {
            transform.position = Vector3.Slerp(transform.position, new Vector3(transform.position.x, target.position.y + yOffset, -10), speed * Time.deltaTime);
        }

    }
}
