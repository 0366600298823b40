/*
 * Snaps this object to its stored local position and Euler-angle rotation when called.
 */
using UnityEngine;

public class Pick_up_object : MonoBehaviour {
	public Vector3 position;
	public Vector3 rotation;
	public void transform_object()
	{
		transform.localPosition = position;
		transform.localRotation = Quaternion.Euler(rotation);
	}
}
