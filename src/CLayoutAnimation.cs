/*
 * Blends an object's layout between two stored layouts, a and b, over a timed run, and round-trips
 * those settings through JSON. Init must run first, because it binds the target object and creates
 * the timer and the result layout res that Update writes into. The Anim methods fill a and/or b
 * from objects or layouts and restart the timer forward or in reverse. Each Update then advances
 * the timer, blends a and b by the curve, scales the position by multiplier and applies res to the
 * bound object. Callbacks queued by AddCallback run when timer.Update returns true and are then
 * cleared.
 */
using UnityEngine;
using System.IO;

using SimpleJSON;

using System.Collections.Generic;

using Directory = System.IO.Directory;

using Object = UnityEngine.Object;

[System.Serializable]
public class CLayoutAnimation : CBaseExport {
	public string name;
	
	/// <summary>
	/// The two endpoint layouts. ComposeJSON, Setup, Apply and the gizmo code dereference them, so
	/// they must exist before use. ParseJSON creates them when they are null.
	/// </summary>
	public CLayoutAdvanced a;
	public CLayoutAdvanced b;
	
	public float time = 3.0f;
	
	public bool loop = true;
	
	// \brief Результирующий вид анимации
	private CLayoutAdvanced res;
	
	public bool autoStart;
	
	private CTimer timer;
	
	public AnimationCurve curve;
	
	public Vector3 multiplier = Vector3.one;
	
	BaseObject obj;

	List<System.Action<GameObject>> callbacks;
	
	public void Init(BaseObject set_bo)
	{
		obj = set_bo;
		
		if (timer == null)
		{
			timer = new CTimer();
		}
		if (res == null)
		{
			res = new CLayoutAdvanced();
		}
	}
	
	public void AddCallback(System.Action<GameObject> callback)
	{
		if (callbacks == null)
		{
			callbacks = new List<System.Action<GameObject>>();
		}
		callbacks.Add(callback);
	}

	public override void ComposeJSON(ref JSONClass node) 
	{
		base.ComposeJSON (ref node);

		node["name"] = name;
		node["time"].AsFloat = time;
		node["loop"].AsBool = loop;
		node["autoStart"].AsBool = autoStart;

		// The endpoints are written as a two-element array in a, b order, which ParseJSON reads
		// back by index 0 and 1.
		node["animations"].Add(a.ExportToJSON());
		node["animations"].Add(b.ExportToJSON());

		node["curve"] = curve.ToNode();
	}
	
	public override void ParseJSON(JSONNode node) 
	{
		base.ParseJSON (node);

		if (a == null)
		{
			a = new CLayoutAdvanced();
		}
		if (b == null)
		{
			b = new CLayoutAdvanced();
		}

		name = node["name"].Value;

		time = node["time"].AsFloat;
		loop = node["loop"].AsBool;
		autoStart = node["autoStart"].AsBool;

		a.ParseJSON(node["animations"][0]);
		b.ParseJSON(node["animations"][1]);

		curve = node["curve"].AsArray.ToAnimationCurve();
	}

	/// <summary>
	/// Copies only the timing, looping and curve settings. The endpoints, name and multiplier are
	/// left as they were.
	/// </summary>
	public void Tune(CLayoutAnimation tune)
	{
		time = tune.time;
		loop = tune.loop;
		autoStart = tune.autoStart;

		curve = tune.curve;
	}
	
	public void SetupA(BaseObject setup_a)
	{
		a.SetupFrom(setup_a);
	}
	
	public void SetupB(BaseObject setup_b)
	{
		b.SetupFrom(setup_b);
	}

	public void SetupA(CLayoutBase setup_a)
	{
		a.SetupFrom(setup_a);
	}
	
	public void SetupB(CLayoutBase setup_b)
	{
		b.SetupFrom(setup_b);
	}
	
	public void AnimFrom(BaseObject from_bo)
	{
		SetupA(from_bo);
		Anim();
	}
	
	public void AnimFromReverse(BaseObject from_bo)
	{
		SetupA(from_bo);
		AnimReverse();
	}
	
