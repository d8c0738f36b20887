// Stand-in for the OpenIAB (OnePF) billing plugin's purchase entry point.

namespace OnePF
{
    /// <summary>
    /// Billing stand-in: nothing is ever paid, so a purchase fails at once, unless a test has set
    /// PurchasesSucceed, in which case it succeeds at once for the asked sku.
    /// </summary>
    public static class OpenIAB
    {
        /// <summary>
        /// Google Play billing's generic error response, reported for an unpaid purchase.
        /// </summary>
        public const int UnpaidErrorCode = 6;

        /// <summary>
        /// Off by default; only a test's own call turns purchases into successes.
        /// </summary>
        public static bool PurchasesSucceed;

        public static void purchaseProduct(string sku, string developerPayload)
        {
            if (PurchasesSucceed)
            {
                OpenIABEventManager.RaisePurchaseSucceeded(new Purchase(sku));
            }
            else
            {
                OpenIABEventManager.RaisePurchaseFailed(UnpaidErrorCode, "Purchase of " + sku + " not paid");
            }
        }
    }
}
