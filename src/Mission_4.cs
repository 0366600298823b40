/*
 * Runs a scripted gym mission as a chain of numbered steps held in step_Mission. Steps does each
 * step's one-time setup: placing the dealer and the double, freezing or freeing the player, and
 * toggling buttons, gym pointers and messages. Update checks every frame for the condition that
 * ends the current step: a camera lerp finishing, a room being entered, or gym training starting,
 * draining power or stopping. Steps 6 and 10 come from Take_message, and step 14 from the
 * time_pause delay.
 */
using UnityEngine;
using System.Collections;

public class Mission_4 : MonoBehaviour
{
    public int won_Money;


    Mission_manager scr_Mission_manager;

    GTA_Controller scr_GTA_Controller;
    GTA_CameraOrbit scr_GTA_CameraOrbit;
	UI_element scr_UI_element;
	select_control scr_select_control;
	Gym scr_GYM;

    /// <summary>
    /// Current step, 0 to 14; Steps writes it and Update reads it to pick which condition to wait
    /// for.
    /// </summary>
    public int step_Mission;
    public GameObject[] poiners;

    public Bandit dealer;
    public Bandit Player_falsh;
    public Transform transform_GYM;
    /// <summary>
    /// Indices 0 to 8 are read across the steps, so the array needs at least nine entries.
    /// </summary>
    public Transform[] dealer_waypoints;

    bool isFinish;

    [Header("Managers")]
    public Mission_Cameras camera_manager;
    public Mission_Message messager;

	void Start()
	{
        // Reset at each mission start, so the player begins with zero muscle and a move speed of
        // 1.
        PlayerPrefs.SetFloat("Muscles", 0);
        PlayerPrefs.SetFloat("MoveSpeed", 1);

		scr_UI_element = Camera.main.GetComponent<UI_element>();
        camera_manager.Initialization();
        scr_GTA_Controller = scr_UI_element.GetComponent<StartGame>().Player.GetComponent<GTA_Controller>();
        scr_GTA_CameraOrbit = scr_UI_element.GetComponent<GTA_CameraOrbit>();
        scr_select_control = scr_UI_element.GetComponent<select_control>();

        camera_manager.camera = Camera.main.transform;

        for (int i = 0; i < camera_manager.cameras.Length; i++)
        {
            for (int y = 0; y < camera_manager.cameras[i].transforms.Length; y++)
            {
                camera_manager.cameras[i].transforms[y].GetChild(0).gameObject.SetActive(false);

            }
        }

        // Steps(0) hides the pointers and calls Steps(1) itself, so the mission is at step 1 once
        // Start returns.
        Steps(0);
	}

