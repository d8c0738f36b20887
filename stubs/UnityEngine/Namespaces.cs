// Stand-in for engine namespaces the game only names in a using; a namespace exists for the compiler only with a type in it.
namespace UnityEngine.UI { internal static class Namespace { } }
namespace UnityEngine.EventSystems { internal static class Namespace { } }
namespace UnityEngine.SceneManagement { internal static class Namespace { } }
namespace UnityEngine.Serialization { internal static class Namespace { } }
