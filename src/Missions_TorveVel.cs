/*
 * Runs the steal missions as a numbered state machine. Start_Mission configures the level through
 * ChangeMissions and loads its prefabs in state 0, and Update waits for the briefing to close.
 * Each later step is advanced by Mission_Steal_Next_State when one of these happens: the player
 * enters the car (Enter_Car), a trigger reports the car or player (Enter_Point), the braked car
 * comes to rest, or every box has been carried in through Button_UP and Button_Down. After most
 * steps ChangeMissions rewrites the stored next state per level, which is how levels skip or
 * repeat steps. A police level above zero parks the state at -1 until it returns to zero, and
 * End_Mission pays out, cleans up and resets.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Missions_TorveVel : MonoBehaviour {
	[HideInInspector]
	public Mission_Controller scr_Mission_Controller;
	[HideInInspector]
	public IK_Manager scr_IK_Manager;
	[HideInInspector]
	public Button EnterCarButton;
	[HideInInspector]
	public Thief_Car_Count scr_Thief_Car_Count;
	/// <summary>
	/// Health of the mission car; while the car exists, Update ends the mission as failed once HP
	/// is zero or below.
	/// </summary>
	HP_obj _HP_obj;
	Vector3 CarPosition = new Vector3(-150, 0, 58);
	Quaternion CarRotation = Quaternion.Euler(0, 90f, 0);
	GameObject temp_Car_obj;
	GameObject temp_Car;
	GameObject temp_CarArrow;
	GameObject temp_EnterPoint;
	GameObject temp_FinishPoint;
	GameObject temp_Boxes;
	GameObject temp_waypoints_obj;
	GameObject temp_Bag;
	public GameObject temp_pick_obj;
	public GameObject Player;
	Vector3 EnterPoint_Position_Finish;
	Quaternion EnterPoint_Rotation;
	GameObject[] Waypoints;
	GameObject[] Steal_Boxes;
	GameObject Arrow_Boxes_Parrent;
	GameObject[] Arrow_Boxes;
	/// <summary>
	/// States: -1 paused by police, 0 setup and briefing, 1 to 6 the car and box steps, 8 following
	/// waypoints, 100 waiting for the player at the bank exit.
	/// </summary>
	int Mission_Steal_State = 0;
	/// <summary>
	/// Level passed to Start_Mission; selects the setup and state remaps in ChangeMissions and the
	/// reward in End_Mission.
	/// </summary>
	int Mission_Steal_LVL = 1;
	/// <summary>
	/// State saved when the police pause begins and restored when the police level is back to zero.
	/// </summary>
	int temp_Mission_Steal_State;
	/// <summary>
	/// Boxes put into the car; state 4 ends when this equals Steal_Boxes.Length.
	/// </summary>
	int Steal_Count;
	/// <summary>
	/// Index of the next waypoint to show, which also equals how many have been shown so far.
	/// </summary>
	int Waypoints_Current;
	/// <summary>
	/// Index of the next numbered message; Message sends it and then increments it.
	/// </summary>
	int Message_Count;
    string[] temp_string = new string[6];
	Text temp_Text;
	string temp_Car_Name;
	string temp_Name_prefab_car;
	string temp_Name_prefab_obj;
	string temp_Name_Waypoints;
	string Resource_folder;
	public float temp_Height;
	public bool isMission = false;
	RadarTarget RadarTarget_car;
	RadarTarget RadarTarget_enterPoint;
	RadarTarget RadarTarget_finishPoint;
	/// <summary>
	/// These flags are set by the setup branch of ChangeMissions, read by state 0 of
	/// Mission_Steal_Next_State and cleared by Clean_All.
	/// </summary>
	bool Load_Car_obj;
	bool Load_Steel_obj;
	bool Load_WayPoints;
	bool Load_Bag;
	bool isThief;
	bool isCarStop;
	/// <summary>
	/// Whether the finish marker was visible when the police pause began, so it is shown again only
	/// if it was.
	/// </summary>
	bool isFinalPoint;
	/// <summary>
	/// True while no police pause is active; without it the next frame would save -1 as the state
	/// to restore.
	/// </summary>
	bool isSwitchCop = true;

	void Start()
	{
		// Fetched from the same GameObject, so both components must sit on one object.
		scr_Mission_Controller = (Mission_Controller)gameObject.GetComponent (typeof(Mission_Controller));
	}

	/// <summary>
	/// Ends a completed drive: plays the warp animation and waits 0.3 s for it, then calls
	/// button_USE and moves the player to the finish point. The move must come before End_Mission,
	/// because its Clean_All sets temp_FinishPoint to null.
	/// </summary>
	IEnumerator End_Mission_Car_Disable()
	{
		scr_Mission_Controller.Anim_Warp.Play ("Locate");
		yield return new WaitForSeconds (0.3f);
		scr_Mission_Controller.scr_select_control.button_USE ();
		Player.transform.position = temp_FinishPoint.transform.position;
		End_Mission (true);
	}
	
	void Update()
	{
		if (isMission)
		{
			// Entering the pause: the current step is saved and the finish marker hidden.
			// isSwitchCop keeps this block from running again until the pause ends.
			if (UI_element.cop_level > 0 && isSwitchCop == true)
			{
				temp_Mission_Steal_State = Mission_Steal_State;
				Mission_Steal_State = -1;
				if (RadarTarget_finishPoint.gameObject.activeSelf)
				{
					isFinalPoint = true;
				}
				else
				{
					isFinalPoint = false;
				}
				RadarTarget_finishPoint.gameObject.SetActive(false);
				RadarTarget_finishPoint.enabled = false;
				isSwitchCop = false;
				scr_Mission_Controller.add_Message(6);
			}
			// Brakes the car once a trigger has flagged it. MoveTowards cuts the velocity's length
			// by at most 1 per frame, so a velocity of (3,0,4), length 5, reaches exactly zero
			// after 5 frames; only then is the step advanced.
			if(isCarStop == true)
			{
				
				temp_Car.GetComponent<Rigidbody>().velocity = Vector3.MoveTowards(temp_Car.GetComponent<Rigidbody>().velocity,Vector3.zero,1);
				if(temp_Car.GetComponent<Rigidbody>().velocity == Vector3.zero)
				{
					// At the box site (state 3), button_USE is called before advancing to the box
					// step. At the finish (state 6), advancing starts the end-of-mission
					// coroutine.
					if(Mission_Steal_State == 3)
					{
						scr_Mission_Controller.scr_select_control.button_USE ();
						Mission_Steal_Next_State();			
					}
					if(Mission_Steal_State == 6)
					{			
						Mission_Steal_Next_State();			
					}
					isCarStop = false;
				}
			}
			if (temp_Car)
			{
				if (_HP_obj.HP <= 0 )
				{
					End_Mission(false);
				}
			}
			switch (Mission_Steal_State)
			{
				// While paused no step runs, and Enter_Point ignores every trigger because none of
				// its cases matches -1.
				case -1:
					if (UI_element.cop_level == 0)
					{
						RadarTarget_finishPoint.gameObject.SetActive(isFinalPoint);
						RadarTarget_finishPoint.enabled = isFinalPoint;
						Mission_Steal_State = temp_Mission_Steal_State;
						isSwitchCop = true;
					}
					break;
				// Once the briefing closes, ChangeMissions picks the first real step for the level
				// (1, or 8 for level 7), and Mission_Steal_Next_State runs it.
				case 0:
					if (scr_Mission_Controller.isBriefing == false)
					{
						scr_Mission_Controller.scr_select_control.button_control_player.SetActive(true);
						ChangeMissions();
						Mission_Steal_Next_State();
					}
					break;
				// All boxes are delivered, so advance to the step that points the player back to
				// the car.
				case 4:
					if(Steal_Count == Steal_Boxes.Length)
					{			           
		                Mission_Steal_Next_State();
					}
					break;
				default:
					break;
			}
		}
	}

	/// <summary>
	/// Order matters. ChangeMissions runs while isMission is still false, so it takes its setup
	/// branch, resets the state to 0 and sets the load flags. Mission_Steal_Next_State then loads
	/// the prefabs in state 0, and Update carries on once the briefing ends.
	/// </summary>
	public void Start_Mission (int mission)
	{
		Mission_Steal_LVL = mission;
		Steal_Count = 0;
		Message_Count = 0;
		Waypoints_Current = 0;
		ChangeMissions();
		isMission = true;
		Mission_Steal_Next_State();

	}

	/// <summary>
	/// Shared exit for success and failure. On success, levels 4 to 7 pay 150, 200, 250 or 650 and
	/// other levels pay nothing; the state is saved and the car removed at once. On failure the car
	/// stays for 2 s before removal. Either way the state, the message index, the police pause and
	/// isMission are reset.
	/// </summary>
	void End_Mission(bool isCompleted)
	{
		scr_IK_Manager.ActiveSteal(false);
		if (isCompleted)
		{
			switch (Mission_Steal_LVL)
			{
			    case 4:
				    scr_Mission_Controller.SaveLoadMoney(150);                    
				    break;
			    case 5:
				    scr_Mission_Controller.SaveLoadMoney(200);                    
				    break;
			    case 6:
				    scr_Mission_Controller.SaveLoadMoney(250);                  
				    break;
			    case 7:
				    scr_Mission_Controller.SaveLoadMoney(650);                 
				    break;
			}
			scr_Mission_Controller.SaveMissionState();
			scr_Mission_Controller.add_Message (3);
			Clean_All();
			StartCoroutine("Clean_Car",0);
		}
		else
		{
			scr_Mission_Controller.EndMission(true);
			Clean_All();
			StartCoroutine("Clean_Car",2);
		}
		Mission_Steal_State = 0;
		Message_Count = 0;
		isSwitchCop = true;
		isMission = false;
		scr_Mission_Controller.Radar_Icon(true) ;
	}

	/// <summary>
	/// Performs the action of the current step and stores the next state. Most steps then call
	/// ChangeMissions, which may rewrite that state for the level, and Message, which shows the
	/// next numbered message. Does nothing outside a mission.
	/// </summary>
	void Mission_Steal_Next_State()
	{
		if (isMission)
		{
			switch (Mission_Steal_State)
			{
				// Loads the level's prefabs according to the load flags. An existing car is
				// reused, which the second box round of level 6 relies on.
				case 0:
					if(Load_Car_obj)
					{
						if(temp_Car == null)
						{
							// The car prefab is instantiated at the origin. The drivable car is
							// its child named temp_Car_Name, and the prefab's child EnterPoint
							// serves as the finish point.
							temp_Car_obj = Instantiate(Resources.Load(Resource_folder + temp_Name_prefab_car), Vector3.zero, Quaternion.identity) as GameObject;   
							temp_Car = temp_Car_obj.transform.Find(temp_Car_Name).gameObject;
							// A pointer arrow tracks the car 3 units above it through Look_at, and
							// stays hidden until the step that sends the player to the car.
							temp_CarArrow = Instantiate(Resources.Load("Prefabs/Missions/Steal/Pointer"), temp_Car.transform.position, temp_Car.transform.rotation) as GameObject;
							temp_CarArrow.transform.localScale = new Vector3(2.5f,2.5f,2.5f);
							temp_CarArrow.GetComponent<Look_at>().Pos_target = temp_Car;
							temp_CarArrow.GetComponent<Look_at>().Height_offset = 3;
							temp_CarArrow.SetActive(false);
							temp_FinishPoint = temp_Car_obj.transform.Find("EnterPoint").gameObject;
							EnterPoint_Position_Finish = temp_FinishPoint.transform.position;
							temp_FinishPoint.SetActive(false);
                            _HP_obj = temp_Car.GetComponent<HP_obj>();
							scr_Thief_Car_Count = temp_Car.GetComponent<Thief_Car_Count>();
							RadarTarget_car = temp_Car.GetComponent<RadarTarget>();
							RadarTarget_car.enabled = false;
							RadarTarget_finishPoint = temp_FinishPoint.GetComponent<RadarTarget>();
							RadarTarget_finishPoint.enabled = false;
						}
					}
					if(Load_Steel_obj)
                    {
						if ( temp_Name_prefab_obj != string.Empty)
						{
							temp_Boxes = Instantiate(Resources.Load(Resource_folder + temp_Name_prefab_obj), Vector3.zero, Quaternion.identity) as GameObject;  
							// Collects every active object tagged Steal in the scene, so the count
							// that ends state 4 includes any such object outside this prefab.
							Steal_Boxes = GameObject.FindGameObjectsWithTag("Steal");
							temp_EnterPoint = temp_Boxes.transform.Find("EnterPoint").gameObject;                      
							temp_EnterPoint.SetActive(false);
							Arrow_Boxes = new GameObject[Steal_Boxes.Length];
							for (int i =0;i<Steal_Boxes.Length;i++)						
							{
								
								// Each box gets its own arrow, parented to the box prefab so that
								// destroying temp_Boxes removes the arrows too.
								Arrow_Boxes[i] = Instantiate(Resources.Load("Prefabs/Missions/Steal/Pointer"), Steal_Boxes[i].transform.position, Steal_Boxes[i].transform.rotation) as GameObject;
                                Arrow_Boxes[i].transform.SetParent(temp_Boxes.transform);
                                Arrow_Boxes[i].GetComponent<Look_at>().Pos_target = Steal_Boxes[i];
								Arrow_Boxes[i].SetActive(false);
							}
							RadarTarget_enterPoint = temp_EnterPoint.GetComponent<RadarTarget>();
							RadarTarget_enterPoint.enabled = false;
						}
					}
					if(Load_WayPoints)
					{
						temp_waypoints_obj = Instantiate(Resources.Load(Resource_folder + temp_Name_Waypoints), Vector3.zero, Quaternion.identity) as GameObject;   
						Waypoints = GameObject.FindGameObjectsWithTag("Waypoint");
					}
					if(Load_Bag)
					{
						temp_Bag = Instantiate(Resources.Load(Resource_folder + "Bag"), Vector3.zero, Quaternion.identity) as GameObject;   
						// The bag is attached to a spine bone found by path in the player's rig,
						// and stays hidden until level 7's last waypoint.
						Transform temp_parrent = Player.transform.Find("Animation").Find("Bip01").Find("Bip01 Pelvis").Find("Bip01 Spine").Find("Bip01 Spine1").Find("Bip01 Spine2");
						temp_Bag.transform.position = temp_parrent.position;
						temp_Bag.transform.rotation = temp_parrent.rotation;
						temp_Bag.transform.SetParent(temp_parrent);
						temp_Bag.SetActive(false);
					}

					break;
				// Step 1 marks the car. For level 4, ChangeMissions turns the stored 2 into 5, so
				// entering the car leads straight to the finish with no boxes.
				case 1:
                    temp_CarArrow.SetActive(true);
					RadarTarget_car.enabled = true;
					Mission_Steal_State = 2;
					ChangeMissions();
					Message();
					break;
				// Step 2, reached by entering the car, moves the marker from the car to the box
				// site's enter point. Level 8 loads no box site, turns the stored 3 into 8 and
				// follows waypoints instead.
				case 2:
					if (temp_EnterPoint)
						temp_EnterPoint.SetActive(true);
                    temp_CarArrow.SetActive(false);                   
                    RadarTarget_car.enabled = false;                   
					if (temp_EnterPoint)
					{
						RadarTarget_enterPoint.enabled = true;
						temp_EnterPoint.SetActive(true);
					}
					Mission_Steal_State = 3;
					ChangeMissions();
					Message();
					break;
				// Step 3 runs after the car stops at the enter point: box-carrying mode is
				// switched on and every box arrow is shown.
				case 3:
					RadarTarget_enterPoint.enabled = false;                                      
					temp_EnterPoint.SetActive(false);
					scr_IK_Manager.ActiveSteal(true);
					for (int i =0;i<Steal_Boxes.Length;i++)						
					{
						
						Arrow_Boxes[i].SetActive(true);
					}

					Mission_Steal_State = 4;
					ChangeMissions();
					Message();
					break;
				// Step 4 runs after the last box: carrying mode is switched off and the car is
				// marked again. In level 6, ChangeMissions may load the second box set here.
				case 4:
					temp_CarArrow.SetActive(true);
					RadarTarget_car.enabled = true;	

					scr_IK_Manager.ActiveSteal(false);
					for (int i =0;i<Steal_Boxes.Length;i++)						
					{
						
						Arrow_Boxes[i].SetActive(false);
					}
					Mission_Steal_State = 5;
					ChangeMissions();
					Message();
					break;
				// Step 5, reached by entering the car again, shows and marks the finish point.
				case 5:
					temp_CarArrow.SetActive(false);
					RadarTarget_car.enabled = false;	
					temp_FinishPoint.SetActive(true);
					RadarTarget_finishPoint.enabled = true;
					RadarTarget_finishPoint.enabled = true;
					Mission_Steal_State = 6;
					ChangeMissions();
					Message();
					break;
				case 6:
					StartCoroutine("End_Mission_Car_Disable");
					break;
				// Shows the next waypoint and hides the previous one. With 3 waypoints, three
				// calls show 0, 1 and 2 and leave Waypoints_Current at 3, which ChangeMissions
				// reads as the route finished.
				case 8:
					if (Waypoints_Current>0)
					{
						Waypoints[Waypoints_Current-1].SetActive(false);
						Waypoints[Waypoints_Current-1].GetComponent<RadarTarget>().RemoveTarget();
					}
					Waypoints[Waypoints_Current].SetActive(true);
					if (Waypoints_Current<Waypoints.Length)
					{
						Waypoints_Current++;
					}
					ChangeMissions();
					break;
			}
		}
	}

	/// <summary>
	/// Removes the first box set between the two level 6 rounds and resets the count, so state 4
	/// counts the new set from zero.
	/// </summary>
	void Clean_temp_Boxes()
	{
		Steal_Count = 0;
		Destroy(temp_Boxes);
		RadarTarget_enterPoint.RemoveTarget();
	}

	void Clean_Waypoins()
	{
		Destroy(temp_waypoints_obj);
		temp_waypoints_obj = null;
		Waypoints = new GameObject[0];
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// Destroys every mission object except the car and clears the load flags, so the next setup
	/// starts with none set. The box arrows go with temp_Boxes as its children; the car is left for
	/// Clean_Car, which can remove it after a delay.
	/// </summary>
	void Clean_All()
	{        		
		if (RadarTarget_enterPoint)
		{
			RadarTarget_enterPoint.RemoveTarget();	
			temp_EnterPoint = null;
		}
		if (temp_Car)
		{
			RadarTarget_car.RemoveTarget();
		}
		if (temp_FinishPoint)
		{
			RadarTarget_finishPoint.RemoveTarget();
			temp_FinishPoint = null;
		}
		if (temp_Boxes)
		{
			Destroy(temp_Boxes);
			temp_Boxes = null;
		}
		if (temp_CarArrow)
		{
			Destroy(temp_CarArrow);
			temp_CarArrow = null;
		}
		if (temp_Bag)
		{
			Destroy(temp_Bag);
			temp_Bag = null;
		}
		if (temp_waypoints_obj)
		{
			Destroy(temp_waypoints_obj);
			temp_waypoints_obj = null;
			Waypoints = new GameObject[0];
		}
		temp_pick_obj = null;
		Resources.UnloadUnusedAssets();
		Load_Car_obj = false;
		Load_Steel_obj = false;
		Load_WayPoints = false;
		Load_Bag = false;
	}

	/// <summary>
	/// Destroys the car prefab root after timer seconds; skipped if the car is already gone.
	/// </summary>
	IEnumerator Clean_Car(float timer)
	{
		yield return new WaitForSeconds (timer);       
		if (temp_Car)
		{			
			Destroy(temp_Car_obj);
			temp_Car = null;
			temp_Car_obj = null;
			Resources.UnloadUnusedAssets();
		}
	}

    

	/// <summary>
	/// Picks up the box that the IK raycast last hit, if it is tagged Steal; while the fire button
	/// is shown, message 4 is sent instead. The box becomes kinematic, loses its collider and is
	/// parented to the carry point, and the hands are driven to its IK_GOAL_LH and IK_GOAL_RH
	/// children.
	/// </summary>
	public void Button_UP()
	{
		if (scr_IK_Manager._hit.collider.gameObject.tag == "Steal")
		{
			if (scr_Mission_Controller.Button_Fire.gameObject.activeSelf == false)
			{
				temp_pick_obj = scr_IK_Manager._hit.collider.gameObject;
				temp_pick_obj.GetComponent<Rigidbody>().isKinematic = true;
				temp_pick_obj.transform.SetParent(scr_IK_Manager.steal.transform);
				temp_pick_obj.transform.position = scr_IK_Manager.steal.transform.position;
				temp_pick_obj.transform.rotation = scr_IK_Manager.steal.transform.rotation;
				temp_pick_obj.GetComponent<Collider>().enabled = false;
				IK_Manager.current_is_stealing = true;
				scr_IK_Manager.IK_Goal_Stealing_LH = temp_pick_obj.transform.FindChild("IK_GOAL_LH").transform;
				scr_IK_Manager.IK_Goal_Stealing_RH = temp_pick_obj.transform.FindChild("IK_GOAL_RH").transform;
				scr_IK_Manager.Button_Pick.sprite = scr_IK_Manager.Sprite_Down;
				// While a box is carried, only the car arrow is shown.
				temp_CarArrow.SetActive(true);
				for (int i =0;i<Steal_Boxes.Length;i++)						
				{
					Arrow_Boxes[i].SetActive(false);
				}
				scr_Mission_Controller.Button_Next_Gun.enabled = false;
			}
			else
			{
				scr_Mission_Controller.add_Message(4);
			}
		}
	}

	/// <summary>
	/// Drops the carried box. A ray cast 2 units forward from 0.5 above the player's position must
	/// hit a TrafficCar collider whose parent is the mission car; then the box is counted, hidden,
	/// and shown inside the car through Thief_Car_Count. Otherwise the box is simply released.
	/// </summary>
	public void Button_Down()
	{
		if (temp_pick_obj != null )
		{
			RaycastHit hit;
			if (Physics.Raycast(new Vector3(Player.transform.position.x, Player.transform.position.y+0.5f, Player.transform.position.z), Player.transform.forward, out hit,2)) 
			{
				if (hit.collider.tag == "TrafficCar") 
		        {
			        if (hit.collider.transform.parent.name == temp_Car_Name)
			        {	
				        Steal_Count++;
                        Debug.Log("Steal_Count = " + Steal_Count);
				        temp_pick_obj.SetActive(false);
				        scr_Thief_Car_Count.Add_Obj();
			        }
		        }
			}
            // Both outcomes return the box to physics under temp_Boxes. Delivered boxes stay
            // inactive, so only the remaining ones get their arrows back below.
            temp_pick_obj.transform.SetParent(temp_Boxes.transform);
			IK_Manager.current_is_stealing = false;
			temp_pick_obj.GetComponent<Rigidbody>().isKinematic = false;
			temp_pick_obj.GetComponent<Collider>().enabled = true;
			temp_pick_obj = null;
			temp_CarArrow.SetActive(false);
			for (int i =0;i<Steal_Boxes.Length;i++)						
			{
                if (Steal_Boxes[i].activeSelf)
                {
				    Arrow_Boxes[i].SetActive(true);
                }
			}
            scr_Mission_Controller.Button_Next_Gun.enabled = true;
		}
	}

	/// <summary>
	/// Entering the car only advances at state 2 (drive to the box site) or state 5 (drive to the
	/// finish).
	/// </summary>
	public void Enter_Car()
	{		
		if (Mission_Steal_State == 2 || Mission_Steal_State == 5)
		{
			Mission_Steal_Next_State();
		}
	}
	
	/// <summary>
	/// Handles a trigger reported by a mission point. What counts depends on the state: the mission
	/// car at 3, and at 6 except in level 7. The player counts at 6 in level 7, at each waypoint
	/// (8) and at the bank exit (100).
	/// </summary>
	public void Enter_Point(Collider other,Mission_AddTimer Ent_Pt)
	{
		Debug.Log ("isTorveVel");
		if (isMission)
		{
            switch (Mission_Steal_State)
            {
                case 3:
                    if (other.transform.tag == "TrafficCar")
                    {
                        if (other.collider.transform.parent.name == temp_Car_Name)
                        {
                            isCarStop = true;
                        }
                    }
                    break;
                case 6:
                    if (Mission_Steal_LVL != 7)
                    {
                        if (other.transform.tag == "TrafficCar")
                        {
                            if (other.collider.transform.parent.name == temp_Car_Name)
                            {
                                isCarStop = true;
                            }
                        }
                    }
                    else
                    {
                        if (other.transform.tag == "Player")
                        {
                            Mission_Steal_Next_State();
                        }
                    }
                    break;
                case 8:
                    Debug.Log("isSwitch_8");
                    if (other.transform.tag == "Player")
                    {
                        Debug.Log("isNextState");
                        Mission_Steal_Next_State();
                    }
                    break;
                case 100:
                    if (other.transform.tag == "Player")
                    {
                        scr_Mission_Controller.EndMission(false);
                        End_Mission(true);
                    }
                    break;
                default:
                    break;
            }
		}
	}

	/// <summary>
	/// Messages are numbered per mission: each call sends add_Message(0, n) and moves n on, and
	/// Start_Mission and End_Mission reset n to 0.
	/// </summary>
	void Message()
	{
        Debug.Log("Message number =" + Message_Count);
		scr_Mission_Controller.add_Message (0, Message_Count);
		Message_Count++;
	}
	
	/// <summary>
	/// Has two roles. Outside a mission it forces state 0 and sets the level's resource folder,
	/// prefab names and load flags. Inside a mission it runs after a step and rewrites the freshly
	/// stored state for the level.
	/// </summary>
	void ChangeMissions()
	{
        if (isMission == false)
        {
            Mission_Steal_State = 0;
        }
        switch (Mission_Steal_LVL)
        {
            case 0:                
		    	break; 
		    case 4:
                if (isMission == false)
                {
                    Load_Car_obj = true;
                    Resource_folder = "Prefabs/Missions/Steal/";
                    temp_Name_prefab_car = "Thief_Car_obj_0";
                    temp_Name_prefab_obj = string.Empty;
                    temp_Car_Name = "Car_player_6";
                }
                else
                {
					if (Mission_Steal_State == 0) {
						Mission_Steal_State = 1;
					}
					if (Mission_Steal_State == 2) {
						Mission_Steal_State = 5;
					}
                }
                break;
		    case 5:
                if (isMission == false)
                {
                    Load_Car_obj = true;
                    Load_Steel_obj = true;
                    Resource_folder = "Prefabs/Missions/Steal/";
                    temp_Name_prefab_car = "Thief_Car_obj_1";
                    temp_Name_prefab_obj = "Steal_Museum";
                    temp_Car_Name = "Car_player_6";
                }
                else
                {
					if (Mission_Steal_State == 0) {
						Mission_Steal_State = 1;
					}

                }
                break;
		    case 6:
                if (isMission == false)
                {
                    Load_Car_obj = true;                   
                    Load_Steel_obj = true;
                    Resource_folder = "Prefabs/Missions/Steal/";
                    temp_Car_Name = "Car_player_6";
                    // Picks the first balloon set unless the second set is already named.
                    if (temp_Name_prefab_obj != "Steal_Balloons_2")
                    {
                        temp_Name_prefab_car = "Thief_Car_obj_2";
                        temp_Name_prefab_obj = "Steal_Balloons_1";
                    }
                }
                else
                {
					if (Mission_Steal_State == 0) {
						Mission_Steal_State = 1;
					}
                    // Level 6 has two box rounds. After the first round, case 4 stores 5; this
                    // swaps in Steal_Balloons_2, reruns state 0 (the existing car is kept) and
                    // sets 2, so the player drives to the new enter point. In the second round the
                    // name no longer matches, so 5 stands.
                    if (Mission_Steal_State == 5 && temp_Name_prefab_obj == "Steal_Balloons_1")
                    {
                        Clean_temp_Boxes();
                        temp_Name_prefab_obj = "Steal_Balloons_2";
                        Mission_Steal_State = 0;
                        Mission_Steal_Next_State();
                        Mission_Steal_State = 2;
                    }
                }
                break;
            case 7:
                if (isMission == false)
                {
                    Load_WayPoints = true;
                    Load_Bag = true;
                    Resource_folder = "Prefabs/Missions/Steal/";
                    temp_Name_Waypoints = "Bank_Steal";          
                }
                else
                {
                    // Level 7 starts at the waypoint chain. Its last waypoint acts as the finish
                    // point, so the police pause can hide and restore it.
                    if (Mission_Steal_State == 0)
                    {
                        temp_FinishPoint = Waypoints[Waypoints.Length - 1];
                        RadarTarget_finishPoint = temp_FinishPoint.GetComponent<RadarTarget>();
                        Message();
                        Mission_Steal_State = 8;
                    }
                    else
                        if (Mission_Steal_State == 8 & Waypoints_Current == Waypoints.Length)
                        {
                            temp_Bag.SetActive(true);
                            scr_Mission_Controller.Anim_Warp.Play("Locate_Disable");
                            UI_element.cop_level = 3.5f;
                            Mission_Steal_State = 100;
                            Debug.Log("fasdfasfafaf");
                        }
                }
                break;
            case 8:
                // Level 8 runs its setup whenever the state is 0, and moves 0 to 1 only once a
                // mission is running, so that Start_Mission loads its prefabs in state 0 first.
                if (Mission_Steal_State == 0)
                {
                    Load_Car_obj = true;
                    Load_WayPoints = true;
                    Resource_folder = "Prefabs/Missions/MineCar/";
                    temp_Car_Name = "Car_1";
                    temp_Name_Waypoints = "Car_Waypoint";
                }
                if (Mission_Steal_State == 0 && isMission)
                {
                    Mission_Steal_State = 1;
                }
                // Stopping at the enter point is replaced by the waypoint chain. Once every
                // waypoint has been shown, state 5 follows, so the next car entry leads to the
                // finish.
                if (Mission_Steal_State == 3)
                {
                    Mission_Steal_State = 8;
                }
                if (temp_waypoints_obj)
                {
                    if (Waypoints_Current >= Waypoints.Length && Mission_Steal_State == 8)
                    {
                        Mission_Steal_State = 5;
                    }
                }
                break;

            default:
		    	break; 
        }
    }
}
