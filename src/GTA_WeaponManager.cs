/*
 * Shot and reload effects of a weapon prefab. OnAttackStart plays the gun's sound, shows the muzzle
 * flash for flash_time and lays a tracer (a TrailInstance copy) from trailStart over the shot's
 * distance. OnReloadStart and OnReloadFinish play it too, and the reload keeps the flash hidden.
 */
using UnityEngine;
using System.Collections;

public class GTA_WeaponManager : MonoBehaviour {

	public Transform trailStart;
	public GameObject trail;
	public GameObject muzzleFlash;
	float flash_time = 0.05f;

	AudioSource source;

	void Awake () {
		source = GetComponent<AudioSource>();
	}

	// from is the point aimed at, or the muzzle itself when the shot just follows the barrel.
	public void OnAttackStart (Vector3 from, float distance) {
		source.Play();

		muzzleFlash.SetActive(true);
		StopCoroutine("Flash_off");
		StartCoroutine("Flash_off");

		Vector3 aim = from - trailStart.position;
		Vector3 direction = aim.sqrMagnitude > 0.01f ? aim.normalized : trailStart.forward;
		GameObject tracer = Instantiate(trail, trailStart.position, trailStart.rotation) as GameObject;
		tracer.GetComponent<TrailInstance>().Calculate(distance, trailStart.position, trailStart.position + direction * distance);
	}

	public void OnReloadStart () {
		muzzleFlash.SetActive(false);
		source.Play();
	}

	public void OnReloadFinish () {
		source.Play();
	}

	IEnumerator Flash_off () {
		yield return new WaitForSeconds(flash_time);
		muzzleFlash.SetActive(false);
	}
}
