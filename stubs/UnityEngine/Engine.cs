/*
 * Stand-in for the game engine's player loop (UnityEngine): runs the lifecycle messages of every
 * live behaviour frame by frame (Start, FixedUpdate, Update, coroutines, LateUpdate), destroys
 * objects at the end of a frame, loads scenes from a registry of scene builders and makes prefabs
 * from registered builders. Engine is not part of the real engine's surface: it is the hook a host
 * program uses to play the engine's part.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>Seconds of game time that one Frame() advances; FixedUpdate runs once a frame.</summary>
		public static float frame_time = 0.02f;
		/// <summary>Builders of the scenes that Application.LoadLevel may open, by scene name.</summary>
		public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		/// <summary>Exceptions thrown by the game's scripts; the engine logs them and goes on.</summary>
		public static readonly List<string> errors = new List<string>();
		public static string scene_name { get; private set; }

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Object> destroy_queue = new List<Object>();
		internal static bool building_asset;
		static int build_depth;
		static readonly List<GameObject> created = new List<GameObject>();
		static string pending_scene;
		static readonly List<KeyValuePair<string, AsyncOperation>> pending_loads = new List<KeyValuePair<string, AsyncOperation>>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>Destroys every object and clears time, input and pending loads.</summary>
		public static void Reset()
		{
			build_depth = 0;
			foreach (GameObject g in objects.Where(o => o.transform.parent == null).ToArray()) DestroyNow(g);
			objects.Clear();
			coroutines.Clear();
			destroy_queue.Clear();
			created.Clear();
			errors.Clear();
			pending_loads.Clear();
			pending_scene = null;
			scene_name = null;
			Time.Reset();
			Input.Reset();
			Application.Reset();
			Prime31.LocalPlayer.Reset();
			Heyzap.HeyzapAds.Reset();
			PathologicalGames.PoolManager.Pools.Clear();
		}

		public static IEnumerable<GameObject> AllObjects() { return objects.Where(g => !g.destroyed); }

		internal static void Created(GameObject g)
		{
			objects.Add(g);
			if (build_depth > 0) created.Add(g);
		}

		/// <summary>Runs make with the lifecycle held back, then wakes what it made, as a scene load
		/// or Instantiate does: every reference is in place before the first Awake.</summary>
		public static T Build<T>(Func<T> make)
		{
			build_depth++;
			T result;
			try { result = make(); }
			finally { build_depth--; }
			if (build_depth == 0)
			{
				GameObject[] made = created.ToArray();
				created.Clear();
				foreach (GameObject g in made)
				{
					if (g.destroyed || !g.activeInHierarchy) continue;
					foreach (Behaviour b in g.components.OfType<Behaviour>().ToArray()) WakeNow(b);
				}
			}
			return result;
		}

		/// <summary>Makes a prefab asset: an object outside the scene, which Instantiate copies by
		/// running build again.</summary>
		public static GameObject Prefab(Func<GameObject> build)
		{
			bool was = building_asset;
			building_asset = true;
			GameObject g;
			try { g = build(); }
			finally { building_asset = was; }
			g.factory = build;
			return g;
		}

		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null) throw new ArgumentException("Instantiate of a null object");
			if (source.factory == null) throw new NotSupportedException("the stand-in instantiates prefabs only: " + source.name);
			GameObject made = Build(() =>
			{
				GameObject g = source.factory();
				g.name = source.name + "(Clone)";
				if (position.HasValue) g.transform.position = position.Value;
				if (rotation.HasValue) g.transform.rotation = rotation.Value;
				return g;
			});
			return original is Component c ? made.GetComponent(c.GetType()) : (Object)made;
		}

		internal static void WakeNow(Behaviour b)
		{
			if (b.awoken || b.destroyed) return;
			b.awoken = true;
			Call(b, "Awake", null);
			if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Enable(b);
		}

		internal static void Wake(Component c)
		{
			if (build_depth > 0 || c.gameObject.is_asset) return;
			if (c is Behaviour b) WakeNow(b);
		}

		internal static void Enable(Behaviour b)
		{
			if (b.enable_sent) return;
			b.enable_sent = true;
			Call(b, "OnEnable", null);
		}

		internal static void Disable(Behaviour b)
		{
			if (!b.enable_sent) return;
			b.enable_sent = false;
			Call(b, "OnDisable", null);
		}

		static IEnumerable<GameObject> Tree(GameObject g)
		{
			yield return g;
			foreach (Transform child in g.transform.children.ToArray())
				foreach (GameObject d in Tree(child.gameObject)) yield return d;
		}

		internal static void Activate(GameObject g)
		{
			if (build_depth > 0 || g.is_asset) return;
			foreach (GameObject d in Tree(g).Where(x => x.activeInHierarchy).ToArray())
			{
				foreach (Behaviour b in d.components.OfType<Behaviour>().ToArray())
				{
					if (!b.awoken) WakeNow(b);
					else if (b.enabled) Enable(b);
				}
			}
		}

		internal static void Deactivate(GameObject g)
		{
			if (g.is_asset) return;
			foreach (GameObject d in Tree(g).ToArray())
				foreach (Behaviour b in d.components.OfType<Behaviour>().ToArray()) Disable(b);
			foreach (Coroutine co in coroutines)
				if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) co.done = true;
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj is null || obj.destroyed) return;
			if (obj is GameObject g)
			{
				foreach (Transform child in g.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in g.components.ToArray()) DestroyComponent(c);
				g.transform.SetParent(null, true);
				g.destroyed = true;
				objects.Remove(g);
			}
			else if (obj is Component c)
			{
				if (c is Transform) DestroyNow(c.gameObject);
				else DestroyComponent(c);
			}
			else obj.destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c is Behaviour b)
			{
				Disable(b);
				if (b.awoken) Call(b, "OnDestroy", null);
				foreach (Coroutine co in coroutines) if (co.owner == b) co.done = true;
			}
			c.destroyed = true;
			if (!(c is Transform)) c.gameObject.components.Remove(c);
		}

		static MethodInfo Find(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour); t = t.BaseType)
			{
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
				if (found != null) break;
			}
			methods[(type, name)] = found;
			return found;
		}

		/// <summary>Calls a message on one behaviour, if it has a method of that name; what the
		/// method throws is logged, as the engine does.</summary>
		internal static bool Call(Behaviour b, string name, object arg)
		{
			MethodInfo m = Find(b.GetType(), name);
			if (m == null) return false;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
			try
			{
				m.Invoke(b, args);
			}
			catch (TargetInvocationException e)
			{
				Fail(b.GetType().Name + "." + name, e.InnerException);
			}
			return true;
		}

		static void Fail(string where, Exception e)
		{
			string text = where + ": " + e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace;
			errors.Add(text);
			Debug.LogError(text);
		}

		internal static void Step(Coroutine co)
		{
			while (co.stack.Count > 0)
			{
				IEnumerator top = co.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e)
				{
					Fail(co.owner.GetType().Name + " coroutine", e);
					co.done = true;
					return;
				}
				if (!more)
				{
					co.stack.Pop();
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested)
				{
					co.stack.Push(nested);
					continue;
				}
				co.waiting = y;
				if (y is WaitForSeconds w) co.wait_until = Time.time + w.seconds;
				return;
			}
			co.done = true;
		}

		static bool Ready(Coroutine co)
		{
			switch (co.waiting)
			{
				case WaitForSeconds _: return Time.time >= co.wait_until;
				case AsyncOperation op: return op.isDone;
				case WWW www: return www.isDone;
				case Coroutine other: return other.done;
				default: return true;
			}
		}

		static void Run(Behaviour[] all, string message)
		{
			foreach (Behaviour b in all)
				if (b.started && !b.destroyed && b.isActiveAndEnabled) Call(b, message, null);
		}

		/// <summary>Plays one frame of frame_time seconds.</summary>
		public static void Frame()
		{
			Time.Advance(frame_time);
			Behaviour[] all = objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Behaviour>().ToArray();
			foreach (Behaviour b in all)
			{
				if (!b.started && b.awoken && !b.destroyed && b.isActiveAndEnabled)
				{
					b.started = true;
					Call(b, "Start", null);
				}
			}
			Run(all, "FixedUpdate");
			Physics.Step();
			Run(all, "Update");
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done) continue;
				if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) co.done = true;
				else if (Ready(co)) Step(co);
			}
			coroutines.RemoveAll(c => c.done);
			Run(all, "LateUpdate");
			Input.EndFrame();
			foreach (Object o in destroy_queue.ToArray()) DestroyNow(o);
			destroy_queue.Clear();
			LoadPending();
			PlayerPrefs.Flush();
		}

		public static void Frames(int n)
		{
			for (int i = 0; i < n && !Application.quit_requested; i++) Frame();
		}

		/// <summary>Opens a scene at once: every object not kept on load is destroyed, then the
		/// scene's builder makes the new one.</summary>
		public static void LoadScene(string name)
		{
			if (!scenes.TryGetValue(name, out Action build)) throw new ArgumentException("no scene named " + name);
			foreach (GameObject g in objects.Where(o => o.transform.parent == null && !o.keep_on_load).ToArray()) DestroyNow(g);
			coroutines.RemoveAll(c => c.done || c.owner.destroyed);
			scene_name = name;
			Build(() => { build(); return 0; });
		}

		internal static void QueueLoad(string name) { pending_scene = name; }

		internal static AsyncOperation QueueLoadAsync(string name)
		{
			AsyncOperation op = new AsyncOperation();
			pending_loads.Add(new KeyValuePair<string, AsyncOperation>(name, op));
			return op;
		}

		static void LoadPending()
		{
			if (pending_scene != null)
			{
				string name = pending_scene;
				pending_scene = null;
				pending_loads.Clear();
				LoadScene(name);
				return;
			}
			foreach (KeyValuePair<string, AsyncOperation> load in pending_loads.ToArray())
			{
				if (!load.Value.allowSceneActivation)
				{
					load.Value.progress = 0.9f;
					continue;
				}
				pending_loads.Clear();
				load.Value.progress = 1f;
				load.Value.isDone = true;
				LoadScene(load.Key);
				return;
			}
		}
	}
}
