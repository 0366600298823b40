/*
 * One escape route of a bandit (Bandit.run_away_points[n]): the points it runs through in order
 * while fleeing.
 */
using System;
using UnityEngine;

[Serializable]
public class Run_Away_points
{
    public Transform[] points;
}
