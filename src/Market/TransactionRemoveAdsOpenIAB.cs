/*
 * OpenIAB purchase with quantity 1. The success override only calls the base handler, so the flow
 * matches TransactionOpenIAB.
 */
using UnityEngine;
namespace Market
{
    public class TransactionRemoveAdsOpenIAB : TransactionOpenIAB
    {
        public TransactionRemoveAdsOpenIAB(Product Product, bool buyOnce)
            : base(Product, 1, buyOnce)
        {
        }

        protected override void PurchaseSucceded(OnePF.Purchase obj)
        {
            base.PurchaseSucceded(obj);
        }
    }

}