	void Update ()
	{
        camera_manager.Comparison();

        // These are separate ifs, not else-ifs, so one frame can run through several: after
        // Steps(2) here, the step 2 block below also runs in the same frame.
        if (step_Mission == 1 && camera_manager.cameras[0].isCanLerp == false)
        {
            Steps(2);
        }

        if (step_Mission == 2)
        {
            LookAt_Rotation.Rotation(scr_GTA_Controller.transform, dealer_waypoints[4], 0);

            if (camera_manager.cameras[1].isCanLerp == false)
            {
                Steps(3);
            }
        }

        // A non-null temp_room is taken as the player having entered a room; step 4 reads its Gym
        // component.
        if (step_Mission == 3 && scr_UI_element.temp_room)
        {
            Steps(4);
        }

        if (step_Mission == 4 && camera_manager.cameras[2].isCanLerp == false)
        {
            Steps(5);
        }

        if (step_Mission == 5)
        {
            LookAt_Rotation.Rotation(scr_GTA_Controller.transform, dealer.transform, 0);
            // Eases the orbit yaw toward the player's yaw at Time.deltaTime times 10 and levels
            // the pitch; step 5 has no exit here, since Take_message moves on to step 6.
            scr_GTA_CameraOrbit.x = Mathf.LerpAngle(scr_GTA_CameraOrbit.x, scr_GTA_Controller.transform.eulerAngles.y, Time.deltaTime * 10);
            scr_GTA_CameraOrbit.y = 0;
        }

        // Steps 6 to 9 follow the first training: it starts, power falls to zero or below, then
        // training ends.
        if (step_Mission == 6 && scr_GYM.isTraining)
        {
            Steps(7);
        }

        if (step_Mission == 7 && scr_GYM.power <= 0)
        {
            Steps(8);
        }

        if (step_Mission == 8 && scr_GYM.isTraining == false)
        {
            Steps(9);
        }

        if (step_Mission == 9)
        {
            LookAt_Rotation.Rotation(scr_GTA_Controller.transform, dealer.transform, 0);
            scr_GTA_CameraOrbit.x = Mathf.LerpAngle(scr_GTA_CameraOrbit.x, scr_GTA_Controller.transform.eulerAngles.y, Time.deltaTime * 10);
            scr_GTA_CameraOrbit.y = 0;
        }


        if (step_Mission == 10 && scr_GYM.isTraining)
        {
            Steps(11);
        }

        if (step_Mission == 11)
        {
            LookAt_Rotation.Rotation(dealer.transform, scr_GTA_Controller.transform, 0);

            if (scr_GYM.power <= 0)
            {
                Steps(12);
            }

        }

        if (step_Mission == 12 && scr_GYM.isTraining == false)
        {
            Steps(13);
        }

        if (step_Mission == 13)
        {
            LookAt_Rotation.Rotation(scr_GTA_Controller.transform, dealer.transform, 0);
            LookAt_Rotation.Rotation(dealer.transform, scr_GTA_Controller.transform, 0);

            // Unlike steps 5 and 9, the orbit yaw here follows this mission object's own yaw
            // rather than the player's.
            scr_GTA_CameraOrbit.x = Mathf.LerpAngle(scr_GTA_CameraOrbit.x, transform.eulerAngles.y, Time.deltaTime * 10);
            scr_GTA_CameraOrbit.y = 0;
        }

	}

