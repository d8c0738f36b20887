// Stand-in for Unity IAP's store controller: purchases fail as unpaid unless a test set success.

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Answers a purchase at once through the listener the store was initialised with:
    /// PaymentDeclined, or ProcessPurchase when UnityPurchasing.PaymentsSucceed is set.
    /// </summary>
    internal class StoreController : IStoreController
    {
        private readonly IStoreListener _listener;
        private readonly ProductCollection _products;

        public StoreController(IStoreListener listener, ProductCollection products)
        {
            _listener = listener;
            _products = products;
        }

        public ProductCollection products
        {
            get { return _products; }
        }

        public void InitiatePurchase(Product product)
        {
            if (UnityPurchasing.PaymentsSucceed)
            {
                _listener.ProcessPurchase(new PurchaseEventArgs(product));
            }
            else
            {
                _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
        }
    }
}
