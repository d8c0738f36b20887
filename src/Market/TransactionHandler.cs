namespace Market
{
    /// <summary>
    /// Signature of a transaction's Success and Fail events; the argument is the transaction that
    /// raised it.
    /// </summary>
    public delegate void TransactionHandler(ITransaction t);
}