    /// <summary>
    /// step_Mission is written first, so the later ifs in this call, nested Steps calls and
    /// coroutines started here all see the new value.
    /// </summary>
    void Steps(int id_step)
    {
        step_Mission = id_step;

        if (step_Mission == 0)
        {

            for (int i = 0; i < poiners.Length; i++)
            {
                poiners[i].SetActive(false);
            }

            Steps(1);
        }

        if (step_Mission == 1)
        {
            camera_manager.cameras[0].isCanLerp = true;
            dealer.animator.Play("Talking");
            // time_pause checks step_Mission itself; for step 1 it sets the dealer's and the
            // double's pos_Start after 0.7 seconds.
            StartCoroutine(time_pause());
            messager.cur_id_text = -1;

            messager.SendMessage_text(false, this, won_Money, true);
        }

        if (step_Mission == 2)
        {
            camera_manager.cameras[1].isCanLerp = true;
            // Places the dealer and Player_falsh at waypoints 2 and 3 with pos_Start set to 4 and
            // 5, while the player is frozen, moved to waypoint 5 and hidden; step 3 undoes the
            // player part.
            dealer.transform.position = dealer_waypoints[2].position;
            dealer.transform.rotation = dealer_waypoints[2].rotation;
            dealer.pos_Start = dealer_waypoints[4];
            dealer.animator.Play("Talking");
            Player_falsh.transform.position = dealer_waypoints[3].position;
            Player_falsh.transform.rotation = dealer_waypoints[3].rotation;
            Player_falsh.pos_Start = dealer_waypoints[5];
            scr_GTA_Controller.isCanInput = false;
            scr_GTA_Controller.isCanMove = false;
            scr_GTA_Controller.transform.position = dealer_waypoints[5].position;
            scr_GTA_Controller.body_renderer.SetActive(false);

            messager.SendMessage_text(false, this, won_Money, true);
        }

        if (step_Mission == 3)
        {
            scr_GTA_Controller.isCanInput = true;
            scr_GTA_Controller.isCanMove = true;
            scr_GTA_Controller.body_renderer.SetActive(true);
            Player_falsh.gameObject.SetActive(false);
            dealer.transform.position = dealer_waypoints[4].position;
            dealer.transform.rotation = dealer_waypoints[4].rotation;
            dealer.pos_Start = dealer.transform;
            dealer.animator.Play("Non_talking");
            scr_GTA_CameraOrbit.x = Mathf.Abs(transform.eulerAngles.y);
            scr_GTA_CameraOrbit.y = 0;

            // Reaches radar_targets[0] through the manager set by Take_Mission_manager, so that
            // call must have come before step 3.
            scr_Mission_manager.scr_Mission_Controller.radar_targets[0].gameObject.SetActive(true);
            scr_Mission_manager.scr_Mission_Controller.radar_targets[0].enabled = true;

            messager.SendMessage_text(false, this, won_Money, false);
        }

        if (step_Mission == 4)
        {
            scr_GYM = scr_UI_element.temp_room.GetComponent<Gym>();
            scr_GYM.scr_Warp_Room.gameObject.SetActive(false);

            transform_GYM.position = scr_UI_element.temp_room.transform.position;
            transform_GYM.rotation = scr_UI_element.temp_room.transform.rotation;

            scr_GTA_Controller.isCanMove = false;
            dealer.transform.position = dealer_waypoints[6].position;
            dealer.transform.rotation = dealer_waypoints[6].rotation;
            camera_manager.cameras[2].isCanLerp = true;
            dealer.animator.Play("Talking");

            // Every enter pointer is hidden; steps 6 and 10 then show places 1 and 5 one at a
            // time, and step 14 restores the rest.
            for (int i = 0; i < scr_GYM.gym_places.Length; i++)
            {
                scr_GYM.gym_places[i].enter_pointer.SetActive(false);
            }

            // For step 4, time_pause sends one message, waits 6 seconds and sends another.
            StartCoroutine(time_pause());
        }

        if (step_Mission == 5)
        {
            scr_select_control.button_control_player.SetActive(false);
            dealer.pos_Start = dealer_waypoints[7];
            dealer.animator.Play("Talking");
        
            messager.SendMessage_text(false, this, won_Money, true);
        }

        if (step_Mission == 6)
        {
            scr_select_control.button_control_player.SetActive(true);
            scr_GTA_Controller.isCanMove = true;
            scr_GYM.gym_places[1].enter_pointer.SetActive(true);
            dealer.animator.Play("Non_talking");

            messager.SendMessage_text(false, this, won_Money, false);
        }

        if (step_Mission == 7)
        {
            // The exit button stays hidden during training until power runs out in step 8;
            // FindChild needs a child named Button_GYM_exit under button_gym.
            scr_GYM.button_gym.transform.FindChild("Button_GYM_exit").gameObject.SetActive(false);
        }

        if (step_Mission == 8)
        {
            scr_GYM.button_gym.transform.FindChild("Button_GYM_exit").gameObject.SetActive(true);
        }

        if (step_Mission == 9)
        {
            dealer.animator.Play("Talking");
            dealer.pos_Start = dealer_waypoints[8];
            scr_GTA_Controller.isCanMove = false;
            scr_select_control.button_control_player.SetActive(false);

            messager.SendMessage_text(false, this, won_Money, true);
        }

        if (step_Mission == 10)
        {
            dealer.animator.Play("Non_talking");
            scr_GTA_Controller.isCanMove = true;
            scr_select_control.button_control_player.SetActive(true);
            scr_GYM.gym_places[5].enter_pointer.SetActive(true);
        }

        if (step_Mission == 11)
        {
            dealer.pos_Start = dealer.transform;
            scr_GYM.button_gym.transform.FindChild("Button_GYM_exit").gameObject.SetActive(false);
        }

        if (step_Mission == 12)
        {
            scr_GYM.button_gym.transform.FindChild("Button_GYM_exit").gameObject.SetActive(true);
        }

        if (step_Mission == 13)
        {
            scr_select_control.button_control_player.SetActive(false);
            dealer.animator.Play("Talking");
            messager.SendMessage_text(false, this, won_Money, true);
            // After 6.5 seconds time_pause plays Locate_Disable and calls Steps(14), which ends
            // the mission.
            StartCoroutine(time_pause());
        }

        if (step_Mission == 14)
        {
            scr_select_control.button_control_player.SetActive(true);
            dealer.transform.position = dealer_waypoints[4].position;
            dealer.transform.rotation = dealer_waypoints[4].rotation;
            dealer.animator.Play("Non_talking");

            for (int i = 0; i < scr_GYM.gym_places.Length; i++)
            {
                // Places 1 and 5 were already shown in steps 6 and 10; with seven places, indices
                // 0, 2, 3, 4 and 6 are shown here.
                if (i != 5 & i != 1)
                scr_GYM.gym_places[i].enter_pointer.SetActive(true);
            }

            scr_GYM.scr_Warp_Room.gameObject.SetActive(true);

            Finish_mission(true);
        }
    }

