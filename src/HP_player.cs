/*
 * Once UI_element.HP_player reaches zero, switches the player to ragdoll, makes the rigidbody
 * kinematic and disables GTA_Controller. The dead flag keeps this from repeating. ApplyDamage
 * (a bandit's shot) takes the damage from UI_element.HP_player.
 */
using UnityEngine;
public class HP_player: MonoBehaviour {
	private bool dead;
	private ToRagdollTest ToRagdollTest_scr;
	private GTA_Controller GTA_Controller_scr;
	
	void Start() {
		ToRagdollTest_scr = GetComponent <ToRagdollTest>();
		GTA_Controller_scr = GetComponent <GTA_Controller>();
		rigidbody.isKinematic = false;
		GTA_Controller_scr.enabled = true;
		dead = false;
	}
	void Update() {
		if(UI_element.HP_player <= 0 & dead == false) {
			ToRagdollTest_scr.toggle = !ToRagdollTest_scr.toggle;
			ToRagdollTest_scr.SetRagdoll(ToRagdollTest_scr.toggle);
			rigidbody.isKinematic = true;
			GTA_Controller_scr.enabled = false;
			dead = true;

		}
	}
	void ApplyDamage(float damage) {
		UI_element.HP_player -= (int)damage;
	}
}
