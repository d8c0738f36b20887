// Stand-in for the OpenIAB (OnePF) plugin's event hub (global, as the game uses it unqualified).
using System;

/// <summary>
/// The purchase outcomes the billing stand-in (OnePF.OpenIAB) reports.
/// </summary>
public static class OpenIABEventManager
{
    public static event Action<OnePF.Purchase> purchaseSucceededEvent;

    public static event Action<int, string> purchaseFailedEvent;

    /// <summary>
    /// Never raised: the stand-in always offers billing.
    /// </summary>
    public static event Action<string> billingNotSupportedEvent;

    internal static void RaisePurchaseSucceeded(OnePF.Purchase purchase)
    {
        if (purchaseSucceededEvent != null)
        {
            purchaseSucceededEvent(purchase);
        }
    }

    internal static void RaisePurchaseFailed(int errorCode, string message)
    {
        if (purchaseFailedEvent != null)
        {
            purchaseFailedEvent(errorCode, message);
        }
    }
}
