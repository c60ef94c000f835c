// Stand-in for the Kontagent analytics SDK (KontagentBinding). The analytics service is not rebuilt: events go nowhere; each one is written to the console, as the SDK's debug mode does.
using System.Collections.Generic;

public static class KontagentBinding
{
    public static void startSession(string apiKey, bool testMode, string senderId, bool apaEnabled, string customId,
        string customDomain, string appleAppId, string facebookAppId, bool debugEnabled)
    {
    }

    public static void stopSession()
    {
    }

    public static void sendDeviceInformation(Dictionary<string, string> optionalParams)
    {
    }

    public static void customEvent(string eventName, string st1 = null, params string[] subtypes)
    {
        UnityEngine.Debug.Log("Kontagent: " + eventName + " [" + st1 + "] " + string.Join("/", subtypes ?? new string[0]));
    }

    public static void revenueTracking(int value, Dictionary<string, string> optionalParams)
    {
        UnityEngine.Debug.Log("Kontagent: revenue " + value);
    }
}
