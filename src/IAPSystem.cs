/*
 * Drives Unity IAP for the shop. The first IAPSystem to Start registers products from the game's
 * shop data and starts the store. Static methods then read prices, start purchases and restore
 * purchases through the stored controller. Store ids are m_prefixIAP plus the shop item id:
 * bundles are registered as non-consumable and game currency as consumable. When the store reports
 * a purchase, ProcessPurchase grants currency or VIP, publishes update events, then publishes a
 * PurchaseEvent carrying the id without the prefix. PurchaseEvent and PurchaseCurrencyEvent are
 * plain message objects.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class PurchaseEvent
{
    public string m_id;
    public Product m_product;
    public string m_productName;
    public decimal m_productPrice;
    public string m_transactionID;
    public string m_currencyCode;
    public string m_receipt;

    /// <summary>
    /// With a null product only m_id is set, and the product fields keep their defaults.
    /// </summary>
    public PurchaseEvent(string p_id, Product p_product)
    {
        m_id = p_id;

        if (p_product != null)
        {
            m_product = p_product;
            m_transactionID = p_product.transactionID;
            m_productPrice = p_product.metadata.localizedPrice;
            m_productName = p_product.metadata.localizedTitle;
            m_currencyCode = p_product.metadata.isoCurrencyCode;
            m_receipt = p_product.receipt;
        }
    }
}

public class PurchaseCurrencyEvent
{
    public string m_id;
    public string m_source;

    public PurchaseCurrencyEvent(string p_id, string p_source)
    {
        m_id = p_id;
        m_source = p_source;
    }
}

public class IAPSystem : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Static, so every static helper shares them; OnInitialized is the only place that sets them.
    /// </summary>
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;
    private static IAPSystem _instance;

    void Start()
    {
        // Only the first instance to reach Start starts the store, and later instances do nothing
        // here.
        if (_instance == null)
        {
            _instance = this;

            if (m_StoreController == null)
            {
                if (!IsInitialized())
                {
                    Initialize();
                }
            }
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // A paused game may be closed by the device, so what was done since the menu is saved.
        if (pauseStatus)
        {
            Bloop.Game.SaveUser();
        }
    }

    public void Initialize()
    {
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Shop items of any other type are not registered, so Price returns empty text for them
        // and BuyProduct logs a failure.
        for (var i = 0; i < Bloop.Game.Data.m_shopItems.Count; ++i)
        {
            var shopItem = Bloop.Game.Data.m_shopItems[i];

            if (shopItem.m_type == ShopItemType.Bundle)
            {
                builder.AddProduct(Bloop.Game.Data.m_prefixIAP + shopItem.m_itemId, ProductType.NonConsumable);
            }
            else if (shopItem.m_type == ShopItemType.GameCurrency)
            {
                builder.AddProduct(Bloop.Game.Data.m_prefixIAP + shopItem.m_itemId, ProductType.Consumable);
            }
        }

        // Initialization is asynchronous and reports back through OnInitialized or
        // OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");

        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    /// <summary>
    /// Also needs _instance, so it stays false until an IAPSystem has started, even when the
    /// controller is set.
    /// </summary>
    public static bool IsInitialized()
    {
        return
        _instance != null
        &&
        m_StoreController != null &&
            m_StoreExtensionProvider != null;
    }

    /// <summary>
    /// Returns an empty string while the store is not ready or the id is unknown, so callers get
    /// blank price text instead of an error.
    /// </summary>
    public static string Price(string productId)
    {
        var result = string.Empty;

        if (IsInitialized())
        {
            var product = m_StoreController.products.WithID(Bloop.Game.Data.m_prefixIAP + productId);

            if (product != null)
            {
                result = product.metadata.localizedPriceString;
            }
        }

        return result;
    }

    public static void BuyProduct(string productId)
    {
        if (IsInitialized())
        {
            Product product = m_StoreController.products.WithID(Bloop.Game.Data.m_prefixIAP + productId);
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                // The outcome arrives later, through ProcessPurchase or OnPurchaseFailed.
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        else
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }

    // Restore purchases previously made by this customer. Some platforms automatically restore purchases. Apple currently requires explicit purchase restoration for IAP.
    public static void RestorePurchases()
    {
        if (IsInitialized())
        {
            if (
            Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
            {
                Debug.Log("RestorePurchases started ...");

                var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
                // Fetch the Apple store-specific subsystem, and call Restore.
                apple.RestoreTransactions((result) =>
                {
                    Debug.Log("RestorePurchases continuing: " + result +
                    ". If no further messages, no purchases available to restore.");
                });
            }
            else
            {
                Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
            }
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
        }
    }

    //  
    // --- IStoreListener
    //

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

        // The product is granted before PurchaseEvent, whose listeners refresh their views. Only
        // coin packs and the VIP bundle are sold through the store.
        var shopItem = Bloop.Game.Data.m_shopItems.Find(i => Bloop.Game.Data.m_prefixIAP + i.m_itemId == args.purchasedProduct.definition.id);
        // Any item that is not game currency is treated as the VIP bundle.
        if (shopItem.m_type == ShopItemType.GameCurrency)
        {
            Bloop.Game.User.AddCurrency(shopItem.m_amount);
            NotificationSystem.Publish(new CurrencyUpdateEvent());
        }
        else
        {
            Bloop.Game.User.m_vip = true;
            NotificationSystem.Publish(new VIPUpdateEvent());
        }

        // Strips the prefix so listeners get the shop item id, e.g. prefix "iap_" and store id
        // "iap_coins" give "coins".
        NotificationSystem.Publish(new PurchaseEvent(args.purchasedProduct.definition.id.Replace(Bloop.Game.Data.m_prefixIAP, string.Empty), args.purchasedProduct));

        // Complete tells Unity IAP that the purchase is fully handled, so it is not left pending.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }
}
