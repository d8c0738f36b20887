namespace Market
{
    /// <summary>
    /// A currency held by the store, such as "Cash" or "GiftBox". Stock is the amount the player
    /// owns; the store changes it through Give and Take.
    /// </summary>
    [System.Serializable]
    public class Currency
    {
        [UnityEngine.SerializeField]
        string m_id;

        [UnityEngine.SerializeField]
        float m_stock;

        public Currency(string id, float stock)
        {
            m_id = id;
            m_stock = stock;
        }

        public string Id
        {
            get { return m_id; }
        }

        public float Stock
        {
            get { return m_stock; }
            set { m_stock = value; }
        }
    }
}
