// Stand-in for Unity IAP's product metadata.

namespace UnityEngine.Purchasing
{
    public class ProductMetadata
    {
        /// <summary>
        /// Empty unless a price was registered with UnityPurchasing.SetLocalizedPrice before the
        /// store was initialised.
        /// </summary>
        public string localizedPriceString { get; private set; }

        internal ProductMetadata(string localizedPriceString)
        {
            this.localizedPriceString = localizedPriceString;
        }
    }
}
