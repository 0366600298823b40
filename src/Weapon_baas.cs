/*
 * Turns selected bones toward a target after animation. Start puts the Animator into aiming, and
 * each LateUpdate, while use is set, eases every segment's bone_target toward a rotation that
 * faces the target from bone_original.
 */
using System;
using UnityEngine;

[Serializable]
public class BodySegment_test
{
	public Transform bone_target;

	public Transform bone_original;

	public float weight = 0.1f;
}

public class look : MonoBehaviour
{
	public BodySegment_test[] bs;

	public Transform target;

	public Animator a;

	public bool use;

	private void LateUpdate()
	{
		if (!use)
		{
			return;
		}
		for (int i = 0; i < bs.Length; i++)
		{
			BodySegment_test bodySegmentTest = bs[i];
			Quaternion lookRotation = Quaternion.LookRotation(target.position - bodySegmentTest.bone_original.position);
			// Weight is the share of the gap closed each frame, so 0.1 closes 10% per frame and
			// the speed depends on frame rate. LateUpdate runs after the Animator, so this result
			// overrides the animated pose.
			bodySegmentTest.bone_target.rotation = Quaternion.Slerp(bodySegmentTest.bone_target.rotation, lookRotation * bodySegmentTest.bone_original.rotation, bodySegmentTest.weight);
		}
	}

	private void Start()
	{
		a.SetBool("aiming", true);
	}
}
