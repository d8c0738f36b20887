// Stand-in for Unity IAP's product definition.

namespace UnityEngine.Purchasing
{
    public class ProductDefinition
    {
        public string id { get; private set; }

        public ProductType type { get; private set; }

        /// <summary>
        /// Internal here; Unity's constructor is public.
        /// </summary>
        internal ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            this.type = type;
        }
    }
}
