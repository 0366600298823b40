/*
 * Keeps a noise level that add_Noise raises and Update drains by a fixed step each frame, easing a
 * UI bar's fill toward it. Enable must run before the others: it finds the bar image and its
 * parent Animator, shows or hides the bar, and zeroes both levels.
 */
using UnityEngine;

using UnityEngine;
using UnityEngine.UI;


[System.Serializable]
public class Noise_manager{
	[HideInInspector]
	public Image image_noise_line;
	public float noise_lvl;
	public float old_noise_lvl;
	Animator anim;
	[HideInInspector]
	public bool isEnable = false;
	public void Update(){
		if (isEnable) {
			if (noise_lvl > 0) {
				// Fixed per-frame step, so a level of 1 drains in about 244 frames.
				noise_lvl -= 0.0041f;
			}
			if (noise_lvl < 0) {
				noise_lvl = 0;
			}
			if (old_noise_lvl != noise_lvl) {
				old_noise_lvl = Mathf.Lerp (old_noise_lvl, noise_lvl, Time.deltaTime * 5);
				image_noise_line.fillAmount = old_noise_lvl;
			}
		}
	}

	public void add_Noise(float add_value){
		anim.Play ("Enter_State");
		noise_lvl += add_value;
	}
	public void Enable(bool t_isEnable){
		isEnable = t_isEnable;
		if(!image_noise_line){
			image_noise_line = Camera.main.GetComponent<UI_element> ().image_noise_line;
		}
		if (!anim) {
			anim = image_noise_line.transform.parent.GetComponent<Animator> ();
		}
		image_noise_line.transform.parent.gameObject.SetActive (t_isEnable);
		image_noise_line.fillAmount = 0f;
		noise_lvl = 0;
		old_noise_lvl = 0;
	}
}
