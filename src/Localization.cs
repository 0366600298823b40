/*
 * Loads the game's localized interface text into public static fields, so any script can read the
 * current wording without holding a reference to this component. On Awake it reads a saved
 * language index from PlayerPrefs and switches the SmartLocalization LanguageManager to the
 * matching code in langs. It then calls select_lang, which copies the text for every key into the
 * statics. change_lang moves the index forward, wrapping to 0 after the last entry, stores it and
 * refreshes the statics. The fields are static and shared by every instance, so whichever instance
 * called select_lang last decides the text, and the fields stay null until the first call.
 */
using UnityEngine;
using SmartLocalization;

public class Localization : MonoBehaviour 
{

	/// <summary>
	/// Index into langs for the active language. It is set only in Awake, from PlayerPrefs, and in
	/// change_lang, and it must stay between 0 and langs.Length-1 or the langs lookup throws.
	/// GetInt returns 0 for a missing key, so a first run starts on langs[0], "en".
	/// </summary>
	private int language;
	/// <summary>
	/// The order of this array fixes the meaning of the saved index and the order change_lang steps
	/// through; for example, a stored 5 selects "zh-CN". The field is public and serialized, so an
	/// Inspector value replaces this list, and a saved index past the end of a shorter list makes
	/// Awake throw.
	/// </summary>
	public string[] langs = new string[] {"en", "ru", "ja", "ko", "pt", "zh-CN", "fr", "de", "es", "id", "it", "tr"};

	/// <summary>
	/// Shared by all scenes and instances; each one is null until select_lang runs for the first
	/// time.
	/// </summary>
	public static string menu_start_game, menu_continue_game,menu_options, menu_options_sound, menu_options_language, menu_options_reset_game, menu_options_info,
	menu_language_name,menu_language_choose,back,yes,no;
	public static string text_free_money_info;
	/// <summary>
	/// Filled last in select_lang, after the mission arrays.
	/// </summary>
	public static string text_traffic_density;
	/// <summary> rate text and store text</summary>
	public static string rate_game, rate_start, rate_thanks, rate_confirm, store_text_Starter_Kit,store_text_Money,store_text_Weapon,store_text_Ammo;
	/// <summary> menu in game </summary>
	public static string game_continue,game_quit;
	/// <summary> mission text block</summary>
	public static string Text_Timer,Text_lvl_mission,Text_Free_Place;
	/// <summary> mission place pizzeria</summary>
	public static string pizzeria_for_eat_click,pizzeria_food,pizzeria_meal,pizzeria_cost,pizzeria_hotdog,pizzeria_burger,pizzeria_pizza,pizzeria_menu,
	pizzeria_are_you_wanted, pizzeria_exit;
	/// <summary>mission place gym</summary>
	public static string gym_amount,gym_power,gym_speed,gym_muscles,gym_move_speed;
	/// <summary>
	/// The size must match the slots select_lang writes (0 to 50). The slots map to keys that are
	/// not contiguous: slots 0–10 read mis_text000–010, 11–25 read mis_text300–314, and 26–50 read
	/// mis_text400–424. Adding a key means growing the array as well.
	/// </summary>
	public static string [] mission_text = new string [51];
	/// <summary>
	/// Six slots, filled from mis_if000 to mis_if005.
	/// </summary>
	public static string [] mission_if = new string [6];
	/// <summary>
	/// Slot i reads mis_task followed by i padded to three digits, for 0 to 36. A new task key
	/// needs a larger array.
	/// </summary>
	public static string [] mission_task = new string [37];

    void Awake()
    {
		// Awake runs before any Start, so scripts that read the statics in Start see text. Scripts
		// that read them in their own Awake may run first and see null.
		language = PlayerPrefs.GetInt("language");
		// This must come before select_lang, because GetTextValue returns text in whatever
		// language the manager currently has loaded.
		LanguageManager.Instance.ChangeLanguage(langs[language]);
		select_lang();
    }

	/// <summary>
	/// Steps to the next language in langs, with no arguments. With 12 entries, index 3 ("ko")
	/// becomes 4 ("pt"), and index 11 ("tr") wraps to 0 ("en").
	/// </summary>
	public void change_lang()
	{
		// Only the last valid index wraps. Every other value is incremented.
		if (language != langs.Length-1)
		{ 
			language = language + 1;
		}
		else {language = 0;}
			// The manager is switched first, so the select_lang call below reads the new language.
			LanguageManager.Instance.ChangeLanguage(langs[language]);
			// Stored so the next Awake restores the same choice.
			PlayerPrefs.SetInt("language",language);
			// Without this refresh the statics would keep the previous language's text even though
			// the manager had changed.
			select_lang ();
	}

