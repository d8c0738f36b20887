/*
 * Buys a bundle product through OpenIAB and, once the store grants the bundle, runs each contained
 * transaction. The purchase flow matches TransactionOpenIAB. A bought BuyOnce product raises Fail.
 * An IAP product subscribes three handlers to the static OpenIABEventManager events, and whichever
 * handler finishes raises Success or Fail and unsubscribes all three. Quantity is always 1, Price
 * 0 and Exchange null.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Market
{
    public class TransactionPackOpenIAB : ITransaction
    {
        public event TransactionHandler Success;
        public event TransactionHandler Fail;

        protected Product m_Product;
        protected ITransaction[] m_items;
        private bool m_buyOnce;

        public TransactionPackOpenIAB(Product Product, IEnumerable<ITransaction> items, bool buyOnce)
        {
            m_Product = Product;
            m_buyOnce = buyOnce;

            // items is enumerated twice: once to count, then once to copy into an array of exactly
            // that size. Three transactions give a three-slot array in the same order.
            int i = 0;
            IEnumerator<ITransaction> enumerator = items.GetEnumerator();
            while (enumerator.MoveNext()) { i++; }

            m_items = new ITransaction[i];
            i = 0;
            foreach (var item in items)
            {
                m_items[i++] = item;
            }
        }

        public float Price
        {
            get { return 0; }
            set { }
        }

        public float Quantity
        {
            get { return 1; }
            set { }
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

        public ITransaction[] Items
        {
            // Returns the stored array itself, so changing a slot changes what the pack executes.
            get { return m_items; }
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
                // Non-IAP products raise neither event.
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
            // Ignores null results and purchases of other SKUs coming through the shared static
            // events, keeping the subscriptions for this pack's own result.
            if (obj == null || obj.Sku != Product.IdIAP)
                return;

            if (Store.Current.Give(Product, Quantity))
            {
                // Items run in order after the bundle is granted. Each applies its own checks and
                // raises its own events. The pack raises Success without waiting for or checking
                // them, and an IAP item starts its own OpenIAB purchase.
                foreach (ITransaction item in m_items)
                {
                    item.Excecute();
                }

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
        /// Any failure reported on the shared event fails the pack, and no item is executed.
        /// </summary>
        protected virtual void PurchaseFailed(int codError, string obj)
        {
            if (Fail != null)
                Fail(this);

            OpenIABEventManager.purchaseSucceededEvent -= PurchaseSucceded;
            OpenIABEventManager.purchaseFailedEvent -= PurchaseFailed;
            OpenIABEventManager.billingNotSupportedEvent -= BillingNotSupported;
        }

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
