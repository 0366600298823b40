/*
 * Runs an endless pizza delivery mission in which the player carries boxes by hand to a delivery
 * car and drives to a finish point. Each completed level earns money and extra time, and the next
 * level has more boxes. Start_Mission loads the mission prefab and places the player.
 * Update_Mission_Steal runs the clock and the failure checks and waits on each state's condition,
 * while Mission_Steal_Next_State performs the transitions and their side effects. Button_UP and
 * Button_Down pick up and drop a box through IK_Manager, and Exit_Car re-enters the state machine
 * when the player leaves the car. End_Mission, Clean_All and Clean_Car tear the loaded objects
 * down.
 */
using UnityEngine;
using System.Collections;

public class Mission_Pizza_infin : MonoBehaviour
{
	Mission_Controller scr_Mission_Controller;
	IK_Manager _IK_Manager;
	HP_obj _HP_obj;
	public Transform pos_player_start;
	
	[HideInInspector]
	GameObject temp_Car_obj;
	[HideInInspector]
	GameObject temp_Car;
	[HideInInspector]
	GameObject temp_CarArrow;
	[HideInInspector]
	GameObject temp_Boxes;
	public GameObject temp_pick_obj;
	[HideInInspector]
	public GameObject Player;

	public RadarTarget[] Waypoints;

	/// <summary>
	/// Steal_Boxes, Arrow_Boxes, RadarTarget_Pizza and old_position_pizza are parallel arrays:
	/// index i is the same box in each.
	/// </summary>
	GameObject[] Steal_Boxes;
	GameObject[] Arrow_Boxes;

	int Mission_Steal_State;
	int Waypoints_Current;
	public int Steal_Count;


	string temp_Name_prefab_car;
	string temp_Name_prefab_obj;
	string Resource_folder;
	public float temp_Height;//Подьем объектов над землей
	
	public bool isMission;
	
	public RadarTarget RadarTarget_finishPoint;//Для миссии воровства
	public RadarTarget RadarTarget_startPoint;
	RadarTarget RadarTarget_car;
	RadarTarget[] RadarTarget_Pizza;

	bool Load_Car_obj;
	bool Load_Steel_obj;
	bool isCarStop;

	bool isTimer;
	float timer_;//Таймеры
	float mm;
	float ss;
	int temp_LVL_Mission;
	int LVL_Mission;
	int FreePlace_;
	int RandomInt;
	int Add_Money;

	public float Add_Timer;//Добавка таймера для миссий
	public int Count_Mission;
	int old_Count_Mission;
	public bool isRetransform_Pizza;

	RadarTarget[] temp_Waypoints;//Вэйпоинты (с учетом увеличения кол-ва объектов)
	Vector3[] old_position_pizza;//"Зачатки" объектов

	public GameObject[] Test;//Заполняемый через контекст массив всех миссионных объектов
	/// <summary>
	/// Carrying capacity: state 2 ends once Steal_Count reaches it, and ShowTimer receives the
	/// remaining room.
	/// </summary>
	int Count_=3;

	// Use this for initialization
	void Start ()
	{
		Resource_folder = "Prefabs/Missions/Pizza/";
		temp_Name_prefab_car = "Pizza_Car_obj";
		temp_Name_prefab_obj = "Pizza_obj";
		scr_Mission_Controller=GetComponent<Mission_Controller>();
	}
	
	// Update is called once per frame
	void Update()
	{
		Update_Mission_Steal();
	}

