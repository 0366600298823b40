/*
 * Runs a staged car-theft mission as a numbered state machine. Steps(i) sets step_Mission and
 * performs the one-off setup for step i. Update polls the condition for the current step and calls
 * Steps with the next number: the player gaining or losing a parent transform,
 * hacking_manager.isFinish, Steal_Count, or the car coming to rest. Take_message advances steps
 * from named string messages, and End_Briefing and the Dialog coroutine drive the opening talk
 * through messager. Take_Mission_manager and Take_GTA_Controller must be called before Start,
 * which reads both references, and Finish_mission reports a win or a loss to Mission_manager.
 */
using UnityEngine;
using System.Collections;

public class Mission_Mike_breaking_steal : MonoBehaviour
{
    /// <summary>
    /// Amount passed to messager and to Mission_manager.End_Mission, which adds it to the saved
    /// money on a win.
    /// </summary>
    public int won_Money;

    Mission_manager scr_Mission_manager;

    GTA_Controller scr_GTA_Controller;
    UI_element scr_UI_element;
    GTA_CameraOrbit scr_GTA_CameraOrbit;
    select_control scr_select_control;

    HP_obj scr_HP_obj;
    Steal_obj scr_Steal_obj;

    IK_Manager scr_IK_Manager;

    /// <summary>
    /// While true, Update brakes car_Mike to a stop. The "car_at_garages" and "finish" messages set
    /// it, and it is cleared once the velocity reaches zero.
    /// </summary>
    bool isCarStop = false;

    /// <summary>
    /// Stays -1 until Start calls Steps(0); Update and Steps both branch on this value.
    /// </summary>
    public int step_Mission = -1;

    public GameObject[] pointers;

    public GameObject[] garages;

    public Bandit dealer;
    public GameObject temp_CarArrow;

    public GameObject[] Arrow_Boxes;
    public GameObject[] Steal_Boxes;
    /// <summary>
    /// Counts "pick_place_obj" messages. Reaching 3 moves step 6 to step 7, and reaching 6 jumps
    /// straight to step 10.
    /// </summary>
    int Steal_Count = 0;

    public Transform[] points;

    public RectTransform hand_tutorial;

    /// <summary>
    /// Set by Finish_mission so that the HP check in Update does not report a loss again on every
    /// frame while the delayed destroy is pending.
    /// </summary>
    bool isFinish = false;

    public Mission_Cameras camera_manager;
    public Mission_Message messager;
    public Mission_Hacking hacking_manager;

    void Start()
    {
        scr_UI_element = Camera.main.GetComponent<UI_element>();

        // camera_manager gets the controller that Take_GTA_Controller stored before Start ran.
        camera_manager.scr_GTA_Controller = scr_GTA_Controller;
        camera_manager.scr_UI_element = scr_UI_element;
        camera_manager.camera = Camera.main.transform;

        scr_GTA_CameraOrbit = Camera.main.GetComponent<GTA_CameraOrbit>();
        scr_select_control = Camera.main.GetComponent<select_control>();

        // car_Mike comes from the Mission_manager given by Take_Mission_manager. Its HP_obj and
        // Steal_obj are cached for the loss check and the stolen boxes.
        scr_HP_obj = scr_Mission_manager.car_Mike.GetComponent<HP_obj>();
        scr_IK_Manager = scr_GTA_Controller.a.GetComponent<IK_Manager>();

        scr_Steal_obj = scr_HP_obj.GetComponent<Steal_obj>();

        hacking_manager.Initialize();

        // Registers this object as mission_pick_up_taker on the shared Mission_Controller.
        scr_Mission_manager.scr_Mission_Controller.mission_pick_up_taker = gameObject;

        // Deactivates child 0 of every transform of every mission camera.
        for (int i = 0; i < camera_manager.cameras.Length; i++)
        {
            for (int i2 = 0; i2 < camera_manager.cameras[i].transforms.Length; i2++)
            {
                camera_manager.cameras[i].transforms[i2].GetChild(0).gameObject.SetActive(false);
            }
        }

        Steps(0);
    }

    public void Take_Mission_manager(Mission_manager t_Mission_manager)
    {
        scr_Mission_manager = t_Mission_manager;
    }

