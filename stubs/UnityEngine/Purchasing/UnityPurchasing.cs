// Stand-in for Unity IAP's entry point: a billing stand-in where nothing is ever paid.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Initialises at once with the configured products. Purchases fail as unpaid unless a
    /// test's own call sets PaymentsSucceed. Prices are empty unless registered with
    /// SetLocalizedPrice before initialising.
    /// </summary>
    public static class UnityPurchasing
    {
        private static readonly Dictionary<string, string> _prices = new Dictionary<string, string>();

        /// <summary>
        /// Off by default; only a test's own call turns purchases into successes.
        /// </summary>
        public static bool PaymentsSucceed;

        /// <summary>
        /// Registers the price text the store shows for a product id, e.g. "$0.99".
        /// </summary>
        public static void SetLocalizedPrice(string productId, string localizedPriceString)
        {
            _prices[productId] = localizedPriceString;
        }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            List<Product> products = new List<Product>();
            foreach (ProductDefinition definition in builder.products)
            {
                string price;
                if (!_prices.TryGetValue(definition.id, out price))
                {
                    price = string.Empty;
                }
                products.Add(new Product(definition, new ProductMetadata(price)));
            }
            listener.OnInitialized(new StoreController(listener, new ProductCollection(products.ToArray())), new ExtensionProvider());
        }
    }
}
