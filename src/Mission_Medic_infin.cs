/*
 * Runs an endless mission on Unity's frame loop. Start_Mission binds it to the vehicle the player
 * controls and sets a 120-second clock. Each frame, Update counts the clock down, ends the mission
 * when that vehicle's HP reaches zero or time runs out, and drives a small state machine through
 * Mission_Steal_Next_State. ChangeMissions activates a random set of waypoints that grows with the
 * level, capped at the pool size. Update reacts to changes in the public fields Count_Mission,
 * Add_Timer and isRetransform, and clears the last two once handled.
 */
using UnityEngine;
using System;

public class Mission_Medic_infin : MonoBehaviour
{
	[HideInInspector]
	public Mission_Controller scr_Mission_Controller;
	public Mission_AddTimer[] Waypoints;
	public Mission_AddTimer Waypoint_Finish;
	RadarTarget RadarTarget_finishPoint;
	HP_obj _HP_obj;
	[HideInInspector]
	public GameObject Player;
	GameObject temp_Car;
	public int Steal_Count;
	int old_Steal_Count;


	int Mission_Steal_State;
	float timer_;//Таймеры
	float mm;
	float ss;

	public bool isMission;
	bool isTimer;
	int temp_LVL_Mission;
	int LVL_Mission;
	int FreePlace_;
	int RandomInt;

	public float Add_Timer;//Добавка таймера для миссий
	public int Count_Mission;
	int old_Count_Mission;
	public bool isRetransform;


	GameObject[] temp_Waypoints;//Вэйпоинты (с учетом увеличения кол-ва объектов)
	Vector3[] old_position_pizza;//"Зачатки" объектов

	bool isDrive;
	public GameObject[] Test;//Заполняемый через контекст массив всех миссионных объектов

	public int Count_=3;

	// Use this for initialization
	void Start ()
	{
		RadarTarget_finishPoint=Waypoint_Finish.GetComponent<RadarTarget>();
		scr_Mission_Controller=GetComponent<Mission_Controller>();
	}
	
	// Update is called once per frame
	void Update()
	{
		//Таймер
		if (isTimer)
		{
			timer_ -= Time.deltaTime;
			// Splits the remaining seconds into minutes and seconds rounded to tenths: 75.34 gives
			// mm 1 and ss 75.3 - 60 = 15.3, while 42.06 gives mm 0 and ss 42.1.
			mm = Mathf.Floor(timer_ / 60);
			if (mm < 1)
			{
				ss = Mathf.Round(timer_ * 10)/10;
			}
			else
			{
				ss = Mathf.Round(timer_ * 10)/10 - 60 * mm;
			}
			// The last argument is how many more items fit under the Count_ limit.
			scr_Mission_Controller.ShowTimer(mm,ss,LVL_Mission,Count_-Steal_Count);
		}
		
		if (isMission)
		{
			if (_HP_obj.HP<=0)
			{
				End_Mission();
				// Returning skips the rest of the frame, so nothing below runs against state that
				// End_Mission has just reset.
				return;
			}

			//Проигрыш, если время истекло
			if (timer_ <= 0f)
			{
				scr_Mission_Controller.add_Message(0,2,0);
				End_Mission ();
				return;
			}

			// Add_Timer is a one-shot input: it is added to the clock, announced, then zeroed so
			// it applies only once.
			if (Add_Timer>0f)
			{
				timer_ += Add_Timer;//Добавляем время
				scr_Mission_Controller.Message_AddTime((int)Add_Timer,0);
				Add_Timer = 0f;
			}

			switch (Mission_Steal_State)
			{
			case 0:
				// State 0 waits for the briefing to close, builds the first waypoint set, then
				// passes through state 1 to state 2 in the same frame.
				if (!scr_Mission_Controller.isBriefing)
				{
					ChangeMissions();
					Mission_Steal_State=1;
					Mission_Steal_Next_State();
				}
				break;
			case 2:
				// The finish point appears once at least one item is held; the activeSelf check
				// stops this from re-running every frame.
				if(Steal_Count!=0 & !Waypoint_Finish.gameObject.activeSelf)
				{
					Debug.Log("ActiveFinish");
					Waypoint_Finish.gameObject.SetActive(true);
					RadarTarget_finishPoint.enabled=true;
				}
				break;
			}
			//Ретрансформация миссий, когда игрок покидает базу
			if (isRetransform)
			{
				// When Count_Mission reaches the level, the level is advanced before the payout
				// below, so the payout uses the raised level.
				if(Count_Mission==LVL_Mission)
				{
					Mission_Steal_Next_State();
				}
				if (Steal_Count>0)
				{
					// Payout per held item grows with the level: 2 items at level 3 give
					// 2*(10+4.2) = 28.4, truncated to 28 coins.
					float temp_monets = Steal_Count*(10+LVL_Mission*1.4f);
					scr_Mission_Controller.Message_AddTime(0,(int)temp_monets);
					scr_Mission_Controller.SaveLoadMoney((int)temp_monets);
				}
				Steal_Count=0;
				isRetransform=false;
			}

			// Steal_Count rises by one per frame in which Count_Mission grew, whatever the size of
			// the jump; the reset of Count_Mission to 0 on level-up does not count.
			if (Count_Mission>old_Count_Mission)
			{
				Steal_Count++;
			}

			//Если получили предмет
			if (old_Steal_Count<Steal_Count)
			{
				scr_Mission_Controller.Anim_Warp.Play("Locate_Disable");
			}

			// Snapshots are taken last so the next frame compares against the values after this
			// frame's changes.
			old_Steal_Count=Steal_Count;
			old_Count_Mission=Count_Mission;
		}
	}

