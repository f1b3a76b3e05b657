// The host's typed commands (click, tap, drag, wait, screen, quit). Run echoes the line, runs it and returns all it printed (Debug output included).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public static class Commands
{
	/// <summary>
	/// Set by the quit command; Program stops reading stdin once it is true, and HostApp.Boot sets
	/// it back to false.
	/// </summary>
	public static bool Quit;

	public static string Run(string line)
	{
		// Everything written while the command runs goes both to the previous writer and into a
		// buffer; the finally puts that writer back even when the command throws.
		var tee = new Tee(Console.Out);
		Console.SetOut(tee);
		try
		{
			Console.WriteLine("> " + line);
			// Removing empty entries keeps repeated spaces from producing empty arguments.
			Exec(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
		}
		catch (Exception e) { Console.WriteLine("[ERROR] " + (e is TargetInvocationException ? e.InnerException.ToString() : e.Message)); }
		finally { Console.SetOut(tee.Out); }
		return tee.Text.ToString();
	}

	static void Exec(string[] a)
	{
		// An empty line, or one starting with '#', is a comment and does nothing.
		if (a.Length == 0 || a[0].StartsWith("#")) return;
		// Parses argument i with the invariant culture, so "0.5" reads the same in any locale.
		Func<int, float> f = i => float.Parse(a[i], CultureInfo.InvariantCulture);
		switch (a[0])
		{
			// Every word after the target is joined into the single argument, and then one frame
			// runs.
			case "click": Click(a[1], a.Length > 2 ? string.Join(" ", a.Skip(2)) : null); Frames(1); break;
			case "tap": EngineHost.Touch(new Vector2(f(1), f(2))); Frames(3); break;
			case "drag":
				// The optional fifth argument is the number of drag steps, 10 by default; the
				// frames run are steps plus 3, so 13 by default.
				int n = a.Length > 5 ? int.Parse(a[5]) : 10;
				EngineHost.Drag(new Vector2(f(1), f(2)), new Vector2(f(3), f(4)), n);
				Frames(n + 3);
				break;
			case "wait": EngineHost.RunSeconds(f(1)); break;
			case "screen": Screen(); break;
			case "quit": Quit = true; break;
			default: Console.WriteLine("unknown command " + a[0]); break;
		}
	}

	static void Frames(int n) { for (int i = 0; i < n; i++) EngineHost.RunFrame(); }

	// `[ObjectName/]Type.Method [arg]`: the public method on the first active, enabled component of that type (on an object of that name).
	static void Click(string target, string arg)
	{
		// For "A/B.C": slash is 1 and dot is 3, giving object "A", type "B" and method "C". With
		// no slash, slash is -1, so obj is null and the type runs from index 0.
		int slash = target.LastIndexOf('/'), dot = target.LastIndexOf('.');
		string obj = slash < 0 ? null : target.Substring(0, slash), typeName = target.Substring(slash + 1, dot - slash - 1);
		// The type is looked up by full name in the game's assembly first, then by simple name
		// among the UnityEngine assembly's types.
		Type type = typeof(GameInstance).Assembly.GetType(typeName) ?? typeof(GameObject).Assembly.GetTypes().FirstOrDefault(t => t.Name == typeName)
			?? throw new TypeLoadException("no type " + typeName);
		// A component that is not a Behaviour counts as enabled.
		Component c = EngineHost.AllObjects().Where(g => g.activeInHierarchy && (obj == null || g.name == obj))
			.Select(g => g.GetComponent(type)).FirstOrDefault(x => x != null && (!(x is Behaviour b) || b.enabled));
		if (c == null) { Console.WriteLine("no active " + target); return; }
		string name = target.Substring(dot + 1);
		MethodInfo m = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public) ?? throw new MissingMethodException(typeName, name);
		var ps = m.GetParameters();
		// Only the first parameter receives the argument; any other parameters get nothing.
		m.Invoke(c, ps.Length == 0 ? null : new[] { Arg(arg, ps[0].ParameterType) });
	}

	// int, bool, float or text; a Vector2 as "x,y".
	static object Arg(string s, Type t)
	{
		// Any type other than Vector2 goes through Convert.ChangeType.
		if (t != typeof(Vector2)) return Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
		var v = Array.ConvertAll(s.Split(','), x => float.Parse(x, CultureInfo.InvariantCulture));
		return new Vector2(v[0], v[1]);
	}

	// What a player sees: the scene, the map camera's height, then each active object that shows something, by its path.
	static void Screen()
	{
		var cam = Camera.main;
		Console.WriteLine("scene " + EngineHost.ActiveSceneName + (cam ? " camera y=" + cam.transform.position.y.ToString("0.##", CultureInfo.InvariantCulture) : ""));
		// Starts from the root objects; Show walks down through their children.
		foreach (var go in EngineHost.AllObjects().Where(g => g.transform.parent == null)) Show(go.transform, go.name);
	}

	static void Show(Transform t, string path)
	{
		// Checking activeSelf is enough here, because an inactive parent returns before it visits
		// its children.
		if (!t.gameObject.activeSelf) return;
		var sb = new StringBuilder();
		foreach (var c in t.GetComponents<Component>())
			switch (c)
			{
				case Text x: if (x.enabled && x.text != "") sb.Append(" \"" + x.text + "\""); break;
				case Slider s: sb.Append(" slider " + s.value.ToString("0.##", CultureInfo.InvariantCulture) + "/" + s.maxValue); break;
				case Button b: sb.Append(b.interactable ? " [button]" : " [button off]"); break;
				case Image i: if (i.enabled && i.sprite) sb.Append(" image " + i.sprite.name); break;
				// A sprite is listed only while its position falls on screen.
				case SpriteRenderer r: if (r.sprite && InView(t.position)) sb.Append(" sprite " + r.sprite.name + " at " + At(t.position)); break;
				case SkeletonAnimator k: foreach (var s in k.separatorSlots) sb.Append(" " + s.Name + "=" + s.Attachment?.Name); break;
			}
		if (sb.Length > 0) Console.WriteLine(path + ":" + sb);
		foreach (Transform ch in t) Show(ch, path + "/" + ch.name);
	}

	// The screen point of a world position, where a player sees it.
	static string At(Vector3 p)
	{
		// With no main camera, the world position is used unchanged.
		p = Camera.main ? Camera.main.WorldToScreenPoint(p) : p;
		return FormattableString.Invariant($"({p.x:0},{p.y:0})");
	}

	// A world sprite shows when the main camera sees its position.
	static bool InView(Vector3 p)
	{
		p = Camera.main ? Camera.main.WorldToScreenPoint(p) : p;
		// The screen edges count as inside.
		return p.x >= 0 && p.x <= UnityEngine.Screen.width && p.y >= 0 && p.y <= UnityEngine.Screen.height;
	}

	class Tee : TextWriter
	{
		public readonly TextWriter Out;
		public readonly StringBuilder Text = new StringBuilder();
		public Tee(TextWriter o) { Out = o; }
		public override Encoding Encoding => Out.Encoding;
		/// <summary>
		/// Only these two Write overloads are overridden; TextWriter's other writes reach one of
		/// them.
		/// </summary>
		public override void Write(char c) { Text.Append(c); Out.Write(c); }
		public override void Write(string s) { Text.Append(s); Out.Write(s); }
	}
}
