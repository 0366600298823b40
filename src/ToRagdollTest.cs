/*
 * Switches the player's body between animation and ragdoll. With the ragdoll on, the rigidbodies
 * of the body parts (those below the player, not its own) are set free and the animator stops;
 * off, the parts are kinematic again and the animator runs. toggle is the state last asked for.
 */
using UnityEngine;

public class ToRagdollTest : MonoBehaviour {

	public bool toggle;

	void Start () {
		SetRagdoll(toggle);
	}

	public void SetRagdoll (bool isRagdoll) {
		foreach (Rigidbody part in GetComponentsInChildren<Rigidbody>()) {
			if (part.gameObject != gameObject)
				part.isKinematic = !isRagdoll;
		}
		GetComponentInChildren<Animator>().enabled = !isRagdoll;
	}
}
