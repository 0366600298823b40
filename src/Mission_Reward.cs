/*
 * Runs a short scripted scene: the player is placed at positions[0] facing the talking dealer, and
 * a timed Dialog advances the lines and cameras. Control then returns, and the mission waits for
 * Mission_manager.Rewards[0] to become inactive or for a "finish" message, then reports a win.
 * Steps(i) performs the one-off setup for step i, while Update polls the current step.
 * Take_Mission_manager and Take_GTA_Controller must run before Start, which reads both references.
 */
using UnityEngine;
using System.Collections;

public class Mission_Reward : MonoBehaviour
{
    public int won_Money;

    Mission_manager scr_Mission_manager;

    GTA_Controller scr_GTA_Controller;
    UI_element scr_UI_element;
    GTA_CameraOrbit scr_GTA_CameraOrbit;

    /// <summary>
    /// Stays -1 until Start calls Steps(0).
    /// </summary>
    public int step_Mission = -1;

    public GameObject[] poiners;

    public Transform[] positions;

    public Bandit dealer;

    public Mission_Cameras camera_manager;
    public Mission_Message messager;

    bool isFinish = false;

    void Start()
    {
        scr_UI_element = Camera.main.GetComponent<UI_element>();

        camera_manager.scr_GTA_Controller = scr_GTA_Controller;
        camera_manager.scr_UI_element = scr_UI_element;
        camera_manager.camera = Camera.main.transform;

        scr_GTA_CameraOrbit = Camera.main.GetComponent<GTA_CameraOrbit>();

        for (int i = 0; i < camera_manager.cameras.Length; i++)
        {
            for (int i2 = 0; i2 < camera_manager.cameras[i].transforms.Length; i2++)
            {
                camera_manager.cameras[i].transforms[i2].GetChild(0).gameObject.SetActive(false);
            }
        }

        Steps(0);
    }

    void Update()
    {
        if (step_Mission == 0)
        {
            // In step 0 the player and the dealer turn to face each other on every frame.
            LookAt_Rotation.Rotation(scr_GTA_Controller.transform, dealer.transform, 0);
            LookAt_Rotation.Rotation(dealer.transform, scr_GTA_Controller.transform, 0);
        }

        if (step_Mission == 2)
        {
            // Rewards[0] becoming inactive ends the mission as won.
            if (!scr_Mission_manager.Rewards[0].activeSelf)
            {
                Steps(3);
            }
        }

        camera_manager.Comparison();
    }

    void Initialization()
    {
        // Hides every pointer when the mission begins.
        for (int i = 0; i < poiners.Length; i++)
        {
            poiners[i].SetActive(false);
        }
    }

    void Steps(int i)
    {
        step_Mission = i;
        //First dialog
        if (step_Mission == 0)
        {
            Initialization();
            // Enables the radar marker on the first child of Rewards[0] and shows it.
            // Reward_Enable in Finish_mission later shows all rewards again with that marker off.
            scr_Mission_manager.Rewards[0].transform.GetChild(0).GetComponent<RadarTarget>().enabled = true;
            scr_Mission_manager.Rewards[0].SetActive(true);
            scr_GTA_Controller.transform.position = positions[0].position;
            scr_GTA_Controller.isCanMove = false;

            dealer.animator.SetBool("isTalking", true);

            scr_UI_element.button_control_player.transform.parent.gameObject.SetActive(false);
            camera_manager.cameras[0].isCanLerp = true;
            StartCoroutine(Dialog());
            messager.SendMessage_text(false, this, won_Money, true);
        }

        if (step_Mission == 1)
        {
            camera_manager.cameras[0].isCanLerp = false;
            camera_manager.cameras[1].isCanLerp = true;
            dealer.animator.SetBool("isTalking", false);

            scr_GTA_CameraOrbit.x = 0;
            scr_GTA_CameraOrbit.y = 0;
        }

        if (step_Mission == 2)
        {
            camera_manager.cameras[1].isCanLerp = false;

            scr_UI_element.anim_image_warp.Play("Locate_Disable");

            // Returns movement and input, lets physics move the player again, and shows the
            // controls.
            scr_GTA_Controller.isCanMove = true;
            scr_GTA_Controller.isCanInput = true;

            scr_GTA_Controller.rigidbody.isKinematic = false;

            scr_UI_element.button_control_player.transform.parent.gameObject.SetActive(true);

            messager.SendMessage_text(false, this, won_Money, false);
        }

        if (step_Mission == 3)
        {
            Finish_mission(true);
        }
    }

    void Take_message(string name)
    {
        // Only "finish" is handled here, and it ends the mission as won.
        if (name == "finish")
        {
            Steps(3);
        }
    }

    public void Finish_mission(bool isWin)
    {
        isFinish = true;
        scr_Mission_manager.End_Mission(isWin, won_Money);

        // Shows every reward again after the result is reported.
        scr_Mission_manager.Reward_Enable(true);

        for (int i = 0; i < poiners.Length; i++)
        {
            poiners[i].GetComponent<RadarTarget>().RemoveTarget();
        }

        // On a loss the object lives 8 more seconds for its coroutines, and the Wasted panel
        // appears after 2 seconds.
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

    void End_Briefing()
    {
        // Stops any pending End_Briefing_ and restarts it by name with zero delay; using the
        // string form is what lets StopCoroutine cancel it.
        StopCoroutine("End_Briefing_");
        StartCoroutine("End_Briefing_", 0);
    }

    public void Take_Mission_manager(Mission_manager t_Mission_manager)
    {
        scr_Mission_manager = t_Mission_manager;
    }

    void Take_GTA_Controller(GTA_Controller t_GTA_Controller)
    {
        scr_GTA_Controller = t_GTA_Controller;
    }

    IEnumerator End_Briefing_(float t)
    {
        // Acts only while step_Mission is still negative.
        if (step_Mission < 0)
        {
            yield return new WaitForSeconds(t);
            messager.text_talking.gameObject.SetActive(false);
            scr_UI_element.button_control_player.transform.parent.gameObject.SetActive(true);
            Steps(step_Mission + 1);
        }
    }

    IEnumerator Dialog()
    {
        yield return new WaitForSeconds(6);
        // Every 6 seconds, while messager.cur_id_text is below 4, it sends the next line and
        // reschedules; after that it enters step 2. The check below reads the index after the
        // send, so a tick that leaves it at 2 also runs step 1: the cameras switch and the
        // dealer's talk animation ends.
        if (messager.cur_id_text < 4)
        {
            StartCoroutine(Dialog());
            Debug.Log("Message");
            messager.SendMessage_text(false, this, won_Money, true);
        }
        else
        {
            Steps(2);
        }
        if (messager.cur_id_text == 2)
        {
            Steps(1);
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
