// Stand-in for UnityEngine.UI (uGUI Image) and UnityEngine.SocialPlatforms (imported, unused).
namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Color color { get; set; } = Color.white;
    }
}

namespace UnityEngine.SocialPlatforms { internal static class NamespaceMarker { } }
