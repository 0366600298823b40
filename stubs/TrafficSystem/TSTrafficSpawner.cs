// Stand-in for the traffic system asset's spawner: keeps the traffic amount, its cars and their parking spot.
using UnityEngine;

public class TSTrafficSpawner : MonoBehaviour
{
	public int amount;
	public GameObject[] TrafficCars = new GameObject[0];
	public Vector3 unusedCarsPosition;
}
