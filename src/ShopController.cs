/*
 * Builds the real-money coin shop. On Start it asks the billing plugin for the configured
 * products. When the request finishes, the returned products are copied over the configured ones
 * and one UI item is created per product, paired with game shop info by product identifier.
 * Clicking an item looks the product up again and starts a purchase, and a finished purchase
 * awards that item's coin reward and saves player data. A wheel spinner is shown while a purchase
 * or restore is pending and hidden by each billing callback.
 */
using VoxelBusters.NativePlugins;
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.Events;


/// <summary>
/// Manages only the payment shop
/// </summary>
public class ShopController : MonoBehaviour
{
    [SerializeField]
    private GameObject m_wheelSpinner;

    [SerializeField]
    private GameObject m_uiPrefab;

    [SerializeField]
    private GameObject m_containerTarget;

    // Billing
    private BillingProduct[] m_products;
    /// <summary>
    /// Game-side data per product, such as the coin reward; matched to billing products by
    /// identifier, not by index.
    /// </summary>
    private IAPShopInfo[] m_shopInfo;


    void Awake()
    {
        m_shopInfo = GameSettings.Instance.Data.ShopOptions;
        m_products = NPSettings.Billing.Products;
    }

    // Use this for initialization
    void Start()
    {
        ResquestBillingProducts();
    }

    private void SetupShop()
    {
        Debug.Log("Setting up shop!");

        for(int d = 0; d < m_products.Length; d++)
        {
            // A UI item is instantiated for every product, even one with no matching shop info;
            // only matched items are set up and wired to clicks.
            GameObject shopItem = (GameObject)Instantiate(m_uiPrefab, Vector3.zero, Quaternion.identity);
            // Passing false keeps the prefab's local layout values instead of preserving its world
            // position, which suits UI placed under a container.
            shopItem.transform.SetParent(m_containerTarget.transform, false);

            IAPShopInfo info = GetShopInfoFromProductIdentifier(m_products[d].ProductIdentifier);

            if (info != null)
            {
                //Set the billing product
                info.AddBillingProduct(m_products[d]);

                UIShopItem uiShopItem = shopItem.GetComponent<UIShopItem>();
                
                uiShopItem.SetupShopItem(info);
                uiShopItem.OnButtonOptionClicked += UiShopItem_OnButtonOptionClicked;
            }
        }
    }

    /// <summary>
    /// Linear search returning the first shop info with an equal identifier, or null when none
    /// matches or the shop options are missing.
    /// </summary>
    private IAPShopInfo GetShopInfoFromProductIdentifier(string productIdentifier)
    {
        IAPShopInfo retInfo = null;

        if(m_shopInfo == null)
        {
            return null;
        }

        for (int s = 0; s < m_shopInfo.Length; s++)
        {
            if(m_shopInfo[s].ProductIdentifier == productIdentifier)
            {
                retInfo = m_shopInfo[s];
                break;
            }
        }

        return retInfo;
    }

    private void UiShopItem_OnButtonOptionClicked(object sender, ShopInfoEventArgs e)
    {
        // The product is looked up again in m_products, so a click buys the billing product filled
        // in by the latest product request.
        BillingProduct buyProduct = null;

        for(int p = 0; p < m_products.Length; p++)
        {
            if(m_products[p].ProductIdentifier == e.Info.ProductIdentifier)
            {
                buyProduct = m_products[p];
                break;
            }
        }

        if(buyProduct != null)
        {
            Debug.Log("Found Product");
            BuyProduct(buyProduct);
        }
        else
        {
            Debug.Log("No Product found");
        }
    }

    void OnEnable()
    {
        if (string.IsNullOrEmpty(NPSettings.Billing.Android.PublicKey))
        {
            Debug.Log("Android must have a public key");
        }

        //Register for billing events
        Billing.DidFinishRequestForBillingProductsEvent += OnDidFinishRequestForBillingProducts;
        // Subscribing on enable and removing on disable keeps callbacks from reaching a disabled
        // shop and stops re-enabling from subscribing twice.
        Billing.DidFinishProductPurchaseEvent += OnDidFinishProductPurchase;
        Billing.DidFinishRestoringPurchasesEvent += OnDidFinishRestoringPurchases;
    }

    void OnDisable()
    {
        //Unregister from billing events
        Billing.DidFinishRequestForBillingProductsEvent -= OnDidFinishRequestForBillingProducts;
        Billing.DidFinishProductPurchaseEvent -= OnDidFinishProductPurchase;
        Billing.DidFinishRestoringPurchasesEvent -= OnDidFinishRestoringPurchases;
    }

    //##########################
    //FUNCTIONS
    //##########################

    private bool IsAvailable()
    {
        return NPBinding.Billing.IsAvailable();
    }

    private void ResquestBillingProducts()
    {
        Debug.Log("Requesting Billing Products");
        NPBinding.Billing.RequestForBillingProducts(m_products);
        
    }

    public void RestorePurchases()
    {
        NPBinding.Billing.RestorePurchases();
        m_wheelSpinner.SetActive(true);
    }

    public bool CanMakePayments()
    {
        return NPBinding.Billing.CanMakePayments();
    }

    private void BuyProduct(BillingProduct _product)
    {
        // Products already owned are skipped before the spinner is shown, so no spinner appears
        // for them.
        if (NPBinding.Billing.IsProductPurchased(_product))
            return;

        NPBinding.Billing.BuyProduct(_product);
        m_wheelSpinner.SetActive(true);
    }

    private bool IsProductPurchased(BillingProduct _product)
    {
        return NPBinding.Billing.IsProductPurchased(_product);
    }

    //##########################
    //EVENTS CALLBACK
    //##########################

    //Method gets triggered when request for billing products is finished
    private void OnDidFinishRequestForBillingProducts(BillingProduct[] _products, string _error)
    {
        m_wheelSpinner.SetActive(false);
        if (_products != null)
        {
            // Copying in place keeps the same array that the click handler searches; when the
            // result is null the shop is not built.
            Array.Copy(_products, m_products, _products.Length);

            SetupShop();
        }
    }

    //Method gets triggered product purchase is Finished
    private void OnDidFinishProductPurchase(BillingTransaction _transaction)
    {
        m_wheelSpinner.SetActive(false);
        // Only the PURCHASED state awards coins; other states just hide the spinner. Coins come
        // from the shop info whose identifier matches the transaction, e.g. a CoinReward of 500
        // adds 500 coins and saves at once.
        if (_transaction.TransactionState == eBillingTransactionState.PURCHASED)
        {
            IAPShopInfo shopInfo = GetShopInfoFromProductIdentifier(_transaction.ProductIdentifier);

            if(shopInfo != null)
            {
                GameSettings.Instance.PlayerData.UpdateCoins(shopInfo.CoinReward);
                GameSettings.Instance.SavePlayerData();
            }
        }
    }

    //Method gets triggered when restoring product purchase is Finished
    private void OnDidFinishRestoringPurchases(BillingTransaction[] _transactions, string _error)
    {
        m_wheelSpinner.SetActive(false);
        if (_transactions != null)
        {
            foreach(BillingTransaction transaction in _transactions)
            {
            }
        }
    }
}
