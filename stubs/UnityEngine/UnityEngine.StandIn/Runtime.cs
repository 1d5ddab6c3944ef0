// Stand-in for Unity's native player loop (not an engine API): scene roots, the frame loop
// (Start, FixedUpdate + trigger physics, Update, coroutines, LateUpdate, end of frame, deferred
// Destroy, scene loads), life-cycle messages by reflection, Instantiate, placeholder filling.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine.StandIn
{
	public static class Runtime
	{
		// One frame is 1/30 s (the same value as Time.fixedDeltaTime, so one fixed step per frame).
		static readonly double FRAME = 1f / 30f;
		const BindingFlags ALL = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Assembly engine = typeof(Object).Assembly;

		public static TextWriter Out = Console.Out;
		// Builds the roots of the named scene (the player's scene table); called at the end of a frame.
		public static Action<string> SceneFactory;
		public static bool QuitRequested { get; private set; }

		internal static string st_Scene = "", st_PendingScene;
		static readonly List<Transform> roots = new List<Transform>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<BoxCollider> colliders = new List<BoxCollider>();
		static readonly List<Coroutine> routines = new List<Coroutine>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly ConcurrentQueue<Action> actions = new ConcurrentQueue<Action>();
		static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
		static HashSet<(BoxCollider, BoxCollider)> contacts = new HashSet<(BoxCollider, BoxCollider)>();
		static readonly HashSet<string> reported = new HashSet<string>();
		static bool bl_Building;
		static int it_Stage = 3;

		#region public: the player's and the SDK stand-ins' side
		public static void RequestQuit() { QuitRequested = true; }

		// Runs a on the main thread at the start of the next frame.
		public static void Enqueue(Action a) { actions.Enqueue(a); }

		public static GameObject[] Roots { get { return roots.Select(t => t.go).ToArray(); } }

		// A placeholder made for a scene's single GameObject reference (shown by `screen` when active).
		public static bool IsPanel(GameObject g) { return g.isPanel; }

		// The component already on g (no placeholder adding).
		public static Component Peek(GameObject g, Type type) { return g.Peek(type); }

		// A root object that hands out what code asks of it (scene content that is not written).
		public static GameObject MakePlaceholder(string name)
		{
			GameObject g = new GameObject(name, true);
			Attach(g, true, null);
			return g;
		}

		// Like Unity's collapsed console: the same exception from the same place prints once per scene.
		public static void Report(Exception e, string where)
		{
			string st = e.StackTrace;
			st = string.IsNullOrEmpty(st) ? "" : "\n  " + st.Split('\n')[0].Trim();
			string st_Line = "[exception] " + where + ": " + e.GetType().Name + ": " + e.Message + st;
			if (reported.Add(st_Line)) Out.WriteLine(st_Line);
		}

		/// <summary>
		/// Every call advances a fixed 1/30 s of game time, scaled by timeScale, and 1/30 s of real
		/// time; Unity measures deltaTime from the real length of each frame.
		/// </summary>
		public static void Step()
		{
			Time.it_Frame++;
			it_Stage = 0;
			Time.db_Delta = FRAME * Time.timeScale;
			Time.db_Time += Time.db_Delta;
			Time.db_Real += FRAME;
			Action a;
			for (int n = actions.Count; n > 0 && actions.TryDequeue(out a); n--)
			{
				try { a(); }
				catch (Exception e) { Report(e, a.Method.DeclaringType.Name + "." + a.Method.Name); }
			}
			StartPass();
			while (Time.db_Fixed + Time.fixedDeltaTime <= Time.db_Time + 1e-7)
			{
				Time.db_Fixed += Time.fixedDeltaTime;
				Time.bl_InFixed = true;
				try
				{
					Broadcast("FixedUpdate");
					Physics();
					RunRoutines(0);
				}
				finally { Time.bl_InFixed = false; }
			}
			StartPass();
			it_Stage = 1;
			Broadcast("Update");
			RunRoutines(1);
			Broadcast("LateUpdate");
			it_Stage = 2;
			RunRoutines(2);
			it_Stage = 3;
			FlushDestroys();
			if (st_PendingScene != null) LoadScene();
			behaviours.RemoveAll(b => b.IsDead);
			Input.EndFrame();
		}

		// A fresh start: every object is gone (and == null), time is 0, queues are empty.
		public static void Reset()
		{
			foreach (Transform t in roots) Kill(t);
			foreach (MonoBehaviour b in behaviours) Kill(b.go.tf);
			foreach (Object o in Resources.dt_Cache.Values) { if (o is GameObject) Kill(((GameObject)o).tf); else o.m_Destroyed = true; }
			roots.Clear(); behaviours.Clear(); colliders.Clear(); routines.Clear(); destroyQueue.Clear(); contacts.Clear();
			Resources.dt_Cache.Clear();
			reported.Clear();
			while (actions.TryDequeue(out _)) { }
			st_Scene = ""; st_PendingScene = null; QuitRequested = false; bl_Building = false; it_Stage = 3;
			Time.db_Time = Time.db_Fixed = Time.db_Real = 0; Time.it_Frame = 0; Time.timeScale = 1f; Time.bl_InFixed = false;
			Input.EndFrame();
			PlayerPrefs.Reload();
			Firebase.Messaging.FirebaseMessaging.Reset();
			Purchasing.UnityPurchasing.Reset();
		}
		#endregion

		#region objects
		static void Kill(Transform t)
		{
			t.go.m_Destroyed = true;
			foreach (Transform c in t.children) Kill(c);
		}

		internal static void Attach(GameObject g, bool rect, Transform parent)
		{
			Transform t = rect ? new RectTransform() : new Transform();
			t.go = g; g.tf = t; g.comps.Add(t);
			t.m_Parent = parent;
			if (parent != null) parent.children.Add(t);
			else if (!g.isAsset) roots.Add(t);
		}

		internal static List<Transform> SiblingsOfRoot(GameObject g) { return g.isAsset ? null : roots; }

		internal static GameObject MakeChild(GameObject parent, string name)
		{
			GameObject g = new GameObject(name, true);
			Attach(g, true, parent.tf);
			return g;
		}

		internal static Object MakeAsset(string name, Type t)
		{
			if (t == typeof(GameObject))
			{
				GameObject g = new GameObject(name, true) { isAsset = true };
				Attach(g, true, null);
				return g;
			}
			if (t.IsAbstract) return null;
			Object o = (Object)Activator.CreateInstance(t, true);
			o.m_Name = name;
			return o;
		}

		internal static bool CanAdd(Type t)
		{
			return typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters;
		}

		// A placeholder prefab asked for an abstract script type (BossControl) carries, as Unity's prefab
		// asset would, the concrete script its name names: the subclass "<prefab>Control" or "<prefab>".
		internal static Type Concrete(GameObject g, Type t)
		{
			if (!t.IsAbstract || !typeof(Component).IsAssignableFrom(t)) return t;
			string st = g.m_Name;
			while (st.EndsWith("(Clone)")) st = st.Substring(0, st.Length - 7).Trim();
			return t.Assembly.GetTypes().FirstOrDefault(s => t.IsAssignableFrom(s) && !s.IsAbstract && (s.Name == st + "Control" || s.Name == st)) ?? t;
		}

		// A prefab whose scripts are known (the player's prefab table) carries these and, asked for
		// another of the game's scripts, answers null as Unity does; engine components still grow.
		public static void Carries(GameObject g, params Type[] scripts)
		{
			foreach (Type t in scripts) if (g.Peek(t) == null) AddComponent(g, t);
			g.scriptsKnown = true;
		}

		internal static Component AddComponent(GameObject g, Type t)
		{
			if (typeof(Transform).IsAssignableFrom(t))
			{
				if (t == typeof(RectTransform) && !(g.tf is RectTransform)) ToRect(g);
				return g.tf;
			}
			if (!CanAdd(t)) { Out.WriteLine("[error] AddComponent: " + t + " is not a component type"); return null; }
			Component c = (Component)Activator.CreateInstance(t, true);
			c.go = g;
			g.comps.Add(c);
			Register(c);
			if (g.isPlaceholder) Fill(c);
			if (c is MonoBehaviour) Apply((MonoBehaviour)c);
			return c;
		}

		// Unity swaps the Transform for a RectTransform when a UI component asks for one.
		static void ToRect(GameObject g)
		{
			Transform o = g.tf;
			RectTransform r = new RectTransform { go = g, m_Parent = o.m_Parent };
			r.CopyFrom(o);
			r.children.AddRange(o.children);
			foreach (Transform c in r.children) c.m_Parent = r;
			List<Transform> l = o.Siblings;
			if (l != null) l[l.IndexOf(o)] = r;
			g.comps[g.comps.IndexOf(o)] = r;
			g.tf = r;
			o.m_Destroyed = true;
		}

		static void Register(Component c)
		{
			if (c is MonoBehaviour) behaviours.Add((MonoBehaviour)c);
			else if (c is BoxCollider) colliders.Add((BoxCollider)c);
		}

		internal static void DontDestroy(Object o)
		{
			// A child object is ignored silently here; Unity logs a warning that DontDestroyOnLoad
			// only works for root objects.
			GameObject g = o as GameObject ?? (o is Component ? ((Component)o).go : null);
			// Unity: only root objects survive a scene load.
			if (g != null && g.tf.m_Parent == null) g.dontDestroy = true;
		}

		static IEnumerable<GameObject> Active()
		{
			Stack<Transform> st = new Stack<Transform>();
			for (int i = roots.Count - 1; i >= 0; i--) st.Push(roots[i]);
			while (st.Count > 0)
			{
				Transform t = st.Pop();
				if (!t.go.m_Active || t.go.IsDead) continue;
				yield return t.go;
				for (int i = t.children.Count - 1; i >= 0; i--) st.Push(t.children[i]);
			}
		}

		internal static Object FindObjectOfType(Type type)
		{
			foreach (GameObject g in Active().ToList())
			{
				Component c = g.Peek(type);
				if (c != null) return c;
			}
			return null;
		}

		internal static List<T> FindAll<T>() where T : Component
		{
			return Active().Select(g => g.Peek(typeof(T)) as T).Where(c => (object)c != null).ToList();
		}

		internal static Component FindInChildren(GameObject g, Type type)
		{
			if (!g.activeInHierarchy) return null;
			Component c = g.Peek(type);
			if (c != null) return c;
			foreach (Transform t in g.tf.children.ToArray())
			{
				c = t.go.m_Active ? FindInChildren(t.go, type) : null;
				if (c != null) return c;
			}
			return null;
		}

		internal static T[] FindAllInChildren<T>(GameObject g, bool bl_Inactive)
		{
			List<GameObject> gos = new List<GameObject>();
			Collect(g.tf, gos);
			return gos.Where(x => bl_Inactive || x.activeInHierarchy).SelectMany(x => x.comps).Where(c => !c.m_Destroyed).OfType<T>().ToArray();
		}

		// A name, or a path "a/b" matched from the object upwards ("/a/b": a is a root).
		internal static GameObject FindGameObject(string name)
		{
			string[] st_Parts = name.TrimStart('/').Split('/');
			foreach (GameObject g in Active().ToList())
			{
				if (g.m_Name != st_Parts[st_Parts.Length - 1]) continue;
				Transform t = g.tf.m_Parent;
				int i = st_Parts.Length - 2;
				for (; i >= 0 && t != null && t.go.m_Name == st_Parts[i]; i--) t = t.m_Parent;
				if (i < 0 && (!name.StartsWith("/") || t == null)) return g;
			}
			return null;
		}

		internal static void Destroy(Object o)
		{
			if (o != null && !destroyQueue.Contains(o)) destroyQueue.Add(o);
		}

		static void FlushDestroys()
		{
			while (destroyQueue.Count > 0)
			{
				Object[] list = destroyQueue.ToArray();
				destroyQueue.Clear();
				foreach (Object o in list) DestroyNow(o);
			}
		}

		static void DestroyNow(Object o)
		{
			// Destroying a Transform does nothing here; Unity refuses it too, but logs an error
			// telling the caller to destroy the GameObject instead.
			if (o.IsDead || o is Transform) return;
			if (o is GameObject)
			{
				GameObject g = (GameObject)o;
				List<GameObject> gos = new List<GameObject>();
				Collect(g.tf, gos);
				List<MonoBehaviour> mbs = gos.SelectMany(x => x.comps).OfType<MonoBehaviour>().ToList();
				foreach (MonoBehaviour mb in mbs) if (mb.live) { mb.live = false; Call(mb, "OnDisable"); }
				foreach (MonoBehaviour mb in mbs) if (mb.awoken && !mb.m_Destroyed) Call(mb, "OnDestroy");
				foreach (GameObject x in gos) { x.m_Destroyed = true; foreach (Component c in x.comps) c.m_Destroyed = true; }
				foreach (MonoBehaviour mb in mbs) StopCoroutines(mb, c => true);
				List<Transform> l = g.tf.Siblings;
				if (l != null) l.Remove(g.tf);
			}
			else if (o is Component)
			{
				Component c = (Component)o;
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null)
				{
					if (mb.live) { mb.live = false; Call(mb, "OnDisable"); }
					if (mb.awoken) Call(mb, "OnDestroy");
					StopCoroutines(mb, x => true);
				}
				c.m_Destroyed = true;
				c.go.comps.Remove(c);
			}
			else o.m_Destroyed = true;
		}

		static void Collect(Transform t, List<GameObject> l)
		{
			l.Add(t.go);
			foreach (Transform c in t.children) Collect(c, l);
		}

		static void LoadScene()
		{
			string st_Name = st_PendingScene;
			st_PendingScene = null;
			foreach (Transform r in roots.ToArray()) if (!r.go.dontDestroy) DestroyNow(r.go);
			FlushDestroys();
			st_Scene = st_Name;
			reported.Clear();
			bl_Building = true;
			try { if (SceneFactory != null) SceneFactory(st_Name); }
			catch (Exception e) { Report(e, "SceneFactory(" + st_Name + ")"); }
			finally { bl_Building = false; }
			foreach (Transform r in roots.ToArray()) Refresh(r.go);
		}
		#endregion

		#region Instantiate: a copy of the hierarchy, references inside it point into the copy
		internal static Object Instantiate(Object original, Transform parent)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original is Component ? ((Component)original).go : null);
			if (src == null)
			{
				Object a = original.ShallowCopy();
				a.m_Name += "(Clone)";
				return a;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<Component> sources = new List<Component>();
			GameObject copy = CopyTree(src, map, sources);
			copy.m_Name = src.m_Name + "(Clone)";
			if (parent != null) { copy.tf.m_Parent = parent; parent.children.Add(copy.tf); }
			else { copy.tf.lp = src.tf.position; roots.Add(copy.tf); }
			foreach (Component s in sources) CopyFields(s, (Component)map[s], map);
			foreach (Component s in sources) Register((Component)map[s]);
			Refresh(copy);
			return original is Component ? (Object)map[original] : copy;
		}

		static GameObject CopyTree(GameObject s, Dictionary<object, object> map, List<Component> sources)
		{
			GameObject g = new GameObject(s.m_Name, s.isPlaceholder) { m_Active = s.m_Active, isPanel = s.isPanel, tag = s.tag, scriptsKnown = s.scriptsKnown };
			map[s] = g;
			foreach (Component c in s.comps)
			{
				if (c.m_Destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.go = g;
				g.comps.Add(n);
				map[c] = n;
				if (n is Transform) { g.tf = (Transform)n; g.tf.CopyFrom((Transform)c); }
				else sources.Add(c);
			}
			foreach (Transform ch in s.tf.children)
			{
				GameObject cg = CopyTree(ch.go, map, sources);
				cg.tf.m_Parent = g.tf;
				g.tf.children.Add(cg.tf);
			}
			return g;
		}

		// Like Unity's serializer: the game's scripts copy their public / [SerializeField] fields,
		// engine components their plain values; other fields keep the new instance's defaults.
		static void CopyFields(Component s, Component d, Dictionary<object, object> map)
		{
			// A field holding a [Serializable] class of the game's own gets the very same instance
			// in the copy, and class instances inside arrays and lists are shared the same way;
			// Unity's serializer gives the clone its own copies of such values.
			for (Type t = s.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				bool bl_Own = t.Assembly != engine;
				foreach (FieldInfo f in t.GetFields(ALL))
				{
					if (f.IsInitOnly || (bl_Own && !Serialized(f))) continue;
					object v = f.GetValue(s);
					if (v == null) continue;
					if (v is Object || v is string || v.GetType().IsValueType) f.SetValue(d, Remap(v, map));
					else if (v is Array)
					{
						Array a = (Array)((Array)v).Clone();
						for (int i = 0; i < a.Length; i++) a.SetValue(Remap(a.GetValue(i), map), i);
						f.SetValue(d, a);
					}
					else if (bl_Own && f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))
					{
						IList l = (IList)Activator.CreateInstance(f.FieldType);
						foreach (object x in (IList)v) l.Add(Remap(x, map));
						f.SetValue(d, l);
					}
					else if (bl_Own && f.FieldType.IsDefined(typeof(SerializableAttribute), false) && f.FieldType.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(f.FieldType))
						f.SetValue(d, v);
				}
			}
			if (s is Behaviour) ((Behaviour)d).m_Enabled = ((Behaviour)s).m_Enabled;
		}

		static object Remap(object v, Dictionary<object, object> map)
		{
			object m;
			return v is Object && map.TryGetValue(v, out m) ? m : v;
		}

		static bool Serialized(FieldInfo f)
		{
			// 0x80: [NonSerialized]
			return !f.IsStatic && !f.IsInitOnly && ((int)f.Attributes & 0x80) == 0 && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));
		}
		#endregion

		#region placeholders: a script added to a placeholder object gets its serialized fields filled
		static void Fill(Component c)
		{
			for (Type t = c.GetType(); t != null && t.Assembly != engine; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(ALL))
				{
					if (f.FieldType.IsValueType || !Serialized(f) || f.GetValue(c) != null) continue;
					object v = MakeValue(f.FieldType, f.Name, c.go);
					if (v != null) f.SetValue(c, v);
				}
		}

		static object MakeValue(Type ft, string name, GameObject owner)
		{
			if (ft == typeof(string)) return "";
			if (ft.IsArray)
			{
				Type e = ft.GetElementType();
				bool bl_Made = typeof(Object).IsAssignableFrom(e) && e.Assembly == engine && (e == typeof(GameObject) || !e.IsAbstract);
				Array a = Array.CreateInstance(e, bl_Made ? 10 : 0);
				for (int i = 0; i < a.Length; i++) a.SetValue(e == typeof(GameObject) ? Child(owner, name + "_" + i) : MakeValue(e, name + "_" + i, owner), i);
				return a;
			}
			if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(ft);
			if (!typeof(Object).IsAssignableFrom(ft)) return null;
			if (ft.Assembly != engine) return typeof(Component).IsAssignableFrom(ft) ? Script(ft, name, owner) : null;
			// A scene's single GameObject reference is a panel the code shows when needed: it starts hidden.
			if (ft == typeof(GameObject)) { GameObject g = Child(owner, name); g.m_Active = false; g.isPanel = true; return g; }
			if (typeof(Component).IsAssignableFrom(ft)) return CanAdd(ft) ? Child(owner, name).GetComponent(ft) : null;
			return MakeAsset(name, ft == typeof(Object) ? typeof(GameObject) : ft);
		}

		// A game script: the one in the owner's own hierarchy, else the scene's, else a new placeholder child.
		static object Script(Type ft, string name, GameObject owner)
		{
			Transform r = owner.tf;
			while (r.m_Parent != null) r = r.m_Parent;
			List<GameObject> gos = new List<GameObject>();
			Collect(r, gos);
			Component c = gos.Select(g => g.Peek(ft)).FirstOrDefault(x => (object)x != null) ?? (Component)FindObjectOfType(ft);
			return c ?? (CanAdd(ft) ? Child(owner, name).GetComponent(ft) : null);
		}

		static GameObject Child(GameObject owner, string name)
		{
			foreach (Transform t in owner.tf.children) if (t.go.m_Name == name) return t.go;
			return MakeChild(owner, name);
		}
		#endregion

		#region life cycle
		internal static void Refresh(GameObject g)
		{
			if (bl_Building || g.IsDead) return;
			List<GameObject> gos = new List<GameObject>();
			Collect(g.tf, gos);
			foreach (MonoBehaviour mb in gos.SelectMany(x => x.comps).OfType<MonoBehaviour>().ToList()) Apply(mb);
		}

		// Awake once the object is active, then OnEnable / OnDisable as active-and-enabled changes.
		internal static void Apply(MonoBehaviour mb)
		{
			if (bl_Building || mb.IsDead) return;
			bool bl_Act = mb.go.activeInHierarchy;
			if (bl_Act && !mb.awoken)
			{
				mb.awoken = true;
				Call(mb, "Awake");
				if (mb.IsDead) return;
				bl_Act = mb.go.activeInHierarchy;
			}
			bool bl_Want = bl_Act && mb.m_Enabled;
			if (bl_Want && !mb.live) { mb.live = true; Call(mb, "OnEnable"); }
			else if (!bl_Want && mb.live) { mb.live = false; Call(mb, "OnDisable"); }
			if (!bl_Act) StopCoroutines(mb, c => true);
		}

		static void StartPass()
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.live && !mb.started && !mb.IsDead) { mb.started = true; Call(mb, "Start"); }
		}

		static void Broadcast(string st_Message)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.live && mb.started && !mb.IsDead) Call(mb, st_Message);
		}

		static MethodInfo Message(Type type, string name)
		{
			MethodInfo m;
			if (messages.TryGetValue((type, name), out m)) return m;
			int it_Params = name.StartsWith("OnTrigger") ? 1 : 0;
			for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				m = t.GetMethods(ALL).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == it_Params);
			return messages[(type, name)] = m;
		}

		static void Call(MonoBehaviour mb, string name, object arg = null)
		{
			MethodInfo m = Message(mb.GetType(), name);
			if (m == null) return;
			// Any message method that returns IEnumerator runs as a coroutine here, Awake and
			// Update included; Unity allows this for Start and some event messages, but not for
			// Awake or Update.
			IEnumerator e = Invoke(mb, m, arg == null ? null : new object[] { arg }) as IEnumerator;
			if (e != null) StartCoroutine(mb, e, null);
		}

		internal static object Invoke(object target, MethodInfo m, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Report(e.InnerException ?? e, target.GetType().Name + "." + m.Name); }
			return null;
		}
		#endregion

		#region coroutines
		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator e, string name)
		{
			if (e == null) return null;
			if (mb.IsDead || !mb.go.activeInHierarchy)
			{
				Out.WriteLine("[error] Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = mb, routine = e, methodName = name };
			c.stack.Push(e);
			routines.Add(c);
			Advance(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour mb, Predicate<Coroutine> which)
		{
			foreach (Coroutine c in routines) if (c.owner == (object)mb && which(c)) c.done = true;
		}

		// Runs the routine to its next yield; a yielded IEnumerator runs nested at once.
		static void Advance(Coroutine c)
		{
			while (!c.done)
			{
				IEnumerator top = c.stack.Peek();
				bool bl_More;
				try { bl_More = top.MoveNext(); }
				catch (Exception ex)
				{
					string st_Type = top.GetType().Name;
					int i = st_Type.IndexOf('>');
					Report(ex, c.owner.GetType().Name + "." + (st_Type.StartsWith("<") && i > 0 ? st_Type.Substring(1, i - 1) : st_Type));
					c.done = true;
					break;
				}
				if (c.done) break;
				if (!bl_More)
				{
					c.stack.Pop();
					if (c.stack.Count == 0) c.done = true;
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator && !(y is CustomYieldInstruction)) { c.stack.Push((IEnumerator)y); continue; }
				c.wait = y;
				c.frame = Time.it_Frame;
				c.stage = it_Stage;
				if (y is WaitForSeconds) c.until = Time.db_Time + ((WaitForSeconds)y).seconds - 1e-6;
				else if (y is AsyncOperation)
				{
					// Unity keeps running frames while an operation is pending and resumes the
					// coroutine when it is done; here the frame blocks inside WaitForCompletion,
					// and the isDone check in Ready only comes on a later frame.
					try { ((AsyncOperation)y).WaitForCompletion(); }
					catch (Exception ex) { Report(ex, "AsyncOperation.WaitForCompletion"); }
				}
				break;
			}
		}

		// stage 0: after a fixed step, 1: after Update, 2: end of frame.
		static bool Ready(Coroutine c, int stage)
		{
			object w = c.wait;
			bool bl_Later = c.frame < Time.it_Frame;
			if (stage == 0) return w is WaitForFixedUpdate && bl_Later;
			if (stage == 2) return w is WaitForEndOfFrame && (bl_Later || c.stage < 2);
			if (w is WaitForFixedUpdate || w is WaitForEndOfFrame) return false;
			if (w is Coroutine) return ((Coroutine)w).done;
			if (!bl_Later) return false;
			if (w is WaitForSeconds) return Time.db_Time >= c.until;
			if (w is CustomYieldInstruction) return !((CustomYieldInstruction)w).keepWaiting;
			if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
			return true;
		}

		static void RunRoutines(int stage)
		{
			foreach (Coroutine c in routines.ToArray())
			{
				if (c.done) continue;
				if (c.owner.IsDead || !c.owner.go.activeInHierarchy) { c.done = true; continue; }
				bool bl_Ready;
				try { bl_Ready = Ready(c, stage); }
				catch (Exception e) { Report(e, c.owner.GetType().Name + ".yield"); c.done = true; continue; }
				if (bl_Ready) Advance(c);
			}
			routines.RemoveAll(c => c.done);
		}
		#endregion

		#region physics: overlapping box triggers
		static void Physics()
		{
			colliders.RemoveAll(c => c.IsDead);
			List<BoxCollider> act = colliders.Where(c => c.enabled && c.go.activeInHierarchy).ToList();
			Vector3[] v3_Center = new Vector3[act.Count], v3_Half = new Vector3[act.Count];
			for (int i = 0; i < act.Count; i++)
			{
				Transform t = act[i].transform;
				// The box ignores rotation: the centre offset and the extents are scaled by
				// lossyScale only and compared as axis-aligned boxes, whereas Unity's BoxCollider
				// turns with its Transform.
				Vector3 s = t.lossyScale, z = Vector3.Scale(act[i].size, s);
				v3_Center[i] = t.position + Vector3.Scale(act[i].center, s);
				v3_Half[i] = new Vector3(Math.Abs(z.x), Math.Abs(z.y), Math.Abs(z.z)) / 2f;
			}
			HashSet<(BoxCollider, BoxCollider)> now = new HashSet<(BoxCollider, BoxCollider)>();
			for (int i = 0; i < act.Count; i++)
				for (int j = i + 1; j < act.Count; j++)
				{
					Vector3 d = v3_Center[i] - v3_Center[j], h = v3_Half[i] + v3_Half[j];
					// Any two overlapping enabled boxes on different objects raise trigger
					// messages here; Unity needs a Rigidbody on at least one of them and at least
					// one collider marked as trigger. Boxes that merely touch do not overlap here,
					// since the comparison is strict.
					if (act[i].go != act[j].go && Math.Abs(d.x) < h.x && Math.Abs(d.y) < h.y && Math.Abs(d.z) < h.z)
						now.Add((act[i], act[j]));
				}
			HashSet<(BoxCollider, BoxCollider)> before = contacts;
			contacts = now;
			foreach ((BoxCollider a, BoxCollider b) in now.ToList())
			{
				string st_Message = before.Contains((a, b)) ? "OnTriggerStay" : "OnTriggerEnter";
				Send(a, st_Message, b);
				Send(b, st_Message, a);
			}
			foreach ((BoxCollider a, BoxCollider b) in before)
				if (!now.Contains((a, b)) && Alive(a) && Alive(b)) { Send(a, "OnTriggerExit", b); Send(b, "OnTriggerExit", a); }
		}

		static bool Alive(Collider c) { return !c.IsDead && c.enabled && c.go.activeInHierarchy; }

		// To the collider's object and, as Unity does, to the object of the Rigidbody it belongs to.
		static void Send(Collider c, string st_Message, Collider other)
		{
			if (!Alive(c)) return;
			SendTo(c.go, st_Message, other);
			if (c.go.Peek(typeof(Rigidbody)) != null) return;
			for (Transform t = c.transform.m_Parent; t != null; t = t.m_Parent)
				if (t.go.Peek(typeof(Rigidbody)) != null) { SendTo(t.go, st_Message, other); break; }
		}

		static void SendTo(GameObject g, string st_Message, Collider other)
		{
			foreach (MonoBehaviour mb in g.comps.OfType<MonoBehaviour>().ToArray())
				if (mb.awoken && !mb.IsDead) Call(mb, st_Message, other);
		}
		#endregion
	}
}
