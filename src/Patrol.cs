/*
 * A bandit's patrol route (Bandit.patrol): Bandit walks to each point in turn and waits there
 * wait_time seconds before going on to the next, back to the first after the last.
 */
using System;
using UnityEngine;

[Serializable]
public class Patrol
{
    [Serializable]
    public class Patrol_point
    {
        public Transform point;
        public float wait_time;
    }

    public Patrol_point[] patrol_points;
    public int cur_patrol_id;
    public bool isPatrol;
}
