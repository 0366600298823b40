/*
 * While use_IK_Sit is set, pins a seated character's hands and feet to fixed points in this
 * object's local space, converting them to world positions in each IK pass of the Animator (the
 * engine takes IK goals only from OnAnimatorIK).
 */
using UnityEngine;

public class IK_Sit : MonoBehaviour 
{
	public bool use_IK_Sit;

	public Animator a;
	public Vector3 Pos_RH, Pos_LH, Pos_RF, Pos_LF;
	Quaternion Rot_RH, Rot_LH, Rot_RF, Rot_LF;

	
	void Start () 
	{
		// Overwrites any values set in the inspector for the four offsets.
		Pos_RH = new Vector3(0.26f, 1.38f, 0.34f);
		Pos_LH = new Vector3(-0.26f, 1.38f, 0.34f);

		Pos_RF = new Vector3(0.29f, 0.7f, 0.6f);
		Pos_LF = new Vector3(-0.14f, 0.7f, 0.6f);
	}
	
	public void OnAnimatorIK()
	{
		if(use_IK_Sit) {
		
			// A weight of 1 makes the goal fully replace the animated limb position.
			a.SetIKPosition(AvatarIKGoal.RightHand, transform.TransformPoint(Pos_RH));
			a.SetIKPositionWeight(AvatarIKGoal.RightHand,1);
			
			a.SetIKPosition(AvatarIKGoal.LeftHand, transform.TransformPoint(Pos_LH));
			a.SetIKPositionWeight(AvatarIKGoal.LeftHand,1);
			
			a.SetIKPosition(AvatarIKGoal.RightFoot, transform.TransformPoint(Pos_RF));
			a.SetIKPositionWeight(AvatarIKGoal.RightFoot,1);
			
			a.SetIKPosition(AvatarIKGoal.LeftFoot, transform.TransformPoint(Pos_LF));
			a.SetIKPositionWeight(AvatarIKGoal.LeftFoot,1);
		}
	}
}
