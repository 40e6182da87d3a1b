// Stand-in for Unity's UnityEngine (not Unity's code): the immediate-mode GUI.
// No renderer: every control drawn in a frame is recorded (GUI.Drawn) so the host can print and click it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }
	public enum TextClipping { Overflow, Clip }
	public enum EventType { MouseDown, MouseUp, MouseMove, MouseDrag, KeyDown, KeyUp, ScrollWheel, Repaint, Layout, Used }
	[Flags] public enum EventModifiers { None = 0, Shift = 1, Control = 2, Alt = 4, Command = 8 }

	public class GUIStyleState
	{
		public Color textColor = Color.white;
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState(), active = new GUIStyleState(), onNormal = new GUIStyleState();
		public Font font;
		public TextAnchor alignment;
		public bool wordWrap;
		public TextClipping clipping;
		public float fixedWidth, fixedHeight;
	}

	public class GUISkin : Object
	{
		public GUIStyle label = new GUIStyle(), button = new GUIStyle(), box = new GUIStyle(), textField = new GUIStyle(),
			scrollView = new GUIStyle(), verticalScrollbarThumb = new GUIStyle();
	}

	public class GUIContent
	{
		public string text = string.Empty;
		public Texture image;
		public GUIContent() { }
		public GUIContent(string text, Texture image) { this.text = text; this.image = image; }
	}

	public class GUILayoutOption { }

	public class Event
	{
		public EventType type;
		public KeyCode keyCode;
		public EventModifiers modifiers;
		public static Event current;

		/// "#return" is shift+Return, "%" command, "^" control, "&" alt
		public static Event KeyboardEvent(string key)
		{
			Event e = new Event { type = EventType.KeyDown };
			int i = 0;
			for (; i < key.Length && "#%^&".IndexOf(key[i]) >= 0; i++)
				e.modifiers |= key[i] == '#' ? EventModifiers.Shift : key[i] == '%' ? EventModifiers.Command : key[i] == '^' ? EventModifiers.Control : EventModifiers.Alt;
			foreach (KeyCode k in Enum.GetValues(typeof(KeyCode)))
				if (string.Equals(k.ToString(), key.Substring(i), StringComparison.OrdinalIgnoreCase)) e.keyCode = k;
			return e;
		}

		public override bool Equals(object o)
		{
			Event e = o as Event;
			return e != null && e.type == type && e.keyCode == keyCode && e.modifiers == modifiers;
		}
		public override int GetHashCode() { return (int)keyCode; }
	}

	/// One control drawn in the last frame
	public class DrawnControl
	{
		public string Kind, Text;
		public Rect Rect;
		internal string Key;
		public bool Enabled;
		public override string ToString() { return string.Format("{0,-7} [{1}]{2} {3}", Kind, Rect, Enabled ? "" : " (disabled)", Text); }
	}

	public static class GUIUtility
	{
		public static Vector2 ScreenToGUIPoint(Vector2 p) { return p - GUI.Offset; }
	}

	public static class GUI
	{
		public static Color color = Color.white;
		public static bool enabled = true;
		static GUISkin _skin = new GUISkin();
		public static GUISkin skin { get { return _skin; } set { _skin = value ?? new GUISkin(); } }
		internal static MonoBehaviour Owner;
		public static int depth { get { return Owner != null ? Owner.guiDepth : 0; } set { if (Owner != null) Owner.guiDepth = value; } }

		/// The controls of the last finished frame, in drawing order (later ones on top)
		public static List<DrawnControl> Drawn = new List<DrawnControl>();
		static List<DrawnControl> drawing = new List<DrawnControl>();
		static Stack<Vector2> groups = new Stack<Vector2>();
		internal static Vector2 Offset;
		// the control that the mouse went down on, and is released on
		static string pressed, pressing;
		static Dictionary<string, int> keys = new Dictionary<string, int>();

		internal static void BeginFrame()
		{
			drawing = new List<DrawnControl>();
			groups.Clear();
			Offset = Vector2.zero;
			keys.Clear();
			color = Color.white; enabled = true; _skin = new GUISkin();
			GUILayout.Reset();
			Event.current = Input.KeyEvent ?? new Event { type = EventType.Repaint };
		}

		internal static void EndFrame()
		{
			Drawn = drawing;
			if (Input.GetMouseButtonDown(0))
			{
				pressed = null;
				Vector2 m = MouseGUI;
				for (int i = drawing.Count - 1; i >= 0; i--)
					if ((drawing[i].Kind == "button" || drawing[i].Kind == "field") && drawing[i].Enabled && drawing[i].Rect.Contains(m)) { pressed = drawing[i].Key; break; }
				pressing = pressed;
			}
			if (!Input.GetMouseButton(0) && !Input.GetMouseButtonUp(0)) pressed = null;
			Input.KeyEvent = null;
		}

		static Vector2 MouseGUI { get { return new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y); } }

		static DrawnControl Record(string kind, Rect r, string text)
		{
			Rect s = new Rect(r.x + Offset.x, r.y + Offset.y, r.width, r.height);
			DrawnControl c = new DrawnControl { Kind = kind, Rect = s, Text = text ?? string.Empty, Enabled = enabled };
			// like a control id: the same control in the same order from frame to frame, wherever it moves
			string k = kind + "|" + c.Text;
			int n;
			keys.TryGetValue(k, out n);
			keys[k] = n + 1;
			c.Key = k + "|" + n;
			drawing.Add(c);
			return c;
		}

		static string Text(GUIContent c) { return c == null ? string.Empty : (c.text != string.Empty ? c.text : (c.image != null ? "<" + c.image.name + ">" : string.Empty)); }
		static string Text(Texture t) { return t != null ? "<" + t.name + ">" : string.Empty; }

		public static void BeginGroup(Rect r) { groups.Push(Offset); Offset = new Vector2(Offset.x + r.x, Offset.y + r.y); }
		public static void EndGroup() { if (groups.Count > 0) Offset = groups.Pop(); }

		public static void Label(Rect r, string text) { Record("label", r, text); }
		public static void Label(Rect r, string text, GUIStyle s) { Record("label", r, text); }
		public static void Label(Rect r, Texture t) { Record("label", r, Text(t)); }
		public static void Label(Rect r, Texture t, GUIStyle s) { Record("label", r, Text(t)); }
		public static void Label(Rect r, GUIContent c) { Record("label", r, Text(c)); }
		public static void Label(Rect r, GUIContent c, GUIStyle s) { Record("label", r, Text(c)); }
		public static void Box(Rect r, string text, GUIStyle s) { Record("box", r, text); }
		public static void DrawTexture(Rect r, Texture t) { Record("texture", r, Text(t)); }
		public static void DrawTexture(Rect r, Texture t, ScaleMode m) { Record("texture", r, Text(t)); }
		public static void DrawTexture(Rect r, Texture t, ScaleMode m, bool alpha) { Record("texture", r, Text(t)); }

		public static bool Button(Rect r, string text) { return Click(Record("button", r, text)); }
		public static bool Button(Rect r, string text, GUIStyle s) { return Click(Record("button", r, text)); }
		public static bool Button(Rect r, Texture t) { return Click(Record("button", r, Text(t))); }
		public static bool Button(Rect r, Texture t, GUIStyle s) { return Click(Record("button", r, Text(t))); }
		public static bool Button(Rect r, GUIContent c, GUIStyle s) { return Click(Record("button", r, Text(c))); }

		/// True in the frame the left button is released over the control it went down on
		internal static bool Click(DrawnControl c)
		{
			if (!c.Enabled || !Input.GetMouseButtonUp(0) || pressing != c.Key || !c.Rect.Contains(MouseGUI)) return false;
			pressing = null;
			return true;
		}

		/// <summary>
		/// Both are empty: no control is named or focused, unlike Unity, where a named control can
		/// take keyboard focus.
		/// </summary>
		public static void SetNextControlName(string name) { }
		public static void FocusControl(string name) { }

		/// <summary>
		/// Every text field drawn in a frame receives the same typed characters, since focus is not
		/// tracked; Unity types only into the focused field.
		/// </summary>
		public static string TextField(Rect r, string text, int max)
		{
			Record("field", r, text);
			return Type(text, max);
		}

		/// Typed characters go to the text field drawn in the frame; backspace deletes
		internal static string Type(string text, int max)
		{
			foreach (char ch in Input.inputString)
			{
				if (ch == '\b') { if (text.Length > 0) text = text.Substring(0, text.Length - 1); }
				else if (ch >= ' ' && text.Length < max) text += ch;
			}
			drawing[drawing.Count - 1].Text = text;
			return text;
		}
	}

	/// Plain stacking: vertical groups put elements below each other, horizontal ones side by side
	public static class GUILayout
	{
		class Group { public Rect area; public bool horizontal; public float x, y, lineHeight; }
		static Stack<Group> groups = new Stack<Group>();
		const float k_Line = 20;

		internal static void Reset() { groups.Clear(); }
		static Group Top { get { if (groups.Count == 0) groups.Push(new Group { area = new Rect(0, 0, Screen.width, Screen.height) }); return groups.Peek(); } }

		static Rect Next(GUIStyle s, string text)
		{
			Group g = Top;
			float h = s != null && s.fixedHeight > 0 ? s.fixedHeight : k_Line;
			float w;
			// Widths come from fixedWidth, from nine pixels a character in a row, or from the
			// group width, not from measuring the text with the style as Unity does.
			if (s != null && s.fixedWidth > 0) w = s.fixedWidth;
			else if (g.horizontal) w = Math.Max(20, (text ?? string.Empty).Length * 9);
			else w = g.area.width;
			Rect r = new Rect(g.area.x + g.x, g.area.y + g.y, w, h);
			GUILayoutUtility.last = r;
			if (g.horizontal) { g.x += w; g.lineHeight = Math.Max(g.lineHeight, h); }
			else g.y += h;
			return r;
		}

		static void Space(float px, bool flexible)
		{
			Group g = Top;
			if (g.horizontal) g.x += px; else g.y += px;
		}

		public static void BeginArea(Rect r) { groups.Push(new Group { area = r }); }
		public static void EndArea() { if (groups.Count > 0) groups.Pop(); }
		static void Begin(bool horizontal)
		{
			Group g = Top;
			groups.Push(new Group { area = new Rect(g.area.x + g.x, g.area.y + g.y, g.horizontal ? g.area.width - g.x : g.area.width, 0), horizontal = horizontal });
		}
		static void End()
		{
			if (groups.Count < 2) return;
			Group g = groups.Pop(), p = Top;
			float h = g.horizontal ? g.lineHeight : g.y, w = g.horizontal ? g.x : g.area.width;
			GUILayoutUtility.last = new Rect(g.area.x, g.area.y, g.horizontal ? g.area.width : w, h);
			if (p.horizontal) { p.x += w; p.lineHeight = Math.Max(p.lineHeight, h); } else p.y += h;
		}
		/// <summary>
		/// Layout options such as widths are ignored here, unlike Unity's GUILayout, which applies
		/// them.
		/// </summary>
		public static void BeginHorizontal(params GUILayoutOption[] o) { Begin(true); }
		public static void BeginHorizontal(GUIStyle s, params GUILayoutOption[] o) { Begin(true); }
		public static void EndHorizontal() { End(); }
		public static void BeginVertical(params GUILayoutOption[] o) { Begin(false); }
		public static void BeginVertical(GUIStyle s, params GUILayoutOption[] o) { Begin(false); }
		public static void EndVertical() { End(); }
		/// <summary>
		/// Empty, so it takes no space, unlike Unity, where flexible space expands to fill the
		/// remaining room.
		/// </summary>
		public static void FlexibleSpace() { }
		public static void Space(float px) { Space(px, false); }

		public static void Label(string text, params GUILayoutOption[] o) { GUI.Label(Next(null, text), text); }
		public static void Label(string text, GUIStyle s, params GUILayoutOption[] o) { GUI.Label(Next(s, text), text); }
		public static void Label(Texture t, GUIStyle s, params GUILayoutOption[] o) { GUI.Label(Next(s, null), t); }
		public static void Label(GUIContent c, GUIStyle s, params GUILayoutOption[] o) { GUI.Label(Next(s, c.text), c); }
		public static void Box(string text, GUIStyle s, params GUILayoutOption[] o) { GUI.Box(Next(s, text), text, s); }
		public static bool Button(string text, GUIStyle s, params GUILayoutOption[] o) { return GUI.Button(Next(s, text), text); }
		public static bool Button(Texture t, GUIStyle s, params GUILayoutOption[] o) { return GUI.Button(Next(s, null), t); }
		public static bool Button(GUIContent c, GUIStyle s, params GUILayoutOption[] o) { return GUI.Button(Next(s, c.text), c, s); }
		public static string TextField(string text, int max, params GUILayoutOption[] o) { return GUI.TextField(Next(null, text), text, max); }
	}
}

namespace UnityEngine
{
	public static class GUILayoutUtility
	{
		internal static Rect last;
		public static Rect GetLastRect() { return last; }
	}
}
