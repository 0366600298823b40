/*
 * Runs a timing lock-picking minigame over rows of a UI panel, each row holding a target marker
 * and a zone that sweeps back and forth. Initialize binds each Locks entry to its row and
 * registers this object on UI_element; Start_unlock(true) shows the panel, resets the zones and
 * activates the first lock. Comparison moves only the active lock's zone each frame, and each
 * Unlock call judges it: a hit passes activity to the next lock or, on the last, closes the panel
 * and sets isFinish, while a miss hands activity back one lock.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class Mission_Hacking{
	UI_element scr_UI_element;
	public Locks[] locks;
	public bool isFinish = false;
	public void Initialize(){
		scr_UI_element = Camera.main.GetComponent<UI_element> ();
		scr_UI_element.lock_object = this;
		// Stops one short of childCount, so the container's last child is never bound as a row;
		// child 0 of a row is the target, child 1 the moving zone.
		for (int i=0; i<scr_UI_element.locks.childCount -1; i++) {
			if(locks.Length > i){
				locks[i].locks = scr_UI_element.locks.GetChild(i).GetComponent<RectTransform>();
				locks[i].lock_targets = locks[i].locks.GetChild(0).GetComponent<RectTransform>();
				locks[i].lock_zone = locks[i].locks.GetChild(1).GetComponent<RectTransform>();
				locks[i].startPos = locks[i].lock_zone.anchoredPosition;
			}
		}
	}
	public void Start_unlock(bool isStart){
		if(isStart){
			locks[0].lock_zone.transform.parent.parent.gameObject.SetActive (true);
			for (int i=0; i<locks.Length;i++) {	
				locks[i].lock_zone.anchoredPosition = locks[i].startPos;
			}
			locks[0].isActive = true;
			isFinish = false;
			Camera.main.GetComponent<select_control> ().button_control_player.SetActive (false);
		}
		else{
			locks[0].lock_zone.transform.parent.parent.gameObject.SetActive (false);
			for (int i=0; i<locks.Length;i++) {	
				locks[i].lock_zone.anchoredPosition = locks[i].startPos;
				locks[i].isActive = false;
			}
			Camera.main.GetComponent<select_control> ().button_control_player.SetActive (true);
		}
	}
	public void Unlock(){
		for (int i=0; i<locks.Length; i++) {
			if(locks[i].isActive){
				// A hit needs the zone wholly inside the target: with a target at x 0 and width
				// 100 and a zone of width 20, x from -40 to 40 passes.
				if(locks[i].lock_zone.anchoredPosition.x <= locks[i].lock_targets.anchoredPosition.x +locks[i].lock_targets.rect.width * 0.5f -locks[i].lock_zone.rect.width * 0.5f 
				   & locks[i].lock_zone.anchoredPosition.x >= locks[i].lock_targets.anchoredPosition.x -locks[i].lock_targets.rect.width * 0.5f +locks[i].lock_zone.rect.width * 0.5f){
					locks[i].isActive = false;
					if(i < locks.Length -1){
						locks[i +1].isActive = true;
					}
					else{
						Start_unlock (false);
						isFinish = true;
					}
					break;
				}
				else{
					// A miss on the first lock leaves it active; the break means one press judges
					// only one lock.
					if(i > 0){
						locks[i].isActive = false;
						locks[i -1].isActive = true;
					}
					break;
				}
			}
		}
	}
	public void Comparison(){
		for (int i=0;i<locks.Length; i++) {
			if (locks [i].isActive) {
				if (locks [i].isMoveLeft) {
					// Lerp at 0.5 toward x minus lock_speed moves exactly half of lock_speed per
					// frame, e.g. 5 units for speed 10, so the sweep rate follows the frame rate.
					locks [i].lock_zone.anchoredPosition = new Vector2 (Mathf.Lerp (locks [i].lock_zone.anchoredPosition.x, locks [i].lock_zone.anchoredPosition.x - locks [i].lock_speed, 0.5f), locks [i].lock_zone.anchoredPosition.y);
					// Reverses only once the zone has fully left the row's half-width on that
					// side.
					if (locks [i].lock_zone.anchoredPosition.x <= -locks [i].locks.rect.width * 0.5f - locks [i].lock_zone.rect.width * 0.5f) {
						locks [i].isMoveLeft = false;
					}
				} else {
					locks [i].lock_zone.anchoredPosition = new Vector2 (Mathf.Lerp (locks [i].lock_zone.anchoredPosition.x, locks [i].lock_zone.anchoredPosition.x + locks [i].lock_speed, 0.5f), locks [i].lock_zone.anchoredPosition.y);
					if (locks [i].lock_zone.anchoredPosition.x >= locks [i].locks.rect.width * 0.5f + locks [i].lock_zone.rect.width * 0.5f) {
						locks [i].isMoveLeft = true;
					}
				}
			}
		}
	}
}


[System.Serializable]
public class Locks{
	public bool isActive = false;
	[HideInInspector]public bool isMoveLeft;
	[HideInInspector]public RectTransform locks;
	[HideInInspector]public RectTransform lock_targets;
	[HideInInspector]public RectTransform lock_zone;
	[HideInInspector]public Vector2 startPos;
	public float lock_speed;
}
