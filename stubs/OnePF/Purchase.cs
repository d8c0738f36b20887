// Stand-in for the OpenIAB (OnePF) purchase record.

namespace OnePF
{
    public class Purchase
    {
        public string Sku { get; private set; }

        internal Purchase(string sku)
        {
            Sku = sku;
        }
    }
}
