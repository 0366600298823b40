/*
 * Lists buttons that each open another game's store page and pay a fixed money reward once. A
 * button stays hidden in later sessions once its PlayerPrefs flag "active_game_2" plus the button
 * index is set to 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class ads_game : MonoBehaviour {
	public GameObject[] game_button;
	public int money_add;
	int money;
	int active_game;
	string[] game_URL;
	public Text[] text_info;
	
	// Use this for initialization
	void Start () {
		// The URL array is sized to match the buttons, but only entries 0 and 1 are filled here.
		game_URL = new string[game_button.Length];
		game_URL[0] = "market://details?id=com.example.othergame";
		game_URL[1] = "market://details?id=com.example.othergame";
		
		for (int i = 0; i < game_button.Length; i++) {
			// Hides any button whose reward was already claimed.
			active_game = PlayerPrefs.GetInt("active_game_2" + i);
			game_button[i].SetActive(active_game == 1 ? false : true);
		}
	}
	
	// Update is called once per frame
	void Update () {
		text_info[0].text = Localization.text_free_money_info + " $" + money_add;	
	}
	
	/// <summary>
	/// Adds money_add to the stored balance, marks this index as used, opens its page and hides its
	/// button.
	/// </summary>
	public void button_game(int id_game){
		money = PlayerPrefs.GetInt("pl_m");
		money += money_add;
		PlayerPrefs.SetInt("pl_m", money);
		
		PlayerPrefs.SetInt("active_game_2" + id_game, 1);
		Application.OpenURL(game_URL[id_game]);
		game_button[id_game].SetActive(false);
	}
}
