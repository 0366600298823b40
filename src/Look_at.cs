/*
 * Holds this object Height_offset above Pos_target and turns it about the vertical axis to face
 * the main camera, which is found once in Start.
 */
using UnityEngine;

public class Look_at : MonoBehaviour {

	[HideInInspector] public GameObject Look_Target;

	public GameObject Pos_target;
	public float Height_offset;


	void Start () {
		Look_Target = Camera.main.gameObject;
	}

	void Update () {

		if(Pos_target){
			transform.position = new Vector3(Pos_target.transform.position.x, Pos_target.transform.position.y + Height_offset, Pos_target.transform.position.z);
		}

		Quaternion Rot_Looking = Quaternion.RotateTowards (transform.rotation, Quaternion.LookRotation (Look_Target.transform.position - transform.position), 100);	
		// Only the yaw is kept, so the object stays upright whatever the camera height.
		transform.rotation = Quaternion.Euler(0, Rot_Looking.eulerAngles.y, 0);
	
	
	}
}
