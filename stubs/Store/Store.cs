// Stand-in for the app store (billing): products and prices from catalogue.json in this folder. It answers UNPAID:
// a purchase fails and a restore finds nothing, unless a test marks a product owned with MarkOwned.
using System;
using System.Collections.Generic;
using System.IO;
using LitJson;

namespace StoreService
{
	public class StoreProduct
	{
		public string id;
		public string price;
		public bool owned;
	}

	public static class Store
	{
		private static readonly List<string> _owned = new List<string>();

		public static List<StoreProduct> GetProducts()
		{
			string path = Path.Combine(AppContext.BaseDirectory, "stubs", "Store", "catalogue.json");
			List<StoreProduct> products = new List<StoreProduct>();
			if (File.Exists(path))
			{
				products.AddRange(JsonMapper.ToObject<StoreProduct[]>(File.ReadAllText(path)));
			}
			for (int p = 0; p < products.Count; p++)
			{
				products[p].owned = _owned.Contains(products[p].id);
			}
			return products;
		}

		public static void Purchase(string productId, Action<bool> callback)
		{
			callback(_owned.Contains(productId));
		}

		public static void Restore(Action<List<string>> callback)
		{
			callback(new List<string>(_owned));
		}

		/// <summary>Tests only.</summary>
		public static void MarkOwned(string productId)
		{
			if (!_owned.Contains(productId))
			{
				_owned.Add(productId);
			}
		}

		/// <summary>Tests only: forgets every owned product.</summary>
		public static void Reset()
		{
			_owned.Clear();
		}
	}
}
