/*
 * Owns a CLayoutAnimation, binds it to itself on Start and ticks it every frame with the frame's
 * delta time. Anim and AnimReverse start it only while the component is enabled. The context-menu
 * commands export or import it under its name prefixed with "anim.".
 */
using UnityEngine;
using System.IO;

using SimpleJSON;


using Directory = System.IO.Directory;

using Object = UnityEngine.Object;


public class LayoutAnimation : BaseObject 
{
	public CLayoutAnimation anim;

	void Start () 
	{
		Init(this);
	}

	public void Init(BaseObject bo) 
	{
		if (anim == null)
		{
			anim = new CLayoutAnimation();
		}
		
		anim.Init(bo);
	}

	public void AddCallback(System.Action<GameObject> callback)
	{
		anim.AddCallback(callback);
	}

	public void Anim()
	{
		if (enabled)
		{
			anim.Anim();
		}
	}

    public void AnimReverse()
	{
		if (enabled)
		{
			anim.AnimReverse();
		}
	}
	
	void Update () 
	{
		anim.Update(Time.deltaTime);
	}
	
	void OnDrawGizmosSelected()
	{
		anim.OnDrawGizmosSelected();
	}

	[ContextMenu("Export Animation")]
	void DebugExportAnimation()
	{
		anim.DebugExport("anim." + anim.name);
	}

	[ContextMenu("Import Animation")]
	void DebugImportAnimation()
	{
		anim.DebugImport("anim." + anim.name);
	}
}
