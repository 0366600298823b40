// The menu scene's jobs, M1 to M12, through the scripts as the "menu" scene joins them.
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using OnePF;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test saves the prefs it needs, loads the "menu" scene and calls the menu scripts' handlers
/// directly, then checks the panels, texts, prefs and opened URLs.
/// </summary>
public class MenuTests : GameTest
{
    private UI_Menu menu;

    /// <summary>
    /// First_run is saved before loading because the scene reads it on start: the default 1 opens
    /// on the main menu, and 0 brings up the language chooser.
    /// </summary>
    private void Load(int firstRun = 1)
    {
        PlayerPrefs.SetInt("First_run", firstRun);
        Host.LoadLevel("menu");
        Host.Step(2);
        menu = Find<UI_Menu>();
    }

    private GameObject[] Panels
    {
        get { return new[] { menu.Panel_MainMenu, menu.Panel_Options, menu.Panel_Bank, menu.Panel_Reset, menu.Choose_Lang }; }
    }

    /// <summary>
    /// With only the options panel active this gives "Panel_Options"; a second active panel would
    /// give "Panel_MainMenu,Panel_Options", so each equality check also proves the other panels are
    /// hidden.
    /// </summary>
    private string Shown { get { return string.Join(",", Panels.Where(p => p.activeSelf).Select(p => p.name)); } }

    [Fact]
    public void M1_ButtonClickShowsOnlyTheChosenPanel()
    {
        Load();
        // Indices: 1 opens options, 3 the bank and 5 the reset prompt, and 4 goes back to the main
        // menu and also opens the store search.
        menu.Button_Click(1);
        Assert.Equal("Panel_Options", Shown);
        menu.Button_Click(3);
        Assert.Equal("Panel_Bank", Shown);
        menu.Button_Click(5);
        Assert.Equal("Panel_Reset", Shown);
        menu.Button_Click(4);
        Assert.Equal("Panel_MainMenu", Shown);
        Assert.Equal("market://search?q=pub:Example+Studio", Application.openedURLs.Last());
    }

    [Fact]
    public void M1_FirstRunOpensTheLanguageChooserAndEscapeClosesTheBank()
    {
        Load(firstRun: 0);
        Assert.True(menu.Choose_Lang.activeSelf);
        // Index 2 closes the chooser and saves First_run as 1.
        menu.Button_Click(2);
        Assert.Equal(1, PlayerPrefs.GetInt("First_run"));
        menu.Button_Click(3);
        Host.PressKey(KeyCode.Escape);
        // The frame lets the menu read the Escape press, which leads from the bank back to the
        // main menu.
        Host.Step();
        Assert.Equal("Panel_MainMenu", Shown);
    }

    [Fact]
    public void M2_MenuShowsTheSavedMoneyAmmoAndGuns()
    {
        PlayerPrefs.SetInt("pl_m", 1000);
        PlayerPrefs.SetInt("ammunition_GUN_1", 12);
        PlayerPrefs.SetInt("CLIP_GUN_1", 7);
        PlayerPrefs.SetInt("buy_gun_1", 1);
        PlayerPrefs.SetInt("Miss_State", 2);
        Load();
        // Ammo reads as "ammunition:clip", a bought gun is drawn white and an unbought one black,
        // and Miss_State 2 labels the start button Continue.
        Assert.Equal("1000$", menu.Text_money.text);
        Assert.Equal("12:7", menu.Text_ammo_Glock.text);
        Assert.Equal(Color.white, menu.im_Glock.color);
        Assert.Equal(Color.black, menu.im_UZI.color);
        Assert.Equal("Continue", menu.Text_Start.text);
        PlayerPrefs.SetInt("pl_m", 2000);
        Host.Step();
        // One frame after the saved money goes from 1000 to 2000, the label lies strictly between
        // the two, so it counts up rather than jumping; TrimEnd drops the "$" before parsing.
        Assert.InRange(float.Parse(menu.Text_money.text.TrimEnd('$')), 1001, 1999);
        Assert.True(StepUntil(() => menu.Text_money.text == "2000$"));
    }

