/*
 * Holds one popup request: a title, a text, and arrays of button labels, auto-click times and
 * callbacks, stored as the given references. forceOthersToClose defaults to false.
 */
using UnityEngine;

public class CPopupQueue
{
	public string title;
	public string text;
	public string[] button_labels;
	public float[] autoclick_time;
	public System.Action[] callbacks;

	public bool forceOthersToClose = false;

	public CPopupQueue(string set_title, string set_text, string[] set_button_labels, float[] set_autoclick_time, System.Action[] set_callbacks)
	{
		this.title = set_title;
		this.text = set_text;
		this.button_labels = set_button_labels;
		this.autoclick_time = set_autoclick_time;
		this.callbacks = set_callbacks;
	}
}
