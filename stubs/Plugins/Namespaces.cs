// Stand-in for library namespaces the code imports but does not use; a namespace only reaches another assembly through a type in it.
namespace ClipperLib { internal static class NamespaceMarker { } }
namespace TouchScript.Gestures { internal static class NamespaceMarker { } }
namespace SelsaNix.Scripts.CBNotificationServices { internal static class NamespaceMarker { } }
