/*
 * Serves as the mission marker and as the store of mission progress. A saved index under the
 * "new_Mission" PlayerPrefs key picks which prefab from mission_names is loaded from Resources
 * when the player touches the trigger. Start_mission instantiates that prefab, hands it this
 * manager and the player via SendMessage, and hides the marker. End_Mission restores the marker
 * and, on a win, advances and saves the index and adds the money; End_Briefing forwards to the
 * running mission.
 */
using UnityEngine;

public class Mission_manager : MonoBehaviour
{
    public bool isMission = false;
    public int cur_mission = 0;

    public string[] mission_names;

    public Mission_Controller scr_Mission_Controller;

    GTA_Controller scr_GTA_Controller;
    UI_element scr_UI_element;

    public Transform car_Mike;
    public Transform car_Mike_point;

    Collider col;
    MeshRenderer mr;
    RadarTarget scr_RadarTarget;

    GameObject Mission_GO;

    public GameObject[] Rewards;

    void Start()
    {
        scr_UI_element = Camera.main.GetComponent<UI_element>();
        scr_GTA_Controller = Camera.main.GetComponent<StartGame>().Player.GetComponent<GTA_Controller>();

        col = GetComponent<Collider>();
        mr = transform.GetChild(0).GetComponent<MeshRenderer>();

        scr_RadarTarget = GetComponent<RadarTarget>();

        // Test override that writes id_mission to the saved index before it is read.
        if (isReSave_id)
        {
            PlayerPrefs.SetInt("new_Mission", id_mission);
        }

        // GetInt returns 0 when nothing is saved, so a fresh save starts mission 0 at once;
        // rewards stay hidden while the index is 0 or 1.
        cur_mission = PlayerPrefs.GetInt("new_Mission");

        if (cur_mission == 0)
        {
            Start_mission();
        }

        if (cur_mission <= 1)
        {
            Reward_Enable(false);
        }
    }

    [Header("---------- FOR TEST ---------")]
    public bool isReSave_id;
    public int id_mission;

    void OnTriggerEnter(Collider other)
    {
        if (other.collider.tag == "Player")
        {
            Start_mission();
        }
    }

    public void Start_mission()
    {
        if (cur_mission < mission_names.Length)
        {
            // Both SendMessage calls run right after Instantiate and before the mission's Start,
            // which needs both references.
            Mission_GO = Instantiate(Resources.Load("Prefabs/Missions/" + mission_names[cur_mission]), Vector3.zero, Quaternion.identity) as GameObject;
            Mission_GO.SendMessage("Take_Mission_manager", this);
            Mission_GO.SendMessage("Take_GTA_Controller", scr_GTA_Controller);

            // The collider, marker mesh and radar target are turned off so the marker cannot
            // retrigger; End_Mission turns them back on.
            col.enabled = false;
            mr.enabled = false;
            scr_RadarTarget.enabled = false;

            scr_Mission_Controller.isAnyMission = true;

            scr_Mission_Controller.Radar_Icon(false);

            isMission = true;

            if (car_Mike)
            {
                // car_Mike is moved back to its spawn point with HP 100 for each mission.
                car_Mike.position = car_Mike_point.position;
                car_Mike.rotation = car_Mike_point.rotation;
                car_Mike.GetComponent<HP_obj>().HP = 100;
            }
        }
        else
        {
            // Past the last mission a message is shown instead of loading a prefab.
            scr_Mission_Controller.add_Message(8, 0, 0);
        }
    }

    public void End_Mission(bool isWin, int won_Money)
    {
        // Both flags are cleared below, so a second call does nothing.
        if (isMission && scr_Mission_Controller.isAnyMission)
        {
            col.enabled = true;
            mr.enabled = true;
            scr_RadarTarget.enabled = true;

            scr_Mission_Controller.isAnyMission = false;

            scr_Mission_Controller.Radar_Icon(true);

            if (isWin)
            {
                cur_mission++;
                PlayerPrefs.SetInt("new_Mission", cur_mission);

                SaveLoadMoney(won_Money);

                if (won_Money > 0)
                {
                    // For example, won_Money 500 shows text_MissionComplete, a line break and "500
                    // $".
                    scr_Mission_Controller.Text_Message.text = scr_Mission_Controller.text_MissionComplete + "\n" + won_Money + " $";
                }
                else
                {
                    scr_Mission_Controller.Text_Message.text = scr_Mission_Controller.text_MissionComplete;
                }

                scr_Mission_Controller.ASource_Mission.clip = scr_Mission_Controller.AClip_Miss_Complete;
                scr_Mission_Controller.ASource_Mission.Play();

                scr_Mission_Controller.Text_Message.gameObject.SetActive(true);
                // Restores full alpha instantly and cancels earlier hide timers before starting a
                // new 2-second one.
                scr_Mission_Controller.Text_Message.CrossFadeAlpha(1, 0, false);
                scr_Mission_Controller.StopCoroutine("Hide_Message");
                scr_Mission_Controller.StopCoroutine("Disable_Message");
                scr_Mission_Controller.StartCoroutine("Hide_Message", 2);
            }
            isMission = false;
        }
    }

    public void End_Briefing()
    {
        if (isMission)
        {
            Mission_GO.SendMessage("End_Briefing");
        }
    }

    public void SaveLoadMoney(int addMoney)
    {
        // Adds to the saved total under "pl_m" and mirrors it into the UI; for example, 1000 saved
        // plus 500 gives 1500.
        PlayerPrefs.SetInt("pl_m", PlayerPrefs.GetInt("pl_m") + addMoney);
        scr_UI_element.pl_m = PlayerPrefs.GetInt("pl_m");
    }

    public void Reward_Enable(bool isActive)
    {
        for (int i = 0; i < Rewards.Length; i++)
        {
            // Each reward's child radar target is switched off, even when the rewards are being
            // shown.
            Rewards[i].transform.GetChild(0).GetComponent<RadarTarget>().enabled = false;
            Rewards[i].SetActive(isActive);
        }
    }
}
