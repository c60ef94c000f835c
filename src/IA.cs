/*
 * Holds per-platform tracking settings set in the Unity inspector and sends install and
 * registration tracking. Awake publishes the component as a static instance that IAWrapper reads
 * through GetData. Start schedules TrackInstall three seconds later, and TrackRegister sends a
 * registration and clears needToTrackRegister.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Facebook;

[Serializable]
public class CIADATA
{
    public string  TrackingAppID;
    public string  ClientDB;
    public string  Merchantid;
    public string  Description;
    public string  AppType;
    public string  PackageName;
    public string  EndUserKey;
}

[Serializable]
public class IADATA
{
    public string   Name;
    public CIADATA  Data;
}

public class IADemo : MonoBehaviour
{
    public string trackingLink = "http://google.com";

    public static bool needToTrackRegister;

    public List<IADATA> IAData;
  
    public static IADemo instance = null;

    void Awake()
    {
        instance = this;

        needToTrackRegister = false;
    }

    static public IADATA GetData(EIAPlatform platform)
    {
        // Indexes the list by the enum's integer value, so IAData entries must follow
        // EIAPlatform's order. A shorter list throws, as does a call before Awake sets instance.
        return instance.IAData[(int)platform];
    }

    void Start()
    {
        Invoke("TrackInstall", 3);
    }
	
	public void TrackInstall()
	{
        IAWrapper.trackIAInstall(trackingLink, string.Empty);
        KontagentBinding.customEvent("INSTALL", null, "IA");
    }

    public void TrackRegister(string PlayerID) {
        IAWrapper.trackIARegistration(trackingLink, PlayerID);
        KontagentBinding.customEvent("REGISTRATION", null, "IA");
        needToTrackRegister = false;
    }
}
