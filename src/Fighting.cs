/*
 * Hand-to-hand fighting, on the player's "Animation" child and on bandits, beside their Animator.
 * Rec_button is the player's kick: it plays "Kick" and hurts the target if it is in reach, else
 * whatever a short forward ray meets; a new kick waits until the last one is over (zeroing).
 * AI_Attack is called each frame by a fighting NPC: while its target is in reach it punches every
 * attack_pause seconds. The player loses UI_element.HP_player; anything else is sent ApplyDamage.
 */
using UnityEngine;
using System.Collections;

public class Fighting : MonoBehaviour {

	public GameObject target;
	public float damage = 10f;
	float reach = 1.5f;
	float kick_time = 0.6f;
	float attack_pause = 1f;

	bool isKicking;
	bool dead;
	float timer_attack;
	Animator animator;

	void Awake () {
		animator = GetComponent<Animator>();
	}

	public void Rec_button () {
		if (dead | isKicking) {
			return;
		}
		isKicking = true;
		animator.Play("Kick");

		if (In_reach()) {
			Hit(target);
		} else {
			RaycastHit hit;
			if (Physics.Raycast(transform.position + Vector3.up, transform.forward, out hit, reach)) {
				Hit(hit.transform.gameObject);
			}
		}
		StartCoroutine("zeroing", kick_time);
	}

	// isAttack: the NPC stands close enough to fight; false ends the series, so the next one
	// starts with a punch at once.
	public void AI_Attack (bool isAttack) {
		if (dead | !isAttack) {
			timer_attack = 0;
			return;
		}
		timer_attack -= Time.deltaTime;
		if (timer_attack <= 0) {
			timer_attack = attack_pause;
			animator.Play("Punch");
			if (In_reach()) {
				Hit(target);
			}
		}
	}

	public void dead_action (bool isDead) {
		dead = isDead;
		isKicking = false;
		timer_attack = 0;
	}

	bool In_reach () {
		return target && Vector3.Distance(transform.position, target.transform.position) <= reach;
	}

	void Hit (GameObject victim) {
		if (victim.tag == "Player") {
			UI_element.HP_player -= (int)damage;
		} else {
			victim.SendMessage("ApplyDamage", damage, SendMessageOptions.DontRequireReceiver);
		}
	}

	// Ends the fight state after delay seconds (0 from cut-scenes).
	IEnumerator zeroing (float delay) {
		yield return new WaitForSeconds(delay);
		isKicking = false;
		timer_attack = 0;
	}

	// Keeps the target given by a mission until it is gone, then clears it.
	IEnumerator clean_target () {
		while (target && target.activeInHierarchy) {
			yield return null;
		}
		target = null;
	}
}
