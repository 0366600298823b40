/*
 * Drives a pursuit car toward target_tracking through its CarControl. Each frame while
 * CarControl.search_target is set, Sensors casts forward and side rays, sets rear brake torque and
 * an avoidance steer, and may start a timed reverse. Move then sets the motor input. GetSteer
 * replaces the steer with one aimed at the target when no side ray flagged an obstacle, or while
 * reversing. The reverse flag and inSector link these steps, so their order in Update matters.
 * With no target, the player held by CarControl is taken as the target.
 */
using UnityEngine;

public class car_sensor_AI : MonoBehaviour {

	
	private CarControl CarControl_scr;
	public Transform target_tracking;
	private bool reverse;
	/// <summary>
	/// Seconds left in the current reverse; set back to 2 each time a reverse ends.
	/// </summary>
	private float timer_reverse = 2f;
	/// <summary>
	/// Set by Sensors when any ray other than the centre one hits something not tagged TrafficCar.
	/// While it is set and the car is not reversing, target steering is skipped so the avoidance
	/// steer stays in place.
	/// </summary>
	private bool inSector;

	public float avoidSpeed = 10f;
	public float decellarationSpeed = 10f;
	public float sensorLength = 15f;
	public float frontSensorStartPoint = 2f;
	public float frontSensorSideDist = 1f;
	public float frontSensorsAngle = 5f;
	public float sidewaySensorLength = 2f;


	void Awake()
	{
		CarControl_scr = GetComponent<CarControl>();
	}

	void Start () {
	
	}
	

	void Update () {
		if(target_tracking != null)
		{
			// A reverse lasts 2 seconds of game time, then forward driving resumes.
			if(reverse)
			{
				timer_reverse -= Time.deltaTime;
				if(timer_reverse <= 0)
				{
					reverse = false;
					timer_reverse = 2f;
				}
			}

			if(CarControl_scr.search_target)
			{
				Sensors ();
				Move ();
				if(!inSector | reverse)
				{
					GetSteer();
				}
			}

		}
		else
		{
			if(CarControl_scr.player != null)
			{
				target_tracking = CarControl_scr.player.transform;
			}

		}

	}

	void GetSteer ()
	{
		Vector3 relativeVector = transform.InverseTransformPoint(new Vector3(target_tracking.position.x, transform.position.y, target_tracking.position.z));
		// x over magnitude is the sine of the target's bearing in the car's local frame. A target
		// 30 degrees to the right gives 0.5, so a SteerAngle of 20 gives newSteer 10 and a wheel
		// angle of 30. A target dead ahead or behind gives 0.
		float newSteer = CarControl_scr.SteerAngle * (relativeVector.x / relativeVector.magnitude);

		if(!reverse)
		{
			CarControl_scr.Wheel_coll [0].steerAngle = newSteer * 3f;
			CarControl_scr.Wheel_coll [1].steerAngle = newSteer * 3f;
		}
		else
		{
			// The sign flips when reversing, because turning the wheels the same way while backing
			// up swings the nose the opposite way.
			CarControl_scr.Wheel_coll [0].steerAngle = -newSteer * 3f;
			CarControl_scr.Wheel_coll [1].steerAngle = -newSteer * 3f;
		}
	}

	void Move ()
	{
		// Input is 1.5 forward while at or under maxSpeed and not reversing; otherwise it is -1,
		// which slows the car or backs it up.
		if(CarControl_scr.Speed <= CarControl_scr.maxSpeed  & !reverse)
		{
			CarControl_scr.motorInput = 1.5f;
		}
		else{
			CarControl_scr.motorInput = -1f;
		}
	}

