/*
 * A single lazily created instance holds the product list and, once Unity IAP has initialized, the
 * store controller. Only products pushed with PushProduct before the first ValidProductAndInit are
 * registered with the store; later pushes are not added. Until OnInitialized stores the
 * controller, product lookups return null and purchases fail as ProductUnavailable. Unity IAP
 * calls the four listener methods, and each one forwards to its callback field when that field is
 * set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// The game's side of the store: collects the products, initializes the store once and reports
/// initialization and purchases through the callbacks that the shop sets.
/// </summary>
public class InAppPurchaseManager : IStoreListener
{
    private static InAppPurchaseManager _instance;

    private readonly Dictionary<string, ProductType> _products = new Dictionary<string, ProductType>();
    private IStoreController _controller;

    public Func<char> OnInitializedSuccess;
    public Func<char> OnInitializedFail;
    public Func<PurchaseEventArgs, char> OnPurchaseSuccess;
    public Func<Product, PurchaseFailureReason, char> OnPurchaseFail;

    public static InAppPurchaseManager GetInstance()
    {
        if (_instance == null)
        {
            _instance = new InAppPurchaseManager();
        }
        return _instance;
    }

    public void PushProduct(string productId, ProductType type)
    {
        // Indexer assignment: pushing the same id twice keeps one entry with the last type, where
        // Add would throw.
        _products[productId] = type;
    }

    /// <summary>
    /// Once the store is up, a later call reports success at once.
    /// </summary>
    public void ValidProductAndInit()
    {
        if (_controller != null)
        {
            // Passes null extensions, which OnInitialized never reads.
            OnInitialized(_controller, null);
            return;
        }
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        foreach (KeyValuePair<string, ProductType> product in _products)
        {
            builder.AddProduct(product.Key, product.Value);
        }
        UnityPurchasing.Initialize(this, builder);
    }

    public Product GetProductByIndependentID(string productId)
    {
        return _controller == null ? null : _controller.products.WithID(productId);
    }

    public void PurchaseProduct(string productId)
    {
        Product product = GetProductByIndependentID(productId);
        if (product == null)
        {
            // Reports through the same failure callback the store uses, with a null product, so
            // callers have one failure path.
            OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable);
            return;
        }
        _controller.InitiatePurchase(product);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        _controller = controller;
        if (OnInitializedSuccess != null)
        {
            OnInitializedSuccess();
        }
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.LogWarning("InAppPurchaseManager::OnInitializeFailed : " + error);
        if (OnInitializedFail != null)
        {
            OnInitializedFail();
        }
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        if (OnPurchaseSuccess != null)
        {
            OnPurchaseSuccess(e);
        }
        // Complete tells the store the purchase is done as soon as the callback returns; the
        // callback's char result is ignored.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        Debug.Log("InAppPurchaseManager::OnPurchaseFailed : " + reason);
        if (OnPurchaseFail != null)
        {
            OnPurchaseFail(product, reason);
        }
    }
}
