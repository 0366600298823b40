// Stand-in for the OpenIAB billing plugin's event hub: only the stand-in's own answers raise these.
using System;

namespace OnePF
{
	public static class OpenIABEventManager
	{
		/// <summary>
		/// Only four events have Raise methods; the success events of purchase and consume,
		/// restores and billingNotSupported never fire here, unlike OpenIAB's.
		/// </summary>
		public static event Action billingSupportedEvent;
		public static event Action<string> billingNotSupportedEvent;
		public static event Action<Inventory> queryInventorySucceededEvent;
		public static event Action<Purchase> purchaseSucceededEvent;
		public static event Action<int, string> purchaseFailedEvent;
		public static event Action<Purchase> consumePurchaseSucceededEvent;
		public static event Action<string> consumePurchaseFailedEvent;
		public static event Action<string> transactionRestoredEvent;
		public static event Action restoreSucceededEvent;
		public static event Action<string> restoreFailedEvent;

		internal static void RaiseBillingSupported() { if (billingSupportedEvent != null) billingSupportedEvent(); }

		internal static void RaiseQueryInventorySucceeded(Inventory inventory)
		{
			if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(inventory);
		}

		internal static void RaisePurchaseFailed(int errorCode, string error)
		{
			if (purchaseFailedEvent != null) purchaseFailedEvent(errorCode, error);
		}

		internal static void RaiseConsumePurchaseFailed(string error)
		{
			if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(error);
		}
	}
}
