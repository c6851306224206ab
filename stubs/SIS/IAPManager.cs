// Stand-in for the SIS (Simple IAP System) store manager and its item types. The items are the
// game's data, read from Resources/StoreItems.csv. Billing is absent: PurchaseProduct
// always answers "not paid"; only a test's own call (CompletePurchaseForTest) completes a purchase.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.Purchasing;

namespace SIS
{
	[Serializable]
	public class IAPCurrency
	{
		public string name;
		public int amount;
	}

	[Serializable]
	public class IAPRequirement
	{
		public string entry = string.Empty;
		public int target;
	}

	[Serializable]
	public class IAPObject
	{
		public string id;
		public string title;
		public List<IAPCurrency> virtualPrice = new List<IAPCurrency>();
		public IAPRequirement req = new IAPRequirement();
		internal string storePrice;
		internal int coinsGranted;
	}

	public class IAPManager : MonoBehaviour
	{
		static List<IAPObject> items;

		public static event Action<string> purchaseSucceededEvent;
		public static event Action<string> purchaseFailedEvent;

		/// <summary>The store's product catalogue: the items that have a store price.</summary>
		public static readonly StoreController controller = new StoreController();

		static List<IAPObject> Items
		{
			get
			{
				if (items == null) items = Read(FindFile());
				return items;
			}
		}

		static string FindFile()
		{
			foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
				for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
				{
					string f = Path.Combine(d.FullName, "Resources", "StoreItems.csv");
					if (File.Exists(f)) return f;
				}
			throw new FileNotFoundException("SIS: Resources/StoreItems.csv not found");
		}

		static List<IAPObject> Read(string file)
		{
			List<IAPObject> list = new List<IAPObject>();
			foreach (string line in File.ReadAllLines(file))
			{
				if (line.Trim().Length == 0 || line.StartsWith("#")) continue;
				string[] c = line.Split(',');
				IAPObject o = new IAPObject { id = c[0].Trim(), title = c[1].Trim(), storePrice = c[3].Trim(), coinsGranted = int.Parse(c[4], CultureInfo.InvariantCulture) };
				o.virtualPrice.Add(new IAPCurrency { name = "Coins", amount = int.Parse(c[2], CultureInfo.InvariantCulture) });
				o.req.entry = c[5].Trim();
				o.req.target = int.Parse(c[6], CultureInfo.InvariantCulture);
				list.Add(o);
			}
			return list;
		}

		public static IAPObject GetIAPObject(string id)
		{
			return Items.Find(o => o.id == id);
		}

		public static string[] GetIAPKeys()
		{
			return Items.ConvertAll(o => o.id).ToArray();
		}

		/// <summary>The billing stand-in: no payment can be taken here, so the store answers on the next frame that the purchase failed.</summary>
		public static void PurchaseProduct(string id)
		{
			Debug.Log("IAPManager: purchase of " + id + " requested; billing is unavailable");
			Action answer = null;
			answer = () =>
			{
				Engine.Frame -= answer;
				Raise(purchaseFailedEvent, "PurchasingUnavailable");
			};
			Engine.Frame += answer;
		}

		/// <summary>Test-facing: completes a purchase as a paid store would (item owned, coins of a pack credited, saved, success raised).</summary>
		public static void CompletePurchaseForTest(string id)
		{
			IAPObject o = GetIAPObject(id);
			DBManager.SetToPurchased(id);
			if (o != null && o.coinsGranted != 0) DBManager.IncreaseFunds("Coins", o.coinsGranted);
			DBManager.Save();
			Debug.Log("IAPManager: purchase of " + id + " completed");
			Raise(purchaseSucceededEvent, id);
		}

		/// <summary>Tells every listener that still lives (a destroyed script's handler is skipped).</summary>
		static void Raise(Action<string> e, string arg)
		{
			if (e == null) return;
			foreach (Action<string> a in e.GetInvocationList())
				if (!(a.Target is UnityEngine.Object) || (UnityEngine.Object)a.Target) a(arg);
		}

		public class StoreController
		{
			public readonly ProductList products = new ProductList();
		}

		public class ProductList
		{
			public Product WithID(string id)
			{
				IAPObject o = GetIAPObject(id);
				return o == null || o.storePrice.Length == 0 ? null : new Product(o.storePrice);
			}
		}
	}
}
