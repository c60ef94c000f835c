/*
 * Fires install and registration tracking calls by hand with the tracking link held by
 * IADemo.instance; a pressed button is relabelled DONE but can still be pressed again.
 */
using UnityEngine;

public class MainScene2 : MonoBehaviour {
	private string l1 = "1. Open Link";
	private string l2 = "2. Install Request";
	private string l3 = "3. Register Request";
	void OnGUI()
	{		
		GUI.Box(new Rect(10, 10, 200, 250), "Sequence:");
		if (GUI.Button(new Rect(20, 40, 180, 40), l1)) {
		}
		if (GUI.Button(new Rect(20, 90, 180, 40), l2)) {
			l2 = "2. DONE";
			IAWrapper.trackIAInstall( IADemo.instance.trackingLink, string.Empty);
		}
		if (GUI.Button(new Rect(20, 140, 180, 40), l3)) {
			l3 = "3. DONE";
			IAWrapper.trackIARegistration( IADemo.instance.trackingLink, string.Empty);
		}
	}
}
