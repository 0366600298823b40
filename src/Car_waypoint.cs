/*
 * Holds the motor speed that ReNamer copies into car AI waypoints, and can drop the waypoint to
 * 0.5 units above a track collider below it.
 */
using UnityEngine;

public class Car_waypoint : MonoBehaviour
{
    public float motorSpeed;


    public void Tranform_to_flor()
    {
        RaycastHit hit;

        if (Physics.Raycast(transform.position, Vector3.down, out hit))
        {
            if (hit.collider.tag == "track")
            {
                transform.position = new Vector3(transform.position.x, hit.point.y + 0.5f, transform.position.z);
            }
        }

    }
}
