/*
 * Draws one on-screen button that raises an Android notification when pressed.
 */
using UnityEngine;

public class AN_Demo : MonoBehaviour {
	void OnGUI()
	{
		if (GUI.Button(new Rect(10, 10, 100, 100), "Notification")) {
			AndroidNotification.createNotificaion("Tittle Notification", "Mess");
		}
	}
}