    [Fact]
    public void M3_SoundSwitchIsSavedAndPausesTheListener()
    {
        Load();
        Assert.True(menu.Toggle_Sound.isOn);
        // Setting isOn is followed by Switch_Options(1), as the toggle's handler would be; sound
        // off is saved as 1, pauses the listener and survives a reload.
        menu.Toggle_Sound.isOn = false;
        menu.Switch_Options(1);
        Assert.Equal(1, PlayerPrefs.GetInt("Sound"));
        Assert.True(AudioListener.pause);
        Host.LoadLevel("menu");
        Host.Step();
        Assert.False(Find<UI_Menu>().Toggle_Sound.isOn);
    }

    [Fact]
    public void M4_TrafficDensityIsClampedSavedAndReachesTheSpawner()
    {
        Load();
        Assert.Equal(20, PlayerPrefs.GetInt("slider_traffic_density_value"));
        // The value 150 is saved clamped to 100, and starting the game with index 0 hands that
        // value to the traffic spawner.
        menu.slider_traffic_density.value = 150f;
        Assert.Equal(100, PlayerPrefs.GetInt("slider_traffic_density_value"));
        menu.Button_Click(0);
        Host.Step(2);
        Assert.Equal(100, Find<UI_element>().TSTrafficSpawner_scr.amount);
    }

    [Fact]
    public void M5_ResetWipesTheSavesAndReturnsToTheMainMenu()
    {
        PlayerPrefs.SetInt("pl_m", 900);
        Load();
        menu.Button_Click(5);
        menu.Reset_Game();
        // HasKey proves that pl_m is deleted rather than zeroed; First_run goes back to 1, so the
        // chooser stays hidden.
        Assert.False(PlayerPrefs.HasKey("pl_m"));
        Assert.Equal(1, PlayerPrefs.GetInt("First_run"));
        Assert.Equal("Panel_MainMenu", Shown);
    }

    [Fact]
    public void M6_LanguageCyclesAndRefillsTheTexts()
    {
        Load();
        menu.Button_Click(1);
        Host.Step();
        Text label = menu.Panel_Options.transform.Find("Text_title").GetComponent<Text>();
        Assert.Equal("Options", label.text);
        // Each call moves to the next language, here language 1, and must refill both the menu's
        // Text_Options and the panel's title.
        Find<Localization>().change_lang();
        Host.Step();
        Assert.Equal(1, PlayerPrefs.GetInt("language"));
        Assert.Equal("Настройки", menu.Text_Options.text);
        Assert.Equal("Настройки", label.text);
    }

    [Fact]
    public void M7_StoreTabsAndPrices()
    {
        Load();
        Bank bank = Find<Bank>();
        bank.BankActive(2);
        // Only the third store panel is active, and only its tab's select button is enabled.
        Assert.Equal(new[] { false, false, true, false }, bank.Panels.Select(p => p.activeSelf));
        Assert.True(bank.Select_Buttons[2].enabled);
        Assert.False(bank.Select_Buttons[0].enabled);
        Assert.Equal("+ 14500", bank.Text_money_goods[1].text);
        Assert.Equal("1.99 $", bank.Text_money_cost[1].text);
        Assert.Equal("100 ammo", bank.Text_StKit_Ammo_goods.text);
        Assert.Equal(Localization.store_text_Money, bank.text_Money.text);
    }

