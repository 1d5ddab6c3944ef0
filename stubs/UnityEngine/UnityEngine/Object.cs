// Stand-in for UnityEngine.Object, GameObject, Component and Behaviour: names, Unity's null for
// destroyed objects, components, activation, and the placeholder objects that stand for scene and
// prefab content (they add the components and children that code asks them for).
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public class Object
	{
		internal string m_Name = "";
		internal bool m_Destroyed;

		internal virtual bool IsDead { get { return m_Destroyed; } }
		internal virtual string GetName() { return m_Name; }
		internal virtual void SetName(string value) { m_Name = value; }
		internal Object ShallowCopy() { return (Object)MemberwiseClone(); }

		public string name { get { return GetName(); } set { SetName(value); } }

		public static bool operator ==(Object a, Object b)
		{
			bool bl_A = (object)a == null || a.IsDead, bl_B = (object)b == null || b.IsDead;
			if (bl_A || bl_B) return bl_A && bl_B;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static void Destroy(Object obj) { Runtime.Destroy(obj); }
		public static void DontDestroyOnLoad(Object target) { Runtime.DontDestroy(target); }
		public static Object FindObjectOfType(Type type) { return Runtime.FindObjectOfType(type); }
		public static Object Instantiate(Object original) { return Runtime.Instantiate(original, null); }
		public static Object Instantiate(Object original, Transform parent) { return Runtime.Instantiate(original, parent); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Runtime.Instantiate(original, null); }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		internal Transform tf;
		internal bool m_Active = true, isPlaceholder, isAsset, dontDestroy, isPanel, scriptsKnown;
		string m_Tag = "Untagged";

		public GameObject()
		{
			m_Name = "New Game Object";
			Runtime.Attach(this, false, null);
		}

		internal GameObject(string name, bool placeholder) { m_Name = name; isPlaceholder = placeholder; }

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return tf; } }
		/// <summary>
		/// Any string is accepted here; Unity throws for a tag that is not defined in the tag
		/// manager.
		/// </summary>
		public string tag { get { return m_Tag; } set { m_Tag = value; } }
		public bool activeSelf { get { return m_Active; } }

		public bool activeInHierarchy
		{
			get
			{
				if (IsDead) return false;
				Transform t = tf;
				for (; ; t = t.m_Parent)
				{
					if (!t.go.m_Active) return false;
					if (t.m_Parent == null) return !t.go.isAsset;
				}
			}
		}

		public void SetActive(bool value)
		{
			if (m_Active == value) return;
			m_Active = value;
			Runtime.Refresh(this);
		}

		public static GameObject Find(string name) { return Runtime.FindGameObject(name); }

		internal Component Peek(Type type)
		{
			foreach (Component c in comps)
				if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public Component AddComponent(Type componentType) { return Runtime.AddComponent(this, componentType); }
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			Component c = Peek(type);
			if (c == null && isPlaceholder) type = Runtime.Concrete(this, type);
			// Unlike Unity's null, a placeholder adds the missing component, unless Runtime.CanAdd
			// refuses the type or scriptsKnown is set and the type lies outside the engine's
			// assembly.
			if (c == null && isPlaceholder && Runtime.CanAdd(type) && !(scriptsKnown && type.Assembly != typeof(Object).Assembly)) c = AddComponent(type);
			return c;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public T GetComponentInChildren<T>()
		{
			Component c = Runtime.FindInChildren(this, typeof(T));
			Type type = c == null && isPlaceholder ? Runtime.Concrete(this, typeof(T)) : typeof(T);
			// A miss on a placeholder adds the component to this object itself, without the
			// scriptsKnown check; Unity returns null.
			if (c == null && isPlaceholder && Runtime.CanAdd(type)) c = AddComponent(type);
			return (T)(object)c;
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Runtime.FindAllInChildren<T>(this, includeInactive); }
	}

	public class Component : Object
	{
		internal GameObject go;

		internal override bool IsDead { get { return m_Destroyed || (object)go == null || go.m_Destroyed; } }
		internal override string GetName() { return go.m_Name; }
		internal override void SetName(string value) { go.m_Name = value; }

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.tf; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (this is MonoBehaviour) Runtime.Apply((MonoBehaviour)this);
			}
		}
	}

	public class UnityException : Exception
	{
		public UnityException(string message) : base(message) { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }
}
