using UnityEngine;

namespace Market
{
    /// <summary>
    /// An item of the store catalogue. Quantity is how many the player owns (for an upgrade, its
    /// level); the store changes it through Give and Take. A product with an IAP id is sold for
    /// real money under that id.
    /// </summary>
    [System.Serializable]
    public class Product
    {
        [SerializeField]
        string m_id;

        [SerializeField]
        string m_idIAP;

        [SerializeField]
        string m_name;

        [SerializeField]
        string m_description;

        [SerializeField]
        float m_quantity;

        public Product(string id, string inapId, string name, string description, float quantity)
        {
            m_id = id;
            m_idIAP = inapId;
            m_name = name;
            m_description = description;
            m_quantity = quantity;
        }

        public string Id
        {
            get { return m_id; }
        }

        public string IdIAP
        {
            get { return m_idIAP; }
        }

        public float Quantity
        {
            get { return m_quantity; }
            set { m_quantity = value; }
        }

        /// <summary>
        /// True once the player owns at least one: a car or weapon bought, an upgrade at level 1 or
        /// more, a consumable still in stock.
        /// </summary>
        public bool IsBought()
        {
            return m_quantity > 0;
        }

        public bool IsIAP()
        {
            return !string.IsNullOrEmpty(m_idIAP);
        }
    }
}
