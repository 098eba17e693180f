/*
 * Connects the game to Unity IAP. It registers the coin packs and the no-ads product, starts
 * initialization once, and turns completed purchases into coins or a stored flag. Start calls
 * InitializePurchasing only while the static controller is null. The store then calls
 * OnInitialized, which stores the controller and the extension provider in static fields;
 * IsInitialized checks both before any buy or restore. BuyConsumable maps a ShopItems value to a
 * product ID, and BuyProductID asks the controller to start the purchase. The result arrives later
 * through ProcessPurchase or OnPurchaseFailed.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using System;
using ArabicSupport;

public class Purchaser : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Optional label; when it is assigned, OnInitialized appends one line to it for each
    /// purchasable product.
    /// </summary>
    public Text tx;

    /// <summary>
    /// ProcessPurchase compares purchased IDs against these strings ordinally, so the exact case
    /// and spelling matter.
    /// </summary>
    public static string ProductConsumableID_1000 = "com.garvario.quiz.coins_1000";
    public static string ProductConsumableID_10000 = "com.garvario.quiz.coins_10000";
    public static string ProductConsumableID_2000 = "com.garvario.quiz.coins_2000";
    public static string ProductConsumableID_4000 = "com.garvario.quiz.coins_4000";
    public static string ProductConsumableID_500 = "com.garvario.quiz.coins_500";
    public static string ProductConsumableID_NoAds = "com.garvario.quiz.removeads_1";


    /// <summary>
    /// These IDs are not added to the builder in InitializePurchasing, and ProcessPurchase only
    /// logs them without granting anything.
    /// </summary>
    public static string kProductIDNonConsumable = "nonconsumable";
    public static string kProductIDSubscription = "subscription";


    private static string kProductNameAppleSubscription = "com.unity3d.subscription.new";
    private static string kProductNameGooglePlaySubscription = "com.unity3d.subscription.original";



    /// <summary>
    /// Static, so a Purchaser in a later scene sees the controller set by an earlier one, and its
    /// Start skips initializing again.
    /// </summary>
    public static IStoreController m_StoreController;
        
    private static IExtensionProvider m_StoreExtensionProvider; 

    void Start()
    {
        

        if (m_StoreController == null)
        {
            InitializePurchasing();

            
        }
        

    }


    /// <summary>
    /// Builds the product catalog and starts asynchronous initialization; nothing can be bought
    /// until OnInitialized sets the two static fields.
    /// </summary>
    public  void InitializePurchasing()
    {
       

        if (IsInitialized())
        {
            return;
        }

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());



        // The IDs dictionary overrides the store-specific ID for the Mac store only; on other
        // stores the product ID string itself is used.
        builder.AddProduct(ProductConsumableID_1000, ProductType.Consumable, new IDs { { "100.gold.coins.mac", MacAppStore.Name } });
        builder.AddProduct(ProductConsumableID_10000, ProductType.Consumable, new IDs { { "500.gold.coins.mac", MacAppStore.Name } });
        builder.AddProduct(ProductConsumableID_2000, ProductType.Consumable, new IDs { { "500.gold.coins.mac", MacAppStore.Name } });
        builder.AddProduct(ProductConsumableID_4000, ProductType.Consumable, new IDs { { "500.gold.coins.mac", MacAppStore.Name } });
        builder.AddProduct(ProductConsumableID_500, ProductType.Consumable, new IDs { { "500.gold.coins.mac", MacAppStore.Name } });
        builder.AddProduct(ProductConsumableID_NoAds, ProductType.Consumable, new IDs { { "500.gold.coins.mac", MacAppStore.Name } });
        
        // Returns before the store answers: success calls OnInitialized and failure calls
        // OnInitializeFailed on this object.
        UnityPurchasing.Initialize(this, builder);
    }


    /// <summary>
    /// True only after OnInitialized has stored both the controller and the extension provider.
    /// </summary>
    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }


    /// <summary>
    /// Shop.Buy calls this with an int cast to ShopItems; a value outside the listed cases hits
    /// default and buys nothing.
    /// </summary>
    public void BuyConsumable(ShopItems items)
    {
        switch (items)
        {
            case ShopItems.coins_500:
                BuyProductID(ProductConsumableID_500);
                break;

            case ShopItems.coins_1000:
                BuyProductID(ProductConsumableID_1000);
                break;

            case ShopItems.coins_10000:
                BuyProductID(ProductConsumableID_10000);
                break;

            case ShopItems.coins_2000:
                BuyProductID(ProductConsumableID_2000);
                break;

            case ShopItems.coins_4000:
                BuyProductID(ProductConsumableID_4000);
                break;

            case ShopItems.No_ads:
                BuyProductID(ProductConsumableID_NoAds);
                break;
            default:
                break;
        }


    }


    public void BuyNonConsumable()
    {
        
        BuyProductID(kProductIDNonConsumable);
    }


    public void BuySubscription()
    {
        
        BuyProductID(kProductIDSubscription);
    }

    /// <summary>
    /// Starts a purchase only if the ID is in the initialized catalog and currently purchasable;
    /// every failure is just logged, so callers get no signal.
    /// </summary>
    private void BuyProductID(string productId)
    {
       
        if (IsInitialized())
        {
            

            Product product = m_StoreController.products.WithID(productId);

            if (product != null && product.availableToPurchase)
            {
                
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                
                // Returns immediately; the outcome comes back through ProcessPurchase or
                // OnPurchaseFailed.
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


    /// <summary>
    /// Only iOS and macOS players go through the Apple extension; on every other platform this just
    /// logs.
    /// </summary>
    public void RestorePurchases()
    {
       
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");

           
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();

            
            apple.RestoreTransactions((result) => {
              
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }


    /// <summary>
    /// Called by Unity IAP after a successful Initialize. Storing both arguments makes
    /// IsInitialized true, which lets BuyProductID and RestorePurchases proceed.
    /// </summary>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        
        Debug.Log("OnInitialized: PASS");
        
        m_StoreController = controller;
        
        m_StoreExtensionProvider = extensions;

        Debug.Log("Available items:");
        foreach (var item in controller.products.all)
        {
            // Each available product adds its title, description, currency code, numeric price and
            // formatted price, joined by " - ", as one line.
            if (item.availableToPurchase)
            {
                if (tx != null)
                    tx.text += '\n' + string.Join(" - ",
                                      new[]
                {
                    item.metadata.localizedTitle,
                    item.metadata.localizedDescription,
                    item.metadata.isoCurrencyCode,
                    item.metadata.localizedPrice.ToString(),
                    item.metadata.localizedPriceString
                });
                Debug.Log(string.Join(" - ",
                                      new[]
                {
                    item.metadata.localizedTitle,
                    item.metadata.localizedDescription,
                    item.metadata.isoCurrencyCode,
                    item.metadata.localizedPrice.ToString(),
                    item.metadata.localizedPriceString
                }));
            }
        }
    }


    /// <summary>
    /// Only logs; the static fields stay null, so later buys log "Not initialized" and the next
    /// Purchaser Start tries again.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }
    /// <summary>
    /// Writes the coin total to the object tagged "coin". In Arabic mode the number goes through
    /// ArabicFix.Fix and UIArabic.SetText; otherwise it is written straight into its Text.
    /// </summary>
    void UpdateScore()
    {
        if (UIArabic.currentLangauge == Langauge.Arabic)
        {
            GameObject.FindGameObjectWithTag("coin").GetComponent<UIArabic>().SetText(ArabicFix.Fix(GameManager.Instance.Coins.ToString()), string.Empty);
        }

        else
        {
            GameObject.FindGameObjectWithTag("coin").GetComponent<Text>().text = GameManager.Instance.Coins.ToString();
        }
    }

    /// <summary>
    /// Grants the reward by matching the purchased ID. Coin packs add their amount and refresh the
    /// label; for example, coins_2000 adds 2000 to GameManager.Instance.Coins. The no-ads product
    /// stores noads = 1 in PlayerPrefs, and any other ID is only logged.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
     
        if (String.Equals(args.purchasedProduct.definition.id, ProductConsumableID_1000, StringComparison.Ordinal))
        {
           
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
           
            GameManager.Instance.Coins += 1000;
            UpdateScore();
        }
        else if (String.Equals(args.purchasedProduct.definition.id, ProductConsumableID_2000, StringComparison.Ordinal))
        {

            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            GameManager.Instance.Coins += 2000;
            UpdateScore();
        }
        else if (String.Equals(args.purchasedProduct.definition.id, ProductConsumableID_4000, StringComparison.Ordinal))
        {

            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            GameManager.Instance.Coins += 4000;
            UpdateScore();
        }
        else if (String.Equals(args.purchasedProduct.definition.id, ProductConsumableID_10000, StringComparison.Ordinal))
        {

            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            GameManager.Instance.Coins += 10000;
            UpdateScore();
        }
        else if (String.Equals(args.purchasedProduct.definition.id, ProductConsumableID_500, StringComparison.Ordinal))
        {

            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            GameManager.Instance.Coins += 500;
            UpdateScore();
        }
        else if (String.Equals(args.purchasedProduct.definition.id, ProductConsumableID_NoAds, StringComparison.Ordinal))
        {

            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            PlayerPrefs.SetInt("noads", 1);
        }
        
        else if (String.Equals(args.purchasedProduct.definition.id, kProductIDNonConsumable, StringComparison.Ordinal))
        {
            
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            
        }
        
        else if (String.Equals(args.purchasedProduct.definition.id, kProductIDSubscription, StringComparison.Ordinal))
        {
            
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
           
        }
        
        else 
        {
          
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }

        // Complete is returned for every product, recognized or not, which tells the store that
        // the transaction is finished.
        return PurchaseProcessingResult.Complete;
    }



    /// <summary>
    /// Only logs the store-specific ID and the reason; coins are not changed.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
       
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }
}