    void Update()
    {
        // During the opening talk the dealer turns to the player. The player faces the dealer for
        // the first line and turns to pointers[0] once messager.cur_id_text reaches 1.
        if (step_Mission == 0)
        {
            LookAt_Rotation.Rotation(dealer.transform, scr_GTA_Controller.transform, 0);
            if (messager.cur_id_text >= 1)
            {
                LookAt_Rotation.Rotation(scr_GTA_Controller.transform, pointers[0].transform, 0);
            }
            else
            {
                LookAt_Rotation.Rotation(scr_GTA_Controller.transform, dealer.transform, 0);
            }
        }

        // Step 2 ends when the player's transform is parented under another transform; step 3 then
        // treats the player as seated in the car.
        if (step_Mission == 2)
        {
            if (scr_GTA_Controller.transform.parent)
            {
                Steps(3);
            }
        }

        // Steps 5 and 8 wait for the hacking mini-game started by Start_unlock to report isFinish.
        if (step_Mission == 5)
        {
            if (hacking_manager.isFinish)
            {
                Steps(6);
            }
        }

        // Step 6 ends after three boxes are placed. The next three, placed during step 9, bring
        // the count to 6 inside Take_message.
        if (step_Mission == 6)
        {
            if (Steal_Count == 3)
            {
                Steps(7);
            }
        }

        if (step_Mission == 8)
        {
            if (hacking_manager.isFinish)
            {
                Steps(9);
            }
        }

        // Steps 10 and 11 alternate with the player's parent: gaining one gives 11 and losing it
        // gives 10, and each switch resends that step's message.
        if (step_Mission == 10)
        {
            if (scr_GTA_Controller.transform.parent)
            {
                Steps(11);
            }
        }
        if (step_Mission == 11)
        {
            if(!scr_GTA_Controller.transform.parent)
            {
                Steps(10);
            }
        }

        // MoveTowards lowers the velocity by at most 1 per frame, regardless of frame time, and
        // lands exactly on zero. A car moving at 5 therefore stops after 5 frames, and the
        // equality test below then holds.
        if (isCarStop)
        {
            scr_Mission_manager.car_Mike.rigidbody.velocity = Vector3.MoveTowards(scr_Mission_manager.car_Mike.rigidbody.velocity, Vector3.zero, 1);
            if (scr_Mission_manager.car_Mike.rigidbody.velocity == Vector3.zero)
            {
                // Coming to rest in step 3 moves to step 4. Coming to rest in step 11 presses USE
                // and ends the mission as won.
                if (step_Mission == 3)
                {
                    Steps(4);
                }
                if (step_Mission == 11)
                {
                    scr_select_control.button_USE();
                    Finish_mission(true);
                }

                // Cleared so braking stops after one arrival; a later stop needs a new message.
                isCarStop = false;
            }
        }

        // Unity's null check on scr_HP_obj skips the HP test once that component no longer exists.
        if (scr_HP_obj && !isFinish)
        {
            if (scr_HP_obj.HP <= 0)
            {
                Finish_mission(false);
            }
        }

        // camera_manager and hacking_manager are ticked on every frame, whatever the step.
        camera_manager.Comparison();

        hacking_manager.Comparison();
    }

