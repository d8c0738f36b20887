/*
 * A free transaction: Excecute gives Quantity of the product through Store.Current.Give and raises
 * Success or Fail before it returns. The price is always 0 and there is no exchange currency, and
 * setting either of them has no effect.
 */
namespace Market
{
    public class TransactionGift : ITransaction
    {
        float m_quantity;
        Product m_Product;
        bool m_buyOnce;

        public event TransactionHandler Success;
        public event TransactionHandler Fail;

        public TransactionGift(float quantity, Product Product, bool buyOnce)
        {
            m_quantity = quantity;
            m_Product = Product;
            m_buyOnce = buyOnce;
        }

        public float Price
        {
            get { return 0; }
            set { }
        }
        public float Quantity
        {
            get { return m_quantity; }
            set { m_quantity = value; }
        }
        public Product Product
        {
            get { return m_Product; }
            set { m_Product = value; }
        }
        public Currency Exchange
        {
            get { return null; }
            set { }
        }
        public bool BuyOnce
        {
            get { return m_buyOnce; }
            set { m_buyOnce = value; }
        }

        public void Excecute()
        {
            // A buy-once product that is already owned fails without anything being given.
            if (BuyOnce && Product.IsBought())
            {
                if (Fail != null)
                    Fail(this);

                return;
            }

            // Success depends only on whether Give reports true.
            if (Store.Current.Give(Product, Quantity))
            {
                if (Success != null)
                    Success(this);
            }
            else
            {
                if (Fail != null)
                    Fail(this);
            }
        }
    }
}
