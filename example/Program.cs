// The example plays Unity's part: it registers the scenes of a start, runs frames of 1/30 s,
// feeds the commands typed on standard input as input and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

static class Program
{
	/// <summary>
	/// Upper bound on the frames run after Application.Quit while waiting for Engine.QuitRequested;
	/// at the 30 frames per second used by the wait command, 600 frames is 20 seconds of game time.
	/// </summary>
	const int k_QuitFrames = 600;

	/// <summary>
	/// Returns 2 when no app name is given, otherwise 0. The app name must come first, because
	/// "--seed" is only honoured at an index above 0. Without "--seed" the random seed is 1, so
	/// runs repeat exactly.
	/// </summary>
	static int Main(string[] args)
	{
		if (args.Length < 1)
		{
			Console.WriteLine("usage: APP [--seed N] with APP one of desktop, lite, ipad, iphone, iphone-sd, beta, appstore, iphone-select");
			return 2;
		}
		string app = args[0];
		int i = Array.IndexOf(args, "--seed");
		UnityEngine.Random.seed = i > 0 ? int.Parse(args[i + 1]) : 1;
		Application.dataPath = System.IO.Path.Combine(AppContext.BaseDirectory, "Data");
		// Only the iPhone starts set a screen size here; every other app keeps whatever size
		// Screen already has.
		if (app == "iphone" || app == "iphone-select") { Screen.width = 960; Screen.height = 640; }
		else if (app == "iphone-sd") { Screen.width = 480; Screen.height = 320; }
		// CUBETASTIC_SCREEN overrides any size chosen above. For example, "1024x768" splits on 'x'
		// into width 1024 and height 768.
		string size = Environment.GetEnvironmentVariable("CUBETASTIC_SCREEN");
		if (size != null) { string[] s = size.Split('x'); Screen.width = int.Parse(s[0]); Screen.height = int.Parse(s[1]); }
		// The resolution list holds exactly one entry, the size in effect after both steps above.
		Screen.resolutions = new[] { new Resolution { width = Screen.width, height = Screen.height } };

		// the iOS apps keep their files in the device's Documents folder: here one in the working directory
		if (app == "ipad" || app.StartsWith("iphone"))
		{
			// HOME is set and the Documents folder is created before any scene is registered or
			// built.
			Environment.SetEnvironmentVariable("HOME", Environment.CurrentDirectory);
			System.IO.Directory.CreateDirectory("Documents");
		}
		// Scene factories are registered, scene 0 is built, and one frame runs before input is
		// read, so a first "screen" command already sees a drawn frame.
		Scene.Register(app);
		Engine.Build(0);
		Frames(1);

		string line;
		// Input lines are trimmed, and blank lines and lines starting with '#' are skipped. Each
		// command is echoed with "> ". The loop ends at end of input or as soon as a command leads
		// to Engine.QuitRequested.
		while ((line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			Console.WriteLine("> " + line);
			if (!Command(line)) Console.WriteLine("unknown command: " + line);
			if (Engine.QuitRequested) break;
		}
		if (!Engine.QuitRequested) Console.WriteLine("end of input");
		return 0;
	}

	/// <summary>
	/// Runs up to n frames and stops early once a quit is requested. When n is 0 or negative, no
	/// frame runs, but the quit message still prints if a quit was already requested.
	/// </summary>
	static void Frames(int n)
	{
		for (int i = 0; i < n && !Engine.QuitRequested; i++) Engine.Frame();
		if (Engine.QuitRequested) Console.WriteLine("application quit");
	}

	/// <summary>
	/// The first word picks the command, and rest is everything after it, trimmed: "click play now"
	/// gives rest "play now". This returns false for unknown words and when press, move or click
	/// name no object. Missing or non-numeric arguments throw instead.
	/// </summary>
	static bool Command(string line)
	{
		string[] w = line.Split(' ');
		string rest = line.Substring(w[0].Length).Trim();
		switch (w[0])
		{
			case "frames": Frames(int.Parse(w[1])); return true;
			// Seconds are converted to frames at 30 per second and rounded: "wait 0.5" runs 15
			// frames.
			case "wait": Frames((int)Math.Round(float.Parse(w[1], CultureInfo.InvariantCulture) * 30)); return true;
			case "screen": PrintScreen(); return true;
			case "click": return Click(rest);
			case "clickat": ClickAt(new Vector2(float.Parse(w[1], CultureInfo.InvariantCulture), float.Parse(w[2], CultureInfo.InvariantCulture))); return true;
			// The pointer moves over the object, and one frame passes so the hover is seen before
			// the left button goes down. The button then stays down until a "release" command.
			case "press": if (!Point(rest)) return false; Frames(1); Input.SetMouseButton(0, true); Frames(1); return true;
			case "move": if (!Point(rest)) return false; Frames(1); return true;
			case "release": Input.SetMouseButton(0, false); Frames(1); return true;
			case "rdrag": RightDrag(float.Parse(w[1], CultureInfo.InvariantCulture), float.Parse(w[2], CultureInfo.InvariantCulture)); return true;
			case "key": Key(w[1], w.Length > 2 ? float.Parse(w[2], CultureInfo.InvariantCulture) : 0); return true;
			// Sends one character of input per frame, in order.
			case "type": foreach (char ch in rest) { Input.inputString = ch.ToString(); Frames(1); } return true;
			case "send":
				GameObject g = GameObject.Find(w[1]);
				if (g == null) { Console.WriteLine("no object " + w[1]); return true; }
				// Every word after the method name is joined into a single string argument. An
				// unknown object is reported but still counts as a known command.
				g.SendMessage(w[2], string.Join(" ", w.Skip(3)));
				Frames(1);
				return true;
			case "quit":
				// the window closed: the engine asks to quit until a component lets it
				Application.Quit();
				for (int i = 0; i < k_QuitFrames && !Engine.QuitRequested; i++) Engine.Frame();
				if (Engine.QuitRequested) Console.WriteLine("application quit");
				return true;
		}
		return false;
	}

	/// <summary>
	/// Prints the GUI controls that have text, except those whose text starts with "&lt;tex" and
	/// texture controls whose text starts with "&lt;box". It then prints the 3D texts of active
	/// live objects. Last comes the Game Camera's orientation, but only while a cube is loaded; a
	/// pitch above 180 is shown as negative, so 350 prints as -10.
	/// </summary>
	static void PrintScreen()
	{
		Console.WriteLine("--- screen " + Screen.width + "x" + Screen.height);
		foreach (DrawnControl c in GUI.Drawn)
			if (c.Text.Length > 0 && !c.Text.StartsWith("<tex") && !(c.Kind == "texture" && c.Text.StartsWith("<box"))) Console.WriteLine(c);
		foreach (GameObject g in Engine.objects.ToArray())
		{
			if (!g.active || g.destroyed()) continue;
			TextMesh t = g.GetComponent<TextMesh>();
			if (t != null && t.text.Length > 0) Console.WriteLine("3d text [" + g.name + "] " + t.text);
		}
		foreach (GameObject g in Engine.objects.ToArray())
		{
			Camera cam = g && g.active && Engine.IsLive(g) ? g.GetComponent<Camera>() : null;
			if (cam == null || !cam.enabled || cam.rect.height <= 0 || g.name != "Game Camera" || Game.Cube == null) continue;
			Vector3 e = g.transform.eulerAngles;
			Console.WriteLine(string.Format("camera  yaw {0:0} pitch {1:0}", e.y, e.x > 180 ? e.x - 360 : e.x));
		}
		// The cube grid is printed only once every top cell has a TopSide, because PrintCube reads
		// each cell's top side.
		if (Game.Cube != null && Game.Cube.TopBlockSides != null && Game.Cube.topCells.All(c => c.TopSide != null)) PrintCube(Game.Cube);
		Console.WriteLine("---");
	}

	/// the top of the cube, rows by X: P the player, G the goal, W a goal switch, U an unlock cell,
	/// a-e a colour changer to colour 0-4, else the colour of the cell
	static void PrintCube(CubeLevel cube)
	{
		for (int x = 1; x <= cube.Size; x++)
		{
			string row = "cube    ";
			for (int y = 1; y <= cube.Size; y++)
			{
				// Cells are stored row by row: with Size 3, x 2 and y 3 gives index 5. The first
				// match wins, in this order: player, hover item, goal, colour changer, then
				// colour. Colour -1 prints as '.'.
				CellMarker c = cube.topCells[(x - 1) * cube.Size + (y - 1)];
				CubeBlockSide top = c.TopSide;
				if (ActorPlayer.X == x && ActorPlayer.Y == y) row += 'P';
				else if (c.hasHoverItem == ItemType.GoalSwitch) row += 'W';
				else if (c.hasHoverItem == ItemType.UnlockCell) row += 'U';
				else if (top.itemType == ItemType.Goal) row += 'G';
				else if (top.itemType == ItemType.ColorChanger) row += (char)('a' + top.colorID);
				else row += top.colorID < 0 ? '.' : (char)('0' + top.colorID);
			}
			Console.WriteLine(row + (x == 1 ? "   player colour " + ActorPlayer.ColorID : ""));
		}
	}

	/// <summary>
	/// Relies on Unity's boolean conversion of objects, which is false once the object is
	/// destroyed.
	/// </summary>
	static bool destroyed(this GameObject g) { return !g; }

	/// a GUI control by its text (the one on top), else a 3D object by its name
	static bool Click(string text)
	{
		// Lookup in order: the last-drawn enabled button with exactly this text; then any control
		// with exactly this text; then a non-texture control with one line of its text equal to
		// it. Only if all three fail is a 3D object of that name tried.
		DrawnControl c = GUI.Drawn.LastOrDefault(x => x.Text == text && x.Enabled && x.Kind == "button")
			?? GUI.Drawn.LastOrDefault(x => x.Text == text)
			?? GUI.Drawn.LastOrDefault(x => x.Text.Split('\n').Contains(text) && x.Kind != "texture");
		if (c != null) { ClickAt(c.Rect.center); return true; }
		if (!Point(text)) return false;
		Frames(1);
		Input.SetMouseButton(0, true);
		Frames(1);
		Input.SetMouseButton(0, false);
		Frames(1);
		return true;
	}

	/// <summary>
	/// GUI coordinates count y down from the top, while mousePosition counts y up from the bottom.
	/// On a 960x640 screen, GUI (100, 40) becomes mouse (100, 600). One frame each for move, press
	/// and release.
	/// </summary>
	static void ClickAt(Vector2 gui)
	{
		Input.mousePosition = new Vector3(gui.x, Screen.height - gui.y, 0);
		Frames(1);
		Input.SetMouseButton(0, true);
		Frames(1);
		Input.SetMouseButton(0, false);
		Frames(1);
	}

	/// the mouse over the collider of the object, through an enabled camera whose ray hits it
	static bool Point(string name)
	{
		// Only the first active, live object of that name with a collider is tried. For it, every
		// enabled live camera is tried in turn. A camera is skipped when the collider's centre is
		// behind it (z ≤ 0) or projects to NaN. A camera counts only if its ray within 1000 units
		// hits that same collider first. If no camera qualifies, this prints a note and returns
		// true without moving the mouse.
		foreach (GameObject g in Engine.objects.ToArray())
		{
			if (g.name != name || !g || !g.active) continue;
			Collider col = g.GetComponent<Collider>();
			if (col == null || !Engine.IsLive(g)) continue;
			foreach (GameObject cg in Engine.objects.ToArray())
			{
				Camera cam = cg ? cg.GetComponent<Camera>() : null;
				if (cam == null || !cam.enabled || !cg.active || !Engine.IsLive(cg)) continue;
				Vector3 p = cam.WorldToScreenPoint(col.bounds.center);
				if (p.z <= 0 || float.IsNaN(p.x)) continue;
				RaycastHit hit;
				if (Physics.Raycast(cam.ScreenPointToRay(p), out hit, 1000) && hit.collider == col)
				{
					Input.mousePosition = new Vector3(p.x, p.y, 0);
					return true;
				}
			}
			Console.WriteLine("no camera sees " + name);
			return true;
		}
		Console.WriteLine("no object " + name);
		return false;
	}

	/// <summary>
	/// Holds the right button, then moves the pointer in ten equal steps, one per frame. "rdrag 100
	/// 0" moves 10 pixels per frame. After release, ten more frames run.
	/// </summary>
	static void RightDrag(float dx, float dy)
	{
		Input.SetMouseButton(1, true);
		Frames(1);
		for (int i = 0; i < 10; i++)
		{
			Input.mousePosition += new Vector3(dx / 10, dy / 10, 0);
			Frames(1);
		}
		Input.SetMouseButton(1, false);
		Frames(10);
	}

	/// key [shift+|cmd+|ctrl+|alt+]NAME [SECONDS]: down for a frame (with its event) or held, then up
	static void Key(string spec, float seconds)
	{
		// "shift+ctrl+a" sets the Shift and Control modifiers, holds LeftShift and LeftControl,
		// and names the key A. Unrecognised modifier words are ignored.
		string[] parts = spec.Split('+');
		string name = parts[parts.Length - 1];
		Event e = new Event { type = EventType.KeyDown };
		List<KeyCode> held = new List<KeyCode>();
		foreach (string m in parts.Take(parts.Length - 1))
		{
			if (m == "shift") { e.modifiers |= EventModifiers.Shift; held.Add(KeyCode.LeftShift); }
			if (m == "cmd") { e.modifiers |= EventModifiers.Command; held.Add(KeyCode.LeftCommand); }
			if (m == "ctrl") { e.modifiers |= EventModifiers.Control; held.Add(KeyCode.LeftControl); }
			if (m == "alt") { e.modifiers |= EventModifiers.Alt; held.Add(KeyCode.LeftAlt); }
		}
		// Parsing ignores case, so "space" and "Space" both work; an unknown name throws.
		KeyCode k = (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
		e.keyCode = k;
		foreach (KeyCode h in held) Input.SetKey(h, true);
		Input.SetKey(k, true);
		// The key event is set once, for the first frame. Backspace also puts "\b" into the typed
		// input.
		Input.KeyEvent = e;
		if (k == KeyCode.Backspace) Input.inputString = "\b";
		// Held for at least one frame: "key space 2" holds for 60 frames. The key is released
		// before the modifiers, and then one more frame runs.
		Frames(Math.Max(1, (int)Math.Round(seconds * 30)));
		Input.SetKey(k, false);
		foreach (KeyCode h in held) Input.SetKey(h, false);
		Frames(1);
	}
}