    void Steps(int i)
    {
        // Each call runs the setup for exactly one step. Calling it again with the same number
        // repeats that setup, which happens when steps 10 and 11 alternate.
        step_Mission = i;
        //First dialog
        if (step_Mission == 0)
        {
            // Freezes the player and hides the control buttons. It then starts camera 0 lerping
            // and the 6-second Dialog loop, and sends the first briefing line.
            scr_GTA_Controller.isCanMove = false;

            scr_UI_element.button_control_player.transform.parent.gameObject.SetActive(false);
            camera_manager.cameras[0].isCanLerp = true;
            StartCoroutine(Dialog());
            messager.SendMessage_text(false, this, won_Money, true);

            scr_GTA_Controller.transform.position = points[0].position;

            dealer.animator.Play("Talk");

            // hand_tutorial is moved under the UI branch above the control buttons, and sibling
            // index 0 draws it behind its siblings. It sits over the USE button and is shown only
            // in step 2.
            hand_tutorial.transform.SetParent(scr_UI_element.button_control_player.transform.parent.parent);
            hand_tutorial.transform.SetSiblingIndex(0);
            hand_tutorial.transform.position = scr_UI_element.button_USE.transform.position;

            // The car arrow is aimed at car_Mike here but is only shown from step 10, or while a
            // box is carried.
            temp_CarArrow.GetComponent<Look_at>().Pos_target = scr_Mission_manager.car_Mike.gameObject;

            scr_UI_element.radar.GetComponent<Radar>().isDisableRadar = true;
        }

        if (step_Mission == 1)
        {
            // Sets the orbit camera's x to the player's yaw and y to 10 as control returns.
            scr_GTA_CameraOrbit.x = Mathf.Abs(scr_GTA_Controller.transform.eulerAngles.y);
            scr_GTA_CameraOrbit.y = 10;

            dealer.pos_Start = points[1];

            camera_manager.Enable_Control(true);
            scr_UI_element.button_control_player.transform.parent.gameObject.SetActive(true);

            pointers[0].SetActive(true);

            scr_UI_element.radar.GetComponent<Radar>().isDisableRadar = false;
        }

        if (step_Mission == 2)
        {
            hand_tutorial.gameObject.SetActive(true);

            camera_manager.Enable_Control(false);

            scr_UI_element.button_kick.gameObject.SetActive(false);
        }

        if (step_Mission == 3)
        {
            // Seats the player at the driver position and the dealer at the passenger position.
            // The dealer is parented to the car, made kinematic and has its collider off, so it
            // rides along without physics.
            scr_GTA_Controller.transform.position = scr_Mission_manager.car_Mike.GetComponent<CarControl>().position_driver.position;
            scr_GTA_Controller.transform.rotation = scr_Mission_manager.car_Mike.GetComponent<CarControl>().position_driver.rotation;

            scr_GTA_Controller.body_renderer.SetActive(true);

            dealer.transform.SetParent(scr_Mission_manager.car_Mike);
            dealer.rigidbody.isKinematic = true;
            dealer.capsuleCollider.enabled = false;
            dealer.isCrouching = true;
            // pos_Start points at the dealer's own transform, so its home moves with it while
            // seated.
            dealer.pos_Start = dealer.transform;
            dealer.transform.position = scr_Mission_manager.car_Mike.GetComponent<CarControl>().position_passenger.position;
            dealer.transform.rotation = scr_Mission_manager.car_Mike.GetComponent<CarControl>().position_passenger.rotation;

            pointers[1].SetActive(true);

            hand_tutorial.gameObject.SetActive(false);
            scr_GTA_Controller.isCanMove = true;
            scr_GTA_Controller.isCanInput = true;

            scr_UI_element.button_kick.gameObject.SetActive(true);

            messager.SendMessage_text(false, this, won_Money, false);

            scr_UI_element.radar.GetComponent<Animator>().Play("Blink");
        }

        if (step_Mission == 4)
        {
            scr_Mission_manager.car_Mike.rigidbody.velocity = Vector3.zero;

            // USE is pressed for the player. The dealer is then placed at points[3] and reparented
            // to this mission object, with physics restored. It is set to ComeBack towards this
            // object, made aggressive, and given points[4] as its home.
            scr_select_control.button_USE();
            dealer.transform.position = points[3].position;
            dealer.transform.rotation = points[3].rotation;
            dealer.transform.SetParent(transform);
            dealer.rigidbody.isKinematic = false;
            dealer.capsuleCollider.enabled = true;
            dealer.isCrouching = false;
            dealer.action = Bandit.Action_States.ComeBack;
            dealer.target = transform;
            dealer.isAgressive = true;
            dealer.pos_Start = points[4];

            pointers[2].SetActive(true);

            messager.SendMessage_text(false, this, won_Money, false);
        }

        if (step_Mission == 5)
        {
            hacking_manager.Start_unlock(true);
        }

        if (step_Mission == 6)
        {
            // IK mission mode and the pick-up button stay on only while boxes are carried in steps
            // 6 and 9; step 7 turns them off.
            scr_IK_Manager.mission = true;

            scr_UI_element.button_PickUpDown.gameObject.SetActive(true);

            garages[0].SetActive(true);

            messager.SendMessage_text(false, this, won_Money, false);
        }

        if (step_Mission == 7)
        {
            // Sends the dealer's home to points[5] for the second garage.
            dealer.pos_Start = points[5];

            dealer.action = Bandit.Action_States.ComeBack;

            scr_IK_Manager.mission = false;

            scr_UI_element.button_PickUpDown.gameObject.SetActive(false);

            pointers[3].SetActive(true);

            messager.SendMessage_text(false, this, won_Money, false);
        }

        if (step_Mission == 8)
        {
            hacking_manager.Start_unlock(true);
        }

        if (step_Mission == 9)
        {
            scr_IK_Manager.mission = true;

            scr_UI_element.button_PickUpDown.gameObject.SetActive(true);

            garages[1].SetActive(true);

            messager.SendMessage_text(false, this, won_Money, false);
        }

        if (step_Mission == 10)
        {
            temp_CarArrow.SetActive(true);

            pointers[4].SetActive(false);

            // cur_id_text is set before each send, so steps 10 and 11 use texts 7 and 8 however
            // often they alternate.
            messager.cur_id_text = 7;
            messager.SendMessage_text(false, this, won_Money, false);
        }

        if (step_Mission == 11)
        {
            temp_CarArrow.SetActive(false);

            pointers[4].SetActive(true);

            // The guard skips re-seating when the dealer is already crouched in the car, as after
            // the player leaves and re-enters.
            if (!dealer.isCrouching)
            {
                dealer.transform.SetParent(scr_Mission_manager.car_Mike);
                dealer.rigidbody.isKinematic = true;
                dealer.capsuleCollider.enabled = false;
                dealer.isCrouching = true;
                dealer.pos_Start = dealer.transform;
                dealer.transform.position = scr_Mission_manager.car_Mike.GetComponent<CarControl>().position_passenger.position;
                dealer.transform.rotation = scr_Mission_manager.car_Mike.GetComponent<CarControl>().position_passenger.rotation;
            }

            messager.cur_id_text = 8;
            messager.SendMessage_text(false, this, won_Money, false);
        }
    }

