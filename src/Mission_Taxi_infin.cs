/*
 * Runs an endless taxi mission as a two-state loop driven from Update. Start_Mission finds which
 * of six map sectors the player is in and activates a pickup point there. Once other code
 * deactivates that point, the script activates a drop-off in another sector, sets a countdown from
 * the distance between the two, and waits for the drop-off to be deactivated. On arrival it pays
 * money by how much time was left, counts a fare if time remained and activates a new pickup where
 * the player stands, repeating until End_Mission. The six RadarTarget arrays and six
 * Mission_AddTimer arrays are matched by sector number and by index.
 */
using UnityEngine;

public class Mission_Taxi_infin : MonoBehaviour 
{
    [HideInInspector] public Transform Player;
    [HideInInspector] public Mission_Controller scr_Mission_Controller;
    public LookAtTargetController scr_LookAtTargetController;
    public GameObject Arrow_Pointer;
    [HideInInspector] public GameObject Car_Taxi;

    /// <summary>
    /// State is 0 while waiting for the pickup and 1 while driving to the drop-off. PosPlace is the
    /// player's sector from 1 to 6 as set by FindMe. old_RandomValue keeps the last point index
    /// chosen, from whichever sector array, for ChangeSectorCome to compare against.
    /// </summary>
    private int State = 0, PosPlace, RandomValue, old_RandomValue, RandomSector, addMoney, pl_m = 0;
    /// <summary>
    /// Counts deliveries finished with time left; it raises the time multiplier in Calculate and
    /// widens the choice of drop-off sectors in ChangeSectorDrive.
    /// </summary>
    private int Fares = 0;

    /// <summary>
    /// timer_ counts down from trip_time, and mm and ss hold its whole minutes and the remaining
    /// seconds to one decimal.
    /// </summary>
    private float timer_ = 0, trip_time = 0, mm, ss, time_multipler;
    private float DistanceTo;

    /// <summary>
    /// isMission gates all of Update, while isTimer gates only the countdown.
    /// </summary>
    public bool isMission = false, isTimer = false;

    public GameObject First_point;
    public GameObject Last_point;

    /// <summary>
    /// The number in each name is the sector number from FindMe. Each Mission_AddTimer array below
    /// must hold the matching component at the same index, since both are read with the same
    /// RandomValue.
    /// </summary>
    public RadarTarget[] RadarTarget_1;
    public RadarTarget[] RadarTarget_2;
    public RadarTarget[] RadarTarget_3;
    public RadarTarget[] RadarTarget_4;
    public RadarTarget[] RadarTarget_5;
    public RadarTarget[] RadarTarget_6;

    public Mission_AddTimer[] Mission_AddTimer_1;
    public Mission_AddTimer[] Mission_AddTimer_2;
    public Mission_AddTimer[] Mission_AddTimer_3;
    public Mission_AddTimer[] Mission_AddTimer_4;
    public Mission_AddTimer[] Mission_AddTimer_5;
    public Mission_AddTimer[] Mission_AddTimer_6;

    /// <summary>
    /// Mission_Controller is fetched from this same GameObject rather than assigned, so it must sit
    /// beside this component.
    /// </summary>
    void Start () 
    {
        scr_Mission_Controller = GetComponent<Mission_Controller>();
    }

