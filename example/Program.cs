/*
 * Runs the game from typed commands, one per line, and prints what each one produces. Main
 * prepares the scenes with Scenes.Start, prints the command list and the whole object tree, then
 * passes each non-blank line to Run until "quit" or end of input. Run hands the command to Click,
 * Call, Player or Show. After every command except "show" and unknown ones, it advances two frames
 * with Scenes.PlayClips between them. Call finds a type and a member by reflection, and Arguments
 * and Parse turn the typed words into values. Delegate parameters get Listener delegates, which
 * write to the shared heard buffer; Run appends that buffer to its reply and then empties it.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: does the host's part (Unity loads the scenes and calls the scripts), then reads
/// commands from standard input, one a line, and runs frames between them.
/// </summary>
public static class Program
{
	/// <summary>
	/// The time step, a thirtieth of a second, handed to Player.Frame after each command and twice
	/// per command.
	/// </summary>
	const float FRAME = 1f / 30;

	public static void Main ()
	{
		Scenes.Start ();
		Console.WriteLine ("Commands: touch | click <path> | call <Type>.<Method> [args] | wait <seconds> | show [path] | quit");
		// Prints every root and its active subtree before the first command, so the available
		// paths are known from the start.
		Console.Write (Show (null));
		string line;
		// Ends at end of input, where ReadLine returns null, or on "quit"; blank lines are
		// skipped, so Run always gets a line with at least one word.
		while ((line = Console.ReadLine ()) != null) {
			line = line.Trim ();
			if (line == "quit") {
				break;
			}
			if (line.Length > 0) {
				Console.Write (Run (line));
			}
		}
		// Reached both after "quit" and at end of input.
		ApiServer.Stop ();
	}

	/// <summary>
	/// Runs one command and the frames after it; returns what it has to say.
	/// </summary>
	public static string Run (string line)
	{
		// The line must hold at least one non-space character, because words[0] is read before the
		// try block.
		string[] words = line.Split (new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		// The text after the command word, with its inner spaces kept, so "show Main Camera" keeps
		// the root name "Main Camera", while "call" uses the space-split words instead.
		string rest = line.Substring (words [0].Length).Trim ();
		string said = string.Empty;
		try {
			switch (words [0]) {
			case "touch":
				Player.Touch ();
				break;
			case "click":
				said = Click (rest);
				break;
			case "call":
				said = Call (words.Skip (1).ToArray ());
				break;
			case "wait":
				Player.Run (float.Parse (rest, CultureInfo.InvariantCulture));
				break;
			case "show":
				// "show" and unknown commands return here, so no frames run and anything already
				// in heard waits for the next command's reply.
				return Show (rest.Length > 0 ? rest : null);
			default:
				return "unknown command: " + words [0] + "\n";
			}
		} catch (Exception e) {
			// Method.Invoke wraps what the called method throws in a TargetInvocationException, so
			// the inner exception is reported instead, by its own type name.
			if (e is TargetInvocationException && e.InnerException != null) {
				e = e.InnerException;
			}
			said += "error: " + e.GetType ().Name + ": " + e.Message + "\n";
		}
		// Frames run even after an error: one frame, then PlayClips starts or ends the clips
		// triggered during it, then one more frame after any panel switch.
		Player.Frame (FRAME);
		Scenes.PlayClips ();
		Player.Frame (FRAME);
		// Everything the listener delegates received during the command and both frames; clearing
		// it keeps each reply to its own command.
		said += heard.ToString ();
		heard.Clear ();
		return said;
	}

	/// <summary>
	/// The object at a path from a root ("GameUI/Canvas/Footer"), or null; it creates nothing.
	/// </summary>
	public static GameObject Lookup (string path)
	{
		string[] names = path.Split ('/');
		// Includes inactive roots; when several roots share the first name, an active one is
		// chosen over an inactive one.
		Transform t = Resources.FindObjectsOfTypeAll<GameObject> ()
			.Where (g => g.transform.parent == null && g.name == names [0])
			.OrderBy (g => g.activeInHierarchy ? 0 : 1)
			.Select (g => g.transform).FirstOrDefault ();
		// Each later name selects the first direct child with that name, so "GameUI/Canvas/Footer"
		// goes root GameUI, then child Canvas, then child Footer; the result is null as soon as
		// one name is missing.
		for (int i = 1; t != null && i < names.Length; i++) {
			t = t.Cast<Transform> ().FirstOrDefault (c => c.name == names [i]);
		}
		return t == null ? null : t.gameObject;
	}

	static string Click (string path)
	{
		GameObject go = Lookup (path);
		// A missing object and an object without a Button both give the same "no button" reply.
		Button button = go == null ? null : go.GetComponent<Button> ();
		if (button == null) {
			return "no button at " + path + "\n";
		}
		// An inactive object or a non-interactable button is refused, and its onClick listeners do
		// not run.
		if (!go.activeInHierarchy || !button.interactable) {
			return "not clickable: " + path + "\n";
		}
		button.onClick.Invoke ();
		return string.Empty;
	}

	static string Call (string[] words)
	{
		// Rejects a first word with no dot or with a dot at the start. The split is at the last
		// dot, so "BallCtrl.level" gives type BallCtrl and member level, and any dots in a
		// namespace stay with the type.
		if (words.Length == 0 || words [0].LastIndexOf ('.') < 1) {
			return "usage: call <Type>.<Method> [args]\n";
		}
		string typeName = words [0].Substring (0, words [0].LastIndexOf ('.'));
		string methodName = words [0].Substring (typeName.Length + 1);
		// In each assembly, tries the exact full name first and then the first type whose short
		// name matches; the first assembly that yields a type wins.
		Type type = AppDomain.CurrentDomain.GetAssemblies ()
			.Select (a => a.GetType (typeName) ?? a.GetTypes ().FirstOrDefault (t => t.Name == typeName))
			.FirstOrDefault (t => t != null);
		if (type == null) {
			return "unknown type: " + typeName + "\n";
		}
		string[] args = words.Skip (1).ToArray ();
		MethodInfo method = null;
		object[] values = null;
		Exception parseError = null;
		// Overloads are tried in GetMethods order, and the first whose parameters accept the words
		// is used. A parse failure only moves on to the next overload, and it is thrown later only
		// if no method or field matches.
		foreach (MethodInfo m in type.GetMethods (BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static).Where (m => m.Name == methodName)) {
			try {
				values = Arguments (m.GetParameters (), args);
			} catch (Exception e) when (e is FormatException || e is OverflowException || e is ArgumentException || e is IndexOutOfRangeException) {
				parseError = e;
				continue;
			}
			if (values != null) {
				method = m;
				break;
			}
		}
		// Fields are tried only when no method matched, by the field's public name.
		FieldInfo field = method == null ? type.GetField (methodName) : null;
		if (method == null && field == null) {
			if (parseError != null) {
				throw parseError;
			}
			return "unknown method: " + words [0] + " with " + args.Length + " argument(s)\n";
		}
		object target = null;
		// Instance members need a live object of the type, and one active in the hierarchy is
		// chosen over inactive ones.
		if (!(method?.IsStatic ?? field.IsStatic)) {
			target = Resources.FindObjectsOfTypeAll (type).OrderBy (o => ((Component)o).gameObject.activeInHierarchy ? 0 : 1).FirstOrDefault ();
			if (target == null) {
				return "no live " + typeName + "\n";
			}
		}
		if (field != null) {
			// A public field that only the missing game code sets: "call BallCtrl.level 2" sets it.
			if (args.Length > 0) {
				// With an argument, the field is set first; the current value is reported either
				// way.
				field.SetValue (target, Parse (args [0], field.FieldType));
			}
			return "= " + Describe (field.GetValue (target)) + "\n";
		}
		object result = method.Invoke (target, values);
		// Void methods and coroutines (an IEnumerator result) reply with nothing; any other result
		// is shown as "= value".
		return method.ReturnType == typeof(void) || result is System.Collections.IEnumerator ? string.Empty : "= " + Describe (result) + "\n";
	}

	/// <summary>
	/// The values for a method's parameters from the words typed, or null when they don't fit it.
	/// A delegate parameter gets one that prints what it is handed.
	/// </summary>
	static object[] Arguments (ParameterInfo[] ps, string[] args)
	{
		// Delegate parameters use up no word, and the other parameters take the words from left to
		// right; e.g. (int a, Action<int> cb, int b = 5) with "3" gives [3, listener, 5].
		object[] values = new object[ps.Length];
		int next = 0;
		for (int i = 0; i < ps.Length; i++) {
			if (typeof(Delegate).IsAssignableFrom (ps [i].ParameterType)) {
				values [i] = Listener (ps [i].ParameterType);
			} else if (next < args.Length) {
				values [i] = Parse (args [next++], ps [i].ParameterType);
			} else if (ps [i].HasDefaultValue) {
				values [i] = ps [i].DefaultValue;
			} else {
				return null;
			}
		}
		// Leftover words mean this overload does not fit, so Call tries the next one.
		return next == args.Length ? values : null;
	}

	/// <summary>
	/// Filled by Hear during a command and its frames, and emptied by Run after each reply.
	/// </summary>
	static readonly StringBuilder heard = new StringBuilder ();

	/// <summary>
	/// A delegate of the given type that prints its arguments (objects as JSON) when it is called.
	/// </summary>
	static Delegate Listener (Type t)
	{
		// Mirrors the delegate's Invoke parameters; the compiled body boxes each argument into an
		// object array and calls Hear with the delegate type's name.
		ParameterExpression[] ps = t.GetMethod ("Invoke").GetParameters ().Select (p => Expression.Parameter (p.ParameterType, p.Name)).ToArray ();
		Expression body = Expression.Call (typeof(Program).GetMethod (nameof (Hear), BindingFlags.NonPublic | BindingFlags.Static),
			Expression.Constant (t.Name), Expression.NewArrayInit (typeof(object), ps.Select (p => Expression.Convert (p, typeof(object)))));
		return Expression.Lambda (t, body, ps).Compile ();
	}

	static void Hear (string name, object[] args)
	{
		// Null, strings, primitives and enums go through Describe, and other values are written
		// with LitJson; e.g. an Action<int,string> handed 3 and "a" adds "Action`2: 3, a".
		heard.Append (name).Append (": ").Append (string.Join (", ", args.Select (a =>
			a == null || a is string || a.GetType ().IsPrimitive || a.GetType ().IsEnum ? Describe (a) : JsonMapper.ToJson (a)))).Append ('\n');
	}

	/// <summary>
	/// Strings are returned as given, enum names match case-insensitively, and other primitives go
	/// through Convert with the invariant culture.
	/// </summary>
	static object Parse (string s, Type t)
	{
		CultureInfo c = CultureInfo.InvariantCulture;
		if (t == typeof(string)) {
			return s;
		}
		if (t.IsEnum) {
			return Enum.Parse (t, s, true);
		}
		if (t == typeof(Vector2) || t == typeof(Vector3)) {
			float[] f = s.Split (',').Select (x => float.Parse (x, c)).ToArray ();
			// "1,2" becomes (1,2,0); fewer than two numbers throws IndexOutOfRangeException, which
			// Call treats as a parse failure.
			Vector3 v = new Vector3 (f [0], f [1], f.Length > 2 ? f [2] : 0);
			// Converting to Vector2 drops z.
			return t == typeof(Vector2) ? (object)(Vector2)v : v;
		}
		if (t.IsPrimitive) {
			return Convert.ChangeType (s, t, c);
		}
		// An object is named by its path in the scene, or by a prefab's resource path.
		GameObject go = Lookup (s) ?? Resources.Load (s) as GameObject;
		if (go == null || t == typeof(GameObject)) {
			return go;
		}
		return go.GetComponents<Component> ().FirstOrDefault (t.IsInstanceOfType);
	}

	static string Describe (object o)
	{
		// Arrays of objects are shown recursively, e.g. "[1, null]".
		if (o is object[] a) {
			return "[" + string.Join (", ", a.Select (Describe)) + "]";
		}
		return o == null ? "null" : Convert.ToString (o, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// The active objects under a path (all roots without one), each with its text.
	/// </summary>
	public static string Show (string path)
	{
		StringBuilder sb = new StringBuilder ();
		if (path == null) {
			sb.Append ("[" + Application.loadedLevelName + "]\n");
			// Inactive roots are listed too, but the recursive Show skips them.
			foreach (GameObject g in Resources.FindObjectsOfTypeAll<GameObject> ().Where (g => g.transform.parent == null)) {
				Show (g.transform, 0, sb);
			}
		} else {
			GameObject go = Lookup (path);
			if (go == null) {
				return "nothing at " + path + "\n";
			}
			Show (go.transform, 0, sb);
		}
		return sb.ToString ();
	}

	static void Show (Transform t, int depth, StringBuilder sb)
	{
		// An object that is switched off is skipped together with its whole subtree.
		if (!t.gameObject.activeSelf) {
			return;
		}
		// Two spaces per level of depth.
		sb.Append (new string (' ', depth * 2)).Append (t.name);
		Text text = t.gameObject.GetComponents<Text> ().FirstOrDefault ();
		if (text != null && !string.IsNullOrEmpty (text.text)) {
			// Newlines are escaped so that each object stays on one line.
			sb.Append (": \"").Append (text.text.Replace ("\n", "\\n")).Append ('"');
		}
		sb.Append ('\n');
		foreach (Transform c in t) {
			Show (c, depth + 1, sb);
		}
	}
}
