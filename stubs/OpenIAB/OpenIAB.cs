// Stand-in for the OpenIAB billing plugin: answers unpaid; it sells nothing and has nothing to consume.
namespace OnePF
{
	public static class OpenIAB
	{
		public const int PurchaseCanceledCode = 1;

		public static void mapSku(string sku, string storeName, string storeSku) { }

		public static void init(Options options)
		{
			// Raised before init returns, whatever the options; OpenIAB answers later, once its
			// store setup finishes.
			OpenIABEventManager.RaiseBillingSupported();
		}

		public static void queryInventory(string[] skus)
		{
			OpenIABEventManager.RaiseQueryInventorySucceeded(new Inventory());
		}

		public static void purchaseProduct(string sku)
		{
			OpenIABEventManager.RaisePurchaseFailed(PurchaseCanceledCode, "Purchase of " + sku + " canceled: the store stand-in takes no payment");
		}

		public static void consumeProduct(Purchase purchase)
		{
			OpenIABEventManager.RaiseConsumePurchaseFailed("Nothing to consume: the store stand-in sold no " + (purchase == null ? "purchase" : purchase.Sku));
		}
	}

	public static class OpenIAB_Android
	{
		public const string STORE_GOOGLE = "google_play";
	}
}
