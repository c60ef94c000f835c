using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Script attached to a button that triggers some actions when it is clicked.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Button Event")]
public class UIButtonEvent : UIWidgetContainer
{
	/// <summary>
	/// Current instance of the triggered Button Event.
	/// </summary>

	static public UIButtonEvent current;

	/// <summary>
	/// Delegates that will be called when the button is clicked.
	/// </summary>

	public List<EventDelegate> onClick = new List<EventDelegate>();

	void OnClick ()
	{
		if (isEnabled)
		{
			// Set only while the delegates run, so handlers can tell which button fired; it is
			// null otherwise.
			current = this;
			EventDelegate.Execute(onClick);
			current = null;
		}
	}

    /// <summary>
	/// Whether the box collider is currently enabled.
	/// </summary>

    public bool isEnabled { get { 
    	if (!enabled) return false; 
		Collider col = collider;
		// A missing collider counts as disabled.
		return (col && col.enabled); 
	}
	set { 
		Collider col = collider;
		// The collider is switched too, so a disabled button stops receiving clicks.
		if (col != null) col.enabled = value; 
		enabled = value; 
	}
}
}