    /// <summary>
    /// Receives names through SendMessage, such as the text a Pointer sends in string mode or one
    /// relayed by ReMessager. Names not listed here are ignored.
    /// </summary>
    void Take_message(string name)
    {
        if (name == "ready_enter_car")
        {
            Steps(2);
        }

        // Arrival at a garage only starts braking; the step change happens in Update once the car
        // stops.
        if (name == "car_at_garages")
        {
            isCarStop = true;
        }

        if (name == "ready_to_break")
        {
            Steps(5);
        }

        if (name == "ready_to_break_2")
        {
            Steps(8);
        }

        // While a box is carried the box arrows hide and the car arrow shows. Putting a box down
        // reverses this, but only for boxes that are still active.
        if (name == "pickUp_obj")
        {
            temp_CarArrow.SetActive(true);
            for (int i = 0; i < Steal_Boxes.Length; i++)
            {
                Arrow_Boxes[i].SetActive(false);
            }
        }

        if (name == "pickDown_obj")
        {
            temp_CarArrow.SetActive(false);
            for (int i = 0; i < Steal_Boxes.Length; i++)
            {
                if (Steal_Boxes[i].activeSelf)
                {
                    Arrow_Boxes[i].SetActive(true);
                }
            }
        }

        if (name == "pick_place_obj")
        {
            // Each placed box is added to the car's Steal_obj. The sixth box jumps to step 10
            // here, while the third is caught by Update in step 6.
            Steal_Count++;
            scr_Steal_obj.Add_Box();
            if (Steal_Count == 6)
            {
                Steps(10);
            }
        }

        // Ends through braking: Update finishes the mission when the car comes to rest in step 11.
        if (name == "finish")
        {
            isCarStop = true;
        }
    }

