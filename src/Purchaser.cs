/*
 * Sets up Unity Purchasing with six non-consumable rod products, a non-consumable no-ads product
 * and two consumable cash bundles, and turns store callbacks into saved PlayerPrefs flags, cash
 * and UI changes. Awake starts initialization and restores owned rods and the ads button from
 * PlayerPrefs, then schedules itself to run once more a second later. The Buy methods all go
 * through BuyProductID, which does nothing but log until OnInitialized has stored the controller
 * and extension provider. The store later answers through ProcessPurchase, which matches the
 * product id ordinally, records the result and updates the lock objects, or through
 * OnPurchaseFailed, which only logs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

// Deriving the Purchaser class from IStoreListener enables it to receive messages from Unity Purchasing.
public class Purchaser : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Stays null if initialization fails, and in that case every purchase request is logged and
    /// dropped by BuyProductID.
    /// </summary>
    private IStoreController m_StoreController;          // The Unity Purchasing system.
    private IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

    /// <summary>
    /// Product ids registered with the builder and compared ordinally in ProcessPurchase; they are
    /// static but not readonly, so assigning a new value before InitializePurchasing changes what
    /// gets registered and matched.
    /// </summary>
    public static string Product_TigerRod = "tigerrod";
    public static string Product_FireRod = "firerod";
    public static string Product_GoldenRod = "goldenrod";
    public static string Product_StriperRod = "striperod";
    public static string Product_LavaRod = "lavarod";
    public static string Product_KelvarRod = "celvarrod";
    public static string product_NoAds = "noads";
    public static string product_cashBundleOne = "cashone";
    public static string product_cashBundleTwo = "cashtwo";
    public Button ads;
    /// <summary>
    /// Each lock object must sit under a parent that has a Button component and at least three
    /// children, because the unlock code enables that Button and hides the parent's child at index
    /// 2.
    /// </summary>
    public GameObject tigerRodLock;
    public GameObject fireRodLock;
    public GameObject goldenRodLock;
    public GameObject striperRodLock;
    public GameObject lavaRodLock;
    public GameObject kevlarRodLock;
    public GameObject congratsPannel;
    public GameObject cashPng;
    public GameObject adPanel;

    /// <summary>
    /// Set to true only by ProcessPurchase in the current session; Awake does not read it back from
    /// PlayerPrefs.
    /// </summary>
    public bool noads;


    void Awake()
    {
        // If we haven't set up the Unity Purchasing reference
        if (m_StoreController == null)
        {
            // Begin to configure our connection to Purchasing
            InitializePurchasing();
        }
        // PlayerPrefs.GetInt returns 0 for a missing key, so on a fresh install every rod stays
        // locked and the ads button stays enabled.
        if (PlayerPrefs.GetInt("isAddspurchased") == 1)
        {
            ads.interactable = false;
        }
        // These unlock steps repeat the ones in ProcessPurchase, and each key string must match
        // the one written there exactly, otherwise a purchased rod is locked again on the next
        // launch.
        if (PlayerPrefs.GetInt("isTigerRodPurchased") == 1)
        {
            tigerRodLock.SetActive(false);
            tigerRodLock.transform.parent.GetComponent<Button>().interactable = true;
            tigerRodLock.transform.parent.GetChild(2).gameObject.SetActive(false);
        }
        if (PlayerPrefs.GetInt("isFireRodPurchased") == 1)
        {
            fireRodLock.SetActive(false);
            fireRodLock.transform.parent.GetComponent<Button>().interactable = true;
            fireRodLock.transform.parent.GetChild(2).gameObject.SetActive(false);
        }
        if (PlayerPrefs.GetInt("isGoldenRodPurchased") == 1)
        {
            goldenRodLock.SetActive(false);
            goldenRodLock.transform.parent.GetComponent<Button>().interactable = true;
            goldenRodLock.transform.parent.GetChild(2).gameObject.SetActive(false);
        }

        if (PlayerPrefs.GetInt("isStriperRod") == 1)
        {
            striperRodLock.SetActive(false);
            striperRodLock.transform.parent.GetComponent<Button>().interactable = true;
            striperRodLock.transform.parent.GetChild(2).gameObject.SetActive(false);
        }

        if (PlayerPrefs.GetInt("isLavaRod") == 1)
        {
            lavaRodLock.SetActive(false);
            lavaRodLock.transform.parent.GetComponent<Button>().interactable = true;
            lavaRodLock.transform.parent.GetChild(2).gameObject.SetActive(false);
        }

        if (PlayerPrefs.GetInt("isKevlarRod") == 1)
        {
            kevlarRodLock.SetActive(false);
            kevlarRodLock.transform.parent.GetComponent<Button>().interactable = true;
            kevlarRodLock.transform.parent.GetChild(2).gameObject.SetActive(false);
        }

        // count starts at 0, so Awake runs twice: once from Unity and once through Invoke one
        // second later, which reapplies the saved flags. If OnInitialized has not run by then, the
        // second pass calls InitializePurchasing again.
        if (count < 1)
        {
            count++;
            Invoke("Awake", 1f);
        }

    }


    /// <summary>
    /// Number of times Awake has re-invoked itself; the check above limits this to one.
    /// </summary>
    int count;

    /// <summary>
    /// Returns at once when both store references are already set. Otherwise it starts an
    /// asynchronous setup whose outcome arrives through OnInitialized or OnInitializeFailed.
    /// </summary>
    public void InitializePurchasing()
    {
        // If we have already connected to Purchasing ...
        if (IsInitialized())
        {
            // ... we are done here.
            return;
        }

        // Create a builder, first passing in a suite of Unity provided stores.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        // Non-consumables are owned once per account, while the two consumable cash bundles can be
        // bought and processed any number of times.
        builder.AddProduct(product_NoAds, ProductType.NonConsumable);
        builder.AddProduct(Product_TigerRod, ProductType.NonConsumable);
        builder.AddProduct(Product_FireRod, ProductType.NonConsumable);
        builder.AddProduct(Product_GoldenRod, ProductType.NonConsumable);
        builder.AddProduct(Product_StriperRod, ProductType.NonConsumable);
        builder.AddProduct(Product_LavaRod, ProductType.NonConsumable);
        builder.AddProduct(Product_KelvarRod, ProductType.NonConsumable);
        builder.AddProduct(product_cashBundleOne, ProductType.Consumable);
        builder.AddProduct(product_cashBundleTwo, ProductType.Consumable);
        UnityPurchasing.Initialize(this, builder);
    }


    /// <summary>
    /// True only after OnInitialized has assigned both fields.
    /// </summary>
    private bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }


    /// <summary>
    /// Public entry points meant to be called from UI buttons; each passes one fixed product id to
    /// BuyProductID.
    /// </summary>
    public void BuyTigerRod()
    {
        BuyProductID(Product_TigerRod);
    }

    public void BuyFireRod()
    {
        BuyProductID(Product_FireRod);
    }

    public void BuyGoldenRod()
    {
        BuyProductID(Product_GoldenRod);
    }

    public void BuyStriperRod()
    {
        BuyProductID(Product_StriperRod);
    }

    public void BuyLavaRod()
    {
        BuyProductID(Product_LavaRod);
    }

    public void BuyKevlarRod()
    {
        BuyProductID(Product_KelvarRod);
    }

    /// <summary>
    /// If the no-ads flag is already saved, the store is not contacted and the button is only
    /// disabled.
    /// </summary>
    public void BuyNoAds()
    {
        if (PlayerPrefs.GetInt("isAddspurchased") == 1)
        {
            ads.interactable = false;
        }
        else
        {
            BuyProductID(product_NoAds);
        }

    }

    public void BuyCashBundleOne()
    {
        BuyProductID(product_cashBundleOne);
    }

    public void BuyCashBundleTwo()
    {
        BuyProductID(product_cashBundleTwo);
    }


    /// <summary>
    /// WithID returns null for an id that was not configured, and availableToPurchase is false when
    /// the store does not offer the product; either case only logs. Nothing here reports success
    /// back to the caller.
    /// </summary>
    void BuyProductID(string productId)
    {
        // If Purchasing has been initialized ...
        if (IsInitialized())
        {
            // ... look up the Product reference with the general product identifier and the Purchasing 
            // system's products collection.
            Product product = m_StoreController.products.WithID(productId);



            // If the look up found a product for this device's store and that product is ready to be sold ... 
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));// ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed asynchronously.
                // Returns before the purchase is finished; the store completes the flow by calling
                // ProcessPurchase or OnPurchaseFailed.
                m_StoreController.InitiatePurchase(product);
            }
            // Otherwise ...
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");// ... report the product look-up failure situation  
            }
        }
        // Otherwise ...
        else
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");// ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or retryiing initialization.
        }
    }


    /// <summary>
    /// Called by Unity Purchasing once setup succeeds; from then on IsInitialized returns true and
    /// purchases can start.
    /// </summary>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");// Purchasing has succeeded initializing. Collect our Purchasing references.
        m_StoreController = controller;                         // Overall Purchasing system, configured with products for this application.
        m_StoreExtensionProvider = extensions;                  // Store specific subsystem, for accessing device-specific store features.
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);// Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
    }


    /// <summary>
    /// Returning Complete tells Unity Purchasing the purchase needs no further delivery. That
    /// result is returned for every id, including unrecognized ones, which are only logged.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        if (String.Equals(args.purchasedProduct.definition.id, Product_TigerRod, StringComparison.Ordinal))
        {
            // Saving the flag first means Awake restores the unlock on later launches even if the
            // UI steps below throw.
            PlayerPrefs.SetInt("isTigerRodPurchased", 1);
            tigerRodLock.SetActive(false);
            tigerRodLock.transform.parent.GetComponent<Button>().interactable = true;
            tigerRodLock.transform.parent.GetChild(2).gameObject.SetActive(false);
            Debug.Log("You just unlocked TigerRod");
        }
        else if (String.Equals(args.purchasedProduct.definition.id, Product_FireRod, StringComparison.Ordinal))
        {
            PlayerPrefs.SetInt("isFireRodPurchased", 1);
            fireRodLock.SetActive(false);
            fireRodLock.transform.parent.GetComponent<Button>().interactable = true;
            fireRodLock.transform.parent.GetChild(2).gameObject.SetActive(false);
            Debug.Log("You just unlocked FireRod");
        }
        else if (String.Equals(args.purchasedProduct.definition.id, Product_GoldenRod, StringComparison.Ordinal))
        {
            PlayerPrefs.SetInt("isGoldenRodPurchased", 1);
            goldenRodLock.SetActive(false);
            goldenRodLock.transform.parent.GetComponent<Button>().interactable = true;
            goldenRodLock.transform.parent.GetChild(2).gameObject.SetActive(false);
            Debug.Log("You just unlocked GoldenRod");
        }
        else if (String.Equals(args.purchasedProduct.definition.id, Product_StriperRod, StringComparison.Ordinal))
        {
            PlayerPrefs.SetInt("isStriperRod", 1);
            striperRodLock.SetActive(false);
            striperRodLock.transform.parent.GetComponent<Button>().interactable = true;
            striperRodLock.transform.parent.GetChild(2).gameObject.SetActive(false);
            Debug.Log("You just unlocked StriperRod");
        }

        else if (String.Equals(args.purchasedProduct.definition.id, Product_LavaRod, StringComparison.Ordinal))
        {
            PlayerPrefs.SetInt("isLavaRod", 1);
            lavaRodLock.SetActive(false);
            lavaRodLock.transform.parent.GetComponent<Button>().interactable = true;
            lavaRodLock.transform.parent.GetChild(2).gameObject.SetActive(false);
            Debug.Log("You just unlocked LavaRod");
        }

        else if (String.Equals(args.purchasedProduct.definition.id, Product_KelvarRod, StringComparison.Ordinal))
        {
            PlayerPrefs.SetInt("isKevlarRod", 1);
            kevlarRodLock.SetActive(false);
            kevlarRodLock.transform.parent.GetComponent<Button>().interactable = true;
            kevlarRodLock.transform.parent.GetChild(2).gameObject.SetActive(false);
            Debug.Log("You just unlocked KevlarRod");
        }



        else if (String.Equals(args.purchasedProduct.definition.id, product_NoAds, StringComparison.Ordinal))
        {
            // This key is also read by Awake, BuyNoAds and adsButton, so its spelling must stay
            // the same in all four places.
            PlayerPrefs.SetInt("isAddspurchased", 1);
            Debug.Log("Congrats you are Add free");
            noads = true;
            // Shows the confirmation panel, hides the ad panel and disables the button so the
            // purchase cannot be started again.
            congratsPannel.SetActive(true);
            adPanel.SetActive(false);
            ads.interactable = false;
        }

        else if (String.Equals(args.purchasedProduct.definition.id, product_cashBundleOne, StringComparison.Ordinal))
        {
            // Adds 30 to the shared cash total, so a balance of 50 becomes 80 and both labels show
            // "80". A mainMenu component must be on this same GameObject, or GetComponent returns
            // null and the label updates fail.
            levelManager.instance.cash += 30;
            GetComponent<mainMenu>().cashText.text = levelManager.instance.cash.ToString();
            GetComponent<mainMenu>().cashText1.text = levelManager.instance.cash.ToString();
            StartCoroutine(animCashPng());
        }
        else if (String.Equals(args.purchasedProduct.definition.id, product_cashBundleTwo, StringComparison.Ordinal))
        {
            // Same flow as the first bundle but adds 100, so a balance of 80 becomes 180.
            levelManager.instance.cash += 100;
            GetComponent<mainMenu>().cashText.text = levelManager.instance.cash.ToString();
            GetComponent<mainMenu>().cashText1.text = levelManager.instance.cash.ToString();
            StartCoroutine(animCashPng());
        }
        else
        {
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }
        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// Waits 0.3 s, shows cashPng, tweens it toward cashText1 over 0.3 s, waits for the tween to
    /// finish, then hides it. The position saved and restored belongs to cashText1, not cashPng, so
    /// cashPng stays hidden at the label's position until the next run.
    /// </summary>
    private IEnumerator animCashPng()
    {
        yield return new WaitForSeconds(0.3f);
        cashPng.SetActive(true);
        Vector3 initialPos = GetComponent<mainMenu>().cashText1.gameObject.transform.position;
        iTween.MoveTo(cashPng, GetComponent<mainMenu>().cashText1.gameObject.transform.position, 0.3f);
        yield return new WaitForSeconds(0.3f);
        GetComponent<mainMenu>().cashText1.gameObject.transform.position = initialPos;
        cashPng.gameObject.SetActive(false);
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {// A product purchase attempt did not succeed. Check failureReason for the reason. Consider sharing this reason with the user.
        // Logs the store-specific id, which can differ from the id used in ProcessPurchase. No UI
        // or PlayerPrefs state is changed on failure.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }

    /// <summary>
    /// Only disables the ads button when the flag is saved; it never re-enables it.
    /// </summary>
    public void adsButton()
    {
        if (PlayerPrefs.GetInt("isAddspurchased") == 1)
        {
            ads.interactable = false;
        }
    }
}