	public void AnimFrom(CLayoutBase from_bo)
	{
		SetupA(from_bo);
		Anim();
	}
	
	public void AnimFromReverse(CLayoutBase from_bo)
	{
		SetupA(from_bo);
		AnimReverse();
	}
	
	/// <summary>
	/// Uses res, the layout Update most recently applied, as the start, so a new run begins from
	/// the current blended state rather than from a stored endpoint.
	/// </summary>
	public void AnimFromCurrent(CLayoutBase to_bo)
	{
		SetupA(res);
		SetupB(to_bo);
		Anim();
	}
	
	public void AnimFromCurrentReverse(CLayoutBase to_bo)
	{
		SetupA(res);
		SetupB(to_bo);
		AnimReverse();
	}
	
	public void AnimFromTo(BaseObject from_bo, BaseObject to_bo)
	{
		SetupA(from_bo);
		SetupB(to_bo);
		Anim();
	}
	
	public void AnimFromToReverse(BaseObject from_bo, BaseObject to_bo)
	{
		SetupA(from_bo);
		SetupB(to_bo);
		AnimReverse();
	}
	
	//
	// \brief Перезапускает анимацию
	//
	public void Anim()
	{
		if (timer != null)
		{
			timer.loop = loop;
			timer.Start(time);
		}
	}
	
	//
	// \brief Перезапускает анимацию в обратном направлении
	//
	public void AnimReverse()
	{
		timer.loop = loop;
		timer.StartReverse(time);
	}
	
	//
	// \brief Применяет параметры к элементу из первого контейнера
	//
	public void ApplyA(BaseObject bo)
	{		
		a.Apply(bo);
	}
	
	//
	// \brief Применяет параметры к элементу из второго контейнера
	//
	public void ApplyB(BaseObject bo)
	{		
		b.Apply(bo);
	}
	
	/// <summary>
	/// Returns true only on the step where timer.Update returns true. autoStart is reset on the
	/// first call, so the run starts on the first frame the owner ticks it.
	/// </summary>
	public bool Update(float dt)
	{
		if (autoStart)
		{
			autoStart = false;
			Anim();
		}
		
		if (timer.enabled)
		{
			bool retval = timer.Update(dt);
			// Example: with a curve that maps 0.25 to 0.25 and a timer weight of 0.25, positions
			// (0,0,0) and (100,0,0) blend to (25,0,0), which multiplier then scales per axis.
			res.Lerp(a, b, curve.Evaluate(timer.w));
			res.position.Scale(multiplier);
			res.Apply(obj);

			if (retval)
			{
				if (callbacks != null)
				{
					for (int i = 0; i < callbacks.Count; i++)
					{
						callbacks[i](obj.gameObject);
					}
					// Clearing makes callbacks one-shot, so a callback added for one run does not
					// fire on later runs.
					callbacks.Clear();
				}
			}

			return retval;
		}
		return false;
	}
	
	public void OnDrawGizmosSelected()
	{
		if (a.overridePosition && b.overridePosition)
		{
			if (a.overrideVertexColor && b.overrideVertexColor)
			{
				// Draws the path as 32 segments with a step of 1/31, each tinted between the two
				// vertex colors. The last segment's end uses t = 32/31, which Vector3.Lerp clamps
				// to b.position.
				int steps = 32;
				
				float d = 1.0f / (steps - 1);
				for (int i = 0; i < steps; i++)
				{
					Vector3 p = Vector3.Lerp(a.position, b.position, i * d);
					Vector3 last_p = Vector3.Lerp(a.position, b.position, (i + 1) * d);
					Gizmos.color = Color.Lerp(a.vertexColor, b.vertexColor, i * d);
					Gizmos.DrawLine(p, last_p);
				}
				
				Gizmos.color = Color.white;
				Gizmos.DrawWireSphere(a.position, 1.0f);
				Gizmos.DrawWireSphere(b.position, 1.0f);	
			}		
			else
			{
				Gizmos.color = Color.white;
				Gizmos.DrawLine(a.position, b.position);
			}
		}
	}
}
