/*
 * Chooses a layout by matching both a diagonal range and a DPI range, then applies it either to a
 * list of other objects or, failing that, to its own object. CLayoutDiagonalRange stores the two
 * ranges as plain integers in JSON. The component hands itself to LayoutManager's Renotify on
 * Awake; NotifyAspectRatioChange picks the layout, and Update re-applies it each frame while
 * update is set.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using SimpleJSON ;
using ClipperLib ;

	[System.Serializable]
	public class CLayoutDiagonalRange : CLayoutAdvanced
	{
		public int diagonalRange ;
		public int dpiRange ;

		public CLayoutDiagonalRange ()
		{
		
	}

		public override void ComposeJSON (ref JSONClass node)
		{
		base.ComposeJSON (ref node) ;

		node["dpiRange"].AsInt = dpiRange ;
		node["diagonalRange"].AsInt = diagonalRange ;
}
public override void ParseJSON (JSONNode node)
		{
		base.ParseJSON (node) ;

		diagonalRange = node["diagonalRange"].AsInt ;
		dpiRange = node["dpiRange"].AsInt ;
	}
}

[ExecuteInEditMode]
public class LayoutByDiagonalRange : BaseObject
{
   private CLayoutDiagonalRange curDiagonalRangeLayout ;
	public List<CLayoutDiagonalRange> diagonalRangeLayouts ;
	/// <summary>
	/// Objects that receive the layout; this object is the target only when none of them accepts
	/// it.
	/// </summary>
	public List<BaseObject> objectToUpdate ;
	public bool update ;

	public LayoutByDiagonalRange ()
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
		foreach(CLayoutDiagonalRange l in diagonalRangeLayouts)
		{
			node["diagonalRangeLayouts"].Add (l.Name(), l.ExportToJSON());
		}
		
	}
	public override void ParseJSON (JSONNode node)
	{
		base.ParseJSON (node) ;

		update = node["update"].AsBool; 
		var diagonalRangeLayoutJson = node["diagonalRangeLayouts"] ;
		if (diagonalRangeLayoutJson.Count > 0)
		{
			diagonalRangeLayouts = new List<CLayoutDiagonalRange>();
			for(int i=0 ; i < node["diagonalRangeLayouts"].Count ; i++)
			{
				diagonalRangeLayoutJson = node["diagonalRangeLayouts"][i] ;
				CLayoutDiagonalRange l = new CLayoutDiagonalRange() ;
				l.ParseJSON(diagonalRangeLayoutJson) ;
				diagonalRangeLayouts.Add(l) ;
			}
		}
	}

	private void Update ()
	{
		Init() ;
		if (update)
		{
			diagonalRangeLayouts.All ((l) =>
     {
     	l.selected = false ;
     	return true ;
     }) ;
			Apply() ;
		}
	}

	public void NotifyAspectRatioChange(int diagonal_range, int dpi_range) 
	{
		Init() ;

		diagonalRangeLayouts.All ((l) =>
     {
     	l.selected = false ;
     	return true ;
     }) ;
		
		if (update)
		{
			// Both ranges must match. With no match, the last entry is used; with an empty list,
			// no layout is chosen.
			curDiagonalRangeLayout = diagonalRangeLayouts.FirstOrDefault (l => l.diagonalRange == diagonal_range && l.dpiRange == dpi_range) ;
			if (curDiagonalRangeLayout == null) {
				curDiagonalRangeLayout = diagonalRangeLayouts.Count > 0 ? diagonalRangeLayouts[diagonalRangeLayouts.Count - 1] : null;
			}


			Apply() ;
		}
	}

	private void Apply () 
	{
		if (curDiagonalRangeLayout != null )
		{ 
			// Selected is reset and then ORs together every result. Apply(u) comes first in the
			// expression, so it runs on every non-null object even after one has succeeded; with
			// results false, true, false, selected ends true.
			if(objectToUpdate.Count > 0){
				curDiagonalRangeLayout.selected = false ;
				objectToUpdate.All(u => 
				{ 
					if ((u != null))
						curDiagonalRangeLayout.selected = curDiagonalRangeLayout.Apply (u) || curDiagonalRangeLayout.selected ;
					return true ;
				}) ;
			}
			// Reached with selected false when the list is empty or no object accepted the layout,
			// so the component's own object then gets it.
			if (!curDiagonalRangeLayout.selected && curDiagonalRangeLayout.Apply (this))
				curDiagonalRangeLayout.selected = true ; 
		}
	}

	private void Init ()
	{
		if (diagonalRangeLayouts == null) { diagonalRangeLayouts = new List<CLayoutDiagonalRange>() ; }
		
		diagonalRangeLayouts.All((l) => {
			if (!l.hasBeenInitialized)
				l.Init(this) ;
			return true ;
		}) ;
	}
}
