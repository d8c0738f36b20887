// Stand-in for Unity IAP's product.

namespace UnityEngine.Purchasing
{
    public class Product
    {
        public ProductDefinition definition { get; private set; }

        public ProductMetadata metadata { get; private set; }

        /// <summary>
        /// Every product the store was initialised with can be bought (and then fails as unpaid).
        /// </summary>
        public bool availableToPurchase { get; private set; }

        internal Product(ProductDefinition definition, ProductMetadata metadata)
        {
            this.definition = definition;
            this.metadata = metadata;
            availableToPurchase = true;
        }
    }
}
