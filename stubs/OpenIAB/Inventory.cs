// Stand-in for the OpenIAB billing plugin's inventory and purchase records.
using System.Collections.Generic;

namespace OnePF
{
	// The store stand-in's inventory holds no purchases.
	public class Inventory
	{
		public List<Purchase> GetAllPurchases() { return new List<Purchase>(); }
	}

	public class Purchase
	{
		public Purchase(string sku) { Sku = sku; }

		public string Sku { get; private set; }

		public override string ToString() { return "Purchase " + Sku; }
	}
}
