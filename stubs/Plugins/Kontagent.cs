// Stand-in for the Kontagent analytics SDK (KontagentBinding). The analytics service is not rebuilt: every call is a no-op.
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
    }

    public static void revenueTracking(int value, Dictionary<string, string> optionalParams)
    {
    }
}
