/*
 * Buys Quantity of a product and pays Price multiplied by Quantity in the Exchange currency, all
 * through Store.Current. It first checks that there are enough funds, then gives the product, then
 * takes the payment. It raises Success only if all three steps succeed, and otherwise raises Fail.
 */
namespace Market
{
    public class TransactionVirtual : ITransaction
    {
        float m_price;
        float m_quantity;
        Product m_Product;
        Currency m_currency;
        bool m_buyOnce;

        public event TransactionHandler Success;
        public event TransactionHandler Fail;

        public TransactionVirtual(float price, float quantity, Product Product, Currency currency, bool buyOnce)
        {
            m_price = price;
            m_currency = currency;
            m_quantity = quantity;
            m_Product = Product;
            m_buyOnce = buyOnce;
        }

        public float Price
        {
            get { return m_price; }
            set { m_price = value; }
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
            get { return m_currency; }
            set { m_currency = value; }
        }
        public bool BuyOnce
        {
            get { return m_buyOnce; }
            set { m_buyOnce = value; }
        }

        public void Excecute()
        {
            // A buy-once product that is already owned fails before anything is checked or moved.
            if (BuyOnce && Product.IsBought())
            {
                if (Fail != null)
                    Fail(this);

                return;
            }

            var success = false;

            // The total cost is the unit price times the quantity. For example, a price of 50 and
            // a quantity of 2 requires 100 of Exchange.
            if (Store.Current.Enough(Exchange, Price * Quantity))
            {
                if (Store.Current.Give(Product, Quantity))
                {
                    // The product has already been given at this point, so if Take returns false,
                    // Fail is raised while the product stays given.
                    if (Store.Current.Take(Exchange, Price * Quantity))
                    {
                        if (Success != null)
                            Success(this);

                        success = true;
                    }
                }
            }

            if (!success)
            {
                if (Fail != null)
                    Fail(this);
            }
        }
    }
}