	// Update is called once per frame
	void Update_Mission_Steal ()
	{
		//Таймер
		if (isTimer)
		{
			timer_ -= Time.deltaTime;
			// Splits seconds into minutes and tenths of seconds: 130.04 gives mm 2 and ss 130 -
			// 120 = 10.
			mm = Mathf.Floor(timer_ / 60);
			if (mm < 1)
			{
				ss = Mathf.Round(timer_ * 10)/10;
			}
			else
			{
				ss = Mathf.Round(timer_ * 10)/10 - 60 * mm;
			}
			scr_Mission_Controller.ShowTimer(mm,ss,LVL_Mission,Count_-Steal_Count);
		}

		if (isMission)
		{
			//Останавливаем машину
			if (isCarStop)
			{
				// Brakes the car by at most 1 unit of speed per frame; once it is fully stopped,
				// the use action fires once and braking ends.
				temp_Car.rigidbody.velocity=Vector3.MoveTowards(temp_Car.rigidbody.velocity,Vector3.zero,1.0f);
				if (temp_Car.rigidbody.velocity==Vector3.zero)
				{
					scr_Mission_Controller.scr_select_control.button_USE();
					isCarStop=false;
				}
			}


			//Если тачка заруинилась
			if (_HP_obj.HP<=0)
			{
				// Unlike the timeout branch, a wrecked car also reports the end to the controller
				// and schedules the car cleanup 2 seconds later.
				scr_Mission_Controller.EndMission(true);
				End_Mission();
				RadarTarget_car.RemoveTarget();
				StartCoroutine("Clean_Car", 2);
			}

			//Проигрыш, если время истекло
			if (timer_ <= 0f)
			{
				scr_Mission_Controller.add_Message(0,2,0);
				End_Mission ();
			}
		}

		// This is handled even outside a mission, so the bonus set in state 4 is announced with
		// its money next frame and then both are zeroed.
		if (Add_Timer>0f)
		{
			timer_ += Add_Timer;//Если были добавлены монеты - добавляем еще и время
			scr_Mission_Controller.Message_AddTime((int)Add_Timer,Add_Money);
			Add_Timer = 0f;
			Add_Money=0;
		}


		switch(Mission_Steal_State)
		{
		case 1:
			if (!scr_Mission_Controller.isBriefing)
			{
				Mission_Steal_Next_State();
			}
			break;
		case 2:
			// Carrying ends when the held boxes reach capacity or the level's box count: level 2
			// advances at 2 boxes, level 5 at 3.
			if (Steal_Count-Count_ == 0 | LVL_Mission-Steal_Count==0)
			{
				Mission_Steal_Next_State();
			}
			break;
		case 3:
			// State 3 waits for Count_Mission to reach LVL_Mission before showing the finish
			// point.
			if( LVL_Mission == Count_Mission)
			{
				isRetransform_Pizza=false;
				Mission_Steal_Next_State();
			}
			break;
		case 4:
			// Count_Mission is zeroed before the transition so that the box respawn count in state
			// 4 starts from zero.
			if (isRetransform_Pizza)
			{
				Count_Mission=0;
				isRetransform_Pizza=false;
				Mission_Steal_Next_State();
			}
			break;
		}
		//Ретрансформация пиццы, когда игрок покидает базу - отображаем только необходимые нам пиццы - создаем необходимые.
		if (isRetransform_Pizza)
		{
			// Restores up to LVL_Mission-(Count_Mission+Steal_Count) boxes from the front of the
			// array at their saved spots: level 3 with one counted and none held checks indices 0
			// and 1. States 3 and 4 clear the flag first, so this only runs in other states.
			for(int i=0;i<Mathf.Clamp(LVL_Mission-(Count_Mission+Steal_Count),0,Steal_Boxes.Length);i++)
			{
				if (!Steal_Boxes[i].activeSelf)
				{
					Steal_Boxes[i].SetActive(true);
					Steal_Boxes[i].transform.position=old_position_pizza[i];
					RadarTarget_Pizza[i].enabled=true;
				}
			}
			isRetransform_Pizza=false;
		}
		// A rise in Count_Mission takes one held box off Steal_Count, once per frame of increase.
		if (Count_Mission>old_Count_Mission)
		{
			Steal_Count--;
		}
		old_Count_Mission=Count_Mission;
	}

	public void Start_Mission()
	{
		// A car left from an earlier run is destroyed before loading again.
		if (temp_Car_obj)
		{
			Destroy(temp_Car_obj);
			temp_Car_obj=null;
		}
		Load_Car_obj = true;
		Load_Steel_obj=true;
		temp_LVL_Mission = 0;
		LVL_Mission = 1;
		Count_Mission=0;
		Steal_Count=0;
		isMission = true;
		// With the state at 0, this loads the prefab and moves to state 1; the clock starts once
		// ChangeMissions sets isTimer.
		Mission_Steal_Next_State();
		timer_ = 120f;
		Player.transform.position=pos_player_start.position;
		Player.transform.rotation=pos_player_start.rotation;
		
		if(scr_Mission_Controller.scr_UI_element.temp_room)
		{
			Destroy(scr_Mission_Controller.scr_UI_element.temp_room);
		}
		
	}

	public void End_Mission()
	{
		// Button_Down drops any carried box first, while temp_Boxes still exists for it to be
		// reparented to.
		_IK_Manager.Button_Pick.gameObject.SetActive(false);
		Button_Down();
		_IK_Manager.mission=false;
		LVL_Mission = 0;
		isMission = false;
		scr_Mission_Controller.Info_Ifinity_Missions(false);
		isTimer = false;
		Mission_Steal_State=0;
		Debug.Log("Mission_Fail");
		Clean_All();
		RadarTarget_startPoint.gameObject.SetActive(true);
		RadarTarget_startPoint.enabled=true;
		scr_Mission_Controller.Radar_Icon(true);
	}

