/*
 * Marks a mission checkpoint that reports to Mission_Controller when the matching vehicle drives
 * into it. OnEnable finds the controller and this object's RadarTarget if they are unset, then
 * registers the radar marker after a short wait. OnTriggerEnter picks a branch by CurState. Pickup
 * points add Count_Mission and hand over Add_Timer, and finish points set the mission's
 * retransform flag. A used point hides itself and drops its marker.
 */
using UnityEngine;
using System.Collections;

public class Mission_AddTimer : MonoBehaviour {

	public enum State{Pizza, Pizza_Finish, Hospital, Hospital_Finish, Criminal, Taxi, Career}
	public State CurState;

	/// <summary>
	/// Pizza, Pizza_Finish and Hospital points copy this into their mission's Add_Timer.
	/// </summary>
	public float Add_Timer;
	public int Count_Mission;
	[HideInInspector] public RadarTarget _RadarTarget;
	[Tooltip("-1 Pizza\n1 First mission")]
	public int Mission;
	public bool isTaxiFirst;
	
	[Header("-Find in Editor with cur_mission_scr-")]
	public Mission_Controller scr_Mission_Controller;


	void OnEnable () {
		if(!scr_Mission_Controller){scr_Mission_Controller = (Mission_Controller)FindObjectOfType (typeof(Mission_Controller));}
		if(!_RadarTarget){_RadarTarget = gameObject.GetComponent<RadarTarget>();}
		StartCoroutine ("AddRadar", 0.01f);
	}

	IEnumerator AddRadar(float timer){

		yield return new WaitForSeconds( timer);
		
		// This is skipped if the marker is already on the radar, so enabling the object again does
		// not add it twice.
		if(_RadarTarget && !_RadarTarget.is_added_To_Radar){
			_RadarTarget.AddTarget();
		}
			
	}

	void OnTriggerEnter(Collider other)
	{
		if(CurState == State.Pizza && other.transform.tag == "TrafficCar" && other.gameObject.transform.parent.name == "Car_pizza"){

			// A pickup only counts while Steal_Count is above zero. Otherwise the point stays
			// active and message 7 is shown.
			if(scr_Mission_Controller.scr_Mission_Pizza_infin.Steal_Count > 0){
				scr_Mission_Controller.scr_Mission_Pizza_infin.Count_Mission += Count_Mission;
				scr_Mission_Controller.scr_Mission_Pizza_infin.Add_Timer = Add_Timer;
				scr_Mission_Controller.scr_Mission_Pizza_infin.isRetransform_Pizza = true;
				gameObject.SetActive(false);
				_RadarTarget.enabled = false;
				_RadarTarget.RemoveTarget();
			}else{
				scr_Mission_Controller.add_Message(7, 0, 0);
			}
		}

		if(CurState == State.Pizza_Finish && other.transform.tag == "TrafficCar" && other.gameObject.transform.parent.name == "Car_pizza"){

			scr_Mission_Controller.scr_Mission_Pizza_infin.Add_Timer = Add_Timer;
			scr_Mission_Controller.scr_Mission_Pizza_infin.isRetransform_Pizza = true;
			gameObject.SetActive(false);
			_RadarTarget.enabled = false;
			_RadarTarget.RemoveTarget();
		}
		
		if(CurState == State.Hospital && other.transform.tag == "TrafficCar" && other.gameObject.transform.parent.name == "Car_medic"){

			// This is accepted only while Count_ exceeds Steal_Count. For example, 3 and 1 leaves
			// room, but at 3 and 3 the point stays and only a log line is written.
			if(scr_Mission_Controller.scr_Mission_Medic_infin.Count_ - scr_Mission_Controller.scr_Mission_Medic_infin.Steal_Count > 0){
				scr_Mission_Controller.scr_Mission_Medic_infin.Count_Mission += Count_Mission;
				scr_Mission_Controller.scr_Mission_Medic_infin.Add_Timer = Add_Timer;
				gameObject.SetActive(false);
				_RadarTarget.RemoveTarget();
				_RadarTarget.enabled = false;
				
			}else{
				Debug.Log("Perepolnen");
			}
			
		}
		
		if(CurState == State.Hospital_Finish && other.transform.tag == "TrafficCar" && other.gameObject.transform.parent.name == "Car_medic"){

			scr_Mission_Controller.scr_Mission_Medic_infin.isRetransform = true;
			gameObject.SetActive(false);
			_RadarTarget.RemoveTarget();
			_RadarTarget.enabled = false;
		}
		
		if(CurState == State.Taxi && other.transform.tag == "TrafficCar" && other.gameObject.transform.parent.name == "Car_taxi"){

			
			gameObject.SetActive(false);
			_RadarTarget.RemoveTarget();
			_RadarTarget.enabled = false;
		}

		// There is no tag or vehicle check here: Enter_Point gets any collider along with the
		// Mission number.
		if(CurState == State.Career){
			scr_Mission_Controller.Enter_Point(other, this, Mission);
		}

	}
	
}
