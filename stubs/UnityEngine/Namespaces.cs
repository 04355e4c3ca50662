// Stand-in for Unity's ad and purchasing packages: the scripts import the namespaces
// UnityEngine.Advertisements and UnityEngine.Purchasing but call nothing in them.
namespace UnityEngine.Advertisements { internal static class NamespaceMarker { } }
namespace UnityEngine.Purchasing { internal static class NamespaceMarker { } }
