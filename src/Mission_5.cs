/*
 * Holds the same mission framework with only a start step. Start wires the camera manager to the
 * controller and UI, hides the first child of each camera transform and calls Steps(0), which only
 * hides the pointers. Update just runs the camera manager's comparison each frame, and
 * Take_message ignores every name.
 */
using UnityEngine;
using System.Collections;

public class Mission_5 : MonoBehaviour
{
    public int won_Money;

    public Mission_Cameras camera_manager;
    public Mission_Message messager;

    Mission_manager scr_Mission_manager;
    GTA_Controller scr_GTA_Controller;
	UI_element scr_UI_element;
    public int step_Mission;
	public GameObject[] poiners;

    bool isFinish;

	void Start()
	{
		scr_UI_element = Camera.main.GetComponent<UI_element>();
		// scr_GTA_Controller is set only if Take_GTA_Controller ran before Start; otherwise the
		// camera manager receives null.
		camera_manager.scr_GTA_Controller = scr_GTA_Controller;
        camera_manager.scr_UI_element = scr_UI_element;

        camera_manager.camera = Camera.main.transform;

        for (int i = 0; i < camera_manager.cameras.Length; i++)
        {
            for (int y = 0; y < camera_manager.cameras[i].transforms.Length; y++)
            {
                camera_manager.cameras[i].transforms[y].GetChild(0).gameObject.SetActive(false);
                
            }
        }

		Steps(0);
	}


	void Update ()
	{
        camera_manager.Comparison();
    }

	void Steps(int i)
	{
		step_Mission = i;

		if (step_Mission == 0)
		{
			for (int x = 0; x < poiners.Length; x++)
			{
				poiners[x].SetActive(false);
			}
		}


	}

		//вызываеться из RadarTarget
	void Take_message(string name)
	{

	}

	/// <summary>
	/// Reports to the manager first; a win destroys the object at once, while a loss keeps it 8
	/// seconds so the Wasted panel can show after 2.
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
    /// Restarted by name because StopCoroutine with a string only stops coroutines started by name.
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
    /// Runs only for a negative step_Mission; it then hides the talk text, reveals the control
    /// panel and advances one step.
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
