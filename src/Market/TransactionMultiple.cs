/*
 * Runs several transactions as one. It copies them into an array, subscribes to each child's
 * events, and runs the children in order. Its own Success fires once the number of child successes
 * reaches the array length. Its own Fail fires each time a child fails. Its product fields are
 * fixed values, and setting them has no effect.
 */
using System.Collections.Generic;
namespace Market
{
    public class TransactionMultiple : ITransaction
    {
        ITransaction[] m_transactions;
        int m_successN;

        public event TransactionHandler Success;
        public event TransactionHandler Fail;

        public TransactionMultiple(IEnumerable<ITransaction> transactions)
        {
            m_successN = 0;

            SetTransactions(transactions);
        }

        public float Price
        {
            get { return 0; }
            set { }
        }
        public float Quantity
        {
            get { return 0; }
            set { }
        }
        public Product Product
        {
            get { return null; }
            set { }
        }
        public Currency Exchange
        {
            get { return null; }
            set { }
        }
        public bool BuyOnce
        {
            get { return false; }
            set { }
        }

        public ITransaction[] Transactions
        {
            get { return m_transactions; }
            set { SetTransactions(value); }
        }

        /// <summary>
        /// The sequence is enumerated twice, once to count it and once to copy it, so it must give
        /// the same items both times.
        /// </summary>
        protected void SetTransactions(IEnumerable<ITransaction> transactions)
        {
            var count = 0;
            var en = transactions.GetEnumerator();
            while (en.MoveNext())
                ++count;

            m_transactions = new ITransaction[count];

            count = 0;

            foreach (var trans in transactions)
                m_transactions[count++] = trans;
        }

        /// <summary>
        /// Handlers are added on every call and m_successN is never reset, so calling this again
        /// adds to the earlier subscriptions and counts. A failing child does not stop the children
        /// after it.
        /// </summary>
        public void Excecute()
        {
            foreach (var trans in m_transactions)
            { 
                trans.Success += TransactionSuccess;
                trans.Fail += TransactionFail;
                trans.Excecute();
            }
        }

        /// <summary>
        /// With three children where two succeed and one fails, Fail is raised once and Success
        /// never is. With an empty array neither event is raised.
        /// </summary>
        void TransactionFail(ITransaction transaction)
        {
            if (Fail != null)
                Fail(this);
        }

        void TransactionSuccess(ITransaction transaction)
        {
            ++m_successN;

            // Counting successes lets children that report late still complete the group.
            if (m_successN >= m_transactions.Length)
            {
                if (Success != null)
                    Success(this);
            }
        }
    }
}
