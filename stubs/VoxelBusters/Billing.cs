// Stand-in for the VoxelBusters Native Plugins billing: products from Resources/NPSettings.json, a store that is not paid.
using System;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
    public enum eBillingTransactionState
    {
        PURCHASED,
        FAILED,
        RESTORED
    }

    public class BillingProduct
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string ProductIdentifier { get; set; }
        public float Price { get; set; }
        public string LocalizedPrice { get; set; }
    }

    public class BillingTransaction
    {
        public string ProductIdentifier { get; set; }
        public eBillingTransactionState TransactionState { get; set; }
    }

    public class Billing
    {
        public static event Action<BillingProduct[], string> DidFinishRequestForBillingProductsEvent;
        public static event Action<BillingTransaction> DidFinishProductPurchaseEvent;
        public static event Action<BillingTransaction[], string> DidFinishRestoringPurchasesEvent;

        /// <summary>Only a test's own code sets this: while true the store pays for every purchase.</summary>
        public static bool PayForTesting { get; set; }

        public bool IsAvailable()
        {
            return true;
        }

        public bool CanMakePayments()
        {
            return true;
        }

        /// <summary>
        /// Always false here, even for a product paid through PayForTesting.
        /// </summary>
        public bool IsProductPurchased(BillingProduct product)
        {
            return false;
        }

        /// <summary>
        /// The given products come back unchanged, with no prices or details filled in from a store
        /// as the real plugin does.
        /// </summary>
        public void RequestForBillingProducts(BillingProduct[] products)
        {
            Later(() =>
            {
                if (DidFinishRequestForBillingProductsEvent != null)
                {
                    DidFinishRequestForBillingProductsEvent(products, null);
                }
            });
        }

        public void BuyProduct(BillingProduct product)
        {
            BillingTransaction transaction = new BillingTransaction();
            transaction.ProductIdentifier = product.ProductIdentifier;
            transaction.TransactionState = PayForTesting ? eBillingTransactionState.PURCHASED : eBillingTransactionState.FAILED;
            Debug.Log(string.Format("Store: {0} {1}", product.ProductIdentifier, PayForTesting ? "paid" : "not paid"));
            Later(() =>
            {
                if (DidFinishProductPurchaseEvent != null)
                {
                    DidFinishProductPurchaseEvent(transaction);
                }
            });
        }

        /// <summary>
        /// Reports no restored purchases at all, whatever was bought earlier through PayForTesting.
        /// </summary>
        public void RestorePurchases()
        {
            Debug.Log("Store: restored 0 purchases");
            Later(() =>
            {
                if (DidFinishRestoringPurchasesEvent != null)
                {
                    DidFinishRestoringPurchasesEvent(new BillingTransaction[0], null);
                }
            });
        }

        /// <summary>
        /// The store answers in a later frame, as the real one does, so a caller's code after the
        /// request (the shop's spinner) runs before the answer.
        /// </summary>
        private static void Later(Action answer)
        {
            new GameObject("StoreAnswer", typeof(StoreAnswer)).GetComponent<StoreAnswer>().Answer = answer;
        }

        private class StoreAnswer : MonoBehaviour
        {
            public Action Answer;

            void Update()
            {
                Destroy(gameObject);
                Answer();
            }
        }
    }

    public static class NPSettings
    {
        public class BillingSettings
        {
            public BillingProduct[] Products = new BillingProduct[0];
            public AndroidSettings Android = new AndroidSettings();
        }

        public class AndroidSettings
        {
            public string PublicKey;
        }

        private class SettingsFile
        {
            public BillingSettings Billing;
        }

        private static BillingSettings m_billing;

        public static BillingSettings Billing
        {
            get
            {
                if (m_billing == null)
                {
                    string path = Path.Combine(EngineHost.ResourcesFolder, "NPSettings.json");
                    SettingsFile file = File.Exists(path) ? JsonConvert.DeserializeObject<SettingsFile>(File.ReadAllText(path)) : null;
                    m_billing = file != null && file.Billing != null ? file.Billing : new BillingSettings();
                }
                return m_billing;
            }
        }
    }
}
