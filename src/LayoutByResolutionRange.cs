/*
 * Applies the layout whose resolution range equals the value passed to NotifyResolutionRangeChange
 * to the object it sits on. CLayoutResolutionRange saves its range as a name string and reads it
 * back through GetResolutionRange. The component hands itself to LayoutManager's Renotify on
 * Awake, and Update re-applies the chosen layout every frame while update is set.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using SimpleJSON ;
using ClipperLib ;


[System.Serializable]
	public class CLayoutResolutionRange : CLayoutBase
	{
		public int resolutionRange ;

		public CLayoutResolutionRange ()
		{
		
	}

		public override void ComposeJSON (ref JSONClass node)
		{
		base.ComposeJSON (ref node) ;

		// The range is saved as the layout's Name() string, which ParseJSON turns back into a
		// number.
		node["resolutionRange"] = this.Name();
}
public override void ParseJSON (JSONNode node)
		{
		base.ParseJSON (node) ;

		resolutionRange = node["resolutionRange"].Value.GetResolutionRange() ;
	}
}

[ExecuteInEditMode]
public class LayoutByResolutionRange : BaseObject
{
   private CLayoutResolutionRange curResolutionRangeLayout ;
	public List<CLayoutResolutionRange> resolutionRangeLayouts ;
	public bool update ;
public LayoutByResolutionRange ()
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
		foreach(CLayoutResolutionRange l in resolutionRangeLayouts)
		{
			node["resolutionRangeLayouts"].Add (l.Name(), l.ExportToJSON());
		}
		
	}
	public override void ParseJSON (JSONNode node)
	{
		base.ParseJSON (node) ;

		update = node["update"].AsBool; 
		var resolutionRangeLayoutJson = node["resolutionRangeLayouts"] ;
		// With an empty saved array the existing list stays as it was; otherwise it is replaced by
		// the saved entries in order.
		if (resolutionRangeLayoutJson.Count > 0)
		{
			resolutionRangeLayouts = new List<CLayoutResolutionRange>();
			for(int i=0 ; i < node["resolutionRangeLayouts"].Count ; i++)
			{
				resolutionRangeLayoutJson = node["resolutionRangeLayouts"][i] ;
				CLayoutResolutionRange l = new CLayoutResolutionRange() ;
				l.ParseJSON(resolutionRangeLayoutJson) ;
				resolutionRangeLayouts.Add(l) ;
			}
		}
	}

	private void Update ()
	{
		Init() ;
		if (update)
		{
			resolutionRangeLayouts.All ((l) =>
     {
     	l.selected = false ;
     	return true ;
     }) ;
			Apply() ;
		}
	}

	public void NotifyResolutionRangeChange(int res_range) 
	{
		Init() ;

		// Every entry is unselected first, so after Apply at most the matching layout is marked
		// selected.
		resolutionRangeLayouts.All ((l) =>
     {
     	l.selected = false ;
     	return true ;
     }) ;
		
		if (update)
		{
			// Only an exact match is used: an unmatched range or an empty list leaves no current
			// layout, and later Update calls then apply nothing.
			curResolutionRangeLayout = resolutionRangeLayouts.FirstOrDefault (l => l.resolutionRange == res_range) ;
			Apply() ;
		}
	}

	private void Apply () 
	{
		// The layout's Apply decides success, and only then is it marked selected.
		if (curResolutionRangeLayout != null && curResolutionRangeLayout.Apply (this))
			curResolutionRangeLayout.selected = true ; 
	}

	private void Init ()
	{
		if (resolutionRangeLayouts == null) { resolutionRangeLayouts = new List<CLayoutResolutionRange>() ; }
		
		resolutionRangeLayouts.All((l) => {
			if (!l.hasBeenInitialized)
				l.Init(this) ;
			return true ;
		}) ;
	}
}
