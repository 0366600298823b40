/*
 * Shows a mission's lines one at a time: each SendMessage_text call advances cur_id_text, puts the
 * next line into either the message text or the briefing text, and restarts a fade on the
 * MonoBehaviour passed in, because this plain class cannot run coroutines itself. Lines come from
 * test_message_text, or from Localization.mission_text through id_message_text when
 * isLocalize_complete is set. Passing isFinish instead hands control to
 * Mission_Controller.add_Message(3, 0, 0).
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

[System.Serializable]
public class Mission_Message{
	public bool isLocalize_complete;
	/// <summary>
	/// Starts at -1 so the first call shows entry 0.
	/// </summary>
	public int cur_id_text = -1;
	public int[] id_message_text;
	[Header("--- For TEST ---")]
	public string[] test_message_text;
	[HideInInspector]public Text text_message;
	[HideInInspector]public Text text_talking;
	[HideInInspector]public Mission_Controller scr_Mission_Controller;
	IEnumerator fade_text, fade_talking;
	public void SendMessage_text(bool isFinish, MonoBehaviour t_MonoBehaviour, int t_money, bool isTalk){
		if (!text_talking) {
			text_talking = Camera.main.GetComponent<UI_element> ().text_briefing;
		}
		if (!text_message) {
			text_message = Camera.main.GetComponent<UI_element> ().text_message;
		}
		if (!scr_Mission_Controller) {
			scr_Mission_Controller = Camera.main.GetComponent<UI_element> ().scr_Mission_Controller;
		}
		if (!isFinish) {
			text_message.CrossFadeAlpha (0f, 0, true);
			if(!isLocalize_complete){
				// Past the last entry the index stops, and the fade replays on whatever text is
				// already shown.
				if(cur_id_text < test_message_text.Length - 1){
					cur_id_text++;
					if(!isTalk){
						text_message.text = test_message_text[cur_id_text];
					}
					else{
						text_talking.text = test_message_text[cur_id_text];
					}
				}
				if(isTalk){
					if(fade_talking != null) t_MonoBehaviour.StopCoroutine(fade_talking);
					t_MonoBehaviour.StartCoroutine(fade_talking = CrossFadeAlpha_talking_text());
				}
				else{
					if(fade_text != null) t_MonoBehaviour.StopCoroutine(fade_text);
					t_MonoBehaviour.StartCoroutine(fade_text = CrossFadeAlpha_text());
				}
			}
			else{
				if(cur_id_text < id_message_text.Length - 1){
					cur_id_text++;
					if(!isTalk){
						text_message.text = string.Empty + Localization.mission_text[id_message_text[cur_id_text]];
					}
					else{
						text_talking.text = string.Empty + Localization.mission_text[id_message_text[cur_id_text]];
					}
				}
				if(isTalk){
					if(fade_talking != null) t_MonoBehaviour.StopCoroutine(fade_talking);
					t_MonoBehaviour.StartCoroutine(fade_talking = CrossFadeAlpha_talking_text());
				}
				else{
					if(fade_text != null) t_MonoBehaviour.StopCoroutine(fade_text);
					t_MonoBehaviour.StartCoroutine(fade_text = CrossFadeAlpha_text());
				}
			}
		}
		else{
			scr_Mission_Controller.add_Message(3, 0, 0);
		}
	}

	/// <summary>
	/// Shown at full alpha for 5.1 s, then faded out over 0.5 s; the object stays active, whereas
	/// the briefing version deactivates 0.4 s into its fade.
	/// </summary>
	IEnumerator CrossFadeAlpha_text(){
		text_message.gameObject.SetActive (true);
		text_message.CrossFadeAlpha (1f, 0, true);
		yield return new WaitForSeconds (5.1f);
		text_message.CrossFadeAlpha (0, 0.5f, true);
	}
	
	IEnumerator CrossFadeAlpha_talking_text(){
		text_talking.gameObject.SetActive (true);
		text_talking.CrossFadeAlpha (1f, 0, true);
		yield return new WaitForSeconds (5.1f);
		text_talking.CrossFadeAlpha (0, 0.5f, true);
		yield return new WaitForSeconds (0.4f);
		text_talking.gameObject.SetActive (false);
	}
}
