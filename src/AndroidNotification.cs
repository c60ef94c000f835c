/*
 * Raises an Android notification by passing the current Unity activity, a title and a message to
 * the static Java method createNotification on class an.AN.
 */
using UnityEngine;

public class AndroidNotification {
	public static void createNotificaion(string title, string message)
	{
		AndroidJavaClass a = new AndroidJavaClass("an.AN");
		AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity");
		a.CallStatic("createNotification", activity, title, message);
	}
}
