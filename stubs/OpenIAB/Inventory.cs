// Stand-in for the OpenIAB billing plugin's inventory and purchase records.
using System.Collections.Generic;

namespace OnePF
{
	public class Inventory
	{
		readonly List<Purchase> purchases;

		public Inventory(params Purchase[] purchases)
		{
			this.purchases = new List<Purchase>(purchases ?? new Purchase[0]);
		}

		public List<Purchase> GetAllPurchases() { return new List<Purchase>(purchases); }
	}

	public class Purchase
	{
		public Purchase(string sku) { Sku = sku; }

		public string Sku { get; private set; }

		public override string ToString() { return "Purchase " + Sku; }
	}
}
