// Stand-in for the Facebook SDK for Unity 6.x: namespace Facebook (HttpMethod, callback delegates) and Facebook.MiniJSON.
namespace Facebook
{
    public enum HttpMethod
    {
        GET,
        POST
    }

    public delegate void FacebookDelegate(FBResult result);

    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);
}

// Imported by the code but unused; a namespace only reaches another assembly through a type in it.
namespace Facebook.MiniJSON { internal static class NamespaceMarker { } }
