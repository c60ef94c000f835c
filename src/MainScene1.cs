/*
 * Shows a button that reads the Android SDK level; the label shows -1 until the button is first
 * pressed.
 */
using UnityEngine;

public class MainScene1 : MonoBehaviour {
	
	private int sdcvers = -1;
	void OnGUI()
	{		
		GUI.Box(new Rect(10, 10, 140, 250), "TEST options");
		if (GUI.Button(new Rect(20, 40, 120, 40), "SDK_INT")) {
			sdcvers = HelpFunc.GetAndroidSDKLevel();
		}
		GUI.Label(new Rect(140, 40, Screen.width, 60), "VERSION: " + sdcvers.ToString());
	}
}
