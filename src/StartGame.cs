/*
 * On the main camera: keeps the local player, the object named "Local_Player", for the camera's
 * scripts and the missions, which read it in their Start.
 */
using UnityEngine;

public class StartGame : MonoBehaviour {

	public GameObject Player;

	void Awake () {
		if (!Player)
			Player = GameObject.Find("Local_Player");
	}
}
