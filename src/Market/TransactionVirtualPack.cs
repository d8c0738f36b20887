/*
 * Buys m_quantity packs one at a time, each costing Price in the Exchange currency. For each pack
 * it checks funds, gives the pack product itself, then gives each listed item, looking it up first
 * as a product and then as a currency. Finally it takes the payment. Success is raised only if
 * every pack went through, and otherwise Fail is raised once at the end.
 */
namespace Market
{
    public class TransactionVirtualPack : ITransaction
    {
        float m_price;
        int m_quantity;
        ProductPack m_Product;
        Currency m_currency;
        bool m_buyOnce;

        public event TransactionHandler Success;
        public event TransactionHandler Fail;

        public TransactionVirtualPack(float price, int quantity, ProductPack Product, Currency currency, bool buyOnce)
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
            // The cast truncates, so setting 2.7 stores 2.
            set { m_quantity = (int)value; }
        }

        public Product Product
        {
            get { return m_Product; }
            // A value that is not a ProductPack throws InvalidCastException.
            set { m_Product = (ProductPack)value; }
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
            if (BuyOnce && Product.IsBought())
            {
                if (Fail != null)
                    Fail(this);

                return;
            }

            var success = true;

            // The loop keeps going after a pack fails. For example, with 3 packs and funds for
            // only 2, the first two are given and paid for, the third is not, and Fail is raised.
            for (int i = 0; i < m_quantity; ++i)
            {
                if (Store.Current.Enough(Exchange, Price))
                {
                    if (Store.Current.Give(Product, 1))
                    {
                        foreach (var item in m_Product.Items)
                        {
                            // An item name that matches neither a product nor a currency is
                            // skipped. The results of these Give calls are not checked.
                            var p = Store.Current.FindProduct(item.item);

                            if (p != null)
                                Store.Current.Give(p, item.quantity);
                            else
                            {
                                var c = Store.Current.FindCurrency(item.item);

                                if (c != null)
                                    Store.Current.Give(c, item.quantity);
                            }
                        }
                        
                        // The pack and its items have already been given, so if Take returns
                        // false, only the overall result turns to failure.
                        if (!Store.Current.Take(Exchange, Price))
                            success = false;
                    }
                    else
                    {
                        success = false;
                    }
                }
                else
                {
                    success = false;
                }
            }

            if (success)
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
