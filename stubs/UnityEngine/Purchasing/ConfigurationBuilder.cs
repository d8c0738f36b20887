// Stand-in for Unity IAP's configuration builder.
using System.Collections.Generic;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Collects the products to initialise the store with, in the order they are added.
    /// </summary>
    public class ConfigurationBuilder
    {
        private readonly List<ProductDefinition> _products = new List<ProductDefinition>();

        private ConfigurationBuilder()
        {
        }

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        internal List<ProductDefinition> products
        {
            get { return _products; }
        }

        /// <summary>
        /// The store-specific ids are not used: the stand-in store knows the product by id.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            _products.Add(new ProductDefinition(id, type));
            return this;
        }
    }
}
