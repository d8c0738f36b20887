namespace Market
{
    /// <summary>
    /// A product that stands for a bundle: getting one pack also gives each listed item, a product
    /// or a currency named by its id, in the listed quantity.
    /// </summary>
    [System.Serializable]
    public class ProductPack : Product
    {
        [System.Serializable]
        public class Item
        {
            public string item;
            public float quantity;

            public Item(string item, float quantity)
            {
                this.item = item;
                this.quantity = quantity;
            }
        }

        [UnityEngine.SerializeField]
        Item[] m_items;

        public ProductPack(string id, string inapId, string name, string description, float quantity, Item[] items)
            : base(id, inapId, name, description, quantity)
        {
            m_items = items;
        }

        public Item[] Items
        {
            get { return m_items; }
        }
    }
}
