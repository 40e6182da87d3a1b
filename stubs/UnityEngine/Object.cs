// Stand-in for Unity's UnityEngine (not Unity's code): objects, game objects, components and cloning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Imitates Unity's object model: a GameObject keeps a component list whose first entry is its
	/// Transform, Object equality treats destroyed objects as null, and Clone copies a hierarchy,
	/// then rewrites serialized fields through a map from originals to copies so references inside
	/// the tree point at the clones before Engine awakens the copy.
	/// </summary>
	public class Object
	{
		internal bool destroyed;
		string _name;
		public virtual string name { get { return _name; } set { _name = value; } }

		static bool IsNull(Object o) { return (object)o == null || o.destroyed; }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public static bool operator ==(Object a, Object b) { return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && IsNull(this); }
		public override int GetHashCode() { return base.GetHashCode(); }
		/// <summary>
		/// Returns the bare name, while Unity's ToString adds the type in brackets after the name.
		/// </summary>
		public override string ToString() { return name; }

		public static Object Instantiate(Object original) { return Clone.Instantiate(original); }
		public static void Destroy(Object o) { if (o) Engine.Destroy(o); }
		public static void DestroyImmediate(Object o) { if (o) Engine.Destroy(o); }
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool _active = true;
		internal bool awakened;
		internal int activatedFrame = -1;
		public int layer;

		public GameObject(string name)
		{
			this.name = name;
			Engine.NewObject(this);
			AddComponent<Transform>();
		}
		internal GameObject(string name, bool register) { this.name = name; }

		public Transform transform { get { return (Transform)components[0]; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		public bool active
		{
			get { return _active; }
			set
			{
				if (_active == value) return;
				_active = value;
				if (value) activatedFrame = Engine.FrameCount;
				if (value) Engine.Activated(this); else Engine.Deactivated(this);
			}
		}
		public void SetActiveRecursively(bool value)
		{
			active = value;
			foreach (Transform c in transform.children.ToArray()) c.gameObject.SetActiveRecursively(value);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type t)
		{
			Component c = (Component)Activator.CreateInstance(t, true);
			c.gameObject = this;
			components.Add(c);
			if (t != typeof(Transform) && awakened && _active) Engine.Awake(c);
			return c;
		}
		public Component GetComponent(Type t)
		{
			foreach (Component c in components) if (t.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Component[] GetComponents(Type t) { return components.FindAll(c => t.IsInstanceOfType(c) && !c.destroyed).ToArray(); }
		public Component[] GetComponentsInChildren(Type t, bool includeInactive)
		{
			List<Component> r = new List<Component>();
			Collect(t, includeInactive, r);
			return r.ToArray();
		}
		public Component GetComponentInChildren(Type t)
		{
			Component[] r = GetComponentsInChildren(t, false);
			return r.Length > 0 ? r[0] : null;
		}
		void Collect(Type t, bool includeInactive, List<Component> r)
		{
			if (!includeInactive && !_active) return;
			r.AddRange(GetComponents(t));
			foreach (Transform c in transform.children) c.gameObject.Collect(t, includeInactive, r);
		}

		/// <summary>
		/// The options argument is ignored here, while in Unity RequireReceiver makes a message
		/// that no component handles report an error.
		/// </summary>
		public void SendMessage(string method, object value, SendMessageOptions options) { Engine.Send(this, method, value, true); }
		public void SendMessage(string method, object value) { Engine.Send(this, method, value, true); }
		public void SendMessage(string method, SendMessageOptions options) { Engine.Send(this, method, null, false); }

		public static GameObject Find(string name)
		{
			// Only an exact name match is tried, while Unity's GameObject.Find also treats a name
			// containing '/' as a path through the hierarchy.
			foreach (GameObject g in Engine.objects) if (g.name == name && g._active && !g.destroyed) return g;
			return null;
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public Transform transform { get { return gameObject.transform; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public Collider collider { get { return gameObject.collider; } }
		public Camera camera { get { return gameObject.camera; } }
		public AudioSource audio { get { return gameObject.audio; } }
		public Component GetComponent(Type t) { return gameObject.GetComponent(t); }
		public Component[] GetComponents(Type t) { return gameObject.GetComponents(t); }
		public Component[] GetComponentsInChildren(Type t, bool includeInactive) { return gameObject.GetComponentsInChildren(t, includeInactive); }
		public Component GetComponentInChildren(Type t) { return gameObject.GetComponentInChildren(t); }
		public void SendMessage(string method, object value, SendMessageOptions options) { gameObject.SendMessage(method, value, options); }
		public void SendMessage(string method, SendMessageOptions options) { gameObject.SendMessage(method, options); }
	}

	public class Behaviour : Component
	{
		bool _enabled = true;
		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				if (!value && gameObject != null && gameObject.active) Engine.Call(this, "OnDisable");
				if (value && gameObject != null && gameObject.active) Engine.Call(this, "OnEnable");
			}
		}
	}

	// Instantiate: clones a hierarchy and points the references inside it at the clones
	static class Clone
	{
		public static Object Instantiate(Object original)
		{
			GameObject root = original is GameObject ? (GameObject)original : ((Component)original).gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CloneTree(root, null, map);
			copy.name = root.name + "(Clone)";
			foreach (KeyValuePair<object, object> p in new List<KeyValuePair<object, object>>(map))
			{
				if (p.Key is Component && !(p.Key is Transform)) CopyFields(p.Key, p.Value, map);
			}
			Transform rt = copy.transform;
			rt.localPosition = root.transform.position; rt.localRotation = root.transform.rotation; rt.localScale = root.transform.localScale;
			Engine.AwakeTree(copy);
			return original is GameObject ? copy : (Object)map[original];
		}

		static GameObject CloneTree(GameObject g, Transform parent, Dictionary<object, object> map)
		{
			GameObject c = new GameObject(g.name, false);
			c.layer = g.layer;
			c._active = g._active;
			map[g] = c;
			foreach (Component comp in g.components)
			{
				Component n = (Component)Activator.CreateInstance(comp.GetType(), true);
				n.gameObject = c;
				c.components.Add(n);
				map[comp] = n;
				if (comp is Behaviour) ((Behaviour)n).enabled = ((Behaviour)comp).enabled;
			}
			Transform t = g.transform, ct = c.transform;
			ct.localPosition = t.localPosition; ct.localRotation = t.localRotation; ct.localScale = t.localScale;
			if (parent != null) { ct._parent = parent; parent.children.Add(ct); }
			Engine.objects.Add(c);
			foreach (Transform child in t.children) CloneTree(child.gameObject, ct, map);
			return c;
		}

		// the fields Unity's serializer keeps: public or [SerializeField], of a type it can store
		static bool Serialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsLiteral || f.IsInitOnly || f.IsNotSerialized) return false;
			return (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null) && Storable(f.FieldType);
		}

		static bool Storable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.Namespace == "UnityEngine" || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return Storable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Storable(t.GetGenericArguments()[0]);
			return t.IsClass && t.IsSerializable && t.Namespace == null;
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			for (Type t = from.GetType(); t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (Serialized(f)) f.SetValue(to, Map(f.GetValue(from), map));
		}

		static object Map(object v, Dictionary<object, object> map)
		{
			// A null field stays null in the clone, while Unity's serializer gives a null field of
			// a plain serializable class a new instance.
			if (v == null) return null;
			object m;
			// A plain object reached twice maps to one shared copy here, while Unity's serializer
			// stores such objects inline, so each field gets its own copy.
			if (map.TryGetValue(v, out m)) return m;
			Type t = v.GetType();
			if (v is Object || t.IsValueType || t == typeof(string) || t.Namespace == "UnityEngine") return v;
			if (t.IsArray)
			{
				Array a = (Array)v, c = Array.CreateInstance(t.GetElementType(), a.Length);
				map[v] = c;
				for (int i = 0; i < a.Length; i++) c.SetValue(Map(a.GetValue(i), map), i);
				return c;
			}
			if (v is IList && t.IsGenericType)
			{
				IList c = (IList)Activator.CreateInstance(t);
				map[v] = c;
				foreach (object o in (IList)v) c.Add(Map(o, map));
				return c;
			}
			object copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
			map[v] = copy;
			CopyFields(v, copy, map);
			return copy;
		}
	}

	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public class AddComponentMenu : Attribute { public AddComponentMenu(string menu) { } }
}
