/*
 * Keeps two maps, one for products and one for currencies, each from an id to a dictionary of
 * string properties, and converts both to a byte array and back in the layout given in the
 * structure comment. SerializeToByteArray writes the products section and then the currencies
 * section. Each section is a count followed by, for each entry, its id, its property count and its
 * key/value pairs. DeserializeFromByteArray reads the same sections in the same order and stores
 * each entry through the virtual SetProduct and SetCurrency. Loading merges into whatever the maps
 * already hold, so call Clear first for a fresh load.
 */
using UnityEngine;
using AlbeTix.GCS;
using System.Collections.Generic;
using System.IO;

namespace AlbeTix.Store
{
    /*
     * 	Structure:
     * 	  products
     * 	    products.Length (int32)
     * 	    productID_1 (string)
     * 		products_1.Length (int32)
     * 	      propertyID_1 (string)
     * 	      propertyValue_1 (string)
     * 	      ...
     * 	      propertyID_2 (string)
     * 	      propertyValue_2 (string) 
     * 	      ...
     * 	  currencies
     * 	    currencies.Length (int32)
     * 	    currencyID_1 (string)
     * 		currencies_1.Length (int32)
     * 	      propertyID_1 (string)
     * 	      propertyValue_1 (string)
     * 	      ...
     * 	      propertyID_2 (string)
     * 	      propertyValue_2 (string) 
     * 	      ...
     */
    public class StoreInventorySerializer:MonoBehaviour
    {
        Dictionary<string, Dictionary<string, string>> m_products;
        Dictionary<string, Dictionary<string, string>> m_currencies;

        /// <summary>
        /// Both maps start empty, so the getters, setters and serializer can be used at once
        /// without null checks.
        /// </summary>
        public StoreInventorySerializer()
        {
            products = new Dictionary<string, Dictionary<string, string>>();
            currencies = new Dictionary<string, Dictionary<string, string>>();
        }

        public Dictionary<string, Dictionary<string, string>> products
        {
            get { return m_products; }
            set { m_products = value; }
        }

        public Dictionary<string, Dictionary<string, string>> currencies
        {
            get { return m_currencies; }
            set { m_currencies = value; }
        }

        /// <summary>
        /// Assigning through the indexer replaces any entry that already has this id, and the map
        /// keeps a reference to the caller's dictionary.
        /// </summary>
        public virtual void SetCurrency(string id, Dictionary<string, string> data)
        {
            currencies[id] = data;
        }

        /// <summary>
        /// An unknown id gives null rather than a KeyNotFoundException, so callers must check for
        /// null.
        /// </summary>
        public virtual Dictionary<string, string> GetCurrency(string id)
        {
            return currencies.ContainsKey(id) ? currencies[id] : null;
        }

        /// <summary>
        /// The same rules as SetCurrency apply: an existing id is overwritten and the dictionary
        /// reference is stored.
        /// </summary>
        public virtual void SetProduct(string id, Dictionary<string, string> data)
        {
            products[id] = data;
        }

        public virtual Dictionary<string, string> GetProduct(string id)
        {
            return products.ContainsKey(id) ? products[id] : null;
        }

        /// <summary>
        /// BinaryWriter writes each int as 4 little-endian bytes and each string as a 7-bit encoded
        /// length followed by its UTF-8 bytes. For example, no products plus one currency "Coins"
        /// with no properties gives 00 00 00 00, then 01 00 00 00, then 05 'C' 'o' 'i' 'n' 's',
        /// then 00 00 00 00. Each count comes before its items, which lets the reader know how many
        /// to read.
        /// </summary>
        public byte[] SerializeToByteArray()
        {
            MemoryStream output = new MemoryStream();
            
            BinaryWriter writer = new BinaryWriter(output);

            writer.Write(products.Count);
            foreach (var productKey in products.Keys)
            {
                writer.Write(productKey);

                var dic = products[productKey];
                writer.Write(dic.Count);
                foreach (var pair in dic)
                {
                    writer.Write(pair.Key);
                    writer.Write(pair.Value);
                }
            }

            writer.Write(currencies.Count);
            foreach (var currencyKey in currencies.Keys)
            {
                writer.Write(currencyKey);

                var dic = currencies[currencyKey];
                writer.Write(dic.Count);
                foreach (var pair in dic)
                {
                    writer.Write(pair.Key);
                    writer.Write(pair.Value);
                }
            }

            // Flush pushes any buffered bytes into the MemoryStream before the bytes are taken.
            // MemoryStream.ToArray still works after the stream is closed.
            writer.Flush();
            writer.Close();

            return output.ToArray();
        }

        public void DeserializeFromByteArray(byte[] buffer)
        {
            DeserializeFromByteArray(buffer, 0, buffer.Length);
        }

        /// <summary>
        /// Reading covers only the slice from index to index+count, and reading past it throws
        /// EndOfStreamException. The read order must mirror SerializeToByteArray exactly, or every
        /// following field is misread.
        /// </summary>
        public void DeserializeFromByteArray(byte[] buffer, int index, int count)
        {
            MemoryStream input = new MemoryStream(buffer, index, count);
            BinaryReader reader = new BinaryReader(input);

            var productsCount = reader.ReadInt32();

            for (int i = 0; i < productsCount; ++i)
            {
                var key = reader.ReadString();
                var length = reader.ReadInt32();

                var dic = new Dictionary<string, string>();
                for (int j = 0; j < length; ++j)
                {
                    var dicKey = reader.ReadString();
                    var dicValue = reader.ReadString();
                    // If the same property key appears twice, the later value wins because the
                    // indexer overwrites.
                    dic[dicKey] = dicValue;
                }
                // Going through the virtual setter means an override sees every loaded entry. An
                // id that already exists is replaced and other entries stay.
                SetProduct(key, dic);
            }

            var currenciesCount = reader.ReadInt32();

            for (int i = 0; i < currenciesCount; ++i)
            {
                var key = reader.ReadString();
                var length = reader.ReadInt32();

                var dic = new Dictionary<string, string>();
                for (int j = 0; j < length; ++j)
                {
                    var dicKey = reader.ReadString();
                    var dicValue = reader.ReadString();
                    dic[dicKey] = dicValue;
                }
                SetCurrency(key, dic);
            }

            // Closing the reader also closes the MemoryStream wrapped around the caller's buffer.
            // The buffer itself is not changed.
            reader.Close();
        }

        /// <summary>
        /// Clears the entries but keeps both map instances, so references held elsewhere stay
        /// valid.
        /// </summary>
        public void Clear()
        {
            products.Clear();
            currencies.Clear();
        }
    }
}
