/*
 * Wraps Unity IAP. Initialize registers each product setting with its per-store ids and starts
 * UnityPurchasing with this object as the listener. When OnInitialized runs it stores the
 * controller and extension provider, and only after that do IsInitialized, products and
 * BuyProductID work. A purchase started by BuyProductID finishes later in ProcessPurchase or
 * OnPurchaseFailed, which forward to the two delegate fields. Those fields must be assigned before
 * any purchase completes.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;
using System.Collections.Generic;
using System.Linq;

namespace Market
{
    public class StoreIAP : MonoBehaviour, IStoreListener
    {
        /// <summary>
        /// The value this callback returns goes back to Unity IAP and decides whether a purchase is
        /// treated as complete or left pending.
        /// </summary>
        public delegate PurchaseProcessingResult OnProcessPurchaseCallback(PurchaseEventArgs args);
        public OnProcessPurchaseCallback onProcessPurchaseCallback;

        public delegate void OnPurchaseFailedCallback(UnityEngine.Purchasing.Product product, PurchaseFailureReason failureReason);
        public OnPurchaseFailedCallback onPurchaseFailedCallback;
            
        private IStoreController m_storeController;          
        private IExtensionProvider m_storeExtensionProvider;
        
        /// <summary>
        /// This reads the controller, so it works only after OnInitialized. Each call builds a new
        /// list.
        /// </summary>
        public List<UnityEngine.Purchasing.Product> products { get { return m_storeController.products.all.ToList(); } }

        public class ProductSetting {
            public string id;
            public IDs ids;
        }

        /// <summary>
        /// Every product is registered as Consumable, whatever it is used for in the game.
        /// </summary>
        public void Initialize(ProductSetting[] productSettings)
        {
            var module = StandardPurchasingModule.Instance();
            var builder = ConfigurationBuilder.Instance(module);

            for (var i = 0; i < productSettings.Length; ++i)
                builder.AddProduct(productSettings[i].id, ProductType.Consumable, productSettings[i].ids);

            // Initialization runs asynchronously, and its result arrives in OnInitialized or
            // OnInitializeFailed.
            UnityPurchasing.Initialize(this, builder);
        }
        
        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            Debug.Log("StoreIAP OnInitialized");

            m_storeController = controller;
            m_storeExtensionProvider = extensions;
        }
        
        /// <summary>
        /// On failure nothing is stored, so IsInitialized stays false.
        /// </summary>
        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
        }
        
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            Debug.Log(string.Format("Process Pruchase: '{0}'", args.purchasedProduct.definition.id));

            // The callback's return value is passed straight back to Unity IAP.
            return onProcessPurchaseCallback(args);
        }
        
        public void OnPurchaseFailed(UnityEngine.Purchasing.Product product, PurchaseFailureReason failureReason)
        {
            Debug.Log(string.Format("Purchase Failed: '{0}'", product.definition.id));

            onPurchaseFailedCallback(product, failureReason);
        }
        
        /// <summary>
        /// An unknown id, or a product that is not available to buy, is silently ignored. The
        /// outcome of a started purchase arrives later through the listener methods.
        /// </summary>
        public void BuyProductID(string productId)
        {
            UnityEngine.Purchasing.Product product = m_storeController.products.WithID(productId);
            
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));

                m_storeController.InitiatePurchase(product);
            }
        }

        /// <summary>
        /// True only after OnInitialized has stored both objects.
        /// </summary>
        public bool IsInitialized()
        {
            return m_storeController != null && m_storeExtensionProvider != null;
        }
    }
}
