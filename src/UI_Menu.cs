/*
 * Runs the main menu. At start it loads the ad banner and interstitial, finds the network
 * controller and reads the saved settings. Every frame it rereads PlayerPrefs to show money,
 * ammunition for each weapon and which weapons are owned, and it reapplies the localized labels.
 * Every button goes through Button_Click, which hides all panels and then shows only the one its
 * id selects, so two panels never show at once. Sound, traffic density and the first-run flag are
 * kept only in PlayerPrefs keys, which this class both writes and reads back.
 */
using AdmobAdLib;
using SmartLocalization.Editor;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UI_Menu : MonoBehaviour
{
    public MenuState menuState;

    public NetworkController _nc;

    /// <summary>
    /// Set by the first StartServer call, so later clicks never reach the network controller again.
    /// </summary>
    private bool button_click;

    private bool[] activePanel;

    /// <summary>
    /// Money amount as displayed. It eases toward the saved pl_m each frame, so a gain counts up
    /// instead of jumping.
    /// </summary>
    private float temp_pl_m;

    /// <summary>
    /// Traffic density percentage as read at start. The slider holds the live value afterwards.
    /// </summary>
    private int slider_traffic_density_value;

    private int pl_m;

    private int language;

    public string[] lang_ids;

    public Text Text_Checkmark;

    public Text Text_Start;

    public Text Text_Options;

    public Text Text_options_sound;

    public Text Text_options_language;

    public Text Text_options_reset_game;

    public Text Text_back;

    public Text Text_menu_options_info;

    public Text Text_yes;

    public Text Text_no;

    public Text Text_money;

    public Text Text_ammo_Glock;

    public Text Text_ammo_UZI;

    public Text Text_ammo_Pump;

    public Text Text_ammo_Dao;

    public Text Text_ammo_AK_47;

    public Text Text_ammo_M4;

    public Text Text_ammo_RPG;

    public Text Text_free_money;

    public Text Text_free_rate;

    public Text Text_traffic_density;

    public Text Text_lang_choose;

    public Text Text_lang;

    public Text Text_lang_name;

    public Text Text_lang_back;

    public Slider slider_traffic_density;

    public Image im_Glock;

    public Image im_UZI;

    public Image im_Pump;

    public Image im_Dao;

    public Image im_AK_47;

    public Image im_M4;

    public Image im_RPG;

    public GameObject Panel_MainMenu;

    public GameObject Panel_Options;

    public GameObject Panel_Bank;

    public GameObject Panel_Reset;

    public GameObject Panel_Gun;

    public GameObject Panel_Buttons;

    public GameObject Icon_Bank;

    public GameObject Icon_MoreGames;

    public GameObject Panel_Black;

    public GameObject Choose_Lang;

    public Toggle Toggle_Sound;

    [Header("-----------Sounds-----------")]
    public AudioSource ASourse;

    [Header("-----------Music------------")]
    public AudioSource MSourse;

    /// <summary>
    /// UI_On is played for every menu move except a return to the main menu, which plays UI_Off.
    /// </summary>
    public AudioClip UI_On;

    public AudioClip UI_Off;

    private void Start()
    {
        AdmobAd.Instance().LoadBannerAd(AdmobAd.BannerAdType.SmartBanner, AdmobAd.AdLayout.BottomLeft);
        AdmobAd.Instance().LoadInterstitialAd(true);
        _nc = FindObjectOfType(typeof(NetworkController)) as NetworkController;
        button_click = false;
        // Id 0 copies the saved Sound flag into the toggle and the listener before any menu sound
        // plays.
        Switch_Options(0);
        pl_m = PlayerPrefs.GetInt("pl_m");
        temp_pl_m = pl_m;
        slider_traffic_density_value = PlayerPrefs.GetInt("slider_traffic_density_value");
        // A stored 0 means the key was never written, so 30 is saved. The slider is still given
        // the 0 read above, which the 20 minimum set below clamps to 20.
        if (slider_traffic_density_value == 0)
        {
            PlayerPrefs.SetInt("slider_traffic_density_value", 30);
        }
        // The range is set before the value, so the value is clamped against 20–100 and not
        // against the slider's earlier limits.
        slider_traffic_density.minValue = 20f;
        slider_traffic_density.maxValue = 100f;
        slider_traffic_density.value = slider_traffic_density_value;
        // First_run stays 0 until Button_Click(2) has run once, so a fresh install or a reset
        // opens the language chooser first.
        if (PlayerPrefs.GetInt("First_run") == 0)
        {
            Button_Click(6);
        }
        else
        {
            Choose_Lang.SetActive(false);
        }
    }

    private void Update()
    {
        AdmobAd.Instance().HideBannerAd();
        pl_m = PlayerPrefs.GetInt("pl_m");
        // Lerp closes 3×deltaTime of the gap each frame. From 100 to 1000 at 60 fps, the first
        // step lands near 145. When less than 5 remains it snaps to the target. A drop in money
        // makes the gap negative, which is always under 5, so decreases show at once.
        if (temp_pl_m != pl_m)
        {
            temp_pl_m = Mathf.Lerp(temp_pl_m, pl_m, Time.deltaTime * 3f);
            if (pl_m - temp_pl_m < 5f)
            {
                temp_pl_m = pl_m;
            }
        }
        Text_traffic_density.text = string.Concat(Localization.text_traffic_density, ":", slider_traffic_density.value, "%");
        Text_money.text = string.Concat(Mathf.Round(temp_pl_m), "$");
        Text_ammo_Glock.text = string.Concat(PlayerPrefs.GetInt("ammunition_GUN_1"), ":", PlayerPrefs.GetInt("CLIP_GUN_1"));
        Text_ammo_UZI.text = string.Concat(PlayerPrefs.GetInt("ammunition_GUN_2"), ":", PlayerPrefs.GetInt("CLIP_GUN_2"));
        Text_ammo_Pump.text = string.Concat(PlayerPrefs.GetInt("ammunition_GUN_3"), ":", PlayerPrefs.GetInt("CLIP_GUN_3"));
        Text_ammo_Dao.text = string.Concat(PlayerPrefs.GetInt("ammunition_GUN_4"), ":", PlayerPrefs.GetInt("CLIP_GUN_4"));
        Text_ammo_AK_47.text = string.Concat(PlayerPrefs.GetInt("ammunition_GUN_5"), ":", PlayerPrefs.GetInt("CLIP_GUN_5"));
        Text_ammo_M4.text = string.Concat(PlayerPrefs.GetInt("ammunition_GUN_6"), ":", PlayerPrefs.GetInt("CLIP_GUN_6"));
        Text_ammo_RPG.text = string.Concat(PlayerPrefs.GetInt("ammunition_GUN_7"), ":", PlayerPrefs.GetInt("CLIP_GUN_7"));
        im_Glock.color = (PlayerPrefs.GetInt("buy_gun_1") == 0 ? Color.black : Color.white);
        im_UZI.color = (PlayerPrefs.GetInt("buy_gun_2") == 0 ? Color.black : Color.white);
        im_Pump.color = (PlayerPrefs.GetInt("buy_gun_3") == 0 ? Color.black : Color.white);
        im_Dao.color = (PlayerPrefs.GetInt("buy_gun_4") == 0 ? Color.black : Color.white);
        im_AK_47.color = (PlayerPrefs.GetInt("buy_gun_5") == 0 ? Color.black : Color.white);
        im_M4.color = (PlayerPrefs.GetInt("buy_gun_6") == 0 ? Color.black : Color.white);
        im_RPG.color = (PlayerPrefs.GetInt("buy_gun_7") == 0 ? Color.black : Color.white);
        // Labels are rewritten every frame, so a language switch shows without any event.
        Replase_Text();
        // The back key only acts while the bank panel is open, and it returns to the main menu.
        if (Input.GetKeyDown(KeyCode.Escape) && Panel_Bank.activeSelf)
        {
            Button_Click(2);
        }
        // A Sound value of 1 means muted. Pausing the AudioListener silences every source in the
        // scene, not only the menu's.
        if (PlayerPrefs.GetInt("Sound") == 1)
        {
            AudioListener.pause = true;
        }
        else
        {
            AudioListener.pause = false;
        }
    }

    public void StartServer()
    {
        if (!button_click)
        {
            _nc.StartServer();
            button_click = true;
        }
    }

    /// <summary>
    /// Handles every menu button by id. All panels are hidden first, the id decides what is shown
    /// or done, and the chosen clip plays at the end. The ids are 0 start, 1 options, 2 main menu,
    /// 3 bank, 4 store page, 5 reset confirmation and 6 language chooser. Any other id only hides
    /// the panels.
    /// </summary>
    public void Button_Click(int id)
    {
        ASourse.clip = UI_On;
        Panel_MainMenu.SetActive(false);
        Panel_Options.SetActive(false);
        Panel_Bank.SetActive(false);
        Panel_Reset.SetActive(false);
        Panel_Gun.SetActive(false);
        Panel_Buttons.SetActive(false);
        switch (id)
        {
            case 0:
            {
                // Panel_Black covers the screen while LoadLevel replaces this scene with
                // testlevel.
                Panel_Black.SetActive(true);
                Icon_Bank.SetActive(false);
                Icon_MoreGames.SetActive(false);
                Application.LoadLevel("testlevel");
                break;
            }
            case 1:
            {
                Panel_Options.SetActive(true);
                break;
            }
            case 2:
            {
                ASourse.clip = UI_Off;
                Panel_MainMenu.SetActive(true);
                Panel_Gun.SetActive(true);
                Choose_Lang.SetActive(false);
                Panel_Buttons.SetActive(true);
                // Returning to the main menu marks the first run as done, so later starts skip the
                // language chooser.
                PlayerPrefs.SetInt("First_run", 1);
                break;
            }
            case 3:
            {
                Panel_Bank.SetActive(true);
                break;
            }
            case 4:
            {
                Panel_MainMenu.SetActive(true);
                // The nested call hides all panels again, shows the main menu and leaves UI_Off as
                // the clip, so both this call and the nested one play UI_Off.
                Button_Click(2);
                Application.OpenURL("market://search?q=pub:Example+Studio");
                break;
            }
            case 5:
            {
                Panel_Reset.SetActive(true);
                break;
            }
            case 6:
            {
                Choose_Lang.SetActive(true);
                break;
            }
        }
        ASourse.Play();
    }

    /// <summary>
    /// Slider change handler. It saves the value truncated to an int as soon as it changes.
    /// </summary>
    public void OnSliderDensityChange()
    {
        PlayerPrefs.SetInt("slider_traffic_density_value", (int)slider_traffic_density.value);
    }

    /// <summary>
    /// Delays StartServer by 0.15 s of scaled game time.
    /// </summary>
    private IEnumerator Start_Game()
    {
        yield return new WaitForSeconds(0.15f);
        StartServer();
    }

    public void Replase_Text()
    {
        // Any nonzero Miss_State turns the first button's label into continue instead of start.
        if (PlayerPrefs.GetInt("Miss_State") != 0)
        {
            Text_Start.text = Localization.menu_continue_game;
        }
        else
        {
            Text_Start.text = Localization.menu_start_game;
        }
        Text_Options.text = Localization.menu_options;
        Text_options_sound.text = Localization.menu_options_sound;
        Text_options_language.text = Localization.menu_options_language;
        Text_Checkmark.text = Localization.menu_language_name;
        Text_options_reset_game.text = Localization.menu_options_reset_game;
        Text_back.text = Localization.back;
        Text_menu_options_info.text = Localization.menu_options_info;
        Text_yes.text = Localization.yes;
        Text_no.text = Localization.no;
        Text_free_money.text = Localization.text_free_money_info;
        Text_free_rate.text = Localization.rate_game;
        Text_lang_choose.text = Localization.menu_language_choose;
        Text_lang.text = Localization.menu_options_language;
        Text_lang_name.text = Localization.menu_language_name;
        Text_lang_back.text = Localization.back;
    }

    /// <summary>
    /// DeleteAll wipes every saved key, including money, weapons, sound and density.
    /// Button_Click(2) then writes First_run back to 1.
    /// </summary>
    public void Reset_Game()
    {
        PlayerPrefs.DeleteAll();
        Button_Click(2);
        Debug.Log("Game Reset completed");
    }

    /// <summary>
    /// Id 0 loads the saved flag into the toggle and the listener. Id 1 is the toggle's change
    /// handler and saves the toggle back. The stored flag is the inverse of the toggle: isOn true
    /// is stored as Sound 0, audio on.
    /// </summary>
    public void Switch_Options(int id)
    {
        switch (id)
        {
            case 0:
            {
                if (PlayerPrefs.GetInt("Sound") == 1)
                {
                    Toggle_Sound.isOn = false;
                    AudioListener.pause = true;
                    break;
                }
                else
                {
                    Toggle_Sound.isOn = true;
                    AudioListener.pause = false;
                    break;
                }
            }
            case 1:
            {
                if (!Toggle_Sound.isOn)
                {
                    PlayerPrefs.SetInt("Sound", 1);
                    AudioListener.pause = true;
                    break;
                }
                else
                {
                    PlayerPrefs.SetInt("Sound", 0);
                    AudioListener.pause = false;
                    break;
                }
            }
        }
    }

    public enum MenuState
    {
        MainMenu,
        CreateGame
    }
}
