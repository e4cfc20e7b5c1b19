using System;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// The game's store wrapper over Unity Purchasing. Reached as MonoService&lt;UnityIap&gt;.Instance.
/// A purchase is handed on to the store; only the store's confirmation calls onSuccess.
/// </summary>
public class UnityIap : MonoBehaviour, IStoreListener
{
    public class LocalPrice
    {
        public decimal localizedPrice;
        public string symbol;
    }

    IStoreController controller;
    string pendingId;
    Action pendingSuccess;
    Action pendingFail;

    /// <summary>
    /// The store's price for the product, or the given price and symbol while the store has none.
    /// </summary>
    public LocalPrice GetLocalPrice(string id, decimal price, string symbol, string currencyCode)
    {
        var product = controller != null ? controller.products.WithID(id) : null;
        if (product != null && product.metadata != null && product.metadata.localizedPrice > 0)
        {
            return new LocalPrice { localizedPrice = product.metadata.localizedPrice, symbol = product.metadata.isoCurrencyCode };
        }
        return new LocalPrice { localizedPrice = price, symbol = symbol };
    }

    public void Buy(string id, Action onSuccess, Action onFail)
    {
        pendingId = id;
        pendingSuccess = onSuccess;
        pendingFail = onFail;
        if (controller == null || controller.products.WithID(id) == null)
        {
            // The store is set up with the product on its first use; the purchase follows once ready.
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            builder.AddProduct(id, ProductType.Consumable);
            UnityPurchasing.Initialize(this, builder);
            return;
        }
        controller.InitiatePurchase(id);
    }

    void Finish(bool success)
    {
        var callback = success ? pendingSuccess : pendingFail;
        pendingId = null;
        pendingSuccess = pendingFail = null;
        callback?.Invoke();
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        this.controller = controller;
        if (pendingId != null) controller.InitiatePurchase(pendingId);
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("[IAP] Initialize failed: " + error);
        if (pendingId != null) Finish(false);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        if (pendingId != null && e.purchasedProduct.definition.id == pendingId) Finish(true);
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        Debug.Log("[IAP] Purchase failed: " + reason);
        if (pendingId != null) Finish(false);
    }
}
