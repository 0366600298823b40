// Stand-in for the traffic system asset's spawner: keeps the traffic amount, its cars and their parking spot.
using System.Linq;
using UnityEngine;

public class TSTrafficSpawner : MonoBehaviour
{
	public int amount;
	public GameObject[] TrafficCars = new GameObject[0];
	public Vector3 unusedCarsPosition;

	// It spawns none: the cars it holds are the level's traffic cars, driven by the traffic AI.
	void Awake()
	{
		TrafficCars = GameObject.FindGameObjectsWithTag("TrafficCar").Where(car => car.GetComponent<TSTrafficAI>()).ToArray();
	}
}
