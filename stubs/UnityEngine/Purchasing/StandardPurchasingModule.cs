// Stand-in for Unity IAP's standard purchasing module.
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Unlike Unity's, this module configures no store.
    /// </summary>
    public class StandardPurchasingModule : IPurchasingModule
    {
        private static StandardPurchasingModule _instance;

        private StandardPurchasingModule()
        {
        }

        public static StandardPurchasingModule Instance()
        {
            if (_instance == null)
            {
                _instance = new StandardPurchasingModule();
            }
            return _instance;
        }
    }
}
