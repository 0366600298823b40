/*
 * Drives one vehicle each frame: it converts rigidbody speed to km/h, derives engine RPM from the
 * front wheels, shifts gears, then sets wheel torque, steering and brakes. Control of the wheels
 * comes from one of three sources: TSTrafficAI callbacks (OnAIUpdate, UpdateCarSpeed) while the
 * car is traffic, keyboard or touch input while controlsEnabled is set, or a chase routine for
 * police cars the player isn't driving. Each handoff away from the AI unsubscribes both events and
 * disables TSTrafficAI and TSNavigation, and the reverse handoff restores them. The flags
 * search_target, upSideAI and crashed record who holds the car, so each handoff runs only once.
 * When HP_obj's HP reaches zero, the car raises the static wanted level and stops, then after a 10
 * second timer it is restored at RESPAWN or destroyed.
 */
using UnityEngine;
using System;
public class CarControl: MonoBehaviour {
	public WheelCollider[] Wheel_coll;
	public Transform[] Wheel_Mesh;
	public float Speed;
	[HideInInspector]
	public GameObject Point_resp_Police;
	[HideInInspector]
	public GameObject player;
	/// <summary>
	/// Update reads HP from this every frame, so the car is expected to carry an HP_obj.
	/// </summary>
	private HP_obj HP_obj_scr;
	/// <summary>
	/// Filled from GetComponentsInChildren, so it includes the Point_resp_Police transform itself
	/// as well as its children.
	/// </summary>
	private Transform[] Point_resp;
	[HideInInspector]
	public float timer_resp;
	[HideInInspector]
	public float dist_my_pl;
	[HideInInspector]
	public float dist_pl_PR;
	[HideInInspector]
	public float brake;
	[HideInInspector]
	public float steering;
	[Header("-------CAR SETUP-------")]
	public float[] GearRatio = new float[6] {4.31f, 2.71f, 1.88f, 1.41f, 1.13f, 0.93f};
	public float EngineTorque = 600.0f;
	public float MaxEngineRPM = 3000.0f;
	public float MinEngineRPM = 1000.0f;
	public float SteerAngle = 10.0f;
	public float maxSpeed = 100.0f;
	[HideInInspector]
	public float brakeTorque = 200.0f;
	[HideInInspector]
	public float inputSteer;
	[HideInInspector]
	public float RotationValue;
	[HideInInspector]
	public float motorInput;
	[HideInInspector]
	public float EngineRPM;
	public bool police;
	public bool isDontDestroy;
	public Transform Police_Human_Pref;
	[HideInInspector]
	public bool active_cop;
	[HideInInspector]
	public bool crit_dist;
	[HideInInspector]
	public bool crashed;
	/// <summary>
	/// True while a police car has detached its traffic AI to chase the player.
	/// </summary>
	[HideInInspector]
	public bool search_target;
	/// <summary>
	/// True while player input has taken this car from its traffic AI, so the re-enable branch
	/// knows it must hand the car back.
	/// </summary>
	[HideInInspector]
	public bool upSideAI; 
	[HideInInspector]
	public bool controlsEnabled;
	public int CurrentGear;
	public Transform COM;
	private AudioSource engine_audio;
	private Vector2 touchPosition;
	private Transform resp;
	private Transform myTransform;
	private Rigidbody bodies;
	private Rigidbody body;
	private TSTrafficAI trafficAI;
	private TSNavigation TSNavigation_scr;
	public Transform position_driver;
	public Transform position_passenger;
	private Vector3 localspeed;

