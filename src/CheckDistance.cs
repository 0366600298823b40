/*
 * Recomputes the distance from this object to target every frame into the public distance field.
 */
using UnityEngine;

public class CheckDistance : MonoBehaviour {
	
	public Transform target;
	public float distance;
	
	void Update ()
	{
		distance = Vector3.Distance(transform.position, target.position);
	}
}