    public void Finish_mission(bool isWin)
    {
        isFinish = true;
        // Mission_manager acts on this only while its own mission is still marked as running.
        scr_Mission_manager.End_Mission(isWin, won_Money);

        // Hides the stolen boxes on the car and removes every pointer's radar target, whether the
        // mission was won or lost.
        if (scr_Steal_obj)
        {
            for (int i = 0; i < scr_Steal_obj.steal_box.Length; i++)
            {
                scr_Steal_obj.steal_box[i].SetActive(false);
            }
        }

        for (int i = 0; i < pointers.Length; i++)
        {
            pointers[i].GetComponent<RadarTarget>().RemoveTarget();
        }

        // A loss keeps this object alive for 8 seconds so that both coroutines, which run on it,
        // can complete; the Wasted panel appears after 2 seconds.
        if (!isWin)
        {
            StartCoroutine(Fail_Misssion());
            StartCoroutine("Destroy_mission");
        }

        if (isWin)
        {
            // A win destroys the dealer and this object at once.
            Destroy(dealer.gameObject);
            Destroy(gameObject);
        }

        // hand_tutorial was reparented into the UI in step 0, so it is not destroyed with this
        // object and is removed here.
        Destroy(hand_tutorial.gameObject);
    }

    /// <summary>
    /// Skips ahead in the briefing. StopAllCoroutines cancels the pending Dialog timer; then it
    /// either sends the next line and restarts the timer, or, once cur_id_text is 2 or more, stops
    /// both cameras and enters step 1.
    /// </summary>
    void End_Briefing()
    {
        StopAllCoroutines();
        if (messager.cur_id_text < 2)
        {
            StartCoroutine(Dialog());
            messager.SendMessage_text(false, this, won_Money, true);

            if (messager.cur_id_text == 1)
            {
                camera_manager.cameras[0].isCanLerp = false;
                camera_manager.cameras[1].isCanLerp = true;
            }
        }
        else
        {
            camera_manager.cameras[0].isCanLerp = false;
            camera_manager.cameras[1].isCanLerp = false;
            Steps(1);
            messager.text_talking.gameObject.SetActive(false);
        }
    }

    void Take_GTA_Controller(GTA_Controller t_GTA_Controller)
    {
        scr_GTA_Controller = t_GTA_Controller;
    }

    /// <summary>
    /// Every 6 seconds, while messager.cur_id_text is below 2, it sends the next line and
    /// reschedules itself; otherwise it enters step 1. When the index is 1, the view switches from
    /// camera 0 to camera 1.
    /// </summary>
    IEnumerator Dialog()
    {
        yield return new WaitForSeconds(6);
        if (messager.cur_id_text < 2)
        {
            StartCoroutine(Dialog());
            messager.SendMessage_text(false, this, won_Money, true);
        }
        else
        {
            camera_manager.cameras[1].isCanLerp = false;
            Steps(1);
        }
        if (messager.cur_id_text == 1)
        {
            camera_manager.cameras[0].isCanLerp = false;
            camera_manager.cameras[1].isCanLerp = true;
        }
    }

    /// <summary>
    /// Acts only while step_Mission is still negative. After waiting t seconds it hides the talk
    /// text, shows the controls and advances one step.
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

    /// <summary>
    /// Started by name in Finish_mission on a loss; removes the dealer and this object after 8
    /// seconds.
    /// </summary>
    IEnumerator Destroy_mission()
    {
        yield return new WaitForSeconds(8);
        Destroy(dealer.gameObject);
        Destroy(gameObject);
    }

    IEnumerator Fail_Misssion()
    {
        yield return new WaitForSeconds(2);

        // Flags the Wasted panel as a mission failure before showing it.
        scr_UI_element.Wasted_Panel.GetComponent<Wasted>().isMissionFail = true;
        scr_UI_element.Wasted_Panel.SetActive(true);
    }

    /// <summary>
    /// Editor helper that sets every pointer, garage and point active or inactive together.
    /// </summary>
    void Initialization(bool isActive)
    {
        for (int i = 0; i < pointers.Length; i++)
        {
            pointers[i].SetActive(isActive);
        }

        for (int i = 0; i < garages.Length; i++)
        {
            garages[i].SetActive(isActive);
        }

        for (int i = 0; i < points.Length; i++)
        {
            points[i].gameObject.SetActive(isActive);
        }
    }

    /// <summary>
    /// Deactivates all of them; "Prepear to edit" below activates them again.
    /// </summary>
    [ContextMenu("Initialization")]
    public void Init_editor()
    {
        Initialization(false);
    }
    [ContextMenu("Prepear to edit")]
    public void Init_editor_2()
    {
        Initialization(true);
    }
}
