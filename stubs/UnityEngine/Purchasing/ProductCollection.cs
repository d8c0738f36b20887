// Stand-in for Unity IAP's product collection.

namespace UnityEngine.Purchasing
{
    public class ProductCollection
    {
        private readonly Product[] _products;

        internal ProductCollection(Product[] products)
        {
            _products = products;
        }

        public Product[] all
        {
            get { return _products; }
        }

        /// <summary>
        /// Null for an id the store was not initialised with.
        /// </summary>
        public Product WithID(string id)
        {
            foreach (Product product in _products)
            {
                if (product.definition.id == id)
                {
                    return product;
                }
            }
            return null;
        }
    }
}
