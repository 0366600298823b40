/*
 * Sells and grants in-app items through OpenIAB on the Google store. Awake attaches handlers to
 * OpenIAB events, and OnDestroy detaches the same set. Start maps each SKU to a store product of
 * the same id and initializes billing. Once billing is reported as supported, every SKU is
 * queried, and any purchases the inventory returns are consumed. A successful purchase grants its
 * reward by updating PlayerPrefs keys for money ("pl_m"), gun unlock flags and per-gun ammunition.
 */
using UnityEngine;
using OnePF;

public class Billing : MonoBehaviour {
	
	/// <summary>
	/// Each id serves as both the internal SKU and the store product id, through the identity
	/// mapping in Start.
	/// </summary>
	public const string SKU_money_5k = "money_5k";
	public const string SKU_money_13k = "money_13k";
	public const string SKU_money_25k = "money_25k";
	public const string SKU_money_50k = "money_50k";
	
	
	public const string SKU_gun_pack_small = "gun_pack_small";	
	
	public const string SKU_all_gun = "all_gun";		
	
	public const string SKU_ammo_100 = "ammo_100";
	public const string SKU_ammo_250 = "ammo_250";
	public const string SKU_ammo_500 = "ammo_500";	
	
	public const string SKU_start_pack= "start_pack";
	
	public const string googleKey="YOUR_GOOGLE_PLAY_PUBLIC_KEY";		
	/// <summary>
	/// Scratch value for the per-gun ammo loops in OnPurchaseSucceded.
	/// </summary>
	int ammo;
	/// <summary>
	/// Cached money balance, reread from PlayerPrefs every frame, so a purchase adds to the stored
	/// amount.
	/// </summary>
	int pl_m;
	void Awake(){
		OpenIABEventManager.billingSupportedEvent += OnBillingSupported;
		OpenIABEventManager.billingNotSupportedEvent += OnBillingNotSupported;
		OpenIABEventManager.purchaseSucceededEvent += OnPurchaseSucceded;
		OpenIABEventManager.purchaseFailedEvent += OnPurchaseFailed;
		OpenIABEventManager.consumePurchaseSucceededEvent += OnConsumePurchaseSucceeded;
		OpenIABEventManager.consumePurchaseFailedEvent += OnConsumePurchaseFailed;
		OpenIABEventManager.transactionRestoredEvent += OnTransactionRestored;
		OpenIABEventManager.restoreSucceededEvent += OnRestoreSucceeded;
		OpenIABEventManager.restoreFailedEvent += OnRestoreFailed;
		OpenIABEventManager.queryInventorySucceededEvent += ProductDataReceived;
	}

