// Stand-in for classic Unity IAP (UnityPurchasing, ConfigurationBuilder, IStoreListener, ...): the
// store initializes with the products the game adds, and answers every purchase unpaid
// (OnPurchaseFailed, PaymentDeclined). Only a test's own UnityPurchasing.SetPaidForTest(true) makes
// it deliver the purchase to ProcessPurchase with a receipt.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Purchasing.Extension;
using UnityEngine.StandIn;

namespace UnityEngine.Purchasing.Extension
{
	public interface IPurchasingModule
	{
	}

	public abstract class AbstractPurchasingModule : IPurchasingModule
	{
	}
}

namespace UnityEngine.Purchasing
{
	public class AppleAppStore { public const string Name = "AppleAppStore"; }
	public class GooglePlay { public const string Name = "GooglePlay"; }

	/// <summary>
	/// Unity IAP also has NonConsumable and Subscription product types, more failure reasons,
	/// several initialization failure reasons and a Pending processing result; this stub has only
	/// the members shown.
	/// </summary>
	public enum ProductType { Consumable }
	public enum InitializationFailureReason { }
	public enum PurchaseFailureReason { PaymentDeclined }
	public enum PurchaseProcessingResult { Complete }

	public class StandardPurchasingModule : AbstractPurchasingModule
	{
		static readonly StandardPurchasingModule instance = new StandardPurchasingModule();
		public static StandardPurchasingModule Instance() { return instance; }
	}

	// Store-specific ids of one product: id -> store names.
	public class IDs : IEnumerable<KeyValuePair<string, string>>
	{
		readonly Dictionary<string, string> dt_Ids = new Dictionary<string, string>();

		public void Add(string id, params string[] stores)
		{
			foreach (string store in stores) dt_Ids[store] = id;
		}

		public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return dt_Ids.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	public class ProductDefinition
	{
		public string id { get; }
		internal ProductDefinition(string id) { this.id = id; }
	}

	public class Product
	{
		public ProductDefinition definition { get; }
		/// <summary>
		/// Always true here; in Unity IAP it depends on what the store reports for the product.
		/// </summary>
		public bool availableToPurchase { get { return true; } }
		public string receipt { get; internal set; }
		internal Product(ProductDefinition definition) { this.definition = definition; }
	}

	public class ProductCollection
	{
		internal readonly List<Product> al_Products = new List<Product>();

		public Product WithID(string id) { return al_Products.Find(p => p.definition.id == id); }
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> al_Products = new List<ProductDefinition>();

		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
		{
			return new ConfigurationBuilder();
		}

		/// <summary>
		/// The product type and store-specific ids are ignored here; Unity IAP keeps them in the
		/// definition.
		/// </summary>
		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
		{
			al_Products.Add(new ProductDefinition(id));
			return this;
		}
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; }
		internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IAppleExtensions
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>();
	}

	public static class UnityPurchasing
	{
		static bool bl_PaidForTest;

		// Tests only: true makes the next purchases succeed. Nothing else sets it.
		public static void SetPaidForTest(bool paid) { bl_PaidForTest = paid; }

		internal static void Reset() { bl_PaidForTest = false; }

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			Store store = new Store(listener);
			foreach (ProductDefinition definition in builder.al_Products) store.products.al_Products.Add(new Product(definition));
			Runtime.Enqueue(() => listener.OnInitialized(store, store));
		}

		sealed class Store : IStoreController, IExtensionProvider, IAppleExtensions
		{
			readonly IStoreListener listener;
			public ProductCollection products { get; } = new ProductCollection();

			public Store(IStoreListener listener) { this.listener = listener; }

			// The answer comes on a later frame, as from a store dialog.
			public void InitiatePurchase(Product product)
			{
				Runtime.Enqueue(() =>
				{
					if (!bl_PaidForTest)
					{
						listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
						return;
					}
					product.receipt = "{\"Store\":\"fake\",\"TransactionID\":\"" + Guid.NewGuid().ToString("N") + "\",\"Payload\":\"\"}";
					// The returned result is ignored here; in Unity IAP, Pending leaves the
					// purchase open until ConfirmPendingPurchase is called.
					listener.ProcessPurchase(new PurchaseEventArgs(product));
				});
			}

			public T GetExtension<T>() { return this is T ext ? ext : default(T); }

			// No App Store here: restoring fails.
			public void RestoreTransactions(Action<bool> callback)
			{
				Runtime.Enqueue(() => callback(false));
			}
		}
	}
}
