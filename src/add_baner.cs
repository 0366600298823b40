/*
 * Shows a promotional banner a few seconds after start, if a web request succeeds and the player
 * has neither opened the banner nor closed it recently. Closing the banner hides it for the next
 * five runs of Start. Opening it opens a store page, grants 1000 money and hides it permanently.
 * All state is kept in PlayerPrefs.
 */
using UnityEngine;
using System.Collections;

public class add_baner : MonoBehaviour {
	public GameObject baner;
	int temp_close;
	int active_game_baner;
	int money;
	// Use this for initialization
	void Start () {
		active_game_baner = PlayerPrefs.GetInt("active_game_baner");
		temp_close = PlayerPrefs.GetInt("temp_close");
		// Each run of Start uses up one of the five skipped runs set by closing the banner.
		if(temp_close > 0){
			temp_close --;
			PlayerPrefs.SetInt("temp_close", temp_close);
			temp_close = PlayerPrefs.GetInt("temp_close");
		}
		
		//проверка на наличие интернета
		if (PlayerPrefs.GetInt("First_run") == 1 & temp_close <= 0) {
			// Only checks when "First_run" is 1 and no skipped runs remain.
			StartCoroutine(wwwGETUrl());
		}		
	}
	
	/// <summary>
	/// Waits 3 seconds, then treats any downloaded bytes as a working connection.
	/// </summary>
	IEnumerator wwwGETUrl () {
		yield return new WaitForSeconds (3);
		string url = "http://www.google.com";	
		WWW www = new WWW (url);
		yield return www;
		if(www.isDone && www.bytesDownloaded > 0){
			//если данные с сервера пришли
			if(PlayerPrefs.GetInt("First_run") == 1 & active_game_baner == 0){
				baner.SetActive(true);
			}
		}
	}
	
	// Update is called once per frame
	void Update () {		
	}
	
	public void baner_close (int id_button) {
		//close
		if (id_button == 0) {
			// Closing sets a count of 5 for Start to use up, one per run.
			temp_close = 5;
			PlayerPrefs.SetInt("temp_close", temp_close);
			baner.SetActive(false);
		}
		
		//open
		if (id_button == 1) {
			// Opening the store page also records the banner as used and adds 1000 to the stored
			// balance.
			Application.OpenURL ("market://details?id=com.example.othergame");
			PlayerPrefs.SetInt("active_game_baner", 1);
			baner.SetActive(false);
			money = PlayerPrefs.GetInt("pl_m");
			money += 1000;
			PlayerPrefs.SetInt("pl_m", money);
		}
	}
}
