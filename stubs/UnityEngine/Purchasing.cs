// Stand-in for the billing service (in-app purchasing): no store answers, so every purchase fails unless a test pays.
using System;
using System.Collections.Generic;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		Consumable,
		NonConsumable
	}

	public enum PurchaseProcessingResult
	{
		Complete
	}

	public enum PurchaseFailureReason
	{
		PaymentDeclined
	}

	public enum InitializationFailureReason
	{
		PurchasingUnavailable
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

	public interface IStoreExtension
	{
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}

	public interface IAppleExtensions : IStoreExtension
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public class ProductDefinition
	{
		public string id { get; private set; }
		public string storeSpecificId { get; private set; }

		internal ProductDefinition(string p_id)
		{
			id = p_id;
			storeSpecificId = p_id;
		}
	}

	// No store gives prices, so they stay empty.
	public class ProductMetadata
	{
		public string localizedPriceString { get; } = string.Empty;
		public string localizedTitle { get; } = string.Empty;
		public string isoCurrencyCode { get; } = string.Empty;
		public decimal localizedPrice { get; }
	}

	public class Product
	{
		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; } = new ProductMetadata();
		public bool availableToPurchase { get; } = true;
		public string transactionID { get; } = string.Empty;
		public string receipt { get; } = string.Empty;

		internal Product(string p_id)
		{
			definition = new ProductDefinition(p_id);
		}
	}

	public class ProductCollection
	{
		internal List<Product> _products = new List<Product>();

		public Product WithID(string p_id)
		{
			return _products.Find(p => p.definition.id == p_id);
		}
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; private set; }

		internal PurchaseEventArgs(Product p_product)
		{
			purchasedProduct = p_product;
		}
	}

	public class ConfigurationBuilder
	{
		internal ProductCollection _products = new ProductCollection();

		/// <summary>
		/// The modules passed in are ignored here, while Unity IAP uses them to choose and
		/// configure its stores.
		/// </summary>
		public static ConfigurationBuilder Instance(IPurchasingModule p_first, params IPurchasingModule[] p_rest)
		{
			return new ConfigurationBuilder();
		}

		/// <summary>
		/// The product type is dropped here, while Unity IAP keeps it on the product definition.
		/// </summary>
		public ConfigurationBuilder AddProduct(string p_id, ProductType p_type)
		{
			_products._products.Add(new Product(p_id));
			return this;
		}
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		public static StandardPurchasingModule Instance()
		{
			return new StandardPurchasingModule();
		}
	}

	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener p_listener, ConfigurationBuilder p_builder)
		{
			// OnInitialized is called at once, inside this call, with the store acting as its own
			// extension provider; in Unity IAP the listener is told later, once the store has
			// answered.
			StandInStore store = new StandInStore(p_listener, p_builder._products);
			p_listener.OnInitialized(store, store);
		}
	}

	// The store, its extensions and the test hook.
	public sealed class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions
	{
		// For tests only: the next purchase is paid, then this turns back to false.
		public static bool PayNext;

		private IStoreListener _listener;

		public ProductCollection products { get; private set; }

		internal StandInStore(IStoreListener p_listener, ProductCollection p_products)
		{
			_listener = p_listener;
			products = p_products;
		}

		public void InitiatePurchase(Product p_product)
		{
			if (PayNext)
			{
				PayNext = false;
				_listener.ProcessPurchase(new PurchaseEventArgs(p_product));
			}
			else
			{
				_listener.OnPurchaseFailed(p_product, PurchaseFailureReason.PaymentDeclined);
			}
		}

		public T GetExtension<T>() where T : IStoreExtension
		{
			return (T)(object)this;
		}

		// Nothing was ever bought, so nothing comes back.
		public void RestoreTransactions(Action<bool> p_callback)
		{
			p_callback(true);
		}
	}
}

namespace UnityEngine.Purchasing.Extension
{
	public interface IPurchasingModule
	{
	}
}