	/// <summary>
	/// The events are reached through the type, so handlers left attached would keep calling this
	/// destroyed component.
	/// </summary>
	void OnDestroy() {
		OpenIABEventManager.billingSupportedEvent -= OnBillingSupported;
		OpenIABEventManager.billingNotSupportedEvent -= OnBillingNotSupported;
		OpenIABEventManager.purchaseSucceededEvent -= OnPurchaseSucceded;
		OpenIABEventManager.purchaseFailedEvent -= OnPurchaseFailed;
		OpenIABEventManager.consumePurchaseSucceededEvent -= OnConsumePurchaseSucceeded;
		OpenIABEventManager.consumePurchaseFailedEvent -= OnConsumePurchaseFailed;
		OpenIABEventManager.transactionRestoredEvent -= OnTransactionRestored;
		OpenIABEventManager.restoreSucceededEvent -= OnRestoreSucceeded;
		OpenIABEventManager.restoreFailedEvent -= OnRestoreFailed;
		OpenIABEventManager.queryInventorySucceededEvent -= ProductDataReceived;
	}
	void Start(){	
		OpenIAB.mapSku(SKU_money_5k, OpenIAB_Android.STORE_GOOGLE, SKU_money_5k);
		OpenIAB.mapSku(SKU_money_13k, OpenIAB_Android.STORE_GOOGLE, SKU_money_13k);
		OpenIAB.mapSku(SKU_money_25k, OpenIAB_Android.STORE_GOOGLE, SKU_money_25k);
		OpenIAB.mapSku(SKU_money_50k, OpenIAB_Android.STORE_GOOGLE, SKU_money_50k);
		
		OpenIAB.mapSku(SKU_gun_pack_small, OpenIAB_Android.STORE_GOOGLE, SKU_gun_pack_small);		
		
		OpenIAB.mapSku(SKU_all_gun, OpenIAB_Android.STORE_GOOGLE, SKU_all_gun);		
		
		OpenIAB.mapSku(SKU_ammo_100, OpenIAB_Android.STORE_GOOGLE, SKU_ammo_100);		
		OpenIAB.mapSku(SKU_ammo_250, OpenIAB_Android.STORE_GOOGLE, SKU_ammo_250);		
		OpenIAB.mapSku(SKU_ammo_500, OpenIAB_Android.STORE_GOOGLE, SKU_ammo_500);			
		
		OpenIAB.mapSku(SKU_start_pack, OpenIAB_Android.STORE_GOOGLE, SKU_start_pack);			
		
		// The Google store key must be registered in the options before init.
		Options options = new Options();
		options.storeKeys.Add(OpenIAB_Android.STORE_GOOGLE, googleKey);
		OpenIAB.init(options);	
		
	}
	void Update(){
		pl_m=PlayerPrefs.GetInt("pl_m");
	}
	/// <summary>
	/// UI button index maps to SKU: 0–3 money, 4 small gun pack, 5 all guns, 6–8 ammo, 9 start
	/// pack. Any other index does nothing.
	/// </summary>
	public void buy_button(int id_button){	
		if(id_button==0){
			OpenIAB.purchaseProduct(SKU_money_5k);
		}
		if(id_button==1){
			OpenIAB.purchaseProduct(SKU_money_13k);
		}
		if(id_button==2){
			OpenIAB.purchaseProduct(SKU_money_25k);
		}
		if(id_button==3){
			OpenIAB.purchaseProduct(SKU_money_50k);
		}		
		
		if(id_button==4){
			OpenIAB.purchaseProduct(SKU_gun_pack_small);
		}
		if(id_button==5){
			OpenIAB.purchaseProduct(SKU_all_gun);
		}
		if(id_button==6){
			OpenIAB.purchaseProduct(SKU_ammo_100);
		}
		if(id_button==7){
			OpenIAB.purchaseProduct(SKU_ammo_250);
		}
		if(id_button==8){
			OpenIAB.purchaseProduct(SKU_ammo_500);
		}
		if(id_button==9){
			OpenIAB.purchaseProduct(SKU_start_pack);
		}
	}	
	
	void OnBillingSupported() {
		Debug.Log("Billing is supported");		
		// One query per SKU. Each successful query raises queryInventorySucceededEvent, which runs
		// ProductDataReceived.
		OpenIAB.queryInventory(new string[]{SKU_money_5k});	
		OpenIAB.queryInventory(new string[]{SKU_money_13k});	
		OpenIAB.queryInventory(new string[]{SKU_money_25k});	
		OpenIAB.queryInventory(new string[]{SKU_money_50k});	
		
		OpenIAB.queryInventory(new string[]{SKU_gun_pack_small});
		
		OpenIAB.queryInventory(new string[]{SKU_all_gun});	
		
		OpenIAB.queryInventory(new string[]{SKU_ammo_100});	
		OpenIAB.queryInventory(new string[]{SKU_ammo_250});	
		OpenIAB.queryInventory(new string[]{SKU_ammo_500});	
		
		OpenIAB.queryInventory(new string[]{SKU_start_pack});	
	}
	
	void OnBillingNotSupported(string error) {
		Debug.Log("Billing not supported: " + error);
	}

	void OnQueryInventoryFailed(string error) {
		Debug.Log("Query inventory failed: " + error);
	}
	
	/// <summary>
	/// Consumes every purchase found in the inventory. No reward is granted here; rewards come only
	/// from OnPurchaseSucceded.
	/// </summary>
	void ProductDataReceived(Inventory inv){
		var purchases = inv.GetAllPurchases();
		for (var i = 0; i < purchases.Count; ++i) {
			OpenIAB.consumeProduct(purchases[i]);
		}
	}
	
