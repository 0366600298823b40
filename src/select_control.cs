/*
 * Moves the player into and out of the vehicle in control_object. button_USE alternates between
 * GetIn and GetOut. These reparent the player under the car, hide or restore its body, physics and
 * controller, swap the on-screen control buttons, retarget the camera and radar, and pass input to
 * CarControl. Each frame, Update scales the radar with the car's speed and forces an exit once the
 * car's HP reaches zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class select_control : MonoBehaviour {


	public GameObject button_control_player;
	public GameObject button_control_Vehicle;
	public GameObject control_object;
	public GameObject player;
	
	private GTA_Controller GTA_Controller_scr;
	private GTA_CameraOrbit GTA_CameraOrbit_scr;
	private UI_element UI_element_scr;
	
	public Radar radar;
	
	private CarControl car;
	
	/// <summary>
	/// 0 means the next press gets in; 1 means it gets out.
	/// </summary>
	public int state_USE;
    public AudioSource start_engine;
	
	
    void Start () 
	{
		player = GetComponent<StartGame>().Player;
		GTA_Controller_scr = player.GetComponent<GTA_Controller>();
		GTA_CameraOrbit_scr = GetComponent<GTA_CameraOrbit>();
		UI_element_scr = GetComponent<UI_element>();
	}
	
	void Update () 
	{
		if(control_object != null)
		{
			HP_obj HP_obj_scr = control_object.GetComponent<HP_obj>();
			// Acts only while UI_element.status_player marks the player as in a vehicle. GetOut
			// clears control_object, so this frame and later ones skip the rest.
			if(HP_obj_scr.HP <= 0 & UI_element.status_player)
			{
				UI_element.HP_player = 0;
				GetOut ();
				state_USE = 0;
				return;
			}

            car = control_object.GetComponent<CarControl>();

            // Mathf.Lerp clamps its factor to 0..1. At rest the radar gets 60 and 45, at half
            // maxSpeed 80 and 60, and at or above maxSpeed 100 and 75.
            radar.renderSize = Mathf.Lerp(60f,100f, car.Speed / car.maxSpeed);
            radar.radarDistance = Mathf.Lerp(45f,75f, car.Speed / car.maxSpeed);
		}
	}
	
	public void button_USE()
	{
		// No switch happens while the car is in pursuit or a steal is in progress.
		if(!control_object.GetComponent<CarControl>().search_target & !IK_Manager.current_is_stealing)
		{
			if (state_USE == 0)
			{
				GetIn ();
				state_USE = 1;
			}
			else
			{
				GetOut ();
				state_USE = 0;
			}
			UI_element_scr.anim_image_warp.Play ("Locate_Disable");
		}
	}
	
	
	void GetIn ()
	{
        // id_car_size is 1 for the two vehicles named here and 0 for every other vehicle; it is
        // passed on to EnterCar.
        if (control_object.name == "Car_medic" | control_object.name == "Car_pizza")
        {
            GTA_CameraOrbit_scr.id_car_size = 1;
        }
        else
        {
            GTA_CameraOrbit_scr.id_car_size = 0;
        }

        start_engine.Play ();
		UI_element.status_player = true;
		UI_element_scr.button_select_weapon.gameObject.SetActive (false);
		
		GTA_CameraOrbit_scr.EnterCar (control_object.transform, GTA_CameraOrbit_scr.id_car_size, true);
		GTA_CameraOrbit_scr.isCameraOrbit = false;
		// The player is parented and made kinematic before being moved onto the car. It then rides
		// with the car, and its collider, now a trigger, does not push against it.
		player.transform.parent = control_object.transform;
		off_player ();
		button_control_player.SetActive (false);
		button_control_Vehicle.SetActive (true);
		
		player.transform.position = control_object.transform.position;
		
		GetComponent<GTA_CameraOrbit> ().smoothFollow_Vehicle = true;
		
		
		CarControl car_scr = control_object.GetComponent<CarControl> ();
		car_scr.controlsEnabled = true;
		
		radar.mainTarget = control_object;
		

		// If the car has a driver seat, the body is shown again at the seat with input and
		// movement locked, and the driving animation plays.
		if(car_scr.position_driver)
		{
			GTA_Controller_scr.body_renderer.SetActive(true);
			GTA_Controller_scr.isCanInput = false;
			GTA_Controller_scr.isCanMove = false;
			GTA_Controller_scr.transform.position = car_scr.position_driver.position;
			GTA_Controller_scr.transform.rotation = car_scr.position_driver.rotation;
			GTA_Controller_scr.a.Play ("driving");
		}
	}

	
	void GetOut ()
	{
		UI_element.status_player = false;
		UI_element_scr.button_select_weapon.gameObject.SetActive (true);
		GTA_CameraOrbit_scr.EnterCar (player.transform, -1, false);

		if (GTA_Controller_scr.IS_AIMING)
		{
			GTA_CameraOrbit_scr.isCameraOrbit = true;
		}
		else
		{
			GTA_CameraOrbit_scr.isCameraOrbit = false;
		}
		
		// Set while still parented, so the offset is in the car's space: 1.5 to the left and 0.5
		// up. Unparenting then keeps that world position.
		player.transform.localPosition = new Vector3(-1.5f, 0.5f, 0f);
		player.transform.parent = null;
		on_player ();
		button_control_player.SetActive (true);
		button_control_Vehicle.SetActive (false);

		GetComponent<GTA_CameraOrbit>().smoothFollow_Vehicle = false;
		
		control_object.GetComponent <CarControl>().controlsEnabled = false;
		// Leaving above speed 20 starts the controller's Drop coroutine, with the player left as a
		// kinematic trigger.
		if(control_object.GetComponent<CarControl>().Speed > 20)
		{
			StartCoroutine(GTA_Controller_scr.Drop_start());
			player.GetComponent<CapsuleCollider>().isTrigger = true;
			player.rigidbody.isKinematic = true;
			GTA_Controller_scr.Drop = true;
		}
		
		// Cleared only after the last reads of its CarControl above.
		control_object = null;
		radar.mainTarget = player;
		
		GTA_Controller_scr.isCanInput = true;
		GTA_Controller_scr.isCanMove = true;
		GTA_Controller_scr.a.Play ("DirectionalMovement");
	}


	
	/// <summary>
	/// Hides the body and weapon and takes the player out of physics; on_player undoes each step.
	/// </summary>
	void off_player ()
	{
		player.GetComponent <GTA_Controller>().body_renderer.gameObject.SetActive(false);
		player.GetComponent <GTA_Controller>().weapon_bon.gameObject.SetActive(false);
		
		player.GetComponent <CapsuleCollider>().isTrigger = true;
		player.GetComponent<GTA_Controller>().enabled = false;
		player.rigidbody.isKinematic = true;
	}
	
	void on_player ()
	{
		player.GetComponent <GTA_Controller>().body_renderer.gameObject.SetActive(true);
		player.GetComponent <GTA_Controller>().weapon_bon.gameObject.SetActive(true);
		
		player.GetComponent <CapsuleCollider>().isTrigger = false;
		player.GetComponent<GTA_Controller>().enabled = true;
		player.rigidbody.isKinematic = false;
	}
}
