/*
 * Runs a five-star rating panel. ButtonStart opens it and hides the listed panels, remembering
 * which were active. Button_Stars records the choice, and ButtonApply marks the game as rated and
 * opens the store page for a high rating. ButtonFinish closes the panel and restores the
 * remembered panels.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class UI_Rating : MonoBehaviour {

	public GameObject ButtonRating;
	public GameObject PanelRating;
	public GameObject Rating;
	public GameObject Finish;
	public GameObject ButtonOK;

	public GameObject[] PanelsToClose;
	private bool[] activePanel;

	public Text TextRate;
	public Text TextThanks;
	public Text TextConfirm;
	public Text TextContinue;
	public Image[] Stars = new Image[5];
	public Color Color_Active;
	public Color Color_Deactive;

	private int Animation_Stars_Index;

	private float fill_Rate = 0;
	
	void Start ()
	{
		
		// activePanel is created only when there are panels. The later loops then run zero times.
		if (PanelsToClose.Length != 0) {
			activePanel = new bool[PanelsToClose.Length];
		}
		
		TextRate.text = Localization.rate_start;
		TextThanks.text = Localization.rate_thanks;
		TextConfirm.text = Localization.rate_confirm;
		TextContinue.text = Localization.game_continue;
		
		// The isRating flag saved by ButtonApply hides the rating button on later launches.
		if(PlayerPrefs.GetInt("isRating") == 1){ButtonRating.SetActive(false);}
	}

	void Update ()
	{		
		// The fill eases toward the chosen count at about Time.deltaTime*5 of the remaining gap
		// each frame.
		fill_Rate = Mathf.Lerp(fill_Rate, Animation_Stars_Index, Time.deltaTime*5);
		
		// Each star shows its share of fill_Rate, and fillAmount is clamped to 0..1. Example: 2.5
		// fills stars one and two and half of star three.
		Stars [0].fillAmount = fill_Rate;
		Stars [1].fillAmount = fill_Rate - 1;
		Stars [2].fillAmount = fill_Rate - 2;
		Stars [3].fillAmount = fill_Rate - 3;
		Stars [4].fillAmount = fill_Rate - 4;
	}

	public	void ButtonStart ()
	{
		PanelRating.SetActive (true);
		if (PanelsToClose.Length != 0) {
			for (int i = 0; i < PanelsToClose.Length; i++) {
				if (PanelsToClose [i].activeSelf) {
					activePanel [i] = true;
					PanelsToClose [i].SetActive (false);
				} else {
					activePanel [i] = false;
				}
			}
		}
	}

	public void ButtonApply ()
	{
		Finish.SetActive(true);
		Rating.SetActive(false);
		PlayerPrefs.SetInt ("isRating", 1);

		// Only four or five stars open the store listing. Lower ratings only show Finish.
		if (Animation_Stars_Index >= 4)
			Application.OpenURL("market://details?id=com.example.radargame");
	}

	public void ButtonFinish ()
	{
		ButtonRating.SetActive (false);
		PanelRating.SetActive (false);
		for (int i = 0; i < PanelsToClose.Length; i++) {
			if (activePanel [i]) {
				PanelsToClose [i].SetActive (true);
			}
		}
	}

	public void Button_Stars (int k)
	{
		ButtonOK.SetActive (true);
		// The value becomes the fill target in Update and the threshold checked in ButtonApply.
		Animation_Stars_Index = k * 1;
	}
}
