/*
 * Turns this object to face Target on each frame, either snapping or easing in, and does nothing
 * while Target is null.
 */
using UnityEngine;

public class LookAtTargetController : MonoBehaviour
{

	public Transform Target;
	public bool smooth = true;
	public float damping = 6.0f;
	
	void Start() 
	{
		
	}
	
	void LateUpdate () 
	{
		if (Target != null)
		{
			if (smooth)
			{
				Quaternion lookAtRotation = Quaternion.LookRotation(Target.position - transform.position);
				// At 60 fps with damping 6, it covers a tenth of the remaining angle per frame.
				transform.rotation = Quaternion.Slerp(transform.rotation, lookAtRotation, Time.deltaTime * damping);
			}
			else
			{
				transform.LookAt(Target);
			}
		}
	}

}
