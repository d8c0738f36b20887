/*
 * Buys a product through OpenIAB in-app billing and grants it through Store.Current on success.
 * Excecute raises Fail for an already bought BuyOnce product. Otherwise, for an IAP product, it
 * subscribes three handlers to the static OpenIABEventManager events and starts the purchase.
 * Whichever handler ends the purchase raises Success or Fail and removes all three subscriptions.
 * Price is always 0 and Exchange always null.
 */
using UnityEngine;

namespace Market
{
    public class TransactionOpenIAB : ITransaction
    {
        public event TransactionHandler Success;
        public event TransactionHandler Fail;

        protected Product m_Product;
        protected float m_Price;
        protected float m_Quantity;
        protected Currency m_Exchange;
        private bool m_buyOnce;

        public TransactionOpenIAB(Product Product, float Quantity, bool buyOnce)
        {
            m_Product = Product;
            m_Quantity = Quantity;
            m_buyOnce = buyOnce;
        }

        public float Price
        {
            get { return 0; }
            set { }
        }

        public float Quantity
        {
            get { return m_Quantity; }
            set { m_Quantity = value; }
        }

        public Product Product
        {
            get { return m_Product; }
            set { m_Product = value; }
        }

        public Currency Exchange
        {
            get
            {
                return null;
            }
            set { }
        }

        public bool BuyOnce
        {
            get { return m_buyOnce; }
            set { m_buyOnce = value; }
        }

        public virtual void Excecute()
        {
            if (BuyOnce && Product.IsBought())
            {
                if (Fail != null)
                    Fail(this);
            }
            else
            {
                // A product that is not an IAP raises neither Success nor Fail.
                if (Product.IsIAP())
                {
                    OpenIABEventManager.purchaseSucceededEvent += PurchaseSucceded;
                    OpenIABEventManager.purchaseFailedEvent += PurchaseFailed;
                    OpenIABEventManager.billingNotSupportedEvent += BillingNotSupported;
                    OnePF.OpenIAB.purchaseProduct(Product.IdIAP, string.Empty);
                }
            }
        }

        protected virtual void PurchaseSucceded(OnePF.Purchase obj)
        {
            // These events are static and shared, so this handler also sees purchases started
            // elsewhere. Those, and null results, are ignored, and the subscriptions stay in place
            // for this transaction's own result.
            if (obj == null || obj.Sku != Product.IdIAP)
                return;

            // Give decides the outcome: a purchase confirmed by OpenIAB still raises Fail if the
            // store does not grant it.
            if (Store.Current.Give(Product, Quantity))
            {
                if (Success != null)
                    Success(this);
            }
            else if (Fail != null)
                Fail(this);

            OpenIABEventManager.purchaseSucceededEvent -= PurchaseSucceded;
            OpenIABEventManager.purchaseFailedEvent -= PurchaseFailed;
            OpenIABEventManager.billingNotSupportedEvent -= BillingNotSupported;
        }

        /// <summary>
        /// Because the event is shared, a failure from any purchase fails this transaction; the
        /// error code and message are not checked or passed on.
        /// </summary>
        protected virtual void PurchaseFailed(int codError, string obj)
        {
            if (Fail != null)
                Fail(this);

            OpenIABEventManager.purchaseSucceededEvent -= PurchaseSucceded;
            OpenIABEventManager.purchaseFailedEvent -= PurchaseFailed;
            OpenIABEventManager.billingNotSupportedEvent -= BillingNotSupported;
        }

        /// <summary>
        /// Handled the same way as a failed purchase.
        /// </summary>
        protected virtual void BillingNotSupported(string obj)
        {
            if (Fail != null)
                Fail(this);

            OpenIABEventManager.purchaseSucceededEvent -= PurchaseSucceded;
            OpenIABEventManager.purchaseFailedEvent -= PurchaseFailed;
            OpenIABEventManager.billingNotSupportedEvent -= BillingNotSupported;
        }
    }
}
