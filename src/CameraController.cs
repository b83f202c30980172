/*
 * Each frame eases the camera toward the target's height plus yOffset, keeping its own x and
 * holding z at -10, until stopFollowingPlayer stops the following for the rest of the scene.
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


    // Update is called once per frame
    void Update()
    {
        if (stopFollow == false)
        {
            // The Slerp factor is speed times frame time, so speed 2 at 60 fps closes about a
            // thirtieth of the remaining gap each frame.
            transform.position = Vector3.Slerp(transform.position, new Vector3(transform.position.x, target.position.y + yOffset, -10), speed * Time.deltaTime);
        }
    }
}