    //вызываеться из RadarTarget
    void Take_message(string name)
    {
        // Names sent by radar targets map to the steps they start; any other name is ignored.
        if (name == "dealer_on_first_GYM")
        {
            Steps(6);
        }

        if (name == "dealer_on_second_GYM")
        {
            Steps(10);
        }
    }

	/// <summary>
	/// Reports the result before unregistering the radar targets. A win destroys the object at
	/// once; a loss keeps it 8 seconds so the 2-second Fail_Misssion coroutine can show the Wasted
	/// panel first.
	/// </summary>
	public void Finish_mission(bool isWin)
	{


		isFinish = true;

		scr_Mission_manager.End_Mission(isWin, won_Money);

		for (int x = 0; x < poiners.Length; x++)
		{
			poiners[x].GetComponent<RadarTarget>().RemoveTarget();
		}

		if (!isWin)
		{
			StartCoroutine(Fail_Misssion());
			StartCoroutine("Destroy_mission");
		}

		if (isWin)
		{
			Destroy(gameObject);
		}
	}

    /// <summary>
    /// StopCoroutine with a string only stops coroutines started with a string, so both calls use
    /// the name to restart End_Briefing_ with no delay.
    /// </summary>
    void End_Briefing()
    {
        StopCoroutine("End_Briefing_");
        StartCoroutine("End_Briefing_", 0);
    }

    //вызываеться из Mission_manager
    public void Take_Mission_manager(Mission_manager t_Mission_manager)
    {
        scr_Mission_manager = t_Mission_manager;

    }

    //вызываеться из GTA_Controller
    void Take_GTA_Controller(GTA_Controller t_GTA_Controller)
    {
        scr_GTA_Controller = t_GTA_Controller;


    }

    /// <summary>
    /// Delayed actions for steps 1, 4 and 13, chosen by step_Mission; after a wait the later ifs
    /// read it again.
    /// </summary>
    IEnumerator time_pause()
    {
        if (step_Mission == 1)
        {
            yield return new WaitForSeconds(0.7f);
            dealer.pos_Start = dealer_waypoints[0];
            Player_falsh.pos_Start = dealer_waypoints[1];
        }

        if (step_Mission == 4)
        {
            messager.SendMessage_text(false, this, won_Money, true);
            yield return new WaitForSeconds(6f);
            messager.SendMessage_text(false, this, won_Money, true);
        }

        if (step_Mission == 13)
        {
            yield return new WaitForSeconds(6.5f);
            scr_UI_element.anim_image_warp.Play("Locate_Disable");
            Steps(14);
        }

    }

    /// <summary>
    /// Acts only while step_Mission is negative: after t seconds it hides the talk text, shows the
    /// control button's parent and advances one step.
    /// </summary>
    IEnumerator End_Briefing_(float t)
    {
        if (step_Mission < 0)
        {
            yield return new WaitForSeconds(t);
            messager.text_talking.gameObject.SetActive(false);
            scr_UI_element.button_control_player.transform.parent.gameObject.SetActive(true);
            Steps(step_Mission + 1);
        }

    }

	IEnumerator Destroy_mission()
	{
		yield return new WaitForSeconds(8);
		Destroy(gameObject);
	}

	IEnumerator Fail_Misssion()
	{
		yield return new WaitForSeconds(2);
		scr_UI_element.Wasted_Panel.GetComponent<Wasted>().isMissionFail = true;
		scr_UI_element.Wasted_Panel.SetActive(true);
	}
}
