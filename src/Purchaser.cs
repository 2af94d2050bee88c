/*
 * Registers the hat pack as consumable and ad removal as non-consumable with Unity IAP at Start,
 * keeps the store controller once initialization succeeds, and starts purchases through it. The
 * store then calls ProcessPurchase, which grants the product through GlobalServices or the current
 * GameController.
 */
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// In-app purchases through the store: remove ads and 3 magic hats. Nothing is granted unless the
/// store processes a paid purchase.
/// </summary>
public class Purchaser : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Null until OnInitialized, and stays null if initialization fails.
    /// </summary>
    private IStoreController storeController;

    void Start()
    {
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct(GlobalServices.KEY_IP_3_MAGIC_HATS, ProductType.Consumable);
        builder.AddProduct(GlobalServices.KEY_IP_REMOVE_ADS, ProductType.NonConsumable);
        UnityPurchasing.Initialize(this, builder);
    }

    public void BuyRemoveAds()
    {
        BuyProductID(GlobalServices.KEY_IP_REMOVE_ADS);
    }

    public void Buy3MagicHats()
    {
        BuyProductID(GlobalServices.KEY_IP_3_MAGIC_HATS);
    }

    void BuyProductID(string productId)
    {
        // A buy before initialization only prints and starts nothing.
        if (storeController == null)
        {
            print("BuyProductID FAIL. Not initialized.");
            return;
        }
        storeController.InitiatePurchase(productId);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        storeController = controller;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        print("OnInitializeFailed InitializationFailureReason:" + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        string productId = args.purchasedProduct.definition.id;
        if (productId == GlobalServices.KEY_IP_REMOVE_ADS)
        {
            GlobalServices.instance.RemoveAds();
        }
        else if (productId == GlobalServices.KEY_IP_3_MAGIC_HATS)
        {
            GameController.instance.BuyMagicHat();
        }
        // Complete tells the store the purchase is delivered, also for an id that matched neither
        // product.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        print("OnPurchaseFailed: " + product.definition.id + ", " + failureReason);
    }
}
