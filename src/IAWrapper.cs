/*
 * Sends tracking requests by calling a static Java method, named by the method argument, on an
 * Android class. Each call passes the current Unity activity and fields of the Android entry in
 * IADemo's settings. Install uses event id 5 and registration 3. RequestCompleted and
 * RequestFailed log a status string and forward it unchanged as a custom analytics event.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class IAWrapper : MonoBehaviour
{
    /// <summary>
    /// These strings are the names of the Java static methods that are invoked, so they must match
    /// those method names exactly.
    /// </summary>
    const string trackIAInstall_Android = "trackIAInstall";
    const string trackIARegistration__Android = "trackIARegistration";

    [DllImport("__Internal")]
    private static extern void trackIARegistration_(string webServiceUrl, string PlayerID);
    [DllImport("__Internal")]
    private static extern void trackIAInstall_(string webServiceUrl, string PlayerID);

    public static void trackIAInstall(string webServiceUrl, string PlayerID)
    {
        Debug.LogDevice(trackIAInstall_Android);
        SendRequest(trackIAInstall_Android, webServiceUrl, 5, PlayerID);
    }

    public static void trackIARegistration(string webServiceUrl, string PlayerID)
    {
        Debug.LogDevice(trackIARegistration__Android);
        SendRequest(trackIARegistration__Android, webServiceUrl, 3, PlayerID);
    }

    public void RequestCompleted(string eventAndStatus)
    {
        Debug.Log("RequestCompleted: " + eventAndStatus);
        KontagentBinding.customEvent(eventAndStatus, null, "IA");
    }

    public void RequestFailed(string eventAndError)
    {
        Debug.Log("RequestFailed: " + eventAndError);
        KontagentBinding.customEvent(eventAndError, null, "IA");
    }

    static void SendRequest(string method, string url, int eventId, string playerID) {
        // Settings are read at call time, so IADemo.instance must already be assigned by its
        // Awake.
        IADATA iadData = IADemo.GetData(EIAPlatform.Android);
        AndroidJavaClass jc = new AndroidJavaClass("com.poker.openface.WebManager");

        AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity");
        
        // Arguments are positional, so their order must match the Java method's parameter list.
        // The sixth argument is always an empty string.
        jc.CallStatic(method, 
                        activity,
                        url, //webServiceUrl 
                        iadData.Data.Merchantid,
                        iadData.Data.EndUserKey,
                        eventId.ToString(),      //Registration eventId=3, Install eventId=5
                        string.Empty,
                        iadData.Data.TrackingAppID,
                        iadData.Data.ClientDB,
                        playerID,
                        iadData.Data.Description,
                        iadData.Data.AppType,
                        iadData.Data.PackageName);
    } 
}
