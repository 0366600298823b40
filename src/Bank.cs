/*
 * Fills the store's price and quantity labels from fixed price tables and switches between store
 * tabs. The tables are read by index in step with the Text arrays. Each array, such as
 * Text_money_goods, must not be longer than its matching table, such as price_money_goods. Section
 * titles are copied from Localization every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class Bank : MonoBehaviour {



    public Outline[] Select_Buttons;
    public GameObject[] Panels;
    public Text[] Text_money_goods;
    public Text[] Text_money_cost;
    public Text[] Text_weapon_cost;
    public Text[] Text_ammo_goods;
    public Text[] Text_ammo_cost;

    public Text text_Starter_Kit;
    public Text text_Money;
    public Text text_Weapon;
    public Text text_Ammo;

    public Text Text_StarterKit_cost;
    public Text Text_StKit_Weapon_cost;
    public Text Text_StKit_Ammo_cost;
    public Text Text_StKit_Ammo_goods;

    


    float price_StKit_cost = 0.99f;

    float[] price_money_goods = new float[]
    {
        5000,
        14500,
        25000,
        50000
    };
    float[] price_money_cost = new float[]
    {
        0.99f,
        1.99f,
        2.99f,
        4.99f
    };

    float[] price_ammo_goods = new float[]
    {
        100,
        250,
        500
    };
    float[] price_ammo_cost = new float[]
    {
        0.99f,
        1.99f,
        2.99f
    };
    float[] price_weapon_cost = new float[]
    {
        0.99f,
        1.99f
    };


    /// <summary>
    /// Hides every panel and selection outline, then shows only tab t. The loop runs over
    /// Select_Buttons.Length, so Panels needs at least that many entries.
    /// </summary>
    public void BankActive(int t)
    {
        for (int i = 0; i < Select_Buttons.Length; i++)
        {
            Panels[i].SetActive(false);
            Select_Buttons[i].enabled = false;

        }
        Panels[t].SetActive(true);
        Select_Buttons[t].enabled = true;
    }

    void Start () {
        // Joining a float with a string gives labels such as "0.99 $", using the current culture's
        // decimal separator.
        Text_StarterKit_cost.text = price_StKit_cost+" $";
        Text_StKit_Weapon_cost.text = price_weapon_cost[0] + " $";
        Text_StKit_Ammo_cost.text = price_ammo_cost[0] + " $";
        Text_StKit_Ammo_goods.text = price_ammo_goods[0] + " ammo";

        // Money labels read "+ 5000" and "0.99 $" for index 0, and so on up the table.
        for (int i = 0; i < Text_money_goods.Length; i++)
        {
            Text_money_goods[i].text = "+ "+ price_money_goods[i].ToString();
            Text_money_cost[i].text = price_money_cost[i]+" $";
        }
        for (int i = 0; i < Text_weapon_cost.Length; i++)
        {
            Text_weapon_cost[i].text = price_weapon_cost[i] + " $";
        }
        for (int i = 0; i < Text_ammo_goods.Length; i++)
        {
            Text_ammo_goods[i].text = "+ " + price_ammo_goods[i].ToString();
            Text_ammo_cost[i].text = price_ammo_cost[i] + " $";
        }
    }
	
	// Update is called once per frame
	void Update () {
        // Assigned every frame, so a language change in Localization shows without reopening the
        // store.
        text_Starter_Kit.text = Localization.store_text_Starter_Kit;
        text_Money.text = Localization.store_text_Money;
        text_Weapon.text = Localization.store_text_Weapon;
        text_Ammo.text = Localization.store_text_Ammo;

    }
}
