/*
 * Keeps a list of animations reachable through the static instance set in Awake. Each Update moves
 * an animation dropped into DropToAdd into the list. When loadFile is set, loadFileName is
 * imported once and added only if the import reports success. Find returns the first animation
 * whose name matches exactly, or null.
 */
using UnityEngine;
using System.IO;

using SimpleJSON;

using System.Collections.Generic;
using System.Linq;

using Directory = System.IO.Directory;

using Object = UnityEngine.Object;


[ExecuteInEditMode]
public class LayoutAnimationList : BaseObject 
{
	public static LayoutAnimationList instance;
	public List<CLayoutAnimation> animations;
	public LayoutAnimation DropToAdd;

	public string loadFileName;
	public bool loadFile;

	void Awake () 
	{
		instance = this;

		if (animations == null)
		{
			animations = new List<CLayoutAnimation>();
		}
	}

	void Update () 
	{
		if (DropToAdd != null)
		{			
			animations.Add(DropToAdd.anim);
			DropToAdd = null;
		}

		if (loadFile)
		{
			loadFile = false;
			var a = new CLayoutAnimation();
			if (a.DebugImport(loadFileName))
			{
				animations.Add(a);
			}
			else
			{
				a = null; 
			}
		}
	}

	public CLayoutAnimation Find(string anim_name)
	{
		return animations.FirstOrDefault(a=>string.Equals(a.name, anim_name));
	}
}
