// Stand-in for Unity's player: opens scenes from its scene table, runs the frame loop and takes the
// typed commands of design.md (wait, call, set, click, back, tap, push, screen, scene, quit).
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
		{ "RuleTheWorld", "RuleTheWorldManager" }, { "Friend", "FriendMainControl" }
	};
	// Scripts that a prefab or a scene's panel carries in Unity's files and no code adds itself:
	// prefab path or "<scene>:<manager's field>" → the game's script.
	static readonly Dictionary<string, string> dt_Carried = new Dictionary<string, string>
	{
		{ "Prefabs/UIs/BackKey", "BackKeyControl" }, { "Main2:go_Setup", "SetupControl" }
	};
	// Rows a scene holds where the code's data must match their number (placeholders would make ten
	// array elements and no children): the four rivals' panels, the six devil ranks, the devil king and
	// eight characters; the angel tower's two headers and eight order slots, its eight pickable runners.
	static readonly Dictionary<string, int> dt_SceneRows = new Dictionary<string, int>
	{
		{ "GoToWorkManager.tf_YourDataList", 4 }, { "PrepareToPVEManager.tf_RankList", 6 }, { "PrepareToPVEManager.tf_UserChrRankList", 9 },
		{ "PrepareToAngelComManager.tf_SelectedList", 10 }, { "PrepareToAngelComManager.tf_SelectList", 8 }
	};
	// Other roots a scene holds that the code finds by name (the bosses' projectile holder).
	static readonly Dictionary<string, string> dt_SceneRoots = new Dictionary<string, string> { { "GoToWork", "Projectiles" } };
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
		bl_Quit = false;
		foreach (KeyValuePair<string, string> kv in dt_Carried.Where(kv => !kv.Key.Contains(':')))
			((GameObject)Resources.Load(kv.Key)).AddComponent(game.GetType(kv.Value));
		SceneManager.LoadScene("Loading");
		Frames(3);
	}

	void BuildScene(string st_Name)
	{
		GameObject go_UI = Runtime.MakePlaceholder("UI");
		go_UI.AddComponent<Canvas>();
		go_UI.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height);
		GameObject go_Camera = Runtime.MakePlaceholder("Main Camera");
		go_Camera.tag = "MainCamera";
		go_Camera.AddComponent<Camera>();
		if (dt_SceneRoots.ContainsKey(st_Name)) Runtime.MakePlaceholder(dt_SceneRoots[st_Name]);
		string st_Manager;
		Type t = dt_Scenes.TryGetValue(st_Name, out st_Manager) ? game.GetType(st_Manager) : null;
		if (t == null) { tw.WriteLine("[error] scene " + st_Name + " has no manager script"); return; }
		Component c_Manager = Runtime.MakePlaceholder(st_Manager).AddComponent(t);
		foreach (KeyValuePair<string, string> kv in dt_Carried.Where(kv => kv.Key.StartsWith(st_Name + ":")))
			((GameObject)t.GetField(kv.Key.Substring(st_Name.Length + 1)).GetValue(c_Manager)).AddComponent(game.GetType(kv.Value));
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

	// The active component of a game (or engine) script type.
	static Component Target(string st_Type)
	{
		Type t = game.GetType(st_Type) ?? typeof(GameObject).Assembly.GetTypes().FirstOrDefault(x => x.Name == st_Type);
		if (t == null) throw new Exception("no type " + st_Type);
		Component c = UnityEngine.Object.FindObjectOfType(t) as Component;
		if (c == null) throw new Exception("no active " + st_Type);
		return c;
	}

	void Call(string st_Rest)
	{
		string[] st_Args = Split(st_Rest);
		int i = st_Args[0].IndexOf('.');
		if (i < 0) throw new Exception("expected <Type>.<Method>");
		string st_Method = st_Args[0].Substring(i + 1);
		Component c = Target(st_Args[0].Substring(0, i));
		List<string> args = st_Args.Skip(1).ToList();
		MethodInfo m = c.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
			.Where(x => x.Name == st_Method).OrderBy(x => Math.Abs(x.GetParameters().Length - args.Count))
			.FirstOrDefault(x => x.GetParameters().Length == args.Count || (x.GetParameters().Length > 0 && x.GetParameters().Length < args.Count && x.GetParameters().Last().ParameterType == typeof(string)));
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