    [Fact]
    public void M8_PurchaseUnpaidGrantsNothingAndPaidGrants()
    {
        PlayerPrefs.SetInt("pl_m", 100);
        Load();
        Find<Billing>().buy_button(0);
        Host.Step();
        Assert.Equal(100, PlayerPrefs.GetInt("pl_m"));
        // A paid answer, made here in the tests alone: the store raising its success event.
        var paid = (System.MulticastDelegate)typeof(OpenIABEventManager)
            .GetField("purchaseSucceededEvent", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        // The event's backing delegate holds its subscribed handlers, so invoking it with the 5k
        // SKU runs the billing handler: 100 + 5000 = 5100.
        paid.DynamicInvoke(new Purchase(Billing.SKU_money_5k));
        Assert.Equal(5100, PlayerPrefs.GetInt("pl_m"));
    }

    [Fact]
    public void M9_DailyRewardPaysThePrizeAndStartsTheCountdown()
    {
        Load();
        DailyRewards rewards = Find<DailyRewards>();
        Assert.True(StepUntil(() => rewards.Button_Take.activeSelf));
        rewards.RewardButton();
        Host.Step();
        // The first claim pays 500, sets rewardsLvl to 1, hides the button and starts a countdown
        // of about a day.
        Assert.Equal(500, PlayerPrefs.GetInt("pl_m"));
        Assert.Equal(1, PlayerPrefs.GetInt("rewardsLvl"));
        Assert.False(rewards.Button_Take.activeSelf);
        Assert.Matches(@"^2[34]:\d\d:\d\d$", rewards.CloseText.text);
        // Claimed 30 hours ago, in the year before: the next reward is due.
        int lastYear = System.DateTime.IsLeapYear(System.DateTime.Now.Year - 1) ? 366 : 365;
        // With curTime at 3600 and a 365-day year before, this saves 3600 + 31536000 − 108000 =
        // 31431600.
        PlayerPrefs.SetInt("prevTime", rewards.curTime + lastYear * 86400 - 30 * 3600);
        rewards.UpdateDate();
        Assert.True(rewards.Button_Take.activeSelf);
    }

    [Fact]
    public void M10_RatingSavesAndOpensTheStoreForFourStars()
    {
        Load();
        UI_Rating rating = Find<UI_Rating>();
        // Starting the rating swaps the main menu for its panel; four stars and Apply save
        // isRating as 1 and open the game's store page.
        rating.ButtonStart();
        Assert.True(rating.PanelRating.activeSelf);
        Assert.False(menu.Panel_MainMenu.activeSelf);
        rating.Button_Stars(4);
        rating.ButtonApply();
        Assert.Equal(1, PlayerPrefs.GetInt("isRating"));
        Assert.Equal("market://details?id=com.example.radargame", Application.openedURLs.Last());
        rating.ButtonFinish();
        Assert.True(menu.Panel_MainMenu.activeSelf);
        Assert.False(rating.PanelRating.activeSelf);
    }

    [Fact]
    public void M11_PromotionsPayOnceAndTheBannerShowsOnlyOnline()
    {
        // Leaving the using block disposes the listener; GetContext then throws one of the caught
        // exceptions, and the serving thread ends.
        using (var server = new HttpListener())
        {
            server.Prefixes.Add("http://127.0.0.1:8765/");
            server.Start();
            new Thread(() =>
            {
                try { while (true) { var c = server.GetContext(); c.Response.OutputStream.Write(new byte[] { 1, 2, 3 }); c.Response.Close(); } }
                catch (HttpListenerException) { }
                catch (System.ObjectDisposedException) { }
            }).Start();
            // This is set before Load so that the banner's download goes to the local listener,
            // which answers every request with three bytes.
            System.Environment.SetEnvironmentVariable("WWW_SERVER", "http://127.0.0.1:8765");
            Load();
            add_baner baner = Find<add_baner>();
            Assert.True(StepUntil(() => baner.baner.activeSelf));
        }
        Find<add_baner>().baner_close(1);
        // Closing the banner pays 1000 and the promotion pays 500 more; the promotion's button
        // stays hidden after a reload, so it pays only once.
        Assert.Equal(1000, PlayerPrefs.GetInt("pl_m"));
        ads_game ads = Find<ads_game>();
        ads.button_game(0);
        Assert.Equal(1500, PlayerPrefs.GetInt("pl_m"));
        Assert.False(ads.game_button[0].activeSelf);
        Host.LoadLevel("menu");
        Host.Step();
        Assert.False(Find<ads_game>().game_button[0].activeSelf);
    }

    [Fact]
    public void M12_StartLoadsTheLevelAndStartsTheSessionOnce()
    {
        Load();
        menu.StartServer();
        menu.StartServer();
        // Two StartServer calls must start the session only once.
        Assert.Equal(1, Find<NetworkController>().starts);
        menu.Button_Click(0);
        Host.Step();
        Assert.Equal("testlevel", Application.loadedLevelName);
    }
}
