/*
 * Editor context-menu helpers that rename the children to object_name plus their index, then
 * rebuild the car AI waypoint list from the children in order. Each child's Car_waypoint
 * motorSpeed is copied in, so every child must have that component.
 */
using UnityEngine;

public class ReNamer : MonoBehaviour
{
    public string object_name;

    public Car_AI_Missions scr_Car_AI_Missions;
    void Start()
    {

    }


    [ContextMenu("Rename")]
    public void ReName()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).name = object_name + "_" + i;
        }
    }

    [ContextMenu("Rename_&_AddWaypoints")]
    public void Add_Waypoints()
    {
        ReName();

        // The list is cleared first so that list index i matches child index i in the loop below.
        if (scr_Car_AI_Missions.waypoints.Count > 0)
            scr_Car_AI_Missions.waypoints.Clear();

        for (int i = 0; i < transform.childCount; i++)
        {
            scr_Car_AI_Missions.waypoints.Add(new Car_Patrol());
            scr_Car_AI_Missions.waypoints[i].point = transform.GetChild(i).transform;

            scr_Car_AI_Missions.waypoints[i].motorSpeed = transform.GetChild(i).GetComponent<Car_waypoint>().motorSpeed;
        }

    }
}