	void Sensors ()
	{
		float avoidSensitive = 0f;
		// The distance of the nearest hit that flags a sensor.
		float nearest = sensorLength;
		Vector3 sensorStarPos;
		// Two forward rays fanned frontSensorsAngle degrees to either side about the car's up
		// axis: the first leans right and is used by the right sensor, the second leans left.
		Vector3 directionAngle1 = (Quaternion.AngleAxis(frontSensorsAngle, transform.up) * transform.forward);
		Vector3 directionAngle2 = (Quaternion.AngleAxis(-frontSensorsAngle, transform.up) * transform.forward);
		RaycastHit hit;


		//Front sensores
		inSector = false;
		sensorStarPos = transform.position;
		sensorStarPos += transform.forward * frontSensorStartPoint;
		sensorStarPos += transform.up * 0.3f;

		//--center
		if(Physics.Raycast(sensorStarPos, transform.forward, out hit, sensorLength))
		{
			// Every sensor ignores objects tagged TrafficCar.
			if(hit.transform.tag != "TrafficCar")
			{
				// Only the rear wheels, indices 2 and 3, are braked, using decellarationSpeed as
				// torque; a miss releases them.
				CarControl_scr.Wheel_coll[2].brakeTorque = decellarationSpeed;
				CarControl_scr.Wheel_coll[3].brakeTorque = decellarationSpeed;
				CarControl_scr.motorInput = -1f;
				Debug.DrawLine(sensorStarPos, hit.point, Color.red);
			}
		}
		else
		{
			CarControl_scr.Wheel_coll[2].brakeTorque = 0f;
			CarControl_scr.Wheel_coll[3].brakeTorque = 0f;
		}

		//--right
		sensorStarPos += transform.right * frontSensorSideDist;
		if(Physics.Raycast(sensorStarPos, transform.forward, out hit, sensorLength))
		{
			if(hit.transform.tag != "TrafficCar")
			{
				// Right-side hits push the sum negative, which steers left; a straight hit weighs
				// 1.25 and an angled one 0.75.
				avoidSensitive -= 1.25f;
				inSector = true;
				nearest = Mathf.Min(nearest, hit.distance);
				Debug.DrawLine(sensorStarPos, hit.point, Color.white);
			}
		}
		else if(Physics.Raycast(sensorStarPos, directionAngle1, out hit, sensorLength))
		{
			if(hit.transform.tag != "TrafficCar")
			{
				avoidSensitive -= 0.75f;
				inSector = true;
				nearest = Mathf.Min(nearest, hit.distance);
				Debug.DrawLine(sensorStarPos, hit.point, Color.white);
			}
		}

		//--left
		sensorStarPos = transform.position;
		sensorStarPos += transform.forward * frontSensorStartPoint;
		sensorStarPos -= transform.right * frontSensorSideDist;
		sensorStarPos += transform.up * 0.3f;
		if(Physics.Raycast(sensorStarPos, transform.forward, out hit, sensorLength))
		{
			if(hit.transform.tag != "TrafficCar")
			{
				avoidSensitive += 1.25f;
				inSector = true;
				nearest = Mathf.Min(nearest, hit.distance);
				Debug.DrawLine(sensorStarPos, hit.point, Color.white);
			}
		}
		else if(Physics.Raycast(sensorStarPos, directionAngle2, out hit, sensorLength))
		{
			if(hit.transform.tag != "TrafficCar")
			{
				avoidSensitive += 0.75f;
				inSector = true;
				nearest = Mathf.Min(nearest, hit.distance);
				Debug.DrawLine(sensorStarPos, hit.point, Color.white);
			}
		}

		//Sideway sensors
		if(Physics.Raycast(transform.position, transform.right, out hit, sidewaySensorLength))
		{
			if(hit.transform.tag != "TrafficCar")
			{
				avoidSensitive -= 0.75f;
				inSector = true;
				nearest = Mathf.Min(nearest, hit.distance);
				Debug.DrawLine(transform.position, hit.point, Color.white);
			}
		}
		if(Physics.Raycast(transform.position, -transform.right, out hit, sidewaySensorLength))
		{
			if(hit.transform.tag != "TrafficCar")
			{
				avoidSensitive += 0.75f;
				inSector = true;
				nearest = Mathf.Min(nearest, hit.distance);
				Debug.DrawLine(transform.position, hit.point, Color.white);
			}
		}

		// If nothing set a direction, one more forward ray from the left sensor point picks a side
		// from the world-space x of the hit normal: negative gives +1.25 (right), otherwise -1.25
		// (left).
		if(avoidSensitive == 0)
		{
			if(Physics.Raycast(sensorStarPos, transform.forward, out hit, sensorLength))
			{
				if(hit.transform.tag != "TrafficCar")
				{
					if(hit.normal.x < 0)
					{
						avoidSensitive = 1.25f;
						inSector = true;
					}
					else
					{
						avoidSensitive = -1.25f;
						inSector = true;
					}
					nearest = Mathf.Min(nearest, hit.distance);
					Debug.DrawLine(sensorStarPos, hit.point, Color.white);
				}
			}
		}


		// A flagged obstacle under 2 units away, at a speed under 2, starts the 2-second reverse.
		if(nearest < 2 & CarControl_scr.Speed < 2 & inSector)
		{
			reverse = true;
		}

		AvoidSteer (avoidSensitive);
		
	}

	void AvoidSteer(float senstivity){
		// Example: with avoidSpeed 10, a straight right-front hit plus a right-side hit sum to -2,
		// giving -20 degrees on both front wheels.
		CarControl_scr.Wheel_coll [0].steerAngle = avoidSpeed * senstivity;
		CarControl_scr.Wheel_coll [1].steerAngle = avoidSpeed * senstivity;
	}
}
