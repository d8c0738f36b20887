namespace Market
{
    /// <summary>
    /// A purchase of Quantity units of Product for Price each in the Exchange currency. Excecute
    /// runs it and reports the outcome through Success or Fail.
    /// </summary>
    public interface ITransaction
    {
        event TransactionHandler Success;
        event TransactionHandler Fail;

        float Price { get; set; }
        float Quantity { get; set; }
        Product Product { get; set; }
        Currency Exchange { get; set; }
        bool BuyOnce { get; set; }

        void Excecute();
    }
}