	void Mission_Steal_Next_State()
	{
		if (isMission)
		{
			switch(Mission_Steal_State)
			{
			case 0:
				if (!_IK_Manager)
				{
					_IK_Manager=Player.transform.Find("Animation").GetComponent<IK_Manager>();
				}
				// The prefab is loaded once. FindGameObjectsWithTag sees only active objects, so
				// the boxes are captured right after instantiation and before they are
				// deactivated.
				if (Load_Steel_obj & temp_Boxes == null)
				{
					temp_Boxes =  Instantiate(Resources.Load(Resource_folder+temp_Name_prefab_obj),Vector3.zero, Quaternion.identity) as GameObject;
					Steal_Boxes=GameObject.FindGameObjectsWithTag("Steal");
					Arrow_Boxes=new GameObject[Steal_Boxes.Length];
					old_position_pizza=new Vector3[Steal_Boxes.Length];
					RadarTarget_Pizza=new RadarTarget[Steal_Boxes.Length];
					for (int i=0;i<Steal_Boxes.Length;i++)
					{
						// Each pointer is parented under temp_Boxes, so destroying temp_Boxes in
						// Clean_All also removes every arrow.
						Arrow_Boxes[i] = Instantiate(Resources.Load("Prefabs/Missions/Steal/Pointer"),Steal_Boxes[i].transform.position,Steal_Boxes[i].transform.rotation) as GameObject;
						Arrow_Boxes[i].transform.SetParent(temp_Boxes.transform);
						Arrow_Boxes[i].GetComponent<Look_at>().Pos_target=Steal_Boxes[i];
						Arrow_Boxes[i].SetActive(false);
						RadarTarget_Pizza[i]=Steal_Boxes[i].GetComponent<RadarTarget>();
						old_position_pizza[i]=Steal_Boxes[i].transform.position;
						Steal_Boxes[i].SetActive(false);
					}
					// Only the first LVL_Mission boxes start active, so at level 1 only box 0 is
					// shown.
					for (int i=0;i<LVL_Mission;i++)
					{
						Steal_Boxes[i].SetActive(true);
						RadarTarget_Pizza[i].enabled=true;
					}
					temp_Car=temp_Boxes.transform.Find("Car_pizza").gameObject;
					temp_CarArrow = Instantiate(Resources.Load("Prefabs/Missions/Steal/Pointer"),temp_Car.transform.position,temp_Car.transform.rotation) as GameObject;
					temp_CarArrow.transform.localScale=new Vector3(2.5f,2.5f,2.5f);
					temp_CarArrow.GetComponent<Look_at>().Pos_target=temp_Car;
					temp_CarArrow.GetComponent<Look_at>().Height_offset=4.0f;
					temp_CarArrow.SetActive(false);
					_HP_obj=temp_Car.GetComponent<HP_obj>();
					RadarTarget_car=temp_Car.GetComponent<RadarTarget>();
					RadarTarget_car.enabled=true;
					RadarTarget_finishPoint.enabled=false;
				}
				Mission_Steal_State=1;
				break;
				
			case 1:
				Debug.Log("isFirst");
				_IK_Manager.ActiveSteal(true);
				for(int i=0;i<Steal_Boxes.Length;i++)
				{
					// Arrows are shown only for active boxes and only while there is room left
					// under Count_.
					if ((Steal_Boxes[i].activeSelf) & (Count_ - Steal_Count)>0)
					{
						Arrow_Boxes[i].SetActive(true);
						RadarTarget_Pizza[i].enabled=true;
						Debug.Log("isSecond");
					}
				}
				Mission_Steal_State=2;
				// ChangeMissions acts only when the level has risen since its last build.
				ChangeMissions();
				Debug.Log("ArrowActive");
				break;
				
			case 2:
				// The carrying phase is over: stealing is switched off and the player is pointed
				// at the car instead.
				_IK_Manager.ActiveSteal(false);
				for(int i=0;i<Steal_Boxes.Length;i++)
				{
					Arrow_Boxes[i].SetActive(false);
				}
				Mission_Steal_State=3;
				temp_CarArrow.SetActive(true);
				break;
				
			case 3:
				RadarTarget_finishPoint.gameObject.SetActive(true);
				RadarTarget_finishPoint.enabled=true;
				Mission_Steal_State = 4;

				break;
			case 4:
				// Level done: braking starts and this level's money is saved now (level 2 gives
				// 40). Update announces it with a bonus of 5 to 14 seconds, because integer
				// Random.Range excludes its upper bound.
				isCarStop=true;

				RadarTarget_finishPoint.gameObject.SetActive(false);

				Add_Money=(LVL_Mission*20);
				scr_Mission_Controller.SaveLoadMoney(Add_Money);
				Add_Timer = UnityEngine.Random.Range(5,15);
				// The level rises before respawning, so one more box becomes available: going to
				// level 3 with none held restores boxes 0 to 2.
				LVL_Mission++;
				for(int i=0;i<Mathf.Clamp(LVL_Mission-(Count_Mission+Steal_Count),0,Steal_Boxes.Length);i++)
				{
					if (!Steal_Boxes[i].activeSelf)
					{
						Steal_Boxes[i].SetActive(true);
						Steal_Boxes[i].transform.position=old_position_pizza[i];
						RadarTarget_Pizza[i].enabled=true;
					}
				}
				ChangeMissions();
				Mission_Steal_State = 1;
				// Recursing from state 1 runs case 1 at once, without waiting for the briefing.
				Mission_Steal_Next_State();
				break;
			}
			Debug.Log ("Mission_Steal_State ="+Mission_Steal_State);
		}
	}