	public void Start_Mission()
	{
		Debug.Log("Start_Mission");
		temp_Car=Camera.main.GetComponent<select_control>().control_object;
		_HP_obj=temp_Car.GetComponent<HP_obj>();
		temp_LVL_Mission = 0;
		LVL_Mission = 1;
		Count_Mission=0;
		Steal_Count=0;
		isMission = true;
		Mission_Steal_Next_State();
		// Mission_Steal_Next_State does nothing here because the state is still 0; the clock only
		// runs once ChangeMissions sets isTimer.
		timer_ = 120f;//2 минуты
	}

	public void End_Mission()
	{
		LVL_Mission = 0;
		isMission = false;
		scr_Mission_Controller.Info_Ifinity_Missions(false);
		isTimer = false;
		Mission_Steal_State=0;

		scr_Mission_Controller.Radar_Icon(true);

		//Удаляем все текущие вэйпоинты
		if (temp_Waypoints!=null)
		{
			for (int i=0;i<temp_Waypoints.Length;i++)
			{
				temp_Waypoints[i].GetComponent<RadarTarget>().RemoveTarget();
				temp_Waypoints[i].SetActive(false);
			}
		}
		//Отключаем финишную точку
		if (RadarTarget_finishPoint.gameObject.activeSelf)
		{
			RadarTarget_finishPoint.RemoveTarget();
			RadarTarget_finishPoint.gameObject.SetActive(false);
		}
	}

	void Mission_Steal_Next_State()
	{
		if (isMission)
		{
			switch(Mission_Steal_State)
			{
			case 1:
				Mission_Steal_State=2;
				break;
			// Level-up: clears the count, builds a larger set, then recurses once to land back in
			// state 2.
			case 2:
				LVL_Mission++;
				Count_Mission=0;
				Mission_Steal_State=1;
				ChangeMissions();
				Mission_Steal_Next_State();
				break;
			}
		}
	}

	void ChangeMissions()
	{
		if (temp_LVL_Mission < LVL_Mission)//Мы попали на достаточно высокий уровень, чтобы добавить Waypoint
		{
			scr_Mission_Controller.add_Message(1,1,LVL_Mission);
			int Length_Waypitns;

			//Инфинити не имеет предела, но дальше числа вейпоинтов не идет
			temp_Waypoints=new GameObject[Mathf.Min(LVL_Mission,Waypoints.Length)];
			// Beyond the pool size the level itself is clamped: with 5 waypoints, level 6 builds 5
			// and sets LVL_Mission back to 5.
			if (LVL_Mission > Waypoints.Length)
			{
				Length_Waypitns=Waypoints.Length;
				LVL_Mission=Length_Waypitns;
			}
			else
			{
				Length_Waypitns=LVL_Mission;
			}
			
			for(int i=0; i< Length_Waypitns; i++)
			{
				RandomInt = UnityEngine.Random.Range(0,Waypoints.Length);
				
				// Re-rolls until an inactive waypoint is drawn, so every pick in one call is a
				// different waypoint.
				while (Waypoints[RandomInt].gameObject.activeSelf)
				{
					RandomInt = UnityEngine.Random.Range(0,Waypoints.Length);
				}
				Waypoints[RandomInt].gameObject.SetActive(true);
				temp_Waypoints[i]=Waypoints[RandomInt].gameObject;
				Waypoints[RandomInt].gameObject.GetComponent<RadarTarget>().enabled=true;
			}
			
			temp_LVL_Mission = LVL_Mission;
			isTimer = true;

			scr_Mission_Controller.Info_Ifinity_Missions(true);
		}
	}
	[ContextMenu("Find_all_components")]
	public void Import()
	{
		// Context-menu helper: every active object tagged Earth supplies its Mission_AddTimer as a
		// waypoint and receives this controller reference.
		Test = GameObject.FindGameObjectsWithTag("Earth");
		Waypoints=new Mission_AddTimer[Test.Length];
		for (int x = 0; x < Test.Length; x++)
		{
			Waypoints[x]=Test[x].GetComponent<Mission_AddTimer>();
			Waypoints[x].scr_Mission_Controller = scr_Mission_Controller;
		}
	}

}
