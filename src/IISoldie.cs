/*
 * While enabled, walks its object toward finih at a walking speed, turned to face it. AI_police
 * switches it on to go round obstacles toward the player.
 */
using UnityEngine;

public class IISoldie : MonoBehaviour {

	public Transform finih;
	float speed = 2f;

	void Update () {
		if (finih) {
			// Kept at its own height, so it walks on the ground rather than toward the target's pivot.
			Vector3 goal = new Vector3(finih.position.x, transform.position.y, finih.position.z);
			transform.position = Vector3.MoveTowards(transform.position, goal, speed * Time.deltaTime);
			if (goal != transform.position) {
				transform.rotation = Quaternion.LookRotation(goal - transform.position);
			}
		}
	}
}