	void Clean_All()
	{
		// Radar entries are removed before temp_Boxes is destroyed, since the car and the boxes
		// live inside it.
		RadarTarget_car.RemoveTarget();

		if (RadarTarget_finishPoint.is_added_To_Radar)
		{
			RadarTarget_finishPoint.RemoveTarget();
		}
		if (temp_Boxes)
		{
			for (int i=0;i<Steal_Boxes.Length;i++)
			{
				if (RadarTarget_Pizza[i].is_added_To_Radar & RadarTarget_Pizza[i].radar)
				{
					RadarTarget_Pizza[i].RemoveTarget();
				}
			}
			Destroy(temp_Boxes);
		}
		//Удаляем все вэйпоинты с текущими пиццами
		for (int i=0;i<Waypoints.Length;i++)
		{
			if (Waypoints[i].is_added_To_Radar)
			{
				Waypoints[i].RemoveTarget();
				Waypoints[i].gameObject.SetActive(false);
			}
		}
		Destroy(temp_CarArrow);
		temp_CarArrow=null;
		temp_Boxes=null;
		temp_pick_obj=null;
		Resources.UnloadUnusedAssets();
		// Clearing the load flags means the prefab is loaded again only after Start_Mission sets
		// them.
		Load_Car_obj=false;
		Load_Steel_obj=false;
	}

	IEnumerator Clean_Car(float timer)
	{
		// Delays by the given seconds; the car references are cleared only if the car still exists
		// then.
		yield return new WaitForSeconds(timer);
		if (temp_Car)
		{
			Destroy(temp_Car_obj);
			temp_Car=null;
			temp_Car_obj=null;
			Resources.UnloadUnusedAssets();
		}
	}

