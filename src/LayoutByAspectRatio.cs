/*
 * Picks one of several aspect-ratio layouts for the object it sits on and applies it, in two
 * parallel forms: LayoutByAspectRatio holds CLayoutAspectRatio entries, and
 * LayoutByAspectRatioAdvanced holds CLayoutAspectRatioAdvanced entries, whose aspectRatio number
 * is saved to JSON as a name string. Each component hands itself to LayoutManager's Renotify on
 * Awake, which with ExecuteInEditMode also runs in the editor. NotifyAspectRatioChange chooses the
 * current layout, and Update re-applies it every frame while update is set. Init lazily prepares
 * each entry before either of those touches the list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using SimpleJSON ;
using ClipperLib ;


[ExecuteInEditMode]
public class LayoutByAspectRatio : BaseObject
{
   /// <summary>
   /// Set only by a NotifyAspectRatioChange that runs with update on; Update keeps re-applying it,
   /// and it stays null until such a call picks something.
   /// </summary>
   private CLayoutAspectRatio curAspectRatioLayout ;
	public List<CLayoutAspectRatio> aspectRatioLayouts ;
	public bool update ;

	/// <summary>
	/// Honored only after a successful Apply and only in play mode; see RemoveOrDisable.
	/// </summary>
	public bool DisableAfterApply ;

public bool RemoveAfterApply ;

public LayoutByAspectRatio ()
	{
	
	}

	private void Awake ()
	{
		var lm = LayoutManager.instance ;
		lm.Renotify(this);
	}

	public override void ComposeJSON (ref JSONClass node)
	{
		base.ComposeJSON (ref node) ;

		node["update"].AsBool = update ;
		foreach(CLayoutAspectRatio l in aspectRatioLayouts)
		{
			// Each entry is keyed by its Name(); ParseJSON reads entries back by index, so the
			// saved order becomes the list order that the last-entry fallback depends on.
			node["aspectRatioLayouts"].Add (l.Name(), l.ExportToJSON());
		}
		
	}
	public override void ParseJSON (JSONNode node)
	{
		base.ParseJSON (node) ;

		update = node["update"].AsBool; 
		if (node["layouts"] != null) { Debug.LogWarning("Found old version of Layout on import."); }
		var aspectRatioLayoutJson = node["aspectRatioLayouts"] ;
		// When the saved array is empty the existing list is kept rather than cleared; otherwise
		// it is rebuilt in JSON order.
		if (aspectRatioLayoutJson.Count > 0)
		{
			aspectRatioLayouts = new List<CLayoutAspectRatio>();
			for(int i=0 ; i < node["aspectRatioLayouts"].Count ; i++)
			{
				aspectRatioLayoutJson = node["aspectRatioLayouts"][i] ;
				CLayoutAspectRatio l = new CLayoutAspectRatio() ;
				l.ParseJSON(aspectRatioLayoutJson) ;
				aspectRatioLayouts.Add(l) ;
			}
		}
	}

	private void Update ()
	{
		Init() ;
		if (update)
		{
		// All is used only as a loop: the lambda always returns true, so every entry is visited.
		// Clearing first means that, after Apply, at most the current layout is marked selected,
		// and only if its Apply succeeded.
		aspectRatioLayouts.All ((l) =>
     {
     	l.selected = false ;
     	return true ;
     }) ;

		
			Apply() ;
		}
	}

	public void NotifyAspectRatioChange(int aspect_ratio) 
	{
		Init() ;

		// Selection is cleared even when update is false; in that case the current layout keeps
		// its old value and nothing is applied.
		aspectRatioLayouts.All ((l) =>
     {
     	l.selected = false ;
     	return true ;
     }) ;

		
		
		if (update)
		{
			// An exact match wins, otherwise the last entry is the fallback. With entries for 1, 2
			// and 3, a change to 5 finds no match and picks the entry for 3; an empty list leaves
			// it null, so Apply does nothing.
			curAspectRatioLayout = aspectRatioLayouts.FirstOrDefault (l => l.aspectRatio == aspect_ratio) ;
			if (curAspectRatioLayout == null) {
				curAspectRatioLayout = aspectRatioLayouts.Count > 0 ? aspectRatioLayouts[aspectRatioLayouts.Count - 1] : null;
			}


			Apply() ;
		}
	}

	private void Apply () 
	{
		// The layout's own Apply reports success; only then is it marked selected and are the
		// remove or disable options acted on.
		if (curAspectRatioLayout != null && curAspectRatioLayout.Apply (this)) { 
			curAspectRatioLayout.selected = true ; 

			if (DisableAfterApply || RemoveAfterApply) {
				RemoveOrDisable ();
			}

		}
	}

	private void RemoveOrDisable() 
	{
		// In edit mode the component is never removed or disabled. With both flags set, Destroy is
		// requested and enabled is still cleared, since Unity's Destroy takes effect at the end of
		// the frame.
		if (Application.isPlaying) {
			if(RemoveAfterApply)
				Destroy (this) ;
			if(DisableAfterApply)
				enabled = false ;
		}
	}

	private void Init ()
	{
		// Creating the list here lets Update and the notify method run before any ParseJSON or
		// inspector assignment; entries added later get initialized on the next call through the
		// hasBeenInitialized check.
		if (aspectRatioLayouts == null) { aspectRatioLayouts = new List<CLayoutAspectRatio>() ; }
		
		aspectRatioLayouts.All((l) => {
			if (!l.hasBeenInitialized)
				l.Init(this) ;
			return true ;
		}) ;
	}
}

	[System.Serializable]
	public class CLayoutAspectRatioAdvanced : CLayoutAdvanced
	{
public int aspectRatio ;

public CLayoutAspectRatioAdvanced ()
		{
		
	}

public override void ComposeJSON (ref JSONClass node)
		{
		base.ComposeJSON (ref node) ;

		// The aspect ratio is written as the layout's Name() string, and ParseJSON turns that
		// string back into a number through GetAspectRatio.
		node["aspectRatio"] = this.Name();

}
public override void ParseJSON (JSONNode node)
		{
		base.ParseJSON (node) ;

		aspectRatio = node["aspectRatio"].Value.GetAspectRatio() ;
}

public CLayoutAspectRatioAdvanced Copy ()
		{
		// MemberwiseClone makes a shallow copy, so reference-type fields are shared with the
		// original.
		var nlayout = MemberwiseClone() as CLayoutAspectRatioAdvanced ;
		
		return nlayout ;
	}
}

[ExecuteInEditMode]
public class LayoutByAspectRatioAdvanced : BaseObject
{
   private CLayoutAspectRatioAdvanced curAspectRatioLayout ;
	public List<CLayoutAspectRatioAdvanced> aspectRatioLayouts ;
	public bool update ;

	public bool DisableAfterApply ;

public bool RemoveAfterApply ;
public LayoutByAspectRatioAdvanced ()
	{
	
	}

	private void Awake ()
	{
		var lm = LayoutManager.instance ;
		lm.Renotify(this);
	}

	public override void ComposeJSON (ref JSONClass node)
	{
		base.ComposeJSON (ref node) ;

		node["update"].AsBool = update ;
				foreach(CLayoutAspectRatioAdvanced l in aspectRatioLayouts)
				{
					node["aspectRatioLayoutsAdvanced"].Add (l.Name(), l.ExportToJSON());
				}
		
	}
public override void ParseJSON (JSONNode node)
	{
		base.ParseJSON (node) ;

		update = node["update"].AsBool; 
		if (node["layouts"] != null) { Debug.LogWarning("Found old version of Layout on import."); }
		// Reads the aspectRatioLayoutsAdvanced key that ComposeJSON writes; a legacy layouts key
		// only triggers a warning.
		var aspectRatioLayoutJson = node["aspectRatioLayoutsAdvanced"] ;
		if (aspectRatioLayoutJson.Count > 0)
		{
			aspectRatioLayouts = new List<CLayoutAspectRatioAdvanced>();
			for(int i=0 ; i < node["aspectRatioLayoutsAdvanced"].Count ; i++)
			{
				aspectRatioLayoutJson = node["aspectRatioLayoutsAdvanced"][i] ;
				CLayoutAspectRatioAdvanced l = new CLayoutAspectRatioAdvanced() ;
				l.ParseJSON(aspectRatioLayoutJson) ;
				aspectRatioLayouts.Add(l) ;
			}
		}
	}

	private void Update ()
	{
		Init() ;
		if (update)
		{
			aspectRatioLayouts.All ((l) =>
				{
					l.selected = false ;
					return true ;
				}) ;

			
			Apply() ;
		}
	}

	public void NotifyAspectRatioChange(int aspect_ratio) 
	{
		Init() ;

		aspectRatioLayouts.All ((l) =>
			{
				l.selected = false ;
     	return true ;
     }) ;
		
		if (update)
		{
			// Same choice as the basic component: exact match on aspectRatio, else the last entry,
			// else null.
			curAspectRatioLayout = aspectRatioLayouts.FirstOrDefault (l => l.aspectRatio == aspect_ratio) ;
			if (curAspectRatioLayout == null) {
				curAspectRatioLayout = aspectRatioLayouts.Count > 0 ? aspectRatioLayouts[aspectRatioLayouts.Count - 1] : null;
			}


			Apply() ;
		}
	}

	private void Apply () 
	{
		if (curAspectRatioLayout != null && curAspectRatioLayout.Apply (this)) { 
			curAspectRatioLayout.selected = true ; 

			if (DisableAfterApply || RemoveAfterApply) {
				RemoveOrDisable ();
			}
		}
	}

	private void RemoveOrDisable() 
	{
		if (Application.isPlaying) {
			if(RemoveAfterApply)
				Destroy (this) ;
			if(DisableAfterApply)
				enabled = false ;
		}
	}

		private void Init ()
	{
			if (aspectRatioLayouts == null) { aspectRatioLayouts = new List<CLayoutAspectRatioAdvanced>() ; }
		
		aspectRatioLayouts.All((l) => {
			if (!l.hasBeenInitialized)
				l.Init(this) ;
			return true ;
		}) ;
	}
}
