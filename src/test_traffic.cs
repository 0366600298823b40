/*
 * Debug keys: L sets the spawner amount to zero and parks every traffic car at unusedCarsPosition,
 * and O sets the amount to 40.
 */
using UnityEngine;

public class test_traffic : MonoBehaviour {
	TSTrafficSpawner scr_TSTrafficSpawner;
	void Update () {
	if (Input.GetKeyDown(KeyCode.L))
	 {
	scr_TSTrafficSpawner = GetComponent<TSTrafficSpawner>();
	scr_TSTrafficSpawner.amount = 0;
	 for (int a = 0; a<scr_TSTrafficSpawner.TrafficCars.Length; a++)
	  {
	scr_TSTrafficSpawner.TrafficCars[a].transform.position = scr_TSTrafficSpawner.unusedCarsPosition;
	  }
	 }
	if (Input.GetKeyDown(KeyCode.O))
	 {
	scr_TSTrafficSpawner = GetComponent<TSTrafficSpawner>();
	scr_TSTrafficSpawner.amount = 40;
	 }
	}
	 
}