	//Удерживаем кнопку
	public void Button_UP()
	{
		// A box is picked up only if the IK hit is a Steal-tagged object and the fire button is
		// hidden; otherwise message 4 is shown.
		if (_IK_Manager._hit.collider && _IK_Manager._hit.collider.gameObject.tag=="Steal")
		{
			if (!scr_Mission_Controller.Button_Fire.gameObject.activeSelf)
			{
				temp_pick_obj=_IK_Manager._hit.collider.gameObject;
				// Making the box kinematic and disabling its collider lets it ride on the hand
				// mount without physics pushing it.
				temp_pick_obj.rigidbody.isKinematic=true;
				temp_pick_obj.transform.SetParent(_IK_Manager.steal.gameObject.transform);
				temp_pick_obj.transform.position=_IK_Manager.steal.gameObject.transform.position;
				temp_pick_obj.transform.rotation=_IK_Manager.steal.gameObject.transform.rotation;
				temp_pick_obj.collider.enabled=false;
				IK_Manager.current_is_stealing=true;
				
				// The box needs child transforms named IK_GOAL_LH and IK_GOAL_RH to serve as hand
				// IK targets.
				_IK_Manager.IK_Goal_Stealing_LH=temp_pick_obj.transform.FindChild("IK_GOAL_LH").transform;
				_IK_Manager.IK_Goal_Stealing_RH=temp_pick_obj.transform.FindChild("IK_GOAL_RH").transform;
				_IK_Manager.Button_Pick.sprite=_IK_Manager.Sprite_Down;
				temp_CarArrow.SetActive(true);		
				for(int i=0;i<Steal_Boxes.Length;i++)
				{
					Arrow_Boxes[i].SetActive(false);
				}
				
				scr_Mission_Controller.Button_Next_Gun.enabled=false;
			}
			else
			{
				scr_Mission_Controller.add_Message(4,0,0);
			}
		}
		else
		{
		}
	}
	//Нажали на Down
	public void Button_Down()
	{
		if (temp_pick_obj!=null)
		{
			RaycastHit hit;
			// Casts 2 units ahead from half a unit above the player's position; only a TrafficCar
			// collider whose parent is Car_pizza counts as loading the box.
			if (Physics.Raycast(new Vector3(Player.transform.position.x, Player.transform.position.y+0.5f, Player.transform.position.z), Player.transform.forward, out hit,2f))
			{
				if (hit.collider.tag=="TrafficCar"  && hit.collider.gameObject.transform.parent.name=="Car_pizza")
				{
					Steal_Count++;
					temp_pick_obj.GetComponent<RadarTarget>().enabled=false;
					temp_pick_obj.SetActive(false);
				}
			}
			// Loaded or not, the box goes back under temp_Boxes with physics restored, so a missed
			// drop leaves it in the world to pick up again.
			temp_pick_obj.transform.SetParent(temp_Boxes.transform);
			IK_Manager.current_is_stealing=false;
			temp_pick_obj.rigidbody.isKinematic=false;
			temp_pick_obj.collider.enabled=true;
			temp_pick_obj=null;
			temp_CarArrow.SetActive(false);
			for(int i=0;i<Steal_Boxes.Length;i++)
			{
				// Arrows return only for active boxes; a box just loaded was hidden, so its arrow
				// stays off.
				if (Steal_Boxes[i].activeSelf)
				{
					Arrow_Boxes[i].SetActive(true);
				}
			}
			scr_Mission_Controller.Button_Next_Gun.enabled=true;
		}
	}

	public void Exit_Car(bool isExitCar)
	{
		if (isExitCar)
		{
			// In states 3 and 4 the car is the target, so leaving it shows its arrow and radar
			// marker again.
			if (Mission_Steal_State==3 | Mission_Steal_State==4)
			{
				temp_CarArrow.SetActive(isExitCar);
				RadarTarget_car.enabled=isExitCar;
			}
			else
			{
				//Выход из тачки при наличии пиццы в руках
				Mission_Steal_State=1;
				Mission_Steal_Next_State();
			}
		}
		else
		{
			temp_CarArrow.SetActive(isExitCar);
			RadarTarget_car.enabled=isExitCar;
		}
	}

	void ChangeMissions()
	{
		if (temp_LVL_Mission < LVL_Mission)//Мы попали на достаточно высокий уровень, чтобы добавить Waypoint
		{
			int Length_Waypitns;
			//Инфинити не имеет предела, но дальше числа вейпоинтов не идет
			
			if (LVL_Mission > Waypoints.Length)
			{
				Length_Waypitns=Waypoints.Length;
				LVL_Mission=Length_Waypitns;
			}
			else
			{
				Length_Waypitns=LVL_Mission;
			}
			
			// The message is sent after clamping, so at the cap it reports Waypoints.Length rather
			// than the raised level.
			scr_Mission_Controller.add_Message(1,1,LVL_Mission);
			temp_Waypoints=new RadarTarget[Length_Waypitns];
			for(int i=0; i< Length_Waypitns; i++)
			{
				RandomInt = UnityEngine.Random.Range(0,Waypoints.Length);
				
				// Re-rolls until an inactive waypoint is drawn, so every pick in one call is
				// distinct.
				while (Waypoints[RandomInt].gameObject.activeSelf)
				{
					RandomInt = UnityEngine.Random.Range(0,Waypoints.Length);
				}
				Waypoints[RandomInt].gameObject.SetActive(true);
				temp_Waypoints[i]=Waypoints[RandomInt];
				Waypoints[RandomInt].enabled=true;
			}
			
			temp_LVL_Mission = LVL_Mission;
			isTimer = true;

			scr_Mission_Controller.Info_Ifinity_Missions(true);
		}
	}
	[ContextMenu("Find_all_components")]
	public void Import()
	{
		// Context-menu helper: every active Earth-tagged object becomes a waypoint through its
		// RadarTarget, and its Mission_AddTimer receives this controller reference.
		Test = GameObject.FindGameObjectsWithTag("Earth");
		Waypoints=new RadarTarget[Test.Length];
		for (int x = 0; x < Test.Length; x++)
		{
			Waypoints[x]=Test[x].GetComponent<RadarTarget>();
			Test[x].GetComponent<Mission_AddTimer>().scr_Mission_Controller = scr_Mission_Controller;
		}
	}
}