	/// <summary>
	/// Exactly one branch matches a known SKU. Money example: a balance of 1200 plus money_5k
	/// stores 6200. money_13k adds 14500. Outside the "menu" scene, enable_add_loot is also raised.
	/// </summary>
	void OnPurchaseSucceded(Purchase purchase) {
		if(purchase.Sku==SKU_money_5k){
			pl_m+=5000;
			PlayerPrefs.SetInt("pl_m",pl_m);
			if(Application.loadedLevelName!="menu"){
				UI_element.enable_add_loot=true;
			}
		}
		if(purchase.Sku==SKU_money_13k){
			pl_m+=14500;
			PlayerPrefs.SetInt("pl_m",pl_m);
			if(Application.loadedLevelName!="menu"){
				UI_element.enable_add_loot=true;
			}
		}
		if(purchase.Sku==SKU_money_25k){
			pl_m+=25000;
			PlayerPrefs.SetInt("pl_m",pl_m);
			if(Application.loadedLevelName!="menu"){
				UI_element.enable_add_loot=true;
			}
		}
		if(purchase.Sku==SKU_money_50k){
			pl_m+=50000;
			PlayerPrefs.SetInt("pl_m",pl_m);
			if(Application.loadedLevelName!="menu"){
				UI_element.enable_add_loot=true;
			}
		}
		
		// The small pack unlocks guns 2, 3 and 5. The all-guns pack sets flags 1 to 7.
		if(purchase.Sku==SKU_gun_pack_small){
			PlayerPrefs.SetInt("buy_gun_2",1);
			PlayerPrefs.SetInt("buy_gun_3",1);
			PlayerPrefs.SetInt("buy_gun_5",1);		
		}
		if(purchase.Sku==SKU_all_gun){
			PlayerPrefs.SetInt("buy_gun_1",1);		
			PlayerPrefs.SetInt("buy_gun_2",1);
			PlayerPrefs.SetInt("buy_gun_3",1);
			PlayerPrefs.SetInt("buy_gun_4",1);
			PlayerPrefs.SetInt("buy_gun_5",1);
			PlayerPrefs.SetInt("buy_gun_6",1);		
			PlayerPrefs.SetInt("buy_gun_7",1);		
		}
		if(purchase.Sku==SKU_ammo_100){			
			// Adds the amount to ammunition_GUN_1 through ammunition_GUN_7. A missing key reads as
			// 0, so the first purchase stores exactly 100.
			for(int i=1;i<8;i++){
				ammo=PlayerPrefs.GetInt("ammunition_GUN_"+i);			
				ammo+=100;
				PlayerPrefs.SetInt("ammunition_GUN_"+i,ammo);	
			}
		}
		if(purchase.Sku==SKU_ammo_250){
			for(int i=1;i<8;i++){
				ammo=PlayerPrefs.GetInt("ammunition_GUN_"+i);			
				ammo+=250;
				PlayerPrefs.SetInt("ammunition_GUN_"+i,ammo);	
			}
		}
		if(purchase.Sku==SKU_ammo_500){
			for(int i=1;i<8;i++){
				ammo=PlayerPrefs.GetInt("ammunition_GUN_"+i);			
				ammo+=500;
				PlayerPrefs.SetInt("ammunition_GUN_"+i,ammo);	
			}
		}
		// Unlocks guns 2, 3 and 5 and adds 100 ammunition to each of them.
		if(purchase.Sku==SKU_start_pack){
			PlayerPrefs.SetInt("buy_gun_2",1);
			PlayerPrefs.SetInt("buy_gun_3",1);
			PlayerPrefs.SetInt("buy_gun_5",1);	
			
			int ammo2=PlayerPrefs.GetInt("ammunition_GUN_2");
			int ammo3=PlayerPrefs.GetInt("ammunition_GUN_3");
			int ammo5=PlayerPrefs.GetInt("ammunition_GUN_5");
			ammo2+=100;
			ammo3+=100;
			ammo5+=100;
			PlayerPrefs.SetInt("ammunition_GUN_2",ammo2);
			PlayerPrefs.SetInt("ammunition_GUN_3",ammo3);
			PlayerPrefs.SetInt("ammunition_GUN_5",ammo5);
		}
		
	}

	/// <summary>
	/// Failures only log; nothing is granted or rolled back.
	/// </summary>
	void OnPurchaseFailed(int errorCode, string error) {
		Debug.Log("Purchase failed: " + error);
	}

	void OnConsumePurchaseSucceeded(Purchase purchase) {
		Debug.Log("Consume purchase succeded: " + purchase.ToString());
	}

	void OnConsumePurchaseFailed(string error) {
		Debug.Log("Consume purchase failed: " + error);
	}

	void OnTransactionRestored(string sku) {
		Debug.Log("Transaction restored: " + sku);
	}

	void OnRestoreSucceeded() {
		Debug.Log("Transactions restored successfully");
	}

	void OnRestoreFailed(string error) {
		Debug.Log("Transaction restore failed: " + error);
	}
}
