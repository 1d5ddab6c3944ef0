// Stand-in for Unity's player: opens scenes from its scene table, runs the frame loop and takes the
// typed commands the README lists (wait, call, set, click, back, tap, push, screen, scene, quit).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;

public class GamePlayer
{
	// The player's only knowledge of scenes: each scene's manager script.
	static readonly Dictionary<string, string> dt_Scenes = new Dictionary<string, string>
	{
		{ "Loading", "LoadingManager" }, { "Intro", "IntroManager" }, { "Main2", "MainManager" }, { "Chr2", "ChrManager" },
		{ "ComEdit", "ComEditManager" }, { "PrepareToWork", "PrepareToWorkManager" }, { "PrepareToPVE", "PrepareToPVEManager" },
		{ "PrepareToAngelCom", "PrepareToAngelComManager" }, { "GoToWork", "GoToWorkManager" }, { "Profile", "ProfileManager" },
		{ "RuleTheWorld", "RuleTheWorldManager" }, { "Friend", "FriendManager" }
	};
	// Scripts that a prefab or a scene's object carries in Unity's files and no code adds itself:
	// prefab path, or "<scene>:<manager's field>[/<child index>…]" → the game's script. (Story entry 0
	// is the intro replay, StoryItemControl's default values.)
	static readonly Dictionary<string, string> dt_Carried = new Dictionary<string, string>
	{
		{ "Prefabs/UIs/BackKey", "BackKeyControl" }, { "Prefabs/UIs/Attendance", "AttendanceControl" },
		{ "Main2:go_Setup", "SetupControl" }, { "Main2:go_Story/0/2/0/0/0", "StoryItemControl" }
	};
	// Rows a scene holds where the code's data must match their number (placeholders would make ten
	// array elements and no children): the four rivals' panels, the six devil ranks, the devil king and
	// eight characters; the angel tower's two headers and eight order slots, its eight pickable runners.
	static readonly Dictionary<string, int> dt_SceneRows = new Dictionary<string, int>
	{
		{ "GoToWorkManager.tf_YourDataList", 4 }, { "PrepareToPVEManager.tf_RankList", 6 }, { "PrepareToPVEManager.tf_UserChrRankList", 9 },
		{ "PrepareToAngelComManager.tf_SelectedList", 10 }, { "PrepareToAngelComManager.tf_SelectList", 8 }
	};
	// Scene objects that the scene holds inside another: "<manager>.<field>" → the manager's fields placed in it, in
	// order (RuleTheWorld's three friend dividers, the last children of the rank list that its setData keeps).
	static readonly Dictionary<string, string[]> dt_SceneChildren = new Dictionary<string, string[]>
	{
		{ "RuleTheWorldManager.rt_SurroundRankList", new[] { "rt_FriendDivider", "rt_FacebookFriendDivider", "rt_TwitterFriendDivider" } }
	};
	static readonly Assembly game = Assembly.Load("Assembly-CSharp");

	readonly TextWriter tw;
	bool bl_Quit;

	public GamePlayer(TextWriter output) { tw = output; Runtime.Out = output; }

	public bool Quit { get { return bl_Quit || Runtime.QuitRequested; } }

	// A fresh engine, scene Loading opened, its first frames run.
	public void Start()
	{
		Runtime.Reset();
		Runtime.Out = tw;
		Runtime.SceneFactory = BuildScene;
		RunPrefabs.Fill();
		bl_Quit = false;
		foreach (KeyValuePair<string, string> kv in dt_Carried.Where(kv => !kv.Key.Contains(':')))
			((GameObject)Resources.Load(kv.Key)).AddComponent(game.GetType(kv.Value));
		SceneManager.LoadScene("Loading");
		Frames(3);
	}

