/*
 * Scripts a mission as numbered steps run by Steps, which shows objects, starts fly-throughs and
 * sends messages for each step_Mission value. Steps advance from a briefing timer, from Update
 * watching the dealer's HP and the camera entries' isCanLerp flags, from delayed coroutines, and
 * from named events arriving in Take_message. The path runs briefing, first pointer, dealer, talk
 * fly-through, mission car animation, sniper volley at the dealer, second pointer, fleeing
 * witnesses, final pointer. Take_GTA_Controller must be called before Start, which reads
 * scr_GTA_Controller, and camera_manager.Comparison runs every frame until the mission finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Mission_2 : MonoBehaviour {
	public int won_Money;
	public Mission_Cameras camera_manager;
	public Mission_Message messager;
	Mission_manager scr_Mission_manager;
	GTA_Controller scr_GTA_Controller;
	UI_element scr_UI_element;
	Fighting scr_Fighting;
	GTA_CameraOrbit scr_GTA_CameraOrbit;
	public int step_Mission = 0;
	public GameObject Car_mission;
	public GameObject witness;
	public GameObject witness_2;
	public GameObject car_witness;
	public Bandit sniper;
	public Bandit sniper_target;
	public Transform driver;
	public Transform ray_caster;
	public Transform point_dealer_after;
	public GameObject[] poiners;
	bool isAim_Sniper = false;
	bool isShooting = false;
	bool isShooting_temp = false;
	bool isFinish = false;
	void Start(){
		scr_Fighting = scr_GTA_Controller.a.GetComponent<Fighting> ();
		scr_UI_element = Camera.main.GetComponent<UI_element> ();
		scr_GTA_CameraOrbit = Camera.main.GetComponent<GTA_CameraOrbit> ();

		camera_manager.scr_GTA_Controller = scr_GTA_Controller;
		camera_manager.scr_UI_element = scr_UI_element;
		camera_manager.camera = Camera.main.transform;
		// Step -2 is the briefing; the UI references above must already be set for it.
		Steps (-2);

		// Hides child 0 of every waypoint so its marker is not seen in play.
		for (int i=0; i<camera_manager.cameras.Length; i++) {
			for(int g =0; g<camera_manager.cameras[i].transforms.Length; g++){
				camera_manager.cameras[i].transforms[g].GetChild(0).gameObject.SetActive(false);
			}
		}
	}
	void Update(){
		if (!isFinish) {
			// Next_step sets step_Mission to -50 at once, so this fires a single time rather than
			// every frame during its one-second wait.
			if(step_Mission == 0 && sniper_target.HP_enemy < 500){
				StartCoroutine("Next_step", 0);
			}
			if(step_Mission == 1){
				LookAt_Rotation.Rotation (scr_GTA_Controller.transform, sniper_target.transform, 0);
				LookAt_Rotation.Rotation (sniper_target.transform, scr_GTA_Controller.transform, 0);
				
				sniper_target.isAgressive = false;
				// Turns the dealer toward the player around the vertical axis only, keeping its x
				// and z tilt.
				sniper_target.transform.rotation = Quaternion.Lerp(sniper_target.transform.rotation, Quaternion.Euler(sniper_target.transform.rotation.eulerAngles.x, (Quaternion.LookRotation((scr_GTA_Controller.transform.position - sniper_target.transform.position)).eulerAngles.y), sniper_target.transform.rotation.eulerAngles.z), Time.deltaTime * 5);
				// Lerp_Cameras clears isCanLerp when entry 1's fly-through ends, which hands on to
				// step 2; step 5 waits on entry 3 the same way.
				if(!camera_manager.cameras[1].isCanLerp){
					Steps(2);
				}
			}
			if(step_Mission == 5){
				if(!camera_manager.cameras[3].isCanLerp){
					Steps(6);
				}
			}
			if (isAim_Sniper) {
				sniper.transform.LookAt(sniper_target.shooting.target_body.position + Vector3.up * 2f);
			}
			// One-frame trigger: Shoot then reschedules itself while isShooting_temp holds.
			if (isShooting) {
				StartCoroutine(Shoot());
				isShooting = false;
			}
			camera_manager.Comparison ();
		}
	}
	void Steps(int i){
		step_Mission = i;
		if(step_Mission == -2){
			Car_mission.SetActive(false);
			witness.SetActive(false);
			witness_2.SetActive(false);
			car_witness.SetActive(false);
			sniper_target.gameObject.SetActive(false);
			for(int p=0; p<poiners.Length; p++){
				poiners[p].SetActive(false);
			}
			scr_UI_element.button_control_player.transform.parent.gameObject.SetActive(false);
			// Started by name so End_Briefing can stop it and restart it with no delay; each run
			// advances one step while step_Mission is negative.
			StartCoroutine("End_Briefing_", 5.6f);
			messager.SendMessage_text(false, this, won_Money, true);
		}
		if(step_Mission == -1){
			poiners[0].SetActive(true);
			messager.SendMessage_text(false, this, won_Money, false);
		}
		if(step_Mission == 0){
			sniper_target.gameObject.SetActive(true);
			messager.SendMessage_text(false, this, won_Money, false);
		}
		if(step_Mission == 1){
			sniper_target.transform.position = point_dealer_after.position;
			// The player is placed at camera entry 1's end point before its fly-through starts.
			scr_GTA_Controller.transform.position = camera_manager.cameras[1].player_pos_after.position;
			camera_manager.cameras[1].isCanLerp = true;
			sniper_target.GetComponent<Animator>().Play("Talk");
			sniper_target.GetComponent<RadarTarget>().RemoveTarget();
			sniper_target.action = Bandit.Action_States.Standing;
			scr_Fighting.StartCoroutine("zeroing", 0);
			scr_GTA_CameraOrbit.x = -180;
			scr_GTA_CameraOrbit.y = 0;
			messager.SendMessage_text(false, this, won_Money, true);
		}
		if(step_Mission == 2){
			camera_manager.cameras[0].isCanLerp = true;
			Car_mission.SetActive(true);
			driver.GetComponent<Animator>().Play("Driving");
			Car_mission.GetComponent<Animator>().Play("Mission_2");
			scr_UI_element.text_briefing.gameObject.SetActive(false);
		}
		if(step_Mission == 3){
			poiners[1].SetActive(true);
			Car_mission.SetActive(false);
		}
		if(step_Mission == 4){
			witness.SetActive(true);
			scr_GTA_CameraOrbit.x = 20;
			scr_GTA_CameraOrbit.y = 0;
			camera_manager.cameras[2].isCanLerp = true;
			StartCoroutine(witness_enable());
			StartCoroutine(Witness_gone());
			messager.SendMessage_text(false, this, won_Money, false);
		}
		if(step_Mission == 5){
			camera_manager.cameras[3].isCanLerp = true;
			witness.GetComponent<RadarTarget>().RemoveTarget();
			witness.SetActive(false);
			witness_2.SetActive(true);
			car_witness.SetActive(true);
			StartCoroutine(Disable_winness_2());
		}
		if(step_Mission == 6){
			car_witness.SetActive(false);
			poiners[2].SetActive(true);
			messager.SendMessage_text(false, this, won_Money, false);
		}
	}
	public void Finish_mission(bool isWin){
		isFinish = true;
		scr_Mission_manager.End_Mission (isWin, won_Money);
		witness.GetComponent<RadarTarget>().RemoveTarget();
		sniper_target.GetComponent<RadarTarget>().RemoveTarget();
		for (int i=0; i<poiners.Length; i++) {
			poiners[i].GetComponent<RadarTarget>().RemoveTarget();
		}
		// A loss shows the Wasted panel after 2 s and destroys the mission after 8 s; a win
		// destroys it at once, which also stops its coroutines.
		if(!isWin){
			StartCoroutine(Fail_Misssion());
			StartCoroutine("Destroy_mission");
		}
		if(isWin){
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Ends step 4 ten seconds after it began, whatever the player does.
	/// </summary>
	IEnumerator Witness_gone(){
		yield return new WaitForSeconds (10);
		witness.GetComponent<RadarTarget>().RemoveTarget();
		witness.SetActive(false);
		Steps(5);
	}
	IEnumerator End_Briefing_(float t){
		// Checked before the wait, so a timer started once steps are non-negative does nothing.
		if (step_Mission < 0) {
			yield return new WaitForSeconds (t);
			messager.text_talking.gameObject.SetActive (false);
			scr_UI_element.button_control_player.transform.parent.gameObject.SetActive (true);	
			Steps (step_Mission + 1);
		}
	}
	IEnumerator Destroy_mission(){
		yield return new WaitForSeconds (8);
		Destroy(gameObject);
	}
	IEnumerator Next_step(int _id){
		if (_id == 0) {
			step_Mission = -50;
			yield return new WaitForSeconds (1);
			Steps(1);
		}
	}
	IEnumerator Fail_Misssion(){
		yield return new WaitForSeconds(2);
		scr_UI_element.Wasted_Panel.GetComponent<Wasted>().isMissionFail = true;
		scr_UI_element.Wasted_Panel.SetActive(true);
	}
	/// <summary>
	/// Maps named events to steps and sniper flags; unknown names are ignored.
	/// </summary>
	void Take_message(string name){
		if (name == "point_1") {
			Steps(0);
		}
		if (name == "point_2") {
			Steps(4);
		}
		if (name == "Aiming") {
			isAim_Sniper = true;
		}
		if (name == "End_Aiming") {
			isAim_Sniper = false;
		}
		if (name == "Shooting") {
			isShooting = true;
			isShooting_temp = true;
		}
		if (name == "End_Shooting") {
			isShooting = false;
			isShooting_temp = false;
			// The volley ends and the dealer takes 670 damage in one call.
			sniper_target.gameObject.SendMessage("ApplyDamage", 670);
		}
		if (name == "Gansters_Gone") {
			Steps(3);
		}
		if (name == "point_finish") {
			Finish_mission(true);
		}
	}
	void End_Briefing(){
		StopCoroutine ("End_Briefing_");
		StartCoroutine ("End_Briefing_", 0);
	}
	public void Take_Mission_manager(Mission_manager t_Mission_manager){
		scr_Mission_manager = t_Mission_manager;
	}
	void Take_GTA_Controller(GTA_Controller t_GTA_Controller){
		scr_GTA_Controller = t_GTA_Controller;
	}

	IEnumerator witness_enable(){
		yield return new WaitForSeconds (3);
		witness.GetComponent<Bandit>().action = Bandit.Action_States.Run_Away;
	}
	/// <summary>
	/// Two seconds into step 5 the second witness is hidden and the witness car plays its finish
	/// animation; step 6 follows when camera entry 3 ends.
	/// </summary>
	IEnumerator Disable_winness_2(){
		yield return new WaitForSeconds (2);
		witness_2.SetActive(false);
		car_witness.GetComponent<Animator>().Play("Mission_2_Finish");
	}
	
	/// <summary>
	/// Fires at the dealer's body every 0.1 s, passing the distance from the sniper's ray start,
	/// until End_Shooting clears isShooting_temp.
	/// </summary>
	IEnumerator Shoot(){
		yield return new WaitForSeconds (0.1f);
		if (isShooting_temp) {
			sniper.shooting.scr_GTA_WeaponManager.OnAttackStart (sniper_target.shooting.target_body.position, Vector3.Distance(sniper.shooting.start_point_ray.position, sniper_target.shooting.target_body.position));
			StartCoroutine(Shoot());
		}
	}

}
