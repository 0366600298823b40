/*
 * Plays scripted camera fly-throughs described by Cameras entries, each an ordered list of
 * waypoint transforms with a speed, an arrival distance, optional fades and optional player
 * placements. Comparison is meant to be called every frame: for any entry flagged isCanLerp it
 * first calls Cam_pos once, which freezes the player, hides the control buttons and records the
 * camera's current pose, then lets Lerp_Cameras move the camera. At the last waypoint the entry
 * either ends under a fade or eases back to the recorded pose, and only then is player control
 * restored. scr_GTA_Controller and scr_UI_element must be set first, by Initialization or
 * directly.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class Cameras{
	public string Name;
	public Transform[] transforms;
	public Transform target;
	public bool isCanLerp;
	/// <summary>
	/// Index into transforms of the waypoint being approached; Lerp_Cameras advances it and nothing
	/// here resets it.
	/// </summary>
	public int cur_camera;
	public float speed_camera;
	/// <summary>
	/// Arrival radius: once the camera is nearer than this to the current waypoint, the next one
	/// becomes the target.
	/// </summary>
	public float close_dist;
	public bool isBlack_in_Start;
	public bool isBlack_in_Finish;
	public Transform player_pos_before;
	public Transform player_pos_after;
	[HideInInspector]public bool is_rec_cam_pos;
	[HideInInspector]public bool is_Come_Back;
}

[System.Serializable]
public class Mission_Cameras{
	[HideInInspector]public Transform camera;
	public Cameras[] cameras;
	[HideInInspector]public GTA_Controller scr_GTA_Controller;
	[HideInInspector]public UI_element scr_UI_element;
	[HideInInspector]public int cur_step;
	/// <summary>
	/// One start pose shared by every entry, overwritten on each Cam_pos call; entries that come
	/// back return here.
	/// </summary>
	Vector3 camPos_start;
	Quaternion camRot_Start;

	public void Initialization(){
		scr_GTA_Controller = Camera.main.GetComponent<StartGame> ().Player.GetComponent<GTA_Controller> ();
		scr_UI_element = Camera.main.GetComponent<UI_element> ();
	}
	public void Cam_pos(){
		if (!camera) {
			camera = Camera.main.transform;
		}
		// Velocity is only zeroed while the body is still dynamic, then it is made kinematic so
		// physics cannot move the player during the shot.
		if (!scr_GTA_Controller.gameObject.rigidbody.isKinematic) {
			scr_GTA_Controller.gameObject.rigidbody.velocity = Vector3.zero;
		}
		scr_GTA_Controller.h = 0;
		scr_GTA_Controller.v = 0;
		scr_GTA_Controller.a.GetComponent<Fighting> ().StartCoroutine ("zeroing", 0);
		scr_GTA_Controller.rigidbody.isKinematic = true;
		scr_GTA_Controller.c.enabled = false;
		
		// Recorded before the snap below, so a returning entry eases back to the gameplay view
		// rather than to its first waypoint.
		camPos_start = camera.transform.position;
		camRot_Start = camera.transform.rotation;
		
		for (int cs=0; cs<cameras.Length; cs++) {
			if(cameras[cs].isCanLerp){
				cameras[cs].is_rec_cam_pos = true;
				scr_GTA_Controller.isCanInput = false;
				scr_UI_element.button_control_player.transform.parent.gameObject.SetActive (false);
				
				if(cameras[cs].player_pos_before){
					scr_GTA_Controller.transform.position = cameras[cs].player_pos_before.position;
					scr_GTA_Controller.transform.rotation = cameras[cs].player_pos_before.rotation;
				}
				
				// Under a fade the camera jumps straight to its current waypoint instead of
				// gliding there from the gameplay view.
				if(cameras[cs].isBlack_in_Start){
					scr_UI_element.anim_image_warp.Play ("Locate_Disable");
					
					camera.transform.position = cameras[cs].transforms[cameras[cs].cur_camera].position;
					camera.transform.rotation = cameras[cs].transforms[cameras[cs].cur_camera].rotation;
				}
			}
		}
	}
	public void Comparison(){
		for (int cs=0; cs<cameras.Length; cs++) {
			if(cameras[cs].isCanLerp){
				if(!cameras[cs].is_rec_cam_pos){
					Cam_pos();
				}
				
				Lerp_Cameras(cs);
			}
		}
	}
	/// <summary>
	/// Unlike the end of a fly-through, this also sets isCanMove.
	/// </summary>
	public void Enable_Control(bool isEnable){
		scr_GTA_Controller.isCanMove = isEnable;
		scr_GTA_Controller.isCanInput = isEnable;
		scr_GTA_Controller.rigidbody.isKinematic = !isEnable;
		scr_GTA_Controller.c.enabled = isEnable;
	}
	public void Lerp_Cameras(int id_cmeras){
		if (!camera) {
			camera = Camera.main.transform;
		}
		if(cameras[id_cmeras].isCanLerp){
			
			if(!cameras[id_cmeras].is_Come_Back){
				// Each frame covers speed_camera times deltaTime of the remaining gap, e.g. speed
				// 3 at 60 fps moves 5% per frame, so the camera never lands exactly and close_dist
				// decides arrival.
				camera.transform.position = Vector3.Lerp (camera.transform.position, cameras[id_cmeras].transforms[cameras[id_cmeras].cur_camera].position, Time.deltaTime * cameras[id_cmeras].speed_camera);
				if(cameras[id_cmeras].target){
					camera.transform.LookAt (cameras[id_cmeras].target.position);
				}
				else{
					camera.transform.rotation = Quaternion.Lerp (camera.transform.rotation, cameras[id_cmeras].transforms[cameras[id_cmeras].cur_camera].rotation, Time.deltaTime * cameras[id_cmeras].speed_camera);
				}
				if(Vector3.Distance(camera.transform.position, cameras[id_cmeras].transforms[cameras[id_cmeras].cur_camera].position) < cameras[id_cmeras].close_dist){
					// True while later waypoints remain: with three transforms, indexes 0 and 1
					// advance and arriving at index 2 ends the path.
					if(cameras[id_cmeras].transforms.Length -1> cameras[id_cmeras].cur_camera){
						cameras[id_cmeras].cur_camera++;
					}
					else{
						if(cameras[id_cmeras].isBlack_in_Finish){
							scr_UI_element.anim_image_warp.Play("Locate_Disable");
							cameras[id_cmeras].isCanLerp = false;
							scr_GTA_Controller.isCanInput = true;
							
							scr_GTA_Controller.rigidbody.isKinematic = false;
							scr_GTA_Controller.c.enabled = true;
							
							scr_UI_element.button_control_player.transform.parent.gameObject.SetActive (true);
							
							if(cameras[id_cmeras].player_pos_after){
								scr_GTA_Controller.transform.position = cameras[id_cmeras].player_pos_after.position;
								scr_GTA_Controller.transform.rotation = cameras[id_cmeras].player_pos_after.rotation;
							}
						}
						else{
							cameras[id_cmeras].is_Come_Back = true;
						}
					}
				}
			}
			else{
				// Return speeds are fixed here, independent of speed_camera; arriving within 0.03
				// units ends the entry.
				camera.transform.position = Vector3.Lerp (camera.transform.position, camPos_start, Time.deltaTime * 2.5f);
				camera.transform.rotation = Quaternion.Lerp (camera.transform.rotation, camRot_Start, Time.deltaTime * 4);
				
				if(Vector3.Distance(camera.transform.position, camPos_start) < 0.03f){
					cameras[id_cmeras].isCanLerp = false;
					scr_GTA_Controller.isCanInput = true;
					
					scr_GTA_Controller.rigidbody.isKinematic = false;
					scr_GTA_Controller.c.enabled = true;
					
					scr_UI_element.button_control_player.transform.parent.gameObject.SetActive (true);
					
					if(cameras[id_cmeras].player_pos_after){
						scr_GTA_Controller.transform.position = cameras[id_cmeras].player_pos_after.position;
						scr_GTA_Controller.transform.rotation = cameras[id_cmeras].player_pos_after.rotation;
					}
				}
			}
		}
	}
}
