/*
 * Drives a mission car along its waypoints while isDrive is set. It works the car's CarControl
 * through OnAIUpdate, the entry the traffic AI uses: each physics step it steers toward the
 * current point, speeds up below that point's motorSpeed and brakes above it, and goes on to the
 * next point within 3 m. After the last point, or once the car is wrecked, it brakes and stops.
 */
using System.Collections.Generic;
using UnityEngine;

public class Car_AI_Missions : MonoBehaviour
{
    public bool isDrive;
    public List<Car_Patrol> waypoints;

    CarControl car;
    int cur_point;

    void Awake()
    {
        car = GetComponent<CarControl>();
    }

    void FixedUpdate()
    {
        if (!isDrive)
            return;

        if (cur_point >= waypoints.Count || car.crashed)
        {
            isDrive = false;
            car.OnAIUpdate(0f, 1f, 0f, false);
            return;
        }

        Car_Patrol wp = waypoints[cur_point];
        Vector3 to_point = wp.point.position - transform.position;
        to_point.y = 0;
        if (to_point.magnitude < 3f)
        {
            cur_point++;
            return;
        }

        Vector3 local = transform.InverseTransformDirection(to_point);
        float steer = Mathf.Atan2(local.x, local.z) * Mathf.Rad2Deg / 40f; // OnAIUpdate turns ±1 into ±40°
        car.OnAIUpdate(steer, car.Speed > wp.motorSpeed ? 1f : 0f, car.Speed < wp.motorSpeed ? 1f : 0f, false);
    }
}
