/*
 * Moves the player between an outdoor door and a room interior. An outdoor door spawns its room
 * prefab 1000 units above itself on entry and links the room's own door back to itself. The room's
 * door sends the player back out and destroys the room. Each arrival disarms the door the player
 * lands on until they walk 2 units away, so they are not warped straight back.
 */
using UnityEngine;
using System.Collections;
using SmartLocalization;


public class Warp_Room : MonoBehaviour 
{
	public enum State {Weapon_Shop, Home_1, Out, Gym, Pizzeria}
	public State Warp_State = State.Home_1;
	public GameObject player;
	[HideInInspector]
	public Transform Point1;
	[HideInInspector]
	public Transform Point2;
	Warp_Room Warp2;
	[HideInInspector]
	public GameObject temp;
	string WarpName;
	Animator warp_Animator;
	[HideInInspector]
	public MeshRenderer Enter_Cicrle1;
	[HideInInspector]
	public MeshRenderer Enter_Cicrle2;
	public bool isWarp;
	[HideInInspector]
	public bool _resp;

	UI_element scr_UI_element;

	/// <summary>
	/// The Out state gets no room name, since it never spawns a room.
	/// </summary>
	void Start () {
		scr_UI_element = Camera.main.GetComponent<UI_element>();
		Point1 = gameObject.transform;
		warp_Animator = Camera.main.GetComponent<UI_element>().image_Warp.GetComponent<Animator>();
		warp_Animator.gameObject.SetActive(true);
		Enter_Cicrle1 = transform.Find("Enter_Circle").GetComponent<MeshRenderer>();
		switch (Warp_State)
		{
		case State.Weapon_Shop: 
			WarpName = "Weapon_Shop";
			break;
		case State.Home_1: 
			WarpName = "Home_1";
			break;
		case State.Gym: 
			WarpName = "GYM";
			break;
		case State.Pizzeria: 
			WarpName = "Pizzeria";
			break;
		default: break;
		}
    }

	/// <summary>
	/// Re-arms a door the player arrived on once they are at least 2 units from it, and shows its
	/// entry circle again.
	/// </summary>
	void Update()
	{
		if (_resp)
		{
			if(Vector3.Distance(player.transform.position, Point1.position) >= 2)
			{
				_resp = false;
				isWarp = true;
				Enter_Cicrle1.enabled = true;
			}
		}
	}

	/// <summary>
	/// The warp itself runs 0.3 s later, after the Locate animation has started.
	/// </summary>
	void OnTriggerEnter(Collider other)
	{
		if(isWarp)
		{
			if(other.gameObject.tag == "Player")
			{               
				player = other.gameObject;
				StopCoroutine("Warp_in_time");
				StartCoroutine("Warp_in_time",0.3f);
				warp_Animator.Play ("Locate");
			}
		}
	}
	
	void Warp(){
		if (isWarp)
		{
			// Leaving a room: Point2 is the outdoor door, whose temp holds the room instance, so
			// destroying it removes the room this door belongs to.
			if (Warp_State == State.Out)
			{
				player.transform.position = Point2.position;
				MeshWarp2_Disabled();
				Warp2 = Point2.gameObject.GetComponent<Warp_Room>();
				Warp2.isWarp = false;
				Warp2._resp = true;

				Destroy(Warp2.temp);
				Resources.UnloadUnusedAssets();
			}
			else
			{
				// Entering: the room is placed 1000 units above the door and kept in
				// UI_element.temp_room. Its WarpPoint door is disarmed and pointed back at this
				// door before the player is moved onto it.
				temp = Instantiate( Resources.Load ("Prefabs/Rooms/" + WarpName),new Vector3 (gameObject.transform.position.x,gameObject.transform.position.y + 1000 ,gameObject.transform.position.z), player.transform.rotation ) as GameObject;                            
                scr_UI_element.temp_room = temp;
				Point2 = temp.transform.FindChild("WarpPoint");
				MeshWarp2_Disabled();
				Warp2 = Point2.gameObject.GetComponent<Warp_Room>();
				Warp2.isWarp = false;
				Warp2._resp = true;
				Warp2.Point2 = Point1;
				Warp2.player = player;
				player.transform.position = Point2.position;
			}
		}

	}	

	void MeshWarp2_Disabled() {
		Enter_Cicrle2 = Point2.Find("Enter_Circle").GetComponent<MeshRenderer>();
		Enter_Cicrle2.enabled = false;
	}
	
	IEnumerator Warp_in_time(float timer)
	{
		yield return new WaitForSeconds(timer);
		Warp ();
	}

}
