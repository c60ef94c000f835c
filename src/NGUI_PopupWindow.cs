/*
 * A popup window that saves and loads the layouts of its background, title, image, label and
 * buttons as JSON, and that NGUI_CreatePopup fills and shows. SetButton wires a button so a click
 * hides the window with the given callback. Hide chains that callback before the one from
 * SetOnCloseCallback and hands them to uiPanel's DisableWithAlphaFadeToZero, or closes at once
 * when there is no panel. ForceClose only deactivates the window and runs no callback.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class NGUI_PopupWindow : BaseObject
{
	public CPopupQueue queueItem;
	public UISprite background;
	public UILabel title;
	public UITexture image;
	public UILabel label;
	public List<NGUI_BaseButton> buttons;
	public GameObject prefabButton;

	/// <summary>
	/// Fade length in seconds for the Hide overloads that take no time.
	/// </summary>
	private float defaultHideTime = 0.30f;
	/// <summary>
	/// NGUI_CreatePopup sets this to drop the window from its open list; Hide runs it after the
	/// per-call callback.
	/// </summary>
	private System.Action OnCloseCallback;

	public override void ComposeJSON (ref JSONClass node)
	{
		base.ComposeJSON (ref node);

		NGUI_Layout l;
		if ( background )
		{
			l = background.Layout();
			if ( l )
			{
				node["background"] = l.ExportToJSON();
			}
		}
		
		if ( title )
		{
			l = title.Layout();
			if ( l )
			{
				node["title"] = l.ExportToJSON();
			}
		}
		
		if ( image )
		{
			l = image.Layout();
			if ( l )
			{
				node["image"] = l.ExportToJSON();
			}
		}
		
		if ( label )
		{
			l = label.Layout();
			if ( l )
			{
				node["label"] = l.ExportToJSON();
			}
		}

		// Each button's export is appended under "buttons" in list order, and ParseJSON matches
		// buttons to entries by that order.
		foreach ( NGUI_BaseButton btn in buttons )
		{
			node ["buttons"].Add( btn.ExportToJSON() );
		}
	}

	public override void ParseJSON(JSONNode node)
	{               
		base.ParseJSON (node);
		
		NGUI_Layout l;

		// A part with no entry in the JSON is destroyed, not left with its old layout.
		if ( node["background"] != null )
		{
			l = background.Layout();
			if ( l )
			{
				l.ParseJSON( node["background"] );
			}
		}
		else
		{
			DestroyInEditor(background.gameObject);
		}
		
		if ( node["title"] != null )
		{
			l = title.Layout();
			if ( l )
			{
				l.ParseJSON( node["title"] );
			}
		}
		else
		{
			DestroyInEditor(title.gameObject);
		}
		
		if ( node["image"] != null )
		{
			l = image.Layout();
			if ( l )
			{
				l.ParseJSON( node["image"] );
			}
		}
		else
		{
			DestroyInEditor(image.gameObject);
		}
		
		if ( node["label"] != null )
		{
			l = label.Layout();
			if ( l )
			{
				l.ParseJSON( node["label"] );
			}
		}
		else
		{
			DestroyInEditor(label.gameObject);
		}
	
		if ( buttons == null)
		{
			buttons = new List<NGUI_BaseButton> ();
		}

		int i = 0;
		// Buttons are made from prefabButton only when none exist, one per JSON entry; an existing
		// list is reused as it is.
		if ( buttons.Count == 0 )
		{
			for ( i=0; i<node["buttons"].Count; i++ )
			{
				GameObject buttonClone = (GameObject)Instantiate( prefabButton );
				NGUI_BaseButton btn = buttonClone.GetComponent<NGUI_BaseButton>();
				if ( btn != null )
				{
					buttons.Add(btn);
					buttonClone.transform.parent = this.transform;
					buttonClone.transform.localPosition = Vector3.zero;
				}
			}
		}
		
		i = 0;
		// Buttons are matched to JSON entries by position; a button with no entry is destroyed.
		foreach ( NGUI_BaseButton btnLayout in buttons )
		{
			if ( node["buttons"][i] != null )
			{
				btnLayout.ParseJSON( node["buttons"][i] );
			}
			else
			{
				DestroyInEditor(btnLayout.gameObject);
			}
			++i;
		}
	}

	void OnEnable()
	{
		LayoutManager.instance.Renotify ();
	}

	public void SetOnCloseCallback( System.Action set_callback )
	{
		OnCloseCallback = set_callback;
	}

	private void SetText( UILabel l, string set_text )
	{
		if ( l != null )
		{
			l.text = set_text;
		}
	}
	
	private void SetText( NGUI_BaseButton btnl, string set_text )
	{
		if ( btnl != null )
		{
			btnl.SetText(set_text);
		}
	}

	public void SetTitle( string set_title )
	{
		SetText ( title, set_title );
	}

	public void SetLabel( string set_label )
	{
		SetText ( label, set_label );
	}

	public void SetButton ( int number, string set_label, System.Action callback )
	{
		SetButton ( number, set_label, 0, callback );
	}

	public void SetButton ( int number, string set_label, float click_after, System.Action callback )
	{  
		// Numbers past the last button are ignored.
		if ( number >= buttons.Count )
		{
			return;
		}

		NGUI_BaseButton btn = buttons[number];
		SetText (btn, set_label);
		// The window is reused: the earlier popup's callback is dropped.
		btn.ClearCallbacks ();
		btn.AddCallback (delegate {

			Hide (callback);

		});
		btn.SetAutoClickTime (click_after);
		btn.SetButtonEnabled (true);
	}

	public void Hide()
	{
		Hide (defaultHideTime, null);
	}

	public void Hide( float hideTime )
	{
		Hide (hideTime, null);
	}

	public void Hide( System.Action callback )
	{
		Hide (defaultHideTime, callback);
	}

	public void Hide( float hideTime, System.Action callback )
	{		
		System.Action onclose = callback;
		// Example: with both set, a click runs the button's callback first and then
		// OnCloseCallback, which removes the window from the open list.
		if ( OnCloseCallback != null )
		{
			onclose = ( callback == null ) ? OnCloseCallback : () => 
			{
				callback();
				OnCloseCallback();
			};
		}

		if ( uiPanel != null )
		{
			uiPanel.DisableWithAlphaFadeToZero(0, hideTime, onclose);
		}
		else
		{
			// With no panel the window closes at once, and the callback runs within this same
			// call.
			this.gameObject.SetActive(false);

			if ( onclose!=null )
			{
				onclose();
			}
		}
	}

	public void ForceClose()
	{
		this.gameObject.SetActive (false);
	}

	/// <summary>
	/// Editor menu entries that export or import this window under the key "popup." plus its name.
	/// </summary>
	[ContextMenu("Export Popup")]
	void DebugExportPopup()
	{
		DebugExport ("popup."+this.name);
	}
	
	[ContextMenu("Import Popup")]
	void DebugImportPopup()
	{
		DebugImport ("popup."+this.name);
	}
}
