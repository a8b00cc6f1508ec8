/*
 * Sells and restores a single non-consumable no-ads product through Unity IAP. The controller and
 * extension provider are static, so Start initializes purchasing only once per process.
 * OnInitialized stores them and immediately checks for an existing receipt. Each path that grants
 * the product (restore, a processed purchase, or test mode) ends in RemoveAds, which saves a flag,
 * updates GeneralSettings, hides the button and queues the shop and ad changes.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class PurchaseManager : Singleton<PurchaseManager>, IStoreListener {
    /// <summary>
    /// Static, so these outlive this component and are shared by every instance; they stay null
    /// until OnInitialized runs.
    /// </summary>
    private static IStoreController m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

    public Button NoAdsButton;

    public ShopManager ShopManager;
    public AdManager AdManager;
    public string NoAdsID = "removeAdsIDs";
    public string NoAdsIOS_ID = "Id";
    /// <summary>
    /// When true, BuyNoAds applies the no-ads effect locally before starting the store purchase.
    /// </summary>
    public bool IsTestMode = true;

    private void Start()
    {
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
    }

    private void DisableNoAdsButton()
    {
        NoAdsButton.gameObject.SetActive(false);
    }

    public void InitializePurchasing() {
        // Returns once both the controller and the extension provider are set. Otherwise only
        // NoAdsID is registered, so it is the only product the builder declares.
        if (IsInitialized()) {
            return;
        }

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct(NoAdsID, ProductType.NonConsumable);

        UnityPurchasing.Initialize(this, builder);
    }


    public bool CheckPurchase(string productId) {
        // Needs initialization, since m_StoreController is dereferenced directly. A product the
        // controller does not know yields false.
        Product puschaseProduct = m_StoreController.products.WithID(NoAdsID);
        if (puschaseProduct == null) return false;
        return puschaseProduct.hasReceipt;
    }

    private bool IsInitialized() {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void BuyNoAds() {
        if(IsTestMode) RemoveAds();
        BuyProductID(NoAdsID);
    }

    private void RemoveAds()
    {
        PlayerPrefs.SetInt("NoAds", 1);
        GeneralSettings.NoAds = true;
        // Queued through UnityMainThreadDispatcher so the work runs on Unity's main thread, since
        // RemoveAds is also reached from store callbacks.
        UnityMainThreadDispatcher.Instance().Enqueue(() => { ShopManager.RemoveAds();  AdManager.RemoveAds(); });
        DisableNoAdsButton();
    }

    private void BuyProductID(string productId) {
        if (IsInitialized()) {
            Product product = m_StoreController.products.WithID(productId);
            if (product != null && product.availableToPurchase) {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                m_StoreController.InitiatePurchase(product);
            }
            else {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        else {
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }

    public void RestorePurchases() {
        if (!IsInitialized()) {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // Restore is only attempted on iPhone and macOS players, and the callback logs the result
        // whatever it is.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer) {
            Debug.Log("RestorePurchases started ...");

            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            apple.RestoreTransactions((result) => {
                if (CheckPurchase(NoAdsIOS_ID))
                {
                    RemoveAds();
                }
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
        Debug.Log("OnInitialized: PASS");

        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
        Restore();
    }

    public void Restore()
    {
        // Runs right after each initialization, so a previously bought product re-applies the
        // no-ads state at every launch.
        if (CheckPurchase(NoAdsID))
        {
            RemoveAds();
        }
    }

    public void OnInitializeFailed(InitializationFailureReason error) {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) {
        // On iPhone and tvOS players the purchased product's receipt is written to the console; it
        // plays no part in granting.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.tvOS)
        {
            var appleEX = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();

            var receipt = appleEX.GetTransactionReceiptForProduct(args.purchasedProduct);

            System.Console.WriteLine(receipt);
        }

        // Either product id counts as the no-ads purchase, and the ordinal comparison makes the
        // match case-sensitive.
        if (String.Equals(args.purchasedProduct.definition.id, NoAdsID, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            RemoveAds();
        }
        else if (String.Equals(args.purchasedProduct.definition.id, NoAdsIOS_ID, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            RemoveAds();
        }
        else {
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }


        // Complete is returned for every product, recognised or not, which tells the store the
        // transaction is finished.
        return PurchaseProcessingResult.Complete;
    }


    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason) {
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }
}
