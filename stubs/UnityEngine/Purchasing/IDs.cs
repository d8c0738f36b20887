// Stand-in for Unity IAP's store-specific product ids.

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// The stand-in store knows products by their own id only, so no store-specific ids are kept.
    /// </summary>
    public class IDs
    {
    }
}
