// The host's scene builders: the objects each scene's scripts look up, with their components and
// the references the editor would have set. Art is left blank.
using System;
using SmartLocalization.Editor;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    public static void Register()
    {
        Host.Scene("menu", Menu);
        Host.Scene("testlevel", Level);
    }

    // An inactive object with the given scripts; Activate wakes it once its fields are set.
    public static GameObject Inactive(string name, params Type[] scripts)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        foreach (Type t in scripts) go.AddComponent(t);
        return go;
    }

    public static GameObject Activate(GameObject go)
    {
        Placeholders.Fill(go);
        go.SetActive(true);
        return go;
    }

    public static void Menu()
    {
        new GameObject("NetworkController", typeof(NetworkController));
        GameObject menu = Inactive("Menu", typeof(Localization), typeof(UI_Menu),
            typeof(DailyRewards), typeof(UI_Rating), typeof(ads_game), typeof(add_baner));
        DailyRewards rewards = menu.GetComponent<DailyRewards>();
        rewards.Reward_Slots = new GameObject[5];
        rewards.Reward_Tips = new GameObject[5];
        rewards.difDay = 1;
        ads_game ads = menu.GetComponent<ads_game>();
        ads.game_button = new GameObject[2];
        ads.text_info = new Text[1];
        ads.money_add = 500;
        Placeholders.Fill(menu);
        UI_Menu ui = menu.GetComponent<UI_Menu>();
        ui.slider_traffic_density.onValueChanged.AddListener(value => ui.OnSliderDensityChange());
        Child(ui.Panel_Options, "Text_title", typeof(Text), typeof(LocalizedText)).GetComponent<LocalizedText>().localizedKey = "menu_options";
        UI_Rating rating = menu.GetComponent<UI_Rating>();
        rating.PanelsToClose = new[] { ui.Panel_MainMenu, ui.Panel_Buttons, ui.Panel_Gun };
        foreach (GameObject hidden in new[] { ui.Panel_Options, ui.Panel_Bank, ui.Panel_Reset, ui.Panel_Black, ui.Choose_Lang,
            menu.GetComponent<add_baner>().baner, rating.PanelRating, rating.Finish, rating.ButtonOK, rewards.Button_Take })
            hidden.SetActive(false);
        AddBank(menu);
        menu.SetActive(true);
    }

    // The store: Bank's tabs and price labels, first tab shown, and Billing's purchase buttons.
    public static void AddBank(GameObject go)
    {
        go.AddComponent<Billing>();
        Bank bank = go.AddComponent<Bank>();
        bank.Select_Buttons = new Outline[4];
        bank.Panels = new GameObject[4];
        bank.Text_money_goods = new Text[4];
        bank.Text_money_cost = new Text[4];
        bank.Text_weapon_cost = new Text[2];
        bank.Text_ammo_goods = new Text[3];
        bank.Text_ammo_cost = new Text[3];
        Placeholders.Fill(go);
        for (int i = 1; i < 4; i++) bank.Panels[i].SetActive(false);
    }
}
