/*
 * Chooses a layout whose diagonal range and aspect ratio both match the values passed in, and
 * applies it to a list of target objects or, if none accepts it, to its own object.
 * CLayoutDiagonalRangeAndAspectRatio saves both values as plain integers in JSON, unlike the name
 * strings used by the aspect-ratio layouts. The component hands itself to LayoutManager's Renotify
 * on Awake; NotifyDiagonalRangeOrAspectRatioChange picks the current layout, and Update re-applies
 * it every frame while update is set.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using SimpleJSON ;
using ClipperLib ;

	[System.Serializable]
	public class CLayoutDiagonalRangeAndAspectRatio : CLayoutAdvanced
	{
		public int diagonalRange ;
		public int aspectRatio ;

		public CLayoutDiagonalRangeAndAspectRatio ()
		{
		
	}

		public override void ComposeJSON (ref JSONClass node)
		{
		base.ComposeJSON (ref node) ;
		node["diagonalRange"].AsInt = diagonalRange ;
		node["aspectRatio"].AsInt = aspectRatio ;
}
public override void ParseJSON (JSONNode node)
		{
		base.ParseJSON (node) ;
		diagonalRange = node["diagonalRange"].AsInt ;
		aspectRatio = node["aspectRatio"].AsInt ;
	}
}

[ExecuteInEditMode]
public class LayoutByDiagonalRangeAndAspectRatio : BaseObject
{
   private CLayoutDiagonalRangeAndAspectRatio curDiagonalRangeAndAspectRatioLayout ;
	public List<CLayoutDiagonalRangeAndAspectRatio> diagonalRangeAndAspectRatioLayouts ;
	/// <summary>
	/// Objects that receive the layout first; null entries are skipped during Apply.
	/// </summary>
	public List<BaseObject> objectToUpdate ;
	public bool update ;

	public LayoutByDiagonalRangeAndAspectRatio ()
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
		foreach(CLayoutDiagonalRangeAndAspectRatio l in diagonalRangeAndAspectRatioLayouts)
		{
			node["diagonalRangeAndAspectRatioLayouts"].Add (l.Name(), l.ExportToJSON());
		}
		
	}
	public override void ParseJSON (JSONNode node)
	{
		base.ParseJSON (node) ;

		update = node["update"].AsBool; 
		var diagonalRangeAndAspectRatioLayoutJson = node["diagonalRangeAndAspectRatioLayouts"] ;
		// An empty saved array leaves the current list untouched; otherwise the list is rebuilt in
		// JSON order, which decides the fallback entry.
		if (diagonalRangeAndAspectRatioLayoutJson.Count > 0)
		{
			diagonalRangeAndAspectRatioLayouts = new List<CLayoutDiagonalRangeAndAspectRatio>();
			for(int i=0 ; i < node["diagonalRangeAndAspectRatioLayouts"].Count ; i++)
			{
				diagonalRangeAndAspectRatioLayoutJson = node["diagonalRangeAndAspectRatioLayouts"][i] ;
				CLayoutDiagonalRangeAndAspectRatio l = new CLayoutDiagonalRangeAndAspectRatio() ;
				l.ParseJSON(diagonalRangeAndAspectRatioLayoutJson) ;
				diagonalRangeAndAspectRatioLayouts.Add(l) ;
			}
		}
	}

	private void Update ()
	{
		Init() ;
		if (update)
		{
			diagonalRangeAndAspectRatioLayouts.All ((l) =>
     {
     	l.selected = false ;
     	return true ;
     }) ;
			Apply() ;
		}
	}

	public void NotifyDiagonalRangeOrAspectRatioChange(int diagonal_range, int aspect_ratio) 
	{
		Init() ;

		// Selection is cleared even when update is off, in which case the previous layout choice
		// is kept and nothing is applied.
		diagonalRangeAndAspectRatioLayouts.All ((l) =>
     {
     	l.selected = false ;
     	return true ;
     }) ;
		
		if (update)
		{
			// Both fields must match. For input (2, 4) with entries (2, 3) and (1, 4), neither
			// matches and the last entry, (1, 4), is used.
			curDiagonalRangeAndAspectRatioLayout = diagonalRangeAndAspectRatioLayouts.FirstOrDefault (l => l.diagonalRange == diagonal_range && l.aspectRatio == aspect_ratio) ;
			if (curDiagonalRangeAndAspectRatioLayout == null) {
				curDiagonalRangeAndAspectRatioLayout = diagonalRangeAndAspectRatioLayouts.Count > 0 ? diagonalRangeAndAspectRatioLayouts[diagonalRangeAndAspectRatioLayouts.Count - 1] : null;
			}


			Apply() ;
		}
	}

	private void Apply () 
	{
		if (curDiagonalRangeAndAspectRatioLayout != null )
		{ 
			if(objectToUpdate.Count > 0){
				// selected collects whether any target accepted the layout; Apply runs on every
				// non-null target because it is evaluated before the OR.
				curDiagonalRangeAndAspectRatioLayout.selected = false ;
				objectToUpdate.All(u => 
				{ 
					if ((u != null))
						curDiagonalRangeAndAspectRatioLayout.selected = curDiagonalRangeAndAspectRatioLayout.Apply (u) || curDiagonalRangeAndAspectRatioLayout.selected ;
					return true ;
				}) ;
			}
			// The component's own object is the fallback target when no listed object accepted the
			// layout or the list is empty.
			if (!curDiagonalRangeAndAspectRatioLayout.selected && curDiagonalRangeAndAspectRatioLayout.Apply (this))
				curDiagonalRangeAndAspectRatioLayout.selected = true ; 
		}
	}

	private void Init ()
	{
		if (diagonalRangeAndAspectRatioLayouts == null) { diagonalRangeAndAspectRatioLayouts = new List<CLayoutDiagonalRangeAndAspectRatio>() ; }
		
		diagonalRangeAndAspectRatioLayouts.All((l) => {
			if (!l.hasBeenInitialized)
				l.Init(this) ;
			return true ;
		}) ;
	}
}
