// Stand-in for the traffic system asset's wheel: holds its suspension compression and anti-roll bar force.
using UnityEngine;

public class TSSimpleCar_Wheel : MonoBehaviour
{
	public float compression;
	public float AntiRollBarForce;
}