	/// <summary>
	/// Reads every localized key from the manager and overwrites all static fields. Some field
	/// names differ from their keys, so a change must follow the key and not the field name.
	/// </summary>
	public void select_lang()
	{
		// menu_start_game reads "menu_new_game", and menu_options_info below reads
		// "menu_delete_saves", not keys that match their names.
		menu_start_game = LanguageManager.Instance.GetTextValue("menu_new_game");
		menu_continue_game = LanguageManager.Instance.GetTextValue("menu_continue_game");
		menu_options = LanguageManager.Instance.GetTextValue("menu_options");
		menu_options_sound = LanguageManager.Instance.GetTextValue("menu_options_sound");
		menu_options_language = LanguageManager.Instance.GetTextValue("menu_options_lang");
		menu_language_name = LanguageManager.Instance.GetTextValue("menu_lang_name");
		menu_language_choose = LanguageManager.Instance.GetTextValue("menu_lang_choose"); 
		menu_options_reset_game = LanguageManager.Instance.GetTextValue("menu_reset_game");
		menu_options_info = LanguageManager.Instance.GetTextValue("menu_delete_saves");
		back = LanguageManager.Instance.GetTextValue("menu_back");	
		yes = LanguageManager.Instance.GetTextValue("menu_yes");
		no = LanguageManager.Instance.GetTextValue("menu_no");	
		text_free_money_info = LanguageManager.Instance.GetTextValue("menu_free_money");
		rate_game = LanguageManager.Instance.GetTextValue("menu_rate");
		rate_start = LanguageManager.Instance.GetTextValue("menu_rate_please");
		rate_thanks = LanguageManager.Instance.GetTextValue("menu_rate_thanks");
		rate_confirm = LanguageManager.Instance.GetTextValue("menu_rate_confirm");
		store_text_Starter_Kit = LanguageManager.Instance.GetTextValue("store_starter");
		store_text_Money = LanguageManager.Instance.GetTextValue("store_money");
		store_text_Weapon = LanguageManager.Instance.GetTextValue("store_weapon");
		store_text_Ammo = LanguageManager.Instance.GetTextValue("store_ammo");
		// This reads the same key as menu_continue_game, so the two fields always hold identical
		// text.
		game_continue = LanguageManager.Instance.GetTextValue("menu_continue_game");
		// game_quit is filled from the "menu_menu" key.
		game_quit = LanguageManager.Instance.GetTextValue("menu_menu");
		Text_Timer = LanguageManager.Instance.GetTextValue("mis_conf_timer");
		Text_lvl_mission = LanguageManager.Instance.GetTextValue("mis_conf_lvl");
		Text_Free_Place = LanguageManager.Instance.GetTextValue("mis_conf_place");
		pizzeria_for_eat_click =  LanguageManager.Instance.GetTextValue("piz_for_eat");
		pizzeria_food =  LanguageManager.Instance.GetTextValue("piz_food");
		pizzeria_meal =  LanguageManager.Instance.GetTextValue("piz_meal");
		pizzeria_cost =  LanguageManager.Instance.GetTextValue("piz_cost");
		pizzeria_hotdog =  LanguageManager.Instance.GetTextValue("piz_hotdog");
		pizzeria_burger =  LanguageManager.Instance.GetTextValue("piz_burger");
		pizzeria_pizza =  LanguageManager.Instance.GetTextValue("piz_pizza");
		pizzeria_menu =  LanguageManager.Instance.GetTextValue("piz_menu");
		pizzeria_are_you_wanted =  LanguageManager.Instance.GetTextValue("piz_are_you");
		// The only key here without a prefix.
		pizzeria_exit = LanguageManager.Instance.GetTextValue("exit");
		gym_amount =  LanguageManager.Instance.GetTextValue("gym_amount");
		gym_power =  LanguageManager.Instance.GetTextValue("gym_power");
		gym_speed =  LanguageManager.Instance.GetTextValue("gym_speed");
		gym_muscles =  LanguageManager.Instance.GetTextValue("gym_muscles");
		gym_move_speed =  LanguageManager.Instance.GetTextValue("gym_move_speed");
		//Text mission
		mission_text[00] = LanguageManager.Instance.GetTextValue("mis_text000");
		// Slots 0–10 follow their key numbers directly; slot 0 is set on the line above.
		mission_text[01] = LanguageManager.Instance.GetTextValue("mis_text001");
		mission_text[02] = LanguageManager.Instance.GetTextValue("mis_text002");
		mission_text[03] = LanguageManager.Instance.GetTextValue("mis_text003");
		mission_text[04] = LanguageManager.Instance.GetTextValue("mis_text004");
		mission_text[05] = LanguageManager.Instance.GetTextValue("mis_text005");
		mission_text[06] = LanguageManager.Instance.GetTextValue("mis_text006");
		mission_text[07] = LanguageManager.Instance.GetTextValue("mis_text007");
		mission_text[08] = LanguageManager.Instance.GetTextValue("mis_text008");
		mission_text[09] = LanguageManager.Instance.GetTextValue("mis_text009");
		mission_text[10] = LanguageManager.Instance.GetTextValue("mis_text010");
		// Here the keys jump: slot 11 reads mis_text300 and slot 25 reads mis_text314, so the key
		// is 289 plus the slot.
		mission_text[11] = LanguageManager.Instance.GetTextValue("mis_text300");
		mission_text[12] = LanguageManager.Instance.GetTextValue("mis_text301");
		mission_text[13] = LanguageManager.Instance.GetTextValue("mis_text302");
		mission_text[14] = LanguageManager.Instance.GetTextValue("mis_text303");
		mission_text[15] = LanguageManager.Instance.GetTextValue("mis_text304");
		mission_text[16] = LanguageManager.Instance.GetTextValue("mis_text305");
		mission_text[17] = LanguageManager.Instance.GetTextValue("mis_text306");
		mission_text[18] = LanguageManager.Instance.GetTextValue("mis_text307");
		mission_text[19] = LanguageManager.Instance.GetTextValue("mis_text308");
		mission_text[20] = LanguageManager.Instance.GetTextValue("mis_text309");
		mission_text[21] = LanguageManager.Instance.GetTextValue("mis_text310");
		mission_text[22] = LanguageManager.Instance.GetTextValue("mis_text311");
		mission_text[23] = LanguageManager.Instance.GetTextValue("mis_text312");
		mission_text[24] = LanguageManager.Instance.GetTextValue("mis_text313");
		mission_text[25] = LanguageManager.Instance.GetTextValue("mis_text314");
		// A second jump: slot 26 reads mis_text400 and slot 50 reads mis_text424, so the key is
		// 374 plus the slot.
		mission_text[26] = LanguageManager.Instance.GetTextValue("mis_text400");
		mission_text[27] = LanguageManager.Instance.GetTextValue("mis_text401");
		mission_text[28] = LanguageManager.Instance.GetTextValue("mis_text402");
		mission_text[29] = LanguageManager.Instance.GetTextValue("mis_text403");
		mission_text[30] = LanguageManager.Instance.GetTextValue("mis_text404");
		mission_text[31] = LanguageManager.Instance.GetTextValue("mis_text405");
		mission_text[32] = LanguageManager.Instance.GetTextValue("mis_text406");
		mission_text[33] = LanguageManager.Instance.GetTextValue("mis_text407");
		mission_text[34] = LanguageManager.Instance.GetTextValue("mis_text408");
		mission_text[35] = LanguageManager.Instance.GetTextValue("mis_text409");
		mission_text[36] = LanguageManager.Instance.GetTextValue("mis_text410");
		mission_text[37] = LanguageManager.Instance.GetTextValue("mis_text411");
		mission_text[38] = LanguageManager.Instance.GetTextValue("mis_text412");
		mission_text[39] = LanguageManager.Instance.GetTextValue("mis_text413");
		mission_text[40] = LanguageManager.Instance.GetTextValue("mis_text414");
		mission_text[41] = LanguageManager.Instance.GetTextValue("mis_text415");
		mission_text[42] = LanguageManager.Instance.GetTextValue("mis_text416");
		mission_text[43] = LanguageManager.Instance.GetTextValue("mis_text417");
		mission_text[44] = LanguageManager.Instance.GetTextValue("mis_text418");
		mission_text[45] = LanguageManager.Instance.GetTextValue("mis_text419");
		mission_text[46] = LanguageManager.Instance.GetTextValue("mis_text420");
		mission_text[47] = LanguageManager.Instance.GetTextValue("mis_text421");
		mission_text[48] = LanguageManager.Instance.GetTextValue("mis_text422");
		mission_text[49] = LanguageManager.Instance.GetTextValue("mis_text423");
		mission_text[50] = LanguageManager.Instance.GetTextValue("mis_text424");

		// Each slot reads the key with the same number.
		mission_if[0] = LanguageManager.Instance.GetTextValue("mis_if000");
		mission_if[1] = LanguageManager.Instance.GetTextValue("mis_if001");
		mission_if[2] = LanguageManager.Instance.GetTextValue("mis_if002");
		mission_if[3] = LanguageManager.Instance.GetTextValue("mis_if003");
		mission_if[4] = LanguageManager.Instance.GetTextValue("mis_if004");
		mission_if[5] = LanguageManager.Instance.GetTextValue("mis_if005");

		// Each slot reads the key with the same number, so slot 36 reads mis_task036.
		mission_task[0] = LanguageManager.Instance.GetTextValue("mis_task000");
		mission_task[1] = LanguageManager.Instance.GetTextValue("mis_task001");
		mission_task[2] = LanguageManager.Instance.GetTextValue("mis_task002");
		mission_task[3] = LanguageManager.Instance.GetTextValue("mis_task003");
		mission_task[4] = LanguageManager.Instance.GetTextValue("mis_task004");
		mission_task[5] = LanguageManager.Instance.GetTextValue("mis_task005");
		mission_task[6] = LanguageManager.Instance.GetTextValue("mis_task006");
		mission_task[7] = LanguageManager.Instance.GetTextValue("mis_task007");
		mission_task[8] = LanguageManager.Instance.GetTextValue("mis_task008");
		mission_task[9] = LanguageManager.Instance.GetTextValue("mis_task009");
		mission_task[10] = LanguageManager.Instance.GetTextValue("mis_task010");
		mission_task[11] = LanguageManager.Instance.GetTextValue("mis_task011");
		mission_task[12] = LanguageManager.Instance.GetTextValue("mis_task012");
		mission_task[13] = LanguageManager.Instance.GetTextValue("mis_task013");
		mission_task[14] = LanguageManager.Instance.GetTextValue("mis_task014");
		mission_task[15] = LanguageManager.Instance.GetTextValue("mis_task015");
		mission_task[16] = LanguageManager.Instance.GetTextValue("mis_task016");
		mission_task[17] = LanguageManager.Instance.GetTextValue("mis_task017");
		mission_task[18] = LanguageManager.Instance.GetTextValue("mis_task018");
		mission_task[19] = LanguageManager.Instance.GetTextValue("mis_task019");
		mission_task[20] = LanguageManager.Instance.GetTextValue("mis_task020");
		mission_task[21] = LanguageManager.Instance.GetTextValue("mis_task021");
		mission_task[22] = LanguageManager.Instance.GetTextValue("mis_task022");
		mission_task[23] = LanguageManager.Instance.GetTextValue("mis_task023");
		mission_task[24] = LanguageManager.Instance.GetTextValue("mis_task024");
		mission_task[25] = LanguageManager.Instance.GetTextValue("mis_task025");
		mission_task[26] = LanguageManager.Instance.GetTextValue("mis_task026");
		mission_task[27] = LanguageManager.Instance.GetTextValue("mis_task027");
		mission_task[28] = LanguageManager.Instance.GetTextValue("mis_task028");
		mission_task[29] = LanguageManager.Instance.GetTextValue("mis_task029");
		mission_task[30] = LanguageManager.Instance.GetTextValue("mis_task030");
		mission_task[31] = LanguageManager.Instance.GetTextValue("mis_task031");
		mission_task[32] = LanguageManager.Instance.GetTextValue("mis_task032");
		mission_task[33] = LanguageManager.Instance.GetTextValue("mis_task033");
		mission_task[34] = LanguageManager.Instance.GetTextValue("mis_task034");
		mission_task[35] = LanguageManager.Instance.GetTextValue("mis_task035");
		mission_task[36] = LanguageManager.Instance.GetTextValue("mis_task036");
		// Assigned at the end, separate from the other menu strings, but refreshed on every call
		// like the rest.
		text_traffic_density = LanguageManager.Instance.GetTextValue("menu_traffic_density");
	}
}
