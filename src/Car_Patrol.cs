/*
 * One waypoint of a mission car's route (Car_AI_Missions.waypoints): the point to reach and the
 * speed (km/h, as CarControl.Speed) to hold on the way there.
 */
using System;
using UnityEngine;

[Serializable]
public class Car_Patrol
{
    public Transform point;
    public float motorSpeed;
}
