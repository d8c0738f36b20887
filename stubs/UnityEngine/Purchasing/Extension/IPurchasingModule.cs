// Stand-in for Unity IAP's purchasing-module interface (namespace UnityEngine.Purchasing.Extension).

namespace UnityEngine.Purchasing.Extension
{
    /// <summary>
    /// A store back end handed to ConfigurationBuilder.Instance. The stand-in has one, the
    /// StandardPurchasingModule, which never charges anything.
    /// </summary>
    public interface IPurchasingModule
    {
    }
}
