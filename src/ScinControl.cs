/*
 * A skin settings singleton. It holds button colors, the SD or HD graphics mode and, for each
 * object type, sprite and scale options per graphics mode. CombinedObject subclasses query it in
 * UpdateParams. NotifyScreenSizeChange recomputes the graphics mode from LayoutManager. In the
 * editor, the UpdateItems and UpdateScale flags push UpdateParams or UpdateScale once to every
 * CombinedObject in the scene.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// One graphics-mode variant of an object type: its sprites and scale.
/// </summary>
[Serializable]
public class CTypeObject
{
	public string Name;
    public Sprite[] Sprites;
    public ETypeOfGraphics TypeOfGraphics;
    public Vector3 ScaleFactor;
}

/// <summary>
/// One object type and its variants, one per graphics mode, searched in order.
/// </summary>
[Serializable]
public class CTypeObjectInfo
{
	public string Name;
	public ETypeOfObject ObjectType;
	public List<CTypeObject> ObjectOptions;
}

[ExecuteInEditMode]
public class ScinControl : MonoBehaviour
{	
	private static ScinControl m_instance;
	
	public ESkinType SkinType;
	
	public Color ColorPositive;
	public Color ColorNegative;
	
	public Color ColorBlue;
	public Color ColorRed;

	public ETypeOfGraphics TypeOfGraphics;
	
	public List<CTypeObjectInfo> Objects;

	public bool UpdateItems;
	public bool UpdateScale;

	public static ScinControl Instance 
	{
		get 
		{
			// не работает с ВЫБРАННЫМ префабом, меняет только в сцене
		
			if(m_instance == null) 
			{
				object[] result = FindObjectsOfType(typeof(ScinControl));
		  
				// With two or more instances it logs and returns null without caching anything, so
				// every later access searches again.
				if(result.Length > 1)
				{
					Debug.LogError("Scene should have only one ScinControl scripts, but not " + result.Length + ", delete some.");
					
					return null;
				}
				
				m_instance = (ScinControl)FindObjectOfType(typeof(ScinControl));
				
				// With none in the scene, a new GameObject named ScinControl is created to hold a
				// fresh component.
				if(m_instance == null)
				{
					GameObject container = new GameObject("ScinControl");
					
					m_instance = container.AddComponent<ScinControl>();
				}
				else
				{
					// Так как работает только с сценой, его придется еще и переименовывать
					m_instance.gameObject.name = "ScinControl";
				}
			}
			
			return m_instance;
		}
	}
	
	public static void NotifyScreenSizeChange()
	{
		if(Instance != null)
		{
			Instance.NotifyChage();
		}
	}
	
	public void NotifyChage()
	{
		TypeOfGraphics = ETypeOfGraphics.SD;
		
		// && binds tighter than ||, so HD is chosen for aspect number 2, or for aspect number 1
		// with sw above 1300. For example, aspect 1 with sw 1280 stays SD. Objects are not redrawn
		// here.
		if(LayoutManager.instance.GetAspectRatioNumber() == 2 || LayoutManager.instance.GetAspectRatioNumber() == 1 && LayoutManager.instance.sw > 1300)
		{
			TypeOfGraphics = ETypeOfGraphics.HD;
		}
	}
	
	/// <summary>
	/// Returns the sprites of the first option that matches both the type and the current graphics
	/// mode. It returns null when nothing matches, and ButtonCombined then keeps its sprites.
	/// </summary>
	public Sprite[] GetSpritesForObject(ETypeOfObject objType)
	{
		foreach(var i in Objects)
		{
			if(i.ObjectType == objType)
			{
				foreach(var l in i.ObjectOptions)
				{
					if(l.TypeOfGraphics == TypeOfGraphics)
					{
						return l.Sprites;
					}
				}
			}
		}
		
		return null;
	}
	
	public Vector3 GetScaleForObject(ETypeOfObject objType)
	{
		foreach(var i in Objects)
		{
			if(i.ObjectType == objType)
			{
				foreach(var l in i.ObjectOptions)
				{
					if(l.TypeOfGraphics == TypeOfGraphics)
					{
						return l.ScaleFactor;
					}
				}
			}
		}
		
		// With no match the scale falls back to one on every axis.
		return Vector3.one;
	}

	private void MUpdateScin()
	{
		CombinedObject[] lst = (CombinedObject[])FindObjectsOfType(typeof(CombinedObject));
		
		// All is used only to loop over the objects. The lambda returns true, so the loop never
		// stops early.
		lst.All
		(
			l =>
			{
				l.UpdateParams();
				
				return true;
			}
		);
	}
	
	private void MUpdateScale()
	{
		CombinedObject[] lst = (CombinedObject[])FindObjectsOfType(typeof(CombinedObject));
		
		lst.All
		(
			l =>
			{
				l.UpdateScale();
				
				return true;
			}
		);
	}
	
	private void Update()
	{
		if(UpdateItems)
		{
			UpdateItems = false;
			
			MUpdateScin();
		}
		
		if(UpdateScale)
		{
			UpdateScale = false;
			
			MUpdateScale();
		}
	}
}
