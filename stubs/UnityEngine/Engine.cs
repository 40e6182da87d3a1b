// Stand-in for Unity's UnityEngine (not Unity's code): the life cycle, coroutines and the frame loop.
// The host (the example) builds scenes, registers them and calls Engine.Frame() once per frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		internal int guiDepth;
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.Start(this, routine); }
	}

	public class YieldInstruction { }
	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object wait;
		internal float resumeAt;
		internal int frame;
		internal bool done;
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}

	public static class Engine
	{
		public static List<GameObject> objects = new List<GameObject>();
		internal static List<Coroutine> routines = new List<Coroutine>();
		static List<Object> toDestroy = new List<Object>();
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		/// Scenes by build index, each builds its objects (Application.LoadLevel)
		public static Dictionary<int, Func<GameObject[]>> Scenes = new Dictionary<int, Func<GameObject[]>>();
		static List<KeyValuePair<int, AsyncOperation>> pendingLoads = new List<KeyValuePair<int, AsyncOperation>>();
		static int levelToLoad = -1;
		/// While true, new objects are not woken (prefabs and scenes under construction)
		public static bool Building;
		public static bool QuitRequested, QuitCancelled;
		public static int FrameCount;

		static IEnumerable<MonoBehaviour> Live()
		{
			List<MonoBehaviour> r = new List<MonoBehaviour>();
			foreach (GameObject g in objects.ToArray())
				if (g.awakened && g._active && !g.destroyed)
					foreach (Component c in g.components.ToArray())
						if (c is MonoBehaviour && !c.destroyed) r.Add((MonoBehaviour)c);
			return r;
		}

		internal static void NewObject(GameObject g)
		{
			objects.Add(g);
			g.awakened = !Building;
		}

		public static void AwakeTree(GameObject root)
		{
			List<GameObject> all = new List<GameObject>();
			Gather(root.transform, all);
			foreach (GameObject g in all) g.awakened = true;
			foreach (GameObject g in all)
				if (g._active && !g.destroyed)
					foreach (Component c in g.components.ToArray()) Awake(c);
		}

		static void Gather(Transform t, List<GameObject> all)
		{
			all.Add(t.gameObject);
			foreach (Transform c in t.children) Gather(c, all);
		}

		internal static void Awake(Component c)
		{
			MonoBehaviour m = c as MonoBehaviour;
			if (m == null || m.awoken || c.destroyed) return;
			m.awoken = true;
			Call(m, "Awake");
			if (m.enabled && !m.destroyed) Call(m, "OnEnable");
		}

		internal static void Activated(GameObject g)
		{
			if (!g.awakened) return;
			foreach (Component c in g.components.ToArray())
			{
				MonoBehaviour m = c as MonoBehaviour;
				if (m == null) continue;
				if (!m.awoken) Awake(m);
				else if (m.enabled) Call(m, "OnEnable");
			}
		}

		internal static void Deactivated(GameObject g)
		{
			if (!g.awakened) return;
			foreach (Component c in g.components.ToArray())
			{
				MonoBehaviour m = c as MonoBehaviour;
				if (m == null || !m.awoken) continue;
				routines.RemoveAll(r => r.owner == m);
				if (m.enabled) Call(m, "OnDisable");
			}
		}

		internal static void Destroy(Object o) { toDestroy.Add(o); }

		public static void DestroyNow(Object o)
		{
			if (!o) return;
			GameObject g = o as GameObject;
			if (g != null)
			{
				foreach (Transform c in g.transform.children.ToArray()) DestroyNow(c.gameObject);
				if (g._active) Deactivated(g);
				foreach (Component c in g.components) { if (g.awakened && c is MonoBehaviour) Call(c, "OnDestroy"); c.destroyed = true; }
				if (g.transform._parent != null) g.transform._parent.children.Remove(g.transform);
				g.destroyed = true;
				objects.Remove(g);
				return;
			}
			Component comp = o as Component;
			if (comp != null)
			{
				// A destroyed component gets OnDisable here but no OnDestroy, unlike Unity, which
				// calls OnDestroy on a destroyed MonoBehaviour.
				if (comp is MonoBehaviour && ((MonoBehaviour)comp).enabled && comp.gameObject._active) Call(comp, "OnDisable");
				routines.RemoveAll(r => r.owner == comp);
				comp.gameObject.components.Remove(comp);
			}
			o.destroyed = true;
		}

		public static object Call(object target, string method, params object[] args)
		{
			MethodInfo mi = Method(target.GetType(), method, args.Length);
			if (mi == null) return null;
			try
			{
				return mi.Invoke(target, mi.GetParameters().Length == 0 ? null : args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException.GetType().Name + ": " + e.InnerException.Message + "\n" + e.InnerException.StackTrace);
				return null;
			}
		}

		static MethodInfo Method(Type t, string name, int args)
		{
			string key = t.FullName + "." + name + "/" + args;
			MethodInfo mi;
			if (methods.TryGetValue(key, out mi)) return mi;
			for (Type b = t; b != null && mi == null; b = b.BaseType)
				foreach (MethodInfo m in b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && (m.GetParameters().Length == args || m.GetParameters().Length == 0)) { mi = m; break; }
			methods[key] = mi;
			return mi;
		}

		internal static void Send(GameObject g, string method, object value, bool hasValue)
		{
			foreach (Component c in g.components.ToArray())
				if (c is MonoBehaviour && !c.destroyed)
				{
					object r = hasValue ? Call(c, method, value) : Call(c, method);
					if (r is IEnumerator) ((MonoBehaviour)c).StartCoroutine((IEnumerator)r);
				}
		}

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine { owner = owner, routine = routine };
			routines.Add(co);
			Step(co);
			return co;
		}

		static void Step(Coroutine co)
		{
			co.frame = FrameCount;
			try
			{
				if (!co.routine.MoveNext()) { Finish(co); return; }
			}
			catch (Exception e)
			{
				Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
				Finish(co);
				return;
			}
			co.wait = co.routine.Current;
			if (co.wait is WaitForSeconds) co.resumeAt = Time.time + ((WaitForSeconds)co.wait).seconds;
		}

		static void Finish(Coroutine co) { co.done = true; routines.Remove(co); }

		static bool Ready(Coroutine co)
		{
			if (co.frame == FrameCount) return false;
			object w = co.wait;
			if (w is WaitForSeconds) return Time.time >= co.resumeAt - 1e-4f;
			if (w is Coroutine) return ((Coroutine)w).done;
			if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
			if (w is WWW) return ((WWW)w).isDone;
			return true;
		}

		/// One frame: Start, Update, coroutines, LateUpdate, OnGUI, then pending destroys and level loads
		public static void Frame()
		{
			FrameCount++;
			Time.time += Time.deltaTime;
			Input.BeginFrame();
			foreach (MonoBehaviour m in Live())
				if (m.enabled && !m.started && Alive(m)) { m.started = true; object r = Call(m, "Start"); if (r is IEnumerator) m.StartCoroutine((IEnumerator)r); }
			foreach (MonoBehaviour m in Live()) if (m.enabled && m.started && Alive(m)) Call(m, "Update");
			foreach (Coroutine co in routines.ToArray())
				if (!co.done && routines.Contains(co) && co.owner && co.owner.gameObject._active && Ready(co)) Step(co);
			foreach (MonoBehaviour m in Live()) if (m.enabled && m.started && Alive(m)) Call(m, "LateUpdate");
			GUI.BeginFrame();
			// OnGUI runs once per frame with a single event, unlike Unity, which calls it several
			// times a frame: for layout, for repaint and for each input event.
			foreach (MonoBehaviour m in Live().Where(x => x.enabled && x.started).OrderByDescending(x => x.guiDepth).ToArray())
			{
				// an object activated in this frame draws from the next one
				if (!Alive(m) || !m.enabled || m.gameObject.activatedFrame == FrameCount) continue;
				GUI.depth = m.guiDepth;
				GUI.Owner = m;
				Call(m, "OnGUI");
			}
			GUI.EndFrame();
			Input.EndFrame();
			foreach (Object o in toDestroy.ToArray()) DestroyNow(o);
			toDestroy.Clear();
			if (levelToLoad >= 0)
			{
				int i = levelToLoad;
				levelToLoad = -1;
				foreach (GameObject g in objects.ToArray()) if (g.transform._parent == null && g.awakened) DestroyNow(g);
				routines.Clear();
				Build(i);
			}
			foreach (KeyValuePair<int, AsyncOperation> p in pendingLoads.ToArray()) { Build(p.Key); p.Value.isDone = true; }
			pendingLoads.Clear();
		}

		/// a woken object of a loaded scene (not a prefab)
		public static bool IsLive(GameObject g) { return g.awakened && !g.destroyed; }

		static bool Alive(MonoBehaviour m) { return !m.destroyed && m.gameObject._active && !m.gameObject.destroyed; }

		/// Builds scene i and wakes its objects (what loading a scene does)
		public static void Build(int i)
		{
			Building = true;
			GameObject[] roots;
			try { roots = Scenes[i](); }
			finally { Building = false; }
			foreach (GameObject g in roots) AwakeTree(g);
		}

		internal static void LoadLevel(int i) { levelToLoad = i; }
		internal static AsyncOperation LoadAdditive(int i)
		{
			AsyncOperation op = new AsyncOperation();
			pendingLoads.Add(new KeyValuePair<int, AsyncOperation>(i, op));
			return op;
		}

		internal static void Quit()
		{
			QuitCancelled = false;
			foreach (MonoBehaviour m in Live()) Call(m, "OnApplicationQuit");
			if (!QuitCancelled) QuitRequested = true;
		}
	}
}
