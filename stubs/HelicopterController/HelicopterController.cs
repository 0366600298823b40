// Stand-in for the helicopter flight asset: lifts toward a height, pushes forward and turns on its inputs.
using UnityEngine;

public class HelicopterController : MonoBehaviour
{
	public float EffectiveHeight = 20f;
	public float EngineForce = 30f;
	public float ForwardForce = 20f;
	public float f_Move_X;
	public float f_Move_Y;

	const float TurnRate = 60f;
	Rigidbody body;

	void Awake()
	{
		body = GetComponent<Rigidbody>();
	}

	void FixedUpdate()
	{
		Vector3 v = body.velocity;
		// Climb or sink at up to 5 m/s, the height gap per second; EngineForce caps the acceleration.
		float wantedClimb = Mathf.Clamp(EffectiveHeight - transform.position.y, -5f, 5f);
		float lift = Mathf.Clamp(wantedClimb - v.y, -1f, 1f) * EngineForce;
		body.AddForce(Vector3.up * (lift * body.mass));
		// Forward push with air drag, so the speed settles at f_Move_Y x ForwardForce.
		body.AddRelativeForce(Vector3.forward * (f_Move_Y * ForwardForce * body.mass));
		body.AddForce(new Vector3(-v.x, 0f, -v.z) * body.mass);
		transform.Rotate(Vector3.up * (f_Move_X * TurnRate * Time.fixedDeltaTime));
	}
}