	void BuildScene(string st_Name)
	{
		RunPrefabs.SceneRoots(st_Name);
		GameObject go_UI = Runtime.MakePlaceholder("UI");
		go_UI.AddComponent<Canvas>();
		go_UI.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height);
		GameObject go_Camera = Runtime.MakePlaceholder("Main Camera");
		go_Camera.tag = "MainCamera";
		go_Camera.AddComponent<Camera>();
		string st_Manager;
		Type t = dt_Scenes.TryGetValue(st_Name, out st_Manager) ? game.GetType(st_Manager) : null;
		if (t == null) { tw.WriteLine("[error] scene " + st_Name + " has no manager script"); return; }
		Component c_Manager = Runtime.MakePlaceholder(st_Manager).AddComponent(t);
		foreach (KeyValuePair<string, string> kv in dt_Carried.Where(kv => kv.Key.StartsWith(st_Name + ":")))
		{
			string[] st_Path = kv.Key.Substring(st_Name.Length + 1).Split('/');
			Transform tf = ((GameObject)t.GetField(st_Path[0]).GetValue(c_Manager)).transform;
			foreach (string st_Child in st_Path.Skip(1)) tf = tf.GetChild(int.Parse(st_Child));
			tf.gameObject.AddComponent(game.GetType(kv.Value));
		}
		foreach (KeyValuePair<string, string[]> kv in dt_SceneChildren.Where(kv => kv.Key.StartsWith(st_Manager + ".")))
		{
			Transform tf = ((Component)t.GetField(kv.Key.Substring(st_Manager.Length + 1)).GetValue(c_Manager)).transform;
			foreach (string st_Field in kv.Value) ((Component)t.GetField(st_Field).GetValue(c_Manager)).transform.SetParent(tf);
		}
		foreach (KeyValuePair<string, int> kv in dt_SceneRows.Where(kv => kv.Key.StartsWith(st_Manager + ".")))
		{
			FieldInfo f = t.GetField(kv.Key.Substring(st_Manager.Length + 1));
			if (f.GetValue(c_Manager) is Transform) ((Transform)f.GetValue(c_Manager)).GetChild(kv.Value - 1);
			else
			{
				Array a = (Array)f.GetValue(c_Manager), b = Array.CreateInstance(a.GetType().GetElementType(), kv.Value);
				Array.Copy(a, b, kv.Value);
				for (int i = kv.Value; i < a.Length; i++) UnityEngine.Object.Destroy(((Component)a.GetValue(i)).gameObject);
				f.SetValue(c_Manager, b);
			}
		}
	}

	void Frames(int n)
	{
		for (int i = 0; i < n && !Quit; i++) Runtime.Step();
	}

	public void Execute(string line)
	{
		line = line.Trim();
		if (line.Length == 0 || line.StartsWith("#")) return;
		int i = line.IndexOfAny(new[] { ' ', '\t' });
		string st_Cmd = i < 0 ? line : line.Substring(0, i), st_Rest = i < 0 ? "" : line.Substring(i + 1).Trim();
		try
		{
			switch (st_Cmd)
			{
				case "quit": bl_Quit = true; return;
				case "wait": Frames(Math.Max(1, (int)Math.Ceiling(float.Parse(st_Rest, CultureInfo.InvariantCulture) * 30f - 1e-3))); return;
				case "call": Call(st_Rest); break;
				case "set": Set(st_Rest); break;
				case "click": Click(st_Rest); break;
				case "back": Input.PressKeyForOneFrame(KeyCode.Escape); break;
				case "tap":
					string[] st_Xy = Split(st_Rest);
					Input.TapForOneFrame(float.Parse(st_Xy[0], CultureInfo.InvariantCulture), float.Parse(st_Xy[1], CultureInfo.InvariantCulture));
					break;
				case "push": Firebase.Messaging.FirebaseMessaging.Deliver(ParsePush(st_Rest)); break;
				case "screen": PrintScreen(); break;
				case "scene": tw.WriteLine(SceneManager.GetActiveScene().name); break;
				default: tw.WriteLine("[error] unknown command: " + line); break;
			}
		}
		catch (Exception e)
		{
			tw.WriteLine("[error] " + st_Cmd + ": " + e.Message);
		}
		Frames(1);
	}

	static string[] Split(string s) { return s.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries); }

	// The active component of a game (or engine) script type; "Type[n]" is the n-th active one in
	// hierarchy order (0 first), as a tap on one row of a list.
	static Component Target(string st_Type)
	{
		int n = -1, k = st_Type.IndexOf('[');
		if (k > 0) { n = int.Parse(st_Type.Substring(k + 1).TrimEnd(']'), CultureInfo.InvariantCulture); st_Type = st_Type.Substring(0, k); }
		Type t = game.GetType(st_Type) ?? typeof(GameObject).Assembly.GetTypes().FirstOrDefault(x => x.Name == st_Type);
		if (t == null) throw new Exception("no type " + st_Type);
		Component c = n < 0 ? UnityEngine.Object.FindObjectOfType(t) as Component
			: Runtime.Roots.SelectMany(g => Shown(g.transform)).Select(g => Runtime.Peek(g, t)).Where(x => x != null).ElementAtOrDefault(n);
		if (c == null) throw new Exception("no active " + st_Type + (n < 0 ? "" : "[" + n + "]"));
		return c;
	}

	static IEnumerable<GameObject> Shown(Transform t)
	{
		if (!t.gameObject.activeSelf) yield break;
		yield return t.gameObject;
		for (int i = 0; i < t.childCount; i++) foreach (GameObject g in Shown(t.GetChild(i))) yield return g;
	}

	void Call(string st_Rest)
	{
		string[] st_Args = Split(st_Rest);
		int i = st_Args[0].LastIndexOf('.'); // the type may carry its namespace
		if (i < 0) throw new Exception("expected <Type>.<Method>");
		string st_Method = st_Args[0].Substring(i + 1);
		Component c = Target(st_Args[0].Substring(0, i));
		List<string> args = st_Args.Skip(1).ToList();
		MethodInfo m = c.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
			.Where(x => x.Name == st_Method).OrderBy(x => Math.Abs(x.GetParameters().Length - args.Count))
			.FirstOrDefault(x => x.GetParameters().Length == args.Count || (x.GetParameters().Length > 0 && x.GetParameters().Length < args.Count && x.GetParameters().Last().ParameterType == typeof(string)));
		// An animation event may name a private method of the script or its base (BossControl.TransformFinish).
		for (Type x = c.GetType(); m == null && x != null; x = x.BaseType)
			m = x.GetMethods(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly).FirstOrDefault(y => y.Name == st_Method && y.GetParameters().Length == args.Count);
		if (m == null) throw new Exception("no public " + st_Args[0] + " taking " + args.Count + " argument(s)");
		ParameterInfo[] ps = m.GetParameters();
		if (ps.Length < args.Count)
		{
			string st_Last = string.Join(" ", args.Skip(ps.Length - 1));
			args = args.Take(ps.Length - 1).Concat(new[] { st_Last }).ToList();
		}
		object[] values = ps.Select((p, n) => Convert(args[n], p.ParameterType)).ToArray();
		object r = null;
		try { r = m.Invoke(m.IsStatic ? null : c, values); }
		catch (TargetInvocationException e) { Runtime.Report(e.InnerException ?? e, c.GetType().Name + "." + m.Name); }
		if (r is IEnumerator && c is MonoBehaviour) ((MonoBehaviour)c).StartCoroutine((IEnumerator)r);
	}

	void Set(string st_Rest)
	{
		int i = st_Rest.IndexOfAny(new[] { ' ', '\t' });
		string[] st_Path = (i < 0 ? st_Rest : st_Rest.Substring(0, i)).Split('.');
		string st_Text = i < 0 ? "" : st_Rest.Substring(i + 1);
		object o = Target(st_Path[0]);
		for (int n = 1; n < st_Path.Length; n++)
		{
			if (o == null || (o is UnityEngine.Object && (UnityEngine.Object)o == null)) throw new Exception(string.Join(".", st_Path.Take(n)) + " is null");
			MemberInfo mi = Member(o.GetType(), st_Path[n]);
			if (mi == null) throw new Exception("no member " + st_Path[n] + " on " + o.GetType().Name);
			FieldInfo f = mi as FieldInfo;
			PropertyInfo p = mi as PropertyInfo;
			if (n < st_Path.Length - 1) { o = f != null ? f.GetValue(o) : p.GetValue(o); continue; }
			if (f != null) f.SetValue(o, Convert(st_Text, f.FieldType));
			else p.SetValue(o, Convert(st_Text, p.PropertyType));
		}
	}

	static MemberInfo Member(Type t, string st_Name)
	{
		const BindingFlags ALL = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly;
		for (; t != null; t = t.BaseType)
		{
			MemberInfo mi = (MemberInfo)t.GetField(st_Name, ALL) ?? t.GetProperty(st_Name, ALL);
			if (mi != null) return mi;
		}
		return null;
	}

	static object Convert(string s, Type t)
	{
		if (t == typeof(string)) return s;
		if (t.IsEnum) return Enum.Parse(t, s, true);
		if (t == typeof(bool)) return s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase);
		// "null" for an object argument (a drag's PointerEventData: no pointer headless); "x,y[,z]" a position
		if (s == "null" && !t.IsValueType) return null;
		if (t == typeof(Vector3))
		{
			float[] fl = s.Split(',').Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
			return new Vector3(fl[0], fl[1], fl.Length > 2 ? fl[2] : 0f);
		}
		return System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
	}

	void Click(string st_Path)
	{
		GameObject g = GameObject.Find(st_Path);
		Button b = g == null ? null : Runtime.Peek(g, typeof(Button)) as Button;
		if (b == null) { tw.WriteLine("[error] click: no active button at " + st_Path); return; }
		if (!b.interactable || !b.enabled) { tw.WriteLine("[click] " + st_Path + " is not interactable"); return; }
		try { b.onClick.Invoke(); }
		catch (Exception e) { Runtime.Report(e, "Button.onClick " + st_Path); }
	}

	// key=value pairs; a word without '=' continues the previous value ("title=Hello there").
	static Dictionary<string, string> ParsePush(string st_Rest)
	{
		Dictionary<string, string> dt = new Dictionary<string, string>();
		string st_Key = null;
		foreach (string w in Split(st_Rest))
		{
			int i = w.IndexOf('=');
			if (i > 0) { st_Key = w.Substring(0, i); dt[st_Key] = w.Substring(i + 1); }
			else if (st_Key != null) dt[st_Key] += " " + w;
		}
		return dt;
	}

	void PrintScreen()
	{
		tw.WriteLine("scene: " + SceneManager.GetActiveScene().name);
		foreach (GameObject g in Runtime.Roots) Print(g.transform, g.name);
	}

	void Print(Transform t, string st_Path)
	{
		if (!t.gameObject.activeSelf) return;
		Text tx = Runtime.Peek(t.gameObject, typeof(Text)) as Text;
		if (tx != null && tx.enabled && tx.text.Length > 0)
			tw.WriteLine(st_Path + " = \"" + tx.text.Replace("\r\n", "\\n").Replace("\n", "\\n") + "\"");
		if (Runtime.Peek(t.gameObject, typeof(Button)) != null) tw.WriteLine("[button] " + st_Path);
		else if (Runtime.IsPanel(t.gameObject)) tw.WriteLine("[panel] " + st_Path);
		for (int i = 0; i < t.childCount; i++) Print(t.GetChild(i), st_Path + "/" + t.GetChild(i).name);
	}
}