    void Update () 
    {
        if (isMission)
        {
            if(isTimer)
            {
                timer_ -= Time.deltaTime;
                // Example: timer_ = 75.34 gives mm = 1 and ss = 75.3 - 60 = 15.3; below one minute
                // ss is just the time rounded to tenths.
                mm = Mathf.Floor(timer_/60);
                if (mm < 1) 
                { ss = Mathf.Round(timer_ * 10) / 10;  } 
                else
                { ss = Mathf.Round(timer_ * 10) / 10 - 60f * mm; }

                // The countdown stops at exactly zero, which the payout checks in state 1 treat as
                // late.
                if (timer_ <= 0)
                {
                    isTimer = false;
                    timer_ = 0;
                    mm = 0;
                    ss = 0;
                }
            }
            // Sent every frame of a mission, even when not counting, so the display holds the
            // frozen or zeroed values between trips.
            scr_Mission_Controller.ShowTimer(mm,ss,Fares,0);

            switch (State)
            {
                // State 0 waits until something else deactivates the pickup point, then starts the
                // timed drive.
                case 0:
                    if(!First_point.activeSelf)
                    {
                        ChangeSectorDrive();
                        isTimer = true;
                        Arrow_Pointer.SetActive(true);
                        scr_Mission_Controller.Anim_Warp.Play("Locate_Disable");
                        scr_LookAtTargetController.Target = Last_point.transform;
                        // First_point still refers to the now inactive pickup, so trip time comes
                        // from the pickup-to-drop-off distance; this must follow
                        // ChangeSectorDrive, which sets Last_point.
                        Calculate();
                        timer_ = trip_time;
                        State = 1;
                    }
                    break;
                case 1:
                    // While driving, the animator gets the time and earnings each frame; the call
                    // at the end of the fare passes false instead.
                    scr_Mission_Controller.Taxi_Time_Animator(timer_, mm, ss, Fares, addMoney, true); 
                    if(!Last_point.activeSelf)
                    {
                        Arrow_Pointer.SetActive(false);
                        // FindMe runs before ChangeSectorCome so the next pickup goes in the
                        // sector the player delivered into.
                        FindMe();
                        ChangeSectorCome();
                        isTimer = false;
                        State = 0;
                        // Payout by time left, e.g. trip_time 50: more than 10 left pays about 54
                        // and counts a fare, between 0 and 10 pays 39 and counts a fare, and 0
                        // pays 20 without a fare.
                        if(timer_ > trip_time*0.2f)
                        { 
                            scr_Mission_Controller.add_Message(0,0,0);
                            Fares += 1;
                            addMoney = (int)(trip_time*0.9f*1.2f);
                        }
                        if(timer_ < trip_time*0.2f & timer_ > 0)
                        { 
                            scr_Mission_Controller.add_Message(0,1,0);
                            Fares += 1;
                            addMoney = (int)(trip_time*0.6f*1.3f);
                        }
                        if(timer_ <= 0)
                        { 
                            scr_Mission_Controller.add_Message(0,3,0);
                            addMoney = (int)(trip_time*0.2f*2);
                        }
                        // addMoney keeps this value afterwards, and Start_Mission passes it to the
                        // animator again.
                        scr_Mission_Controller.SaveLoadMoney(addMoney);
                        scr_Mission_Controller.Taxi_Time_Animator(timer_, mm, ss, Fares, addMoney, false);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Allowed time is straight-line distance divided by a multiplier that grows with Fares: 8 up
    /// to 2 fares, 9.3 at 3, 9.8 at 4 and 5, then 11 plus Fares/25 in integer division, giving 12
    /// from 25 fares. Example: 400 units at 0 fares gives 50 seconds.
    /// </summary>
    private void Calculate()
    {
        trip_time = Vector3.Distance(First_point.transform.position,Last_point.transform.position);
        if(Fares <= 2){ time_multipler = 8; }
        if(2 < Fares & Fares <= 3){ time_multipler = 9.3f; }
        if(3 < Fares & Fares <= 5){ time_multipler = 9.8f; }
        if(5 < Fares){time_multipler = 11 + (Fares/25); }

        trip_time /= time_multipler;
    }

    /// <summary>
    /// Clears the point references and fare count, then places the first pickup in the player's
    /// current sector; old_Fares on the controller is set to -1, apart from the new count of 0.
    /// </summary>
    public void Start_Mission()
    {
        First_point = null;
        Last_point = null;
        scr_Mission_Controller.Info_Taxi_Missions(true);
        isMission = true;
        isTimer = false;
        Fares = 0;
        scr_Mission_Controller.old_Fares = -1;
        State = 0;
        FindMe();
        ChangeSectorCome();
        scr_Mission_Controller.Taxi_Time_Animator(timer_, mm, ss, Fares, addMoney, false);
    }

    /// <summary>
    /// Removes from the radar and hides whichever points are still set, so ending before or after
    /// pickup is handled alike.
    /// </summary>
    public void End_Mission()
    {
        if (First_point)
        {
            First_point.GetComponent<RadarTarget>().RemoveTarget();
            First_point.SetActive(false); 
            First_point = null;
        }
        if (Last_point)
        {
            Last_point.GetComponent<RadarTarget>().RemoveTarget();
            Last_point.SetActive(false); 
            Last_point = null;
        }
        if(Arrow_Pointer.activeSelf){ Arrow_Pointer.SetActive(false); }

        scr_Mission_Controller.add_Message(0,4,0);
        scr_Mission_Controller.Radar_Icon(true);
        isMission = false;
        isTimer = false;
        Fares = 0;
        State = 0;
        scr_Mission_Controller.Info_Taxi_Missions(false);
    }

    /// <summary>
    /// Splits the map by x at -35 and z at 150 and -235: odd sectors for x at or below -35, even
    /// above; 1 and 2 for z at or above 150, 3 and 4 for z from -235 up to 150, 5 and 6 below -235.
    /// Each position matches one test only, e.g. (-100, 0, 200) is sector 1.
    /// </summary>
    private void FindMe()
    {
        if(Player.position.x <= -35 & Player.position.z >= 150){ PosPlace = 1; }
        if(Player.position.x >  -35 & Player.position.z >= 150){ PosPlace = 2; }
        if(Player.position.x <= -35 & -235 <= Player.position.z & Player.position.z < 150){ PosPlace = 3; }
        if(Player.position.x >  -35 & -235 <= Player.position.z & Player.position.z < 150){ PosPlace = 4; }
        if(Player.position.x <= -35 & Player.position.z < -235){ PosPlace = 5; }
        if(Player.position.x >  -35 & Player.position.z < -235){ PosPlace = 6; }
        Debug.Log("Place = "+PosPlace);
    }

    /// <summary>
    /// Picks from the array for PosPlace, redrawing until the index differs from old_RandomValue,
    /// then activates the point, enables its radar marker and flags its Mission_AddTimer as a
    /// pickup.
    /// </summary>
    private void ChangeSectorCome()
    {
        switch (PosPlace)
        {
            case 1:
                RandomValue = Random.Range(0,RadarTarget_1.Length);
                while (RandomValue == old_RandomValue){ RandomValue = Random.Range(0,RadarTarget_1.Length); }
                First_point=RadarTarget_1[RandomValue].gameObject;
                First_point.SetActive(true);
                RadarTarget_1[RandomValue].enabled = true;
                Mission_AddTimer_1[RandomValue].isTaxiFirst = true;
                break;
            case 2:
                RandomValue = Random.Range(0,RadarTarget_2.Length);
                while (RandomValue == old_RandomValue){ RandomValue = Random.Range(0,RadarTarget_2.Length); }
                First_point=RadarTarget_2[RandomValue].gameObject;
                First_point.SetActive(true);
                RadarTarget_2[RandomValue].enabled = true;
                Mission_AddTimer_2[RandomValue].isTaxiFirst = true;
                break;
            case 3:
                RandomValue = Random.Range(0,RadarTarget_3.Length);
                while (RandomValue == old_RandomValue){ RandomValue = Random.Range(0,RadarTarget_3.Length); }
                First_point=RadarTarget_3[RandomValue].gameObject;
                First_point.SetActive(true);
                RadarTarget_3[RandomValue].enabled = true;
                Mission_AddTimer_3[RandomValue].isTaxiFirst = true;
                break;
            case 4:
                RandomValue = Random.Range(0,RadarTarget_4.Length);
                while (RandomValue == old_RandomValue){ RandomValue = Random.Range(0,RadarTarget_4.Length); }
                First_point=RadarTarget_4[RandomValue].gameObject;
                First_point.SetActive(true);
                RadarTarget_4[RandomValue].enabled = true;
                Mission_AddTimer_4[RandomValue].isTaxiFirst = true;
                break;
            case 5:
                RandomValue = Random.Range(0,RadarTarget_5.Length);
                while (RandomValue == old_RandomValue){ RandomValue = Random.Range(0,RadarTarget_5.Length); }
                First_point=RadarTarget_5[RandomValue].gameObject;
                First_point.SetActive(true);
                RadarTarget_5[RandomValue].enabled = true;
                Mission_AddTimer_5[RandomValue].isTaxiFirst = true;
                break;
            case 6:
                RandomValue = Random.Range(0,RadarTarget_6.Length);
                while (RandomValue == old_RandomValue){ RandomValue = Random.Range(0,RadarTarget_6.Length); }
                First_point=RadarTarget_6[RandomValue].gameObject;
                First_point.SetActive(true);
                RadarTarget_6[RandomValue].enabled = true;
                Mission_AddTimer_6[RandomValue].isTaxiFirst = true;
                break;
        }
        old_RandomValue = RandomValue;
    }

    /// <summary>
    /// Picks a drop-off sector other than PosPlace, with the range set by Fares; integer
    /// Random.Range excludes its upper bound. Up to 1 fare it is 3 or 4, so from sector 3 it is
    /// always 4. From 2 to 4 fares it is 1 to 4. Above 4, players in sectors 1 to 3 get 3 to 6 and
    /// the rest get 1 to 4.
    /// </summary>
    private void ChangeSectorDrive()
    {

        if(Fares<=1)
        { 
            RandomSector = Random.Range(3,5);
            while(RandomSector == PosPlace)
            { RandomSector = Random.Range(3,5); }
        }
        if(1 < Fares & Fares <= 4)
        { 
            RandomSector = Random.Range(1,5);
            while(RandomSector == PosPlace)
            { RandomSector = Random.Range(1,5); }
        } 
        if(4 < Fares)
        { 
            if(PosPlace == 1 || PosPlace == 2 || PosPlace == 3)
            {
                RandomSector = Random.Range(3,7);
                while (RandomSector == PosPlace)
                { RandomSector = Random.Range(3,7); }
            }
            else
            {
                RandomSector = Random.Range(1,5);
                while (RandomSector == PosPlace)
                { RandomSector = Random.Range(1,5); }
            }
        }
        
        switch (RandomSector)
        {
            case 1:
                if(RandomSector == PosPlace){
                    RandomValue = Random.Range(0,RadarTarget_1.Length);
                    while (RandomValue == old_RandomValue){ RandomValue = Random.Range(0,RadarTarget_1.Length); }
                }
                // The index is drawn without a repeat check, since the sector differs from the
                // pickup's; the Mission_AddTimer is flagged as not a pickup.
                RandomValue = Random.Range(0,RadarTarget_1.Length);
                Last_point=RadarTarget_1[RandomValue].gameObject;
                Last_point.SetActive(true);
                RadarTarget_1[RandomValue].enabled = true;
                Mission_AddTimer_1[RandomValue].isTaxiFirst = false;
                break;
            case 2:
                if(RandomSector == PosPlace){
                    RandomValue = Random.Range(0,RadarTarget_2.Length);
                    while (RandomValue == old_RandomValue){ RandomValue = Random.Range(0,RadarTarget_2.Length); }
                }
                RandomValue = Random.Range(0,RadarTarget_2.Length);
                Last_point=RadarTarget_2[RandomValue].gameObject;
                Last_point.SetActive(true);
                RadarTarget_2[RandomValue].enabled = true;
                Mission_AddTimer_2[RandomValue].isTaxiFirst = false;
                break;
            case 3:
                if(RandomSector == PosPlace){
                    RandomValue = Random.Range(0,RadarTarget_3.Length);
                    while (RandomValue == old_RandomValue){ RandomValue = Random.Range(0,RadarTarget_3.Length); }
                }
                RandomValue = Random.Range(0,RadarTarget_3.Length);
                Last_point=RadarTarget_3[RandomValue].gameObject;
                Last_point.SetActive(true);
                RadarTarget_3[RandomValue].enabled = true;
                Mission_AddTimer_3[RandomValue].isTaxiFirst = false;
                break;
            case 4:
                if(RandomSector == PosPlace){
                    RandomValue = Random.Range(0,RadarTarget_4.Length);
                    while (RandomValue == old_RandomValue){ RandomValue = Random.Range(0,RadarTarget_4.Length); }
                }
                RandomValue = Random.Range(0,RadarTarget_4.Length);
                Last_point=RadarTarget_4[RandomValue].gameObject;
                Last_point.SetActive(true);
                RadarTarget_4[RandomValue].enabled = true;
                Mission_AddTimer_4[RandomValue].isTaxiFirst = false;
                break;
            case 5:
                if(RandomSector == PosPlace){
                    RandomValue = Random.Range(0,RadarTarget_5.Length);
                    while (RandomValue == old_RandomValue){ RandomValue = Random.Range(0,RadarTarget_5.Length); }
                }
                RandomValue = Random.Range(0,RadarTarget_5.Length);
                Last_point=RadarTarget_5[RandomValue].gameObject;
                Last_point.SetActive(true);
                RadarTarget_5[RandomValue].enabled = true;
                Mission_AddTimer_5[RandomValue].isTaxiFirst = false;
                break;
            case 6:
                if(RandomSector == PosPlace){
                    RandomValue = Random.Range(0,RadarTarget_6.Length);
                    while (RandomValue == old_RandomValue){ RandomValue = Random.Range(0,RadarTarget_6.Length); }
                }
                RandomValue = Random.Range(0,RadarTarget_6.Length);
                Last_point=RadarTarget_6[RandomValue].gameObject;
                Last_point.SetActive(true);
                RadarTarget_6[RandomValue].enabled = true;
                Mission_AddTimer_6[RandomValue].isTaxiFirst = false;
                break;
        }
        // Stored so the next ChangeSectorCome does not reuse this index.
        old_RandomValue = RandomValue;
    }

}
