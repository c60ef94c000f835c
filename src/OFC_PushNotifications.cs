/*
 * Requests a push device token on Start, then polls for it every physics step until one arrives
 * and stores it in the static Android token field; a CTimer disables the component, which stops
 * the polling.
 */
using UnityEngine;
using SelsaNix.Scripts.PushNotifications;
using UnityEngine.SocialPlatforms;using SelsaNix.Scripts.CBNotificationServices;

public class OFC_PushNotifications : MonoBehaviour
{
	bool tokenSent;
	
	public static string ios_device_pushnotifications_token = "none2";
	
	public static string android_device_pushnotifications_token = string.Empty;
	
	private CTimer timer;
	private int attempts;
	
	[SerializeField]
	private ECPNManager ecpnManager;
	
	// Use this for initialization
	void Start ()
	{
		ecpnManager.RequestDeviceToken();
		timer = new CTimer(delegate {enabled = false;Debug.Log(name+" disabled");});
		timer.Start(15);
	}
	
	void FixedUpdate ()
	{
		// Advanced by the fixed step on each call; when it fires, the component is disabled.
		timer.Update(Time.fixedDeltaTime);
		
		if (!tokenSent)
		{
		string dtoken = ecpnManager.GetDevToken();
		if (!string.IsNullOrEmpty(dtoken)) {
			android_device_pushnotifications_token = dtoken;
			if (!string.IsNullOrEmpty(android_device_pushnotifications_token)) 
			{
				tokenSent = true;
				Debug.LogDevice("OnTokenRecived - "+dtoken);
			}
		}
		}
	}
}
