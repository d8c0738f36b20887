using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

namespace Market
{
    /// <summary>
    /// Holds the catalogue of products and currencies and changes what the player owns. The last
    /// store to wake up is Store.Current, which the transactions use.
    /// </summary>
    public class Store : MonoBehaviour
    {
        const string QuantityProperty = "Quantity";
        const string StockProperty = "Stock";

        static Store s_current;

        Dictionary<string, Product> m_products = new Dictionary<string, Product>();
        Dictionary<string, Currency> m_currencies = new Dictionary<string, Currency>();

        AlbeTix.Store.StoreInventorySerializer m_serializer;

        public static Store Current
        {
            get { return s_current; }
        }

        protected IEnumerable<Product> Products
        {
            get { return m_products.Values; }
        }

        protected IEnumerable<Currency> Currencies
        {
            get { return m_currencies.Values; }
        }

        protected virtual void Awake()
        {
            s_current = this;
        }

        /// <summary>
        /// A product added under an id already present replaces the earlier one.
        /// </summary>
        protected void AddProduct(Product product)
        {
            m_products[product.Id] = product;
        }

        protected void AddCurrency(Currency currency)
        {
            m_currencies[currency.Id] = currency;
        }

        /// <summary>
        /// Returns null for an unknown id.
        /// </summary>
        public Product FindProduct(string id)
        {
            Product product;
            return m_products.TryGetValue(id, out product) ? product : null;
        }

        /// <summary>
        /// Returns null for an unknown id.
        /// </summary>
        public Currency FindCurrency(string id)
        {
            Currency currency;
            return m_currencies.TryGetValue(id, out currency) ? currency : null;
        }

        public bool Enough(Currency currency, float amount)
        {
            return currency.Stock >= amount;
        }

        public virtual bool Give(Product product, float quantity)
        {
            product.Quantity += quantity;
            return true;
        }

        public virtual bool Give(Currency currency, float amount)
        {
            currency.Stock += amount;
            return true;
        }

        /// <summary>
        /// Refuses, changing nothing, when the player owns fewer than quantity.
        /// </summary>
        public virtual bool Take(Product product, float quantity)
        {
            if (product.Quantity < quantity)
                return false;

            product.Quantity -= quantity;
            return true;
        }

        /// <summary>
        /// Refuses, changing nothing, when the stock is below amount.
        /// </summary>
        public virtual bool Take(Currency currency, float amount)
        {
            if (!Enough(currency, amount))
                return false;

            currency.Stock -= amount;
            return true;
        }

        AlbeTix.Store.StoreInventorySerializer Serializer
        {
            get
            {
                if (m_serializer == null)
                    m_serializer = gameObject.AddComponent<AlbeTix.Store.StoreInventorySerializer>();

                return m_serializer;
            }
        }

        /// <summary>
        /// Every product's Quantity and every currency's Stock, in the StoreInventorySerializer
        /// format.
        /// </summary>
        public byte[] SerializeInventory()
        {
            var serializer = Serializer;
            serializer.Clear();

            foreach (var product in m_products.Values)
            {
                var data = new Dictionary<string, string>();
                data[QuantityProperty] = product.Quantity.ToString("R", CultureInfo.InvariantCulture);
                serializer.SetProduct(product.Id, data);
            }

            foreach (var currency in m_currencies.Values)
            {
                var data = new Dictionary<string, string>();
                data[StockProperty] = currency.Stock.ToString("R", CultureInfo.InvariantCulture);
                serializer.SetCurrency(currency.Id, data);
            }

            return serializer.SerializeToByteArray();
        }

        /// <summary>
        /// Restores the values SerializeInventory wrote. Entries for ids not in the catalogue are
        /// ignored, and catalogue items missing from the data keep their current values.
        /// </summary>
        public void DeserializeInventory(byte[] data)
        {
            var serializer = Serializer;
            serializer.Clear();
            serializer.DeserializeFromByteArray(data);

            string value;

            foreach (var product in m_products.Values)
            {
                var properties = serializer.GetProduct(product.Id);

                if (properties != null && properties.TryGetValue(QuantityProperty, out value))
                    product.Quantity = float.Parse(value, CultureInfo.InvariantCulture);
            }

            foreach (var currency in m_currencies.Values)
            {
                var properties = serializer.GetCurrency(currency.Id);

                if (properties != null && properties.TryGetValue(StockProperty, out value))
                    currency.Stock = float.Parse(value, CultureInfo.InvariantCulture);
            }

            serializer.Clear();
        }
    }
}