	void Awake() {
		myTransform = transform;
		body = GetComponent<Rigidbody> ();
		trafficAI = GetComponent<TSTrafficAI> ();
		TSNavigation_scr = GetComponent<TSNavigation> ();
		if (GetComponent<HP_obj>()) {
			HP_obj_scr = GetComponent<HP_obj> ();
		}
	}
	void Start() {
		// AI cars hand wheel control to the callbacks. Cars without AI hold their front brakes so
		// they stay parked.
		if (trafficAI != null) {
			trafficAI.OnUpdateAI += OnAIUpdate;
			trafficAI.UpdateCarSpeed += UpdateCarSpeed;
		} else {
			Wheel_coll[0].brakeTorque = 100f;
			Wheel_coll[1].brakeTorque = 100f;
		}
		// Point_resp_Police and RESPAWN must exist in the scene, or the lines that follow fail.
		Point_resp_Police = GameObject.Find ("Point_resp_Police");
		resp = GameObject.Find ("RESPAWN").transform;
		Point_resp = Point_resp_Police.GetComponentsInChildren<Transform>();
		rigidbody.centerOfMass = new Vector3(COM.localPosition.x, COM.localPosition.y, COM.localPosition.z);
		engine_audio = GetComponent<AudioSource>();
		controlsEnabled = false;
		crashed = false;
		crit_dist = false;
		timer_resp = 10f;
	}
	void Update() {
		// Converts m/s to km/h. Drag is speed / 300, e.g. 150 km/h gives 0.5, then it is clamped
		// to 0.05..5, so below 15 km/h drag stays at 0.05.
		Speed = rigidbody.velocity.magnitude * 3.6f;
		rigidbody.drag = Speed / 300f;
        // Average front-wheel rpm times the current ratio, e.g. 500 rpm in gear 0 gives 2155.
        EngineRPM = (Wheel_coll[0].rpm + Wheel_coll[1].rpm) / 2f * GearRatio[CurrentGear];
		rigidbody.drag = Mathf.Clamp(rigidbody.drag, 0.05f, 5f);
		ShiftGears();
		if (HP_obj_scr.HP > 0) {
			if(police && !controlsEnabled) {//COP------------
				if(player != null) {
					if(UI_element.indicator_cop_level > 0) {
						dist_my_pl = Vector3.Distance(myTransform.position, player.transform.position);
						if(dist_my_pl < 100f) {
							// The first frame within 100 m detaches the AI. After that, within 20
							// m and while UI_element.status_player is false, all four wheels get
							// 700 brake torque. Once speed is under 15 km/h, the officer object is
							// activated and search_target is cleared, so that step runs only once.
							if(!search_target && !crit_dist) {
								rigidbody.centerOfMass = new Vector3(COM.localPosition.x, COM.localPosition.y, COM.localPosition.z);
								trafficAI.OnUpdateAI -= OnAIUpdate;
								trafficAI.UpdateCarSpeed-= UpdateCarSpeed;
								trafficAI.enabled = false;
								TSNavigation_scr.enabled = false;
								search_target = true;
							}
							else if(dist_my_pl < 20f && !UI_element.status_player) {
								if(Speed < 15f && search_target) {
									UI_element.police_obj = null;
									Police_Human_Pref.gameObject.SetActive(true);
									search_target = false;
								}
								Wheel_coll[0].brakeTorque = 700f;
								Wheel_coll[1].brakeTorque = 700f;
								Wheel_coll[2].brakeTorque = 700f;
								Wheel_coll[3].brakeTorque = 700f;
								crit_dist = true;
							}
						}
						else if(dist_my_pl < 100 + UI_element.indicator_cop_level * 20) {
							if(crit_dist) {
								Police_Human_Pref.gameObject.SetActive(false);
								Police_Human_Pref.parent = myTransform;
								crit_dist = false;
							}
							for(int i = 0; i < Point_resp.Length; i++) {
								dist_pl_PR = Vector3.Distance(player.transform.position, Point_resp[i].position);
								if (dist_pl_PR < 100f && dist_pl_PR > 80 - UI_element.indicator_cop_level * 10) {
									transform.position = new Vector3(	Point_resp[i].position.x + UnityEngine.Random.Range(0, 15),
					                                                 	Point_resp[i].position.y,
					                                                    Point_resp[i].position.z + UnityEngine.Random.Range(0, 15));
									myTransform.rotation = Quaternion.Euler(0f, 0f, 0f);
								}
							}
						}
					}
					// Once unwanted, a car whose AI the chase took (chasing, or parked by its officer or
					// after the player ran off) gets it back; a car the player just left waits for
					// the upSideAI branch below.
					else if(!trafficAI.enabled && !upSideAI) {
						rigidbody.centerOfMass = new Vector3(COM.localPosition.x, COM.localPosition.y, COM.localPosition.z);
						trafficAI.enabled = true;
						trafficAI.OnUpdateAI += OnAIUpdate;
						trafficAI.UpdateCarSpeed += UpdateCarSpeed;
						TSNavigation_scr.enabled = true;
						crit_dist = false;
						search_target = false;
					}
				}
				else {
					// Keeps looking up the player by name each frame until it is found.
					player = GameObject.Find ("Local_Player");
				}
			}
			// Pitch is 1 + |RPM / max|, capped at 2, and volume is |RPM / max|. For example, at
			// 1500 RPM with a maximum of 3000, pitch is 1.5 and volume is 0.5.
			engine_audio.pitch = Mathf.Abs (EngineRPM / MaxEngineRPM) + 1;
			engine_audio.volume = Mathf.Abs (EngineRPM / MaxEngineRPM);
			if(engine_audio.pitch>2) {
				engine_audio.pitch = 2;
			}
			//-----check movement----
			if(Speed > maxSpeed) {
				Wheel_coll[0].motorTorque = 0f;
				Wheel_coll[1].motorTorque = 0f;
			}
			else {
				Wheel_coll[0].motorTorque = EngineTorque / GearRatio [CurrentGear] * motorInput;
				Wheel_coll[1].motorTorque = EngineTorque / GearRatio [CurrentGear] * motorInput;
			}
			//---------control------
			if(controlsEnabled && !search_target) {
				// A player who takes a police car while unwanted sets cop_level to 1.05.
				if(UI_element.indicator_cop_level == 0 && police) {
					UI_element.cop_level = 1.05f;
					crit_dist = true;
				}
				// Runs on the first frame the player drives a traffic car; upSideAI keeps it from
				// repeating.
				if(trafficAI != null && !upSideAI) {
					rigidbody.centerOfMass = new Vector3(COM.localPosition.x, COM.localPosition.y, COM.localPosition.z);
					trafficAI.OnUpdateAI -= OnAIUpdate;
					trafficAI.UpdateCarSpeed-= UpdateCarSpeed;
					trafficAI.enabled = false;
					TSNavigation_scr.enabled = false;
					Wheel_coll[0].brakeTorque = 0f;
					Wheel_coll[1].brakeTorque = 0f;
					Wheel_coll[2].brakeTorque = 0f;
					Wheel_coll[3].brakeTorque = 0f;
					upSideAI = true;
				}
				if(Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.Android) {
					motorInput = Input.GetAxis ("Vertical");
					inputSteer = Input.GetAxis ("Horizontal");
				}
				if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) {
					Multitach_control();
				}
				Wheel_coll[0].steerAngle = SteerAngle * inputSteer;
				Wheel_coll[1].steerAngle = SteerAngle * inputSteer;
				Wheel_coll[0].brakeTorque = 0f;
				Wheel_coll[1].brakeTorque = 0f;
				Wheel_coll[2].brakeTorque = 0f;
				Wheel_coll[3].brakeTorque = 0f;
			}
			else if (trafficAI != null && upSideAI && !search_target) {
				trafficAI.enabled = true;
				trafficAI.OnUpdateAI += OnAIUpdate;
				trafficAI.UpdateCarSpeed += UpdateCarSpeed;
				TSNavigation_scr.enabled = true;
				rigidbody.centerOfMass = new Vector3(COM.localPosition.x, COM.localPosition.y, COM.localPosition.z);
				upSideAI = false;
				Wheel_coll[0].brakeTorque = 0f;
				Wheel_coll[1].brakeTorque = 0f;
				Wheel_coll[2].brakeTorque = 0f;
				Wheel_coll[3].brakeTorque = 0f;
			}
			// A police car braking by the player on foot keeps its 700 brake torque.
			else if(!crit_dist) {
				motorInput = 0f;
				inputSteer = 0f;
				Wheel_coll[0].brakeTorque = 100f;
				Wheel_coll[1].brakeTorque = 100f;
				Wheel_coll[2].brakeTorque = 100f;
				Wheel_coll[3].brakeTorque = 100f;
			}
		}
		else if(crashed == false) {
			if(police == false) {
				UI_element.cop_level = UI_element.cop_level + 0.3f;
			}
			else {
				UI_element.cop_level = UI_element.cop_level + 0.5f;
			}
			if(police) {
				search_target = false;
			}
			//---------dref AI----------
			if(trafficAI != null) {
				trafficAI.OnUpdateAI-= OnAIUpdate;
				trafficAI.UpdateCarSpeed-= UpdateCarSpeed;
				trafficAI.enabled = false;
				TSNavigation_scr.enabled = false;
			}
			Wheel_coll[0].motorTorque = 0f;
			Wheel_coll[1].motorTorque = 0f;
			Wheel_coll[2].motorTorque = 0f;
			Wheel_coll[3].motorTorque = 0f;
			timer_resp = 10f;
			crashed = true;
		}
		else if(timer_resp > 0) {
			timer_resp = timer_resp - Time.deltaTime;
			// On expiry, HP is reset and select_material makes HP_obj repaint the car. AI cars
			// rejoin traffic; cars without AI are destroyed unless isDontDestroy is set. The car
			// then moves to RESPAWN.
			if(timer_resp <= 0) {
				HP_obj_scr.HP = 100;
				HP_obj_scr.dest = false;
				HP_obj_scr.select_material = true;
				if(trafficAI != null) {
					trafficAI.enabled = true;
					trafficAI.OnUpdateAI += OnAIUpdate;
					trafficAI.UpdateCarSpeed += UpdateCarSpeed;
					TSNavigation_scr.enabled = true;
				}
				else {
					if(!isDontDestroy) {
						Destroy(gameObject);
					}
				}
				Wheel_coll[0].motorTorque = 0f;
				Wheel_coll[1].motorTorque = 0f;
				myTransform.position = resp.position;
				crit_dist = false;
				upSideAI = false;
				crashed = false;
			}
		}
		// Runs in every state. With reverse input above 20 km/h, the rear wheels brake at 100;
		// otherwise the rear brakes are released, overriding any rear value set earlier this
		// frame.
		if(motorInput < 0 && Speed > 20f) {
			Wheel_coll[2].brakeTorque = 100f;
			Wheel_coll[3].brakeTorque = 100f;
		}
		else {
			Wheel_coll[2].brakeTorque = 0f;
			Wheel_coll[3].brakeTorque = 0f;
			if(motorInput >= 0) {
				Wheel_coll[2].brakeTorque = 0f;
				Wheel_coll[3].brakeTorque = 0f;
			}
		}
	}
	/// <summary>
	/// Steering is clamped to ±1 and scaled to 40°. The 0..1 brake input times brakeTorque is
	/// applied to all wheels. Below 30 km/h all four wheels are driven at 220 / ratio × throttle;
	/// above that, only the rear torque is zeroed. The brake field jumps to 1 on any braking and
	/// decays by 0.05 per call.
	/// </summary>
	public void OnAIUpdate(float steering, float brake, float throttle, bool isUpSideDown) {
		float steerAngle = 40.0f * Mathf.Clamp(steering, -1.0f, 1.0f);
		float braking = brakeTorque * brake;
		Wheel_coll[0].steerAngle = steerAngle; 
		Wheel_coll[1].steerAngle= steerAngle;
		Wheel_coll[0].brakeTorque = braking;
		Wheel_coll[1].brakeTorque = braking;
		if(Speed < 30f) {
			for(int i = 0; i < Wheel_coll.Length; i++) {
				Wheel_coll[i].motorTorque = 220f / GearRatio[CurrentGear] * throttle;
			}
		}
		else {
			Wheel_coll[2].motorTorque = 0f;
			Wheel_coll[3].motorTorque = 0f;
		}
		Wheel_coll[2].brakeTorque = braking;
		Wheel_coll[3].brakeTorque = braking;
		if(braking != 0f) {
			this.brake += 1.0f;
		}
		else {
			this.brake -= 0.05f;
		}
		this.brake = Mathf.Clamp01(this.brake);
	}

	/// <summary>
	/// The touch zones lie in the bottom strip, below height / 3.5. The far right (x &gt; width /
	/// 1.18) accelerates and the band from width / 1.5 to width / 1.18 reverses; a later touch
	/// overrides an earlier one. x &lt; width / 7 (integer division) steers left and width / 7 to
	/// width / 3 steers right, each easing toward its target at 2 × deltaTime. A touch ending in a
	/// steering zone resets steering to 0.
	/// </summary>
	void Multitach_control() {
		if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) {
			motorInput = 0;
			if(Input.touchCount > 0) {
				for (int i = 0; i < Input.touchCount; ++i) {
					Touch touch = Input.touches[i];
					touchPosition = Input.GetTouch (i).position;
					if(touchPosition.x > Screen.width / 1.18f && touchPosition.y < Screen.height / 3.5f) {
						motorInput = 1f;
					}
					if(touchPosition.x > Screen.width / 1.5f && touchPosition.x < Screen.width / 1.18f && touchPosition.y < Screen.height / 3.5f) {
						motorInput = -1f;
					}
					if(touchPosition.x < Screen.width / 7 && touchPosition.y < Screen.height / 3.5f) {
						inputSteer = Mathf.Lerp (inputSteer, -1, Time.deltaTime * 2);
						if (Input.GetTouch (i).phase == TouchPhase.Ended) inputSteer = 0;
					}
					if(touchPosition.x > Screen.width / 7 && touchPosition.x < Screen.width / 3 && touchPosition.y < Screen.height / 3.5f) {
						inputSteer = Mathf.Lerp (inputSteer, 1, Time.deltaTime * 2);
						if (Input.GetTouch (i).phase == TouchPhase.Ended) inputSteer = 0;
					}
				}
			}
		}
	}
	/// <summary>
	/// Passed to TSTrafficAI as an out callback. Rotating a vector keeps its length, so this is the
	/// world speed in m/s.
	/// </summary>
	public void UpdateCarSpeed(out float carSpeed) {
		localspeed = myTransform.InverseTransformDirection(body.velocity);
		carSpeed = localspeed.magnitude;
	}
	/// <summary>
	/// At or above max RPM, the gear becomes the first index whose front-left rpm × ratio is under
	/// the maximum. For example, at 700 rpm with a maximum of 3000, gear 0 gives 3017 and gear 1
	/// gives 1897, so the result is gear 1. At or below min RPM, the search runs from the top gear
	/// down for the first result above the minimum. If nothing matches, the gear is kept.
	/// </summary>
	void ShiftGears() {
		if(EngineRPM >= MaxEngineRPM) {
			int AppropriateGear = CurrentGear;
			for(int i = 0; i < GearRatio.Length; i ++ ) {
				if(Wheel_coll[0].rpm * GearRatio [i] < MaxEngineRPM) {
					AppropriateGear = i;
					break;
				}
			}
			CurrentGear = AppropriateGear;
		}
		if(EngineRPM <= MinEngineRPM) {
			int AppropriateGear = CurrentGear;
			for(int j = GearRatio.Length-1; j >= 0; j -- ) {			
				if(Wheel_coll[0].rpm * GearRatio [j] > MinEngineRPM ) {
					AppropriateGear = j;
					break;
				}
			}
			CurrentGear = AppropriateGear;
		}
	}
}
