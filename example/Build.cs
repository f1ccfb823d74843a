/*
 * What the editor does for a scene: makes objects in a hierarchy, adds components and sets their
 * inspector values. Fill gives every engine-typed public field left empty a blank part of its own
 * (a child object, sound, particles, label, material), as the art of a real scene would.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Build
{
	public static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
	{
		GameObject g = new GameObject(name);
		if (parent != null) g.transform.SetParent(parent.transform, false);
		g.transform.localPosition = new Vector3(x, y, z);
		return g;
	}

	/// <summary>Adds a component, lets set give its inspector values, then fills what is left.</summary>
	public static T Add<T>(GameObject g, Action<T> set = null) where T : Component
	{
		T c = g.AddComponent<T>();
		set?.Invoke(c);
		Fill(c);
		return c;
	}

	public static void Fill(Component c)
	{
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			if (f.IsInitOnly || f.IsDefined(typeof(HideInInspector)) || f.GetValue(c) != null) continue;
			Type t = f.FieldType;
			object v = null;
			if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
			else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(t);
			else if (t.Assembly != typeof(Object).Assembly) continue;
			else if (t == typeof(GameObject)) v = Obj(f.Name, c.gameObject);
			else if (t == typeof(Transform)) v = Obj(f.Name, c.gameObject).transform;
			else if (t == typeof(Material)) v = new Material { name = f.Name };
			else if (typeof(Texture).IsAssignableFrom(t)) v = new Texture2D(1, 1);
			else if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract) v = Obj(f.Name, c.gameObject).AddComponent(t);
			if (v != null) f.SetValue(c, v);
		}
	}

	public static UILabel Label(string name, GameObject parent, string text = "")
	{
		return Add<UILabel>(Obj(name, parent), l => l.text = text);
	}

	/// <summary>A lamp whose material swaps between on and off.</summary>
	public static VehicleLight Lamp(string name, GameObject parent)
	{
		GameObject g = Obj(name, parent);
		g.AddComponent<MeshRenderer>();
		return Add<VehicleLight>(g);
	}

	public static BoxCollider Box(GameObject g, float sx, float sy, float sz, float cy = 0, bool trigger = false)
	{
		BoxCollider b = g.AddComponent<BoxCollider>();
		b.size = new Vector3(sx, sy, sz);
		b.center = new Vector3(0, cy, 0);
		b.isTrigger = trigger;
		return b;
	}

	/// <summary>A thing of the world: tagged, with a collider and, when it can be moved, a body.</summary>
	public static GameObject Thing(string name, GameObject parent, string tag, float x, float z, bool body = true, float size = 1)
	{
		GameObject g = Obj(name, parent, x, 0, z);
		g.tag = tag;
		Box(g, size, size, size, size / 2, !body);
		if (body) g.AddComponent<Rigidbody>();
		return g;
	}
}
