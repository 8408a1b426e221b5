// Stand-in for the app stores' billing (Google Play, the App Store): it lists the products and
// their prices, and answers every purchase and restore unpaid, so nothing is ever credited.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public static class BillingStore
	{
		public static readonly Dictionary<string, string> Prices = new Dictionary<string, string>
		{
			{ "coins1", "$0.99" }, { "coins2", "$2.99" }, { "coins3", "$9.99" }, { "coins4", "$19.99" },
			{ "coins1managed", "$0.99" }, { "coins2managed", "$2.99" }, { "coins3managed", "$9.99" }, { "coins4managed", "$19.99" },
			{ "propack", "$4.99" }, { "doubler", "$2.99" },
		};

		/// <summary>Only a test's own call sets this: then purchases are paid.</summary>
		public static bool Pays;
		static readonly HashSet<string> Owned = new HashSet<string>();

		public static string Price(string Product) => Prices.TryGetValue(Product, out var Price) ? Price : "";

		public static void Purchase(string Product, Action<string> Paid, Action<string> Failed)
		{
			if (!Pays || !Prices.ContainsKey(Product)) { Failed(Product); return; }
			if (!Product.StartsWith("coins")) Owned.Add(Product);
			Paid(Product);
		}

		/// <summary>Hands back the products that were paid for and are kept (not the coins).</summary>
		public static void Restore(Action<string> Restored)
		{
			foreach (var Product in Owned) Restored(Product);
		}
	}
}
