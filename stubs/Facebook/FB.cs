// Stand-in for the Facebook SDK for Unity 6.x: the static FB API and FBResult. The sign-in service is not rebuilt.
using System.Collections.Generic;
using Facebook;
using UnityEngine;

public static class FB
{
    private const string NotAvailable = "Facebook is not available";

    // Nobody is signed in; only a test may set these.
    public static bool IsLoggedIn { get; set; }
    public static string AccessToken { get; set; } = "";

    public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null, string authResponse = null)
    {
        if (onInitComplete != null)
            onInitComplete();
    }

    public static void Login(string scope = "", FacebookDelegate callback = null)
    {
        Answer(callback, "Login cancelled: " + NotAvailable);
    }

    public static void Logout()
    {
        IsLoggedIn = false;
        AccessToken = "";
    }

    public static void API(string query, HttpMethod method, FacebookDelegate callback = null, WWWForm formData = null)
    {
        Answer(callback, NotAvailable);
    }

    public static void AppRequest(string message, string[] to = null, List<object> filters = null, string[] excludeIds = null,
        int? maxRecipients = null, string data = "", string title = "", FacebookDelegate callback = null)
    {
        Answer(callback, NotAvailable);
    }

    public static void Feed(string toId = "", string link = "", string linkName = "", string linkCaption = "",
        string linkDescription = "", string picture = "", string mediaSource = "", string actionName = "",
        string actionLink = "", string reference = "", Dictionary<string, string[]> properties = null,
        FacebookDelegate callback = null)
    {
        Answer(callback, NotAvailable);
    }

    // Answers at once with a Graph-style error body in Text and the message in Error.
    private static void Answer(FacebookDelegate callback, string error)
    {
        if (callback != null)
            callback(new FBResult("{\"error\":{\"message\":\"" + error + "\"}}", error));
    }
}

public class FBResult
{
    public FBResult(string text, string error = null)
    {
        Text = text;
        Error = error;
    }

    public string Text { get; private set; }
    public string Error { get; private set; }

    // No picture is ever downloaded.
    public Texture2D Texture { get { return null; } }
}
