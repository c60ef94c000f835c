/*
 * Extends UIGrid with a layout pass that gives each child's cell position to its SoftGridPos,
 * which jumps or eases there. Calls made before Start are ignored. A raised needSoftReposition
 * makes Start lay out instantly and later frames lay out softly, and each pass clears the flag.
 * After placing the children, the pass refreshes the scrollbars of an enclosing draggable panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoftUIGrid : UIGrid {

	public float eK = 1.0f;
	public bool needSoftReposition = false;

	private bool alreadyStarted = false;

	void Start(){
		alreadyStarted = true;
		if(needSoftReposition)
			SoftReposition(false);
	}

	public void SoftReposition(bool soft = false){
		if(!alreadyStarted)
			return;

		needSoftReposition = false;

		Transform myTrans = transform;
		int x = 0;
		int y = 0;

		// The sorted branch collects non-null children, drops inactive ones when hideInactive is
		// set, and orders the rest by name before placing them.
		if (sorted)
		{
			List<Transform> list = new List<Transform>();

			for (int i = 0; i < myTrans.childCount; ++i)
			{
				Transform t = myTrans.GetChild(i);
				
				if (t)
					if (!hideInactive || NGUITools.GetActive(t.gameObject))
						list.Add(t);
			}
			
			list.Sort(new System.Comparison<Transform>(SortByName));

			for (int i = 0, c = list.Count; i < c; ++i)
			{
				Transform t = list[i];
				
				if (!(NGUITools.GetActive(t.gameObject) || !hideInactive))
					continue;

				float depth = t.localPosition.z;
				
				// Horizontal fills a row left to right and then steps down by cellHeight; vertical
				// swaps the axes. With maxPerLine 3, the fourth child goes to (0, -cellHeight) in
				// horizontal mode. Z keeps the child's current depth.
				Vector3 v = (arrangement == Arrangement.Horizontal) ?
				                new Vector3(cellWidth * x, -cellHeight * y, depth) :
				                new Vector3(cellWidth * y, -cellHeight * x, depth);

				// In this branch, children without a SoftGridPos still take up a cell but are not
				// moved.
				SoftGridPos sgp = t.gameObject.GetComponent<SoftGridPos>();
				if(sgp != null)
					sgp.moveTo(v, soft);

				// A maxPerLine of 0 or less never wraps, so every child stays on one line.
				if (++x >= maxPerLine && maxPerLine > 0)
				{
					x = 0;
					++y;
				}
			}
		}
		else
		{
			for (int i = 0; i < myTrans.childCount; ++i)
			{
				Transform t = myTrans.GetChild(i);

				if (!(NGUITools.GetActive(t.gameObject) || !hideInactive))
					continue;

				float depth = t.localPosition.z;

				Vector3 v = (arrangement == Arrangement.Horizontal) ?
					new Vector3(cellWidth * x, -cellHeight * y, depth) :
						new Vector3(cellWidth * y, -cellHeight * x, depth);

				t.gameObject.GetComponent<SoftGridPos>().moveTo(v, soft);

				if (++x >= maxPerLine && maxPerLine > 0)
				{
					x = 0;
					++y;
				}
			}
		}

		UIDraggablePanel drag = NGUITools.FindInParents<UIDraggablePanel>(gameObject);

		if (drag != null) 
			drag.UpdateScrollbars(true);
	}

	void Update(){
		if (needSoftReposition)
			SoftReposition (true);
	}
}
