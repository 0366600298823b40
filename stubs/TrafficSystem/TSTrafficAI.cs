// Stand-in for the traffic system asset's driver AI: keeps its agent at a cruising speed, straight ahead.
using UnityEngine;

public class TSTrafficAI : MonoBehaviour
{
	public delegate void OnUpdateAIDelegate(float steering, float brake, float throttle, bool isUpSideDown);
	public delegate void GetCarSpeedDelegate(out float carSpeed);

	public event OnUpdateAIDelegate OnUpdateAI;
	public event GetCarSpeedDelegate UpdateCarSpeed;

	public float cruiseSpeed = 8f;

	void FixedUpdate()
	{
		float speed = 0f;
		if (UpdateCarSpeed != null) UpdateCarSpeed(out speed);
		float throttle = speed < cruiseSpeed ? 1f : 0f;
		float brake = speed > cruiseSpeed ? 1f : 0f;
		bool upSideDown = transform.up.y < 0f;
		if (OnUpdateAI != null) OnUpdateAI(0f, brake, throttle, upSideDown);
	}
}
