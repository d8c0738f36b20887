// Stand-in for Unity IAP's store-extension provider: there are no store extensions.

namespace UnityEngine.Purchasing
{
    internal class ExtensionProvider : IExtensionProvider
    {
    }
}
