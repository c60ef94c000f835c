/*
 * A button that runs its registered callbacks when clicked through Work, or automatically when its
 * timer runs out. While the countdown runs, the label shows the remaining seconds. It also saves
 * its own layout and the layouts of its background and label to JSON, and reads them back.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class NGUI_BaseButton : BaseObject 
{
	string labelText = "label";

	public UISprite background = null;
	public UILabel label = null;
	public TextMesh textMesh = null;

	string eachSecond;
	List<System.Action> callback = new List<System.Action>();

	CTimer tClick;

	public NGUI_BaseButton()
	{
		// The timer is created with Work, so the auto-click path and a direct call both go through
		// the same callback loop.
		tClick = new CTimer(this.Work);
	}

	public void SetButtonEnabled(bool set_enabled)
	{
		// Disabling the button also cancels any pending auto-click.
		this.collider.enabled = set_enabled;
		
		if (!set_enabled) 
			this.tClick.Stop ();
	}

	public override void ComposeJSON (ref JSONClass node)
	{
		base.ComposeJSON (ref node);
		
		LayoutAdvanced layout = gameObject.Layout ();
		if (layout)
			node ["layout"] = layout.ExportToJSON ();

		// ComposeJSON and ParseJSON use the same keys ("layout", "background", "label"), so data
		// saved by one can be read by the other.
		NGUI_Layout bg_layout = background.Layout ();
		if (bg_layout)
			node ["background"] = bg_layout.ExportToJSON ();

		bg_layout = label.Layout ();
		if (bg_layout)
			node ["label"] = bg_layout.ExportToJSON ();
	}

	public override void ParseJSON (JSONNode node)
	{
		base.ParseJSON (node);
		
		LayoutAdvanced layout = gameObject.Layout ();
		if (layout)
			layout.ParseJSON (node ["layout"]);

		NGUI_Layout bg_layout = background.Layout ();
		if (bg_layout)
			bg_layout.ParseJSON (node ["background"]);
		
		bg_layout = label.Layout ();
		if (bg_layout)
			bg_layout.ParseJSON (node ["label"]);
	}

	public void AddCallback(System.Action set_callback)
	{
		// Removing the callback first keeps each one from being registered twice; adding it again
		// moves it to the end of the run order.
		callback.Remove (set_callback);
		callback.Add (set_callback);
	}

	public void ClearCallbacks()
	{
		callback.Clear ();
	}

	public void SetAutoClickTime(float click_after)
	{
		this.tClick.Stop ();
		
		if (click_after > 0) {
						this.tClick.Start (click_after);
			System.Action<CTimer> everySec = delegate(CTimer t)
			{
				// labelText is kept separate from the displayed text, so the countdown suffix
				// never builds up. With labelText "OK", time 5 and 2 elapsed seconds, the label
				// reads "OK(3)".
				this.eachSecond = string.Format (this.labelText + "({0})", (int)t.time - t.elapsedSeconds);
				this.InternalSetText (this.eachSecond);
			};
			
			// Runs once right away so the countdown appears before the first per-second tick.
			everySec (tClick);
			this.tClick.AddEachSecondCallback (everySec);
			}
	}

	public void SetText(string set_text)
	{
		labelText = set_text;

		InternalSetText (set_text);
	}

	void InternalSetText(string set_text)
	{
		if (label != null)
			label.text = set_text;

		if (textMesh != null)
			textMesh.text = set_text;
	}

	public void Work()
	{
		// Stops the timer first, so a click made during a countdown does not also fire later.
		this.tClick.Stop ();

		foreach (System.Action action in callback) {
			if (action != null)
				action();
		}
	}
	
	void Update()
	{
		if(this.tClick.enabled) 
			this.tClick.Update(Time.deltaTime);
	}
}
