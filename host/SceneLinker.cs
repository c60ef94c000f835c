using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

// Fills what a scene file would have held: each serialized reference of the project's components
// points at the scene object of that type, or at a blank placeholder named after the field.
public static class SceneLinker
{
	const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

	static readonly Assembly Game = typeof(Logic).Assembly;

	// A field of a controller's type (a component on an object named after its type) points at
	// that controller; any other gets a placeholder of its own, and placeholders are linked in turn.
	public static void Link(GameObject root)
	{
		Dictionary<Type, Component> scene = new Dictionary<Type, Component>();
		foreach (MonoBehaviour mb in root.GetComponentsInChildren<MonoBehaviour>(true))
			if (mb.gameObject.name == mb.GetType().Name)
				for (Type t = mb.GetType(); t.Assembly == Game; t = t.BaseType)
					if (!scene.ContainsKey(t))
						scene[t] = mb;
		HashSet<MonoBehaviour> linked = new HashSet<MonoBehaviour>();
		for (int depth = 0; depth < 8; depth++)
		{
			List<MonoBehaviour> own = new List<MonoBehaviour>();
			foreach (MonoBehaviour mb in root.GetComponentsInChildren<MonoBehaviour>(true))
				if (mb.GetType().Assembly == Game && linked.Add(mb))
					own.Add(mb);
			foreach (MonoBehaviour mb in own)
				for (Type t = mb.GetType(); t != null && t.Assembly == Game; t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(Fields))
						if (IsSerialized(f) && f.GetValue(mb) == null)
							f.SetValue(mb, Placeholder(mb, f, scene));
		}
	}

	static bool IsSerialized(FieldInfo f)
	{
		if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)))
			return false;
		return f.IsPublic || f.IsDefined(typeof(SerializeField));
	}

	static object Placeholder(MonoBehaviour owner, FieldInfo f, Dictionary<Type, Component> scene)
	{
		Type type = f.FieldType;
		Component found;
		if (scene.TryGetValue(type, out found))
			return found;
		if (f.Name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0)
			return type == typeof(GameObject) ? EngineHost.MakePrefab(new GameObject(f.Name)) : null;
		if (type == typeof(GameObject))
			return Child(owner, f.Name).gameObject;
		if (type == typeof(Transform))
			return Child(owner, f.Name);
		if (typeof(Component).IsAssignableFrom(type))
		{
			Type concrete = type == typeof(Collider) ? typeof(BoxCollider) : type == typeof(Renderer) ? typeof(MeshRenderer) : type;
			if (concrete.IsAbstract || concrete == typeof(UITweener))
				return null;
			return Child(owner, f.Name).gameObject.AddComponent(concrete);
		}
		if (type == typeof(Material))
			return new Material((Shader)null);
		if (type == typeof(Texture2D) || type == typeof(Texture))
			return new Texture2D(2, 2);
		if (type == typeof(Sprite))
			return Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f));
		if (type == typeof(Mesh))
			return new Mesh();
		if (type == typeof(Font))
			return new Font();
		return null;
	}

	static Transform Child(MonoBehaviour owner, string name)
	{
		Transform t = new GameObject(name).transform;
		t.parent = owner.transform;
		return t;
	}
}
