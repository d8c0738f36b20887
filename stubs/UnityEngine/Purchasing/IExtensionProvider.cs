// Stand-in for Unity IAP's store-extension provider interface (no extensions are offered).

namespace UnityEngine.Purchasing
{
    public interface IExtensionProvider
    {
    }
}
