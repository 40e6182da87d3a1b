// The host's part: the scenes that Unity would load, built in code (engine scenes are not written as files).
// Blank placeholder art: textures, fonts, clips and materials are empty objects with names.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Builds in code every object the scenes need, with blank named textures and materials as art. App
/// must create the cell materials before any level is built, and Register maps build indices to
/// functions that create new objects each time they are called.
/// </summary>
public static class Scene
{
	/// <summary>
	/// Names for slots of the 64-entry texture array. Slots not listed here get "tex" plus their
	/// index.
	/// </summary>
	static readonly Dictionary<int, string> TextureNames = new Dictionary<int, string>
	{
		{ 0, "overlay" }, { 1, "box opaque" }, { 2, "box" }, { 3, "box bg" }, { 4, "highlight" }, { 10, "rotate left" }, { 11, "rotate right" },
		{ 12, "camera" }, { 15, "pause" }, { 16, "next" }, { 17, "back" }, { 18, "menu" }, { 19, "restart" }, { 20, "quickhelp" },
		{ 25, "achievements" }, { 26, "statistics" }, { 28, "locked" }, { 29, "music off" }, { 30, "music on" }, { 31, "sound off" },
		{ 32, "sound on" }, { 33, "fullscreen on" }, { 34, "fullscreen off" }, { 35, "colorblind off" }, { 36, "colorblind on" }, { 37, "zoom off" }, { 38, "zoom on" },
		{ 39, "delete" }, { 40, "settings" }, { 41, "previous profile" }, { 42, "next profile" }, { 43, "use" }, { 44, "create" }, { 45, "time trophy" }, { 46, "moves trophy" },
		{ 47, "turns trophy" }, { 48, "combi trophy" }, { 49, "tutorial highlight" }, { 50, "dim" }, { 51, "quickhelp screen" },
		{ 52, "switch" }, { 53, "twitter" }, { 54, "facebook" }, { 55, "slot" },
	};

	/// <summary>
	/// The five cell materials, set in App and shared by every level built afterwards. Level and
	/// Block read them, so a level built before App runs would find this null.
	/// </summary>
	static Material[] cellMats;

	public static Texture2D Tex(string name) { Texture2D t = new Texture2D(64, 64); t.name = name; return t; }
	static Material Mat(string name, Color c) { Material m = new Material(); m.name = name; m.color = c; return m; }

	/// <summary>
	/// A null parent leaves the object at the root. Position and rotation are set as local values
	/// after parenting, so they are relative to the parent.
	/// </summary>
	static GameObject Go(string name, Transform parent, Vector3 localPosition)
	{
		GameObject g = new GameObject(name);
		if (parent != null) g.transform.parent = parent;
		g.transform.localPosition = localPosition;
		g.transform.localRotation = Quaternion.identity;
		return g;
	}

	static Renderer Rend(GameObject g, Material m)
	{
		Renderer r = g.AddComponent<MeshRenderer>();
		r.sharedMaterial = m;
		return r;
	}

	static BoxCollider Box(GameObject g, Vector3 size)
	{
		BoxCollider b = g.AddComponent<BoxCollider>();
		b.size = size;
		return b;
	}

	/// <summary>
	/// Fills a new array of n items by calling make with each index from 0 to n-1.
	/// </summary>
	static T[] Array<T>(int n, Func<int, T> make)
	{
		T[] a = new T[n];
		for (int i = 0; i < n; i++) a[i] = make(i);
		return a;
	}

	/// The App object of a start: the App component, AppInfo, AppAssets and the prefabs
	public static GameObject App(string app)
	{
		// "ipad" gets iPadApp, and any name starting with "iphone" gets iPhoneApp, flagged for
		// older generations only for "iphone-sd". Every other name gets DesktopApp, flagged as the
		// store version only for "appstore".
		GameObject g = new GameObject("App");
		g.AddComponent<Camera>();
		App a;
		if (app == "ipad") a = g.AddComponent<iPadApp>();
		else if (app.StartsWith("iphone"))
		{
			iPhoneApp p = g.AddComponent<iPhoneApp>();
			p.useForOlderGenerations = app == "iphone-sd";
			a = p;
		}
		else
		{
			DesktopApp d = g.AddComponent<DesktopApp>();
			d.isAppStoreVersion = app == "appstore";
			a = d;
		}
		// Desktop starts report Mac OS X unless CUBETASTIC_PLATFORM is exactly "windows".
		a.platform = app == "ipad" ? Platform.iPad : app.StartsWith("iphone") ? Platform.iPhone
			: Environment.GetEnvironmentVariable("CUBETASTIC_PLATFORM") == "windows" ? Platform.Desktop_Windows : Platform.Mac_OSX;
		a.Localisation = new BaseLocalisation();

		AppInfo info = g.AddComponent<AppInfo>();
		info.Title = "Cubetastic";
		info.BundleID = "com.example.cubetastic";
		info.BundleVersion = "1.2.0";
		info._BuildAppVersion = 10200;
		info._AffiliateID = "example";
		a.AppInfo = info;

		AppAssets assets = g.AddComponent<AppAssets>();
		a.AppAssets = assets;
		// Set before the prefabs below are built, because GameController builds levels whose
		// blocks read cellMats.
		cellMats = Array(5, i => Mat("cell " + i, Color.white));
		assets.Cube_CellMats = cellMats;
		assets.LevelTextures_Colors = Tex("colors");
		assets.LevelTextures_ColorBlind = Array(5, i => (Texture)Tex("colorblind " + i));
		// 64 textures, named from TextureNames where a slot is listed.
		assets._Textures = Array(64, i => Tex(TextureNames.ContainsKey(i) ? TextureNames[i] : "tex" + i));
		assets._DeviceTextures = Array(16, i => Tex("device" + i));
		assets._ChallangeTextures = Array(8, i => Tex("challenge" + i));
		assets._Tutorials = new Texture2D[] { Tex("tutorial move"), Tex("tutorial turn") };
		assets._Skin = new GUISkin();
		assets._UIStyles = Array(64, i => new GUIStyle());
		assets._DeviceStyles = Array(16, i => new GUIStyle());
		assets._Fonts = Array(6, i => new Font());
		assets._Sounds = Array(7, i => new AudioClip());
		assets.LevelMaterials = new Material[0];
		assets.LevelTextures = new Texture[0];

		// Only the lite start adds LiteAppController.
		if (app == "lite") g.AddComponent<LiteAppController>().BGSize = new Vector2(352, 92);

		assets.LogoScreen = Logo();
		assets.MenuController = MenuController();
		assets.GameController = GameController();
		assets.Player = Player();
		return g;
	}

	static GameObject Logo()
	{
		GameObject g = new GameObject("LogoScreen");
		g.AddComponent<Logo>().logo = Tex("logo");
		return g;
	}

	static GameObject Player()
	{
		GameObject g = new GameObject("Player");
		Rend(g, Mat("player", Color.white));
		g.AddComponent<ActorPlayer>();
		return g;
	}

	/// The menu: its UI camera and the main panel with the five 3D buttons
	static GameObject MenuController()
	{
		// Its five buttons stack downwards inside the panel at y 2, 1, 0, -1 and -2, with click
		// IDs 1 to 5 in the order of names. Only achievements and statistics get a "locked" child.
		// Menu keeps references to three of the buttons.
		GameObject g = Go("MenuController", null, new Vector3(0, 100, 0));
		Menu m = g.AddComponent<Menu>();
		GameObject cam = Go("UI Camera", g.transform, Vector3.zero);
		cam.AddComponent<Camera>();
		GameObject panel = Go("main panel", g.transform, new Vector3(0, 0, 6));
		m.panelMain = panel.transform;
		m.panelMain_OutAngle = 0;
		m.panelMain_InAngle = 180;
		m.buttonOff = Color.gray;
		m.buttonOn = Color.white;
		m.colors = Array(6, i => Tex("color " + i));
		string[] names = { "play", "profiles", "achievements", "statistics", "quit" };
		UIButton3D[] buttons = new UIButton3D[5];
		for (int i = 0; i < 5; i++)
		{
			GameObject b = Go(names[i], panel.transform, new Vector3(0, 2 - i, 0));
			Box(b, new Vector3(3, 0.8f, 0.2f));
			UIButton3D btn = b.AddComponent<UIButton3D>();
			btn.clickID = i + 1;
			btn.target = Go("target", b.transform, Vector3.zero);
			Rend(btn.target, Mat(names[i], Color.gray));
			if (i == 2 || i == 3) btn.locked = Go("locked", b.transform, new Vector3(0, 0, -0.5f));
			buttons[i] = btn;
		}
		m.btnChallenge = buttons[0];
		m.btnAchievements = buttons[2];
		m.btnStatistics = buttons[3];
		m.currentPlayerDisplay = Go("player name", panel.transform, new Vector3(0, 3, 0)).AddComponent<TextMesh>();
		return g;
	}

	/// Game, HUD, the camera rig, the dialog, the fader and the three challenges
	static GameObject GameController()
	{
		GameObject g = Go("GameController", null, Vector3.zero);
		g.AddComponent<AudioSource>();
		g.AddComponent<Game>();
		g.AddComponent<HUD>();
		// All three challenges are components on the same GameController object. Each quick-game
		// stage holds four straight levels of one size, with 1 to 4 colours.
		Challenge standard = Challenge(g, "ST", "standard challenge", StandardStages());
		Challenge special = Challenge(g, "SP", "special challenge", new[] { Stage("hover", 0, SpecialLevels()) });
		Challenge quick = Challenge(g, "QG", "quickgame", new[] {
			Stage("3x3x3", 0, Array(4, i => Quick(3, i + 1))),
			Stage("4x4x4", 0, Array(4, i => Quick(4, i + 1))),
			Stage("5x5x5", 0, Array(4, i => Quick(5, i + 1))) });

		Go("UIFader", g.transform, Vector3.zero).AddComponent<UIFader>();
		Go("Dialog", g.transform, Vector3.zero).AddComponent<UIDialog>();

		// The hierarchy is rig, then orbit, then tilt (pitched 50 degrees), then "Game Camera".
		// PrintScreen finds this camera by that name.
		GameObject rig = Go("Camera Rig", g.transform, Vector3.zero);
		CameraControl cc = rig.AddComponent<CameraControl>();
		GameObject orbit = Go("orbit", rig.transform, Vector3.zero);
		GameObject tilt = Go("tilt", orbit.transform, Vector3.zero);
		tilt.transform.localEulerAngles = new Vector3(50, 0, 0);
		GameObject cam = Go("Game Camera", tilt.transform, Vector3.zero);
		cc._Camera = cam.AddComponent<Camera>();
		cc._Camera.fov = 40;
		cam.AddComponent<AudioSource>();
		cc.BackgroundCamera = Go("Background Camera", rig.transform, Vector3.zero).AddComponent<Camera>();
		cc.CameraOrbit = orbit.transform;
		cc.CameraTilt = tilt.transform;
		cc.BackgroundPlane = Rend(Go("Background", rig.transform, new Vector3(0, -50, 0)), Mat("background", Color.white));
		GameObject top = Go("Input Top", rig.transform, Vector3.zero);
		// Both input planes use layer 2, the same layer as the cube planes, and are 100 units
		// wide.
		top.layer = 2;
		cc.InputPlane_Top = Box(top, new Vector3(100, 0.01f, 100));
		GameObject other = Go("Input Other", rig.transform, Vector3.zero);
		other.layer = 2;
		cc.InputPlane_Other = Box(other, new Vector3(0.01f, 100, 100));
		cc.InputPlane_Other.size = new Vector3(100, 0.01f, 100);
		cc.BackgroundArrows = Go("Arrows", rig.transform, Vector3.zero).transform;
		cc.BackgroundArrows_Material = Mat("arrows", Color.white);
		cc.centerOffsets = new float[] { 1.5f, 2, 2.5f };
		cc.cameraZOffsets = new float[] { 10, 12, 14 };
		return g;
	}

	static Challenge Challenge(GameObject g, string id, string title, LevelStage[] stages)
	{
		Challenge c = g.AddComponent<Challenge>();
		c.identifier = id;
		c.Title = title;
		c.Stages = stages;
		return c;
	}

	static LevelStage Stage(string title, int unlockAfter, LevelEntry[] levels)
	{
		LevelStage s = new LevelStage();
		s.title = title;
		s.uiColor = Color.white;
		s.UnlockNextStageAfterLevel = unlockAfter;
		s.levels = levels;
		return s;
	}

	/// <summary>
	/// Copies the title from the level's CubeLevel, so the level must already carry that component.
	/// </summary>
	static LevelEntry Entry(GameObject level)
	{
		LevelEntry e = new LevelEntry();
		e.title = ((CubeLevel)level.GetComponent(typeof(CubeLevel))).title;
		e.level = level;
		return e;
	}

	/// Two stages with the rules, then plain stages (the lite edition counts 17 levels; four fill an iPhone's list)
	static LevelStage[] StandardStages()
	{
		// Five stages of four levels each, 20 levels in all; each stage unlocks the next after
		// level 2. The later stages are named "more cubes 3" to "more cubes 5", with levels titled
		// like "level 3.1", all of size 3.
		List<LevelStage> stages = new List<LevelStage>();
		stages.Add(Stage("first steps", 2, new[] {
			Entry(Level("walk to the goal", 2, new[] { "S00", "110", "11G" }, new[] { "tutorial move" })),
			Entry(Level("the first turn", 2, new[] { "S11", "111", "00G" }, new[] { "tutorial turn" })),
			Entry(Level("change colours", 2, new[] { "Sb1", "111", "11G" })), Entry(Plain("a short way", 3)) }));
		stages.Add(Stage("switches", 2, new[] {
			Entry(Level("switch and lock", 2, new[] { "SUW", "110", "11G" })),
			Entry(Plain("a straight way", 3)), Entry(Plain("another way", 4)), Entry(Plain("a longer way", 5)) }));
		for (int s = 3; s <= 5; s++)
			stages.Add(Stage("more cubes " + s, 2, Array(4, i => Entry(Plain("level " + s + "." + (i + 1), 3)))));
		return stages.ToArray();
	}

	static LevelEntry[] SpecialLevels()
	{
		// The first special level reuses the first tutorial layout and turns on the hover player
		// and a visible plane rotation sequence.
		GameObject hover = Level("hovering", 2, new[] { "S00", "110", "11G" });
		CubeLevel c = (CubeLevel)hover.GetComponent(typeof(CubeLevel));
		c.useHoverPlayer = true;
		c.usePlaneRotation = true;
		c.planeRotationVisible = true;
		c.planeRotationSequence = new int[] { 4, 0 };
		return new[] { Entry(hover), Entry(Plain("special 2", 3)), Entry(Plain("special 3", 3)), Entry(Plain("special 4", 3)) };
	}

	/// A straight way along the first row to the goal in the far corner
	static GameObject Plain(string title, int size)
	{
		// For size 3 the loop gives "000", "110", "110". The first and last rows then become "S00"
		// and "11G": a colour-0 path along row 1 and down column 3, with colour 1 everywhere else.
		string[] rows = new string[size];
		for (int x = 0; x < size; x++)
		{
			char[] r = new char[size];
			for (int y = 0; y < size; y++) r[y] = x == 0 || y == size - 1 ? '0' : '1';
			rows[x] = new string(r);
		}
		rows[0] = "S" + rows[0].Substring(1);
		rows[size - 1] = rows[size - 1].Substring(0, size - 1) + "G";
		return Level(title, 2, rows);
	}

	static LevelEntry Quick(int size, int colors)
	{
		// The colour count is overridden after Level has set it to 2.
		GameObject l = Plain(size + "x" + size + "x" + size + " " + colors + " colors", size);
		((CubeLevel)l.GetComponent(typeof(CubeLevel))).Colors = colors;
		return Entry(l);
	}

	/// A level from its top cells: rows by X, columns by Y. '0'-'4' a colour, 'S' the start (colour 0),
	/// 'G' the goal, 'a'-'e' a colour changer to colour 0-4, 'W' a goal switch and 'U' an unlock cell (both on colour 0).
	/// The unlock cell locks the planes through it. The faces that are not on top have colour 0.
	public static GameObject Level(string title, int colors, string[] top, string[] tutorials = null)
	{
		// Offset centres the cube on the origin: for n 3 it is 2, so cell coordinates 1 to 3 sit
		// at -1, 0 and 1.
		int n = top.Length;
		float offset = (n + 1) / 2f;
		GameObject g = new GameObject("level " + title);
		CubeLevel cube = g.AddComponent<CubeLevel>();
		cube.title = title;
		cube.Size = n;
		cube.Colors = colors;
		cube.OffsetX = offset;
		cube.OffsetY = offset;
		cube.tutorialScreens = tutorials ?? new string[0];
		cube.planeRotationSequence = new int[0];
		cube.BlockMaterials = cellMats;
		cube.BlockMaterials_ColorBase = Array(5, i => Color.white);
		cube.BlockMaterials_ColorPulse = Array(5, i => Color.gray);
		cube.background = Mat("background", Color.white);
		cube.arrows = Mat("arrows", Color.white);
		cube.lockedPlane = Mat("locked plane", Color.white);
		cube.insidePlane = Mat("inside plane", Color.white);
		Material neutral = Mat("neutral", Color.gray);

		CubePlane[] planesX = new CubePlane[n], planesY = new CubePlane[n];
		for (int i = 0; i < n; i++)
		{
			planesX[i] = Plane(g, cube, PlaneType.PlaneX, i + 1, new Vector3(i + 1 - offset, -n / 2f, 0));
			planesY[i] = Plane(g, cube, PlaneType.PlaneY, i + 1, new Vector3(0, -n / 2f, i + 1 - offset));
		}

		// n³ blocks are built, but only the top layer (h 1) takes its character from the layout;
		// deeper layers are colour 0. Each block is centred at 0.5 - h, so the top faces lie at
		// height 0, where the cells sit.
		for (int x = 1; x <= n; x++)
			for (int y = 1; y <= n; y++)
				for (int h = 1; h <= n; h++)
				{
					char c = h == 1 ? top[x - 1][y - 1] : '0';
					Block(g, cube, x, y, h, c, neutral);
				}

		// Cells use the same row-major index as PrintCube. Each cell's X and Y planes are assigned
		// before Hover runs, because an unlock cell adds to the lock count of both planes.
		cube.topCells = new CellMarker[n * n];
		for (int x = 1; x <= n; x++)
			for (int y = 1; y <= n; y++)
			{
				CellMarker cell = Cell(g, cube, x + "_" + y, new Vector3(x - offset, 0, y - offset), Vector3.zero, new Vector3(1, 0.1f, 1));
				cell.rotate = RotationDirection.XY;
				cell.planeX = planesX[x - 1];
				cell.planeY = planesY[y - 1];
				cube.topCells[(x - 1) * n + (y - 1)] = cell;
				char c = top[x - 1][y - 1];
				if (c == 'S') { cube.PlayerStartX = x; cube.PlayerStartY = y; }
				if (c == 'W' || c == 'U') Hover(g, cube, cell, c == 'W' ? ItemType.GoalSwitch : ItemType.UnlockCell);
			}
		// Done after all cells exist. Each cell gets its orthogonal neighbours only: corners get
		// two, edge cells three, inner cells four.
		for (int x = 1; x <= n; x++)
			for (int y = 1; y <= n; y++)
			{
				List<CellMarker> near = new List<CellMarker>();
				if (x > 1) near.Add(cube.topCells[(x - 2) * n + (y - 1)]);
				if (x < n) near.Add(cube.topCells[x * n + (y - 1)]);
				if (y > 1) near.Add(cube.topCells[(x - 1) * n + (y - 2)]);
				if (y < n) near.Add(cube.topCells[(x - 1) * n + y]);
				cube.topCells[(x - 1) * n + (y - 1)]._Neighbours = near.ToArray();
			}

		// side cells on the four faces of the top layer: rows of the Y planes on the x faces, of the X planes on the z faces
		List<CellMarker> sides = new List<CellMarker>();
		// For n 3, edge is 1.5, so the side cells sit on the faces at ±1.5, half a unit below the
		// top. Side cells on the x faces belong to Y planes, those on the z faces to X planes.
		float edge = n / 2f;
		for (int i = 1; i <= n; i++)
		{
			float p = i - offset;
			sides.Add(SideCell(g, cube, "side x- " + i, new Vector3(-edge, -0.5f, p), 180, null, planesY[i - 1]));
			sides.Add(SideCell(g, cube, "side x+ " + i, new Vector3(edge, -0.5f, p), 0, null, planesY[i - 1]));
			sides.Add(SideCell(g, cube, "side z- " + i, new Vector3(p, -0.5f, -edge), 90, planesX[i - 1], null));
			sides.Add(SideCell(g, cube, "side z+ " + i, new Vector3(p, -0.5f, edge), 270, planesX[i - 1], null));
		}
		cube.sideCells = sides.ToArray();
		return g;
	}

	/// <summary>
	/// X planes are turned 90 degrees about Y. Each plane has a Size by Size by 1 box collider and
	/// an "inside" renderer using the level's inside material.
	/// </summary>
	static CubePlane Plane(GameObject level, CubeLevel cube, PlaneType type, int value, Vector3 position)
	{
		GameObject g = Go((type == PlaneType.PlaneX ? "plane x " : "plane y ") + value, level.transform, position);
		g.layer = 2;
		if (type == PlaneType.PlaneX) g.transform.localEulerAngles = new Vector3(0, 90, 0);
		CubePlane p = g.AddComponent<CubePlane>();
		p.Type = type;
		p.TypeValue = value;
		p.ParentCube = cube;
		p.matNormal = Mat("plane", Color.white);
		p.matError = Mat("plane error", Color.red);
		Rend(g, p.matNormal);
		Box(g, new Vector3(cube.Size, cube.Size, 1));
		p.inside = Rend(Go("inside", g.transform, Vector3.zero), cube.insidePlane);
		return p;
	}

	/// <summary>
	/// Every side starts at colour 0 with no item. On the up side only: '0' to '4' set that colour;
	/// 'G' sets colour -1 with a goal item and uses the neutral material; 'a' to 'e' set a colour
	/// changer. 'S', 'W' and 'U' stay colour 0.
	/// </summary>
	static void Block(GameObject level, CubeLevel cube, int x, int y, int h, char top, Material neutral)
	{
		GameObject g = Go("block " + x + "_" + y + "_" + h, level.transform, new Vector3(x - cube.OffsetX, 0.5f - h, y - cube.OffsetY));
		CubeBlock b = g.AddComponent<CubeBlock>();
		b.ParentCube = cube;
		b.BlockSides = new CubeBlockSide[6];
		b.BlockSideGOs = new GameObject[6];
		for (int s = 0; s < 6; s++)
		{
			// Each side object sits half a unit out from the block centre, along its side's
			// offset.
			GameObject side = Go(((BlockSide)s).ToString(), g.transform, CubeBlock.SideOffsets[s] * 0.5f);
			side.transform.localEulerAngles = CubeBlock.SideRotations[s];
			CubeBlockSide bs = new CubeBlockSide((BlockSide)s);
			bs.colorID = 0;
			bs.itemType = ItemType.none;
			if (s == (int)BlockSide.up)
			{
				if (top >= '0' && top <= '4') bs.colorID = top - '0';
				else if (top == 'G') { bs.colorID = -1; bs.itemType = ItemType.Goal; bs.itemObject = Item(g, cube, ItemType.Goal, -1); }
				else if (top >= 'a' && top <= 'e') { bs.colorID = top - 'a'; bs.itemType = ItemType.ColorChanger; bs.itemObject = Item(g, cube, ItemType.ColorChanger, bs.colorID); }
			}
			bs.renderer = Rend(side, bs.colorID < 0 ? neutral : cellMats[bs.colorID]);
			b.BlockSides[s] = bs;
			b.BlockSideGOs[s] = side;
		}
	}

	/// <summary>
	/// Placed half a unit above the block centre, on its top face. Only goals get a Goal component
	/// with an emitter child.
	/// </summary>
	static Item Item(GameObject block, CubeLevel cube, ItemType type, int color)
	{
		GameObject g = Go(type.ToString(), block.transform, new Vector3(0, 0.5f, 0));
		g.AddComponent<MeshRenderer>();
		Item item = g.AddComponent<Item>();
		item.type = type;
		item.ColorID = color;
		item.ParentCube = cube;
		item.hoverSatellite = Go("satellite", g.transform, Vector3.zero).transform;
		if (type == ItemType.Goal) g.AddComponent<Goal>().emitter = Go("emitter", g.transform, Vector3.zero);
		return item;
	}

	/// an item over a cell: the goal switch, or the unlock cell that locks the planes through it
	static void Hover(GameObject level, CubeLevel cube, CellMarker cell, ItemType type)
	{
		// The hover item is a child of the level at the cell's position, not a child of the cell.
		// An unlock cell increments the static lock of both planes through it and adds a "lock"
		// child to the cell.
		GameObject g = Go(type.ToString(), level.transform, cell.transform.localPosition);
		Item item = g.AddComponent<Item>();
		item.type = type;
		item.ParentCube = cube;
		item.Cell = cell;
		item.hoverSatellite = Go("satellite", g.transform, Vector3.zero).transform;
		cell.hasHoverItem = type;
		cell.hoverItem = item;
		if (type == ItemType.UnlockCell)
		{
			cell.planeX.staticLock++;
			cell.planeY.staticLock++;
			cell.cellLock = Go("lock", cell.transform, Vector3.zero);
		}
	}

	/// <summary>
	/// Every cell starts unselected with an empty neighbour array; top cells get their neighbours
	/// later in Level.
	/// </summary>
	static CellMarker Cell(GameObject level, CubeLevel cube, string name, Vector3 position, Vector3 euler, Vector3 size)
	{
		GameObject g = Go(name, level.transform, position);
		g.transform.localEulerAngles = euler;
		CellMarker c = g.AddComponent<CellMarker>();
		c.ParentCube = cube;
		c.selected = Mat("selected", Color.white);
		c.unselected = Mat("unselected", Color.gray);
		c._Neighbours = new CellMarker[0];
		Rend(g, c.unselected);
		Box(g, size);
		return c;
	}

	/// <summary>
	/// Side cells turn with Height rotation and belong to only one plane; the other plane stays
	/// null.
	/// </summary>
	static CellMarker SideCell(GameObject level, CubeLevel cube, string name, Vector3 position, float yaw, CubePlane px, CubePlane py)
	{
		CellMarker c = Cell(level, cube, name, position, new Vector3(0, yaw, 0), new Vector3(0.1f, 1, 1));
		c.rotate = RotationDirection.Height;
		c.planeX = px;
		c.planeY = py;
		return c;
	}

	/// The scenes of a start by build index: 0 the first scene, 1 and 2 what the bootstraps load
	public static void Register(string app)
	{
		// The beta and appstore starts load a bootstrap first, with the app as scene 1.
		// iphone-select offers the full-size iPhone app as scene 1 and the older-generation one as
		// scene 2. Every other start builds the app directly as scene 0.
		if (app == "beta" || app == "appstore")
		{
			Engine.Scenes[0] = () => new[] { Bootstrap(app) };
			Engine.Scenes[1] = () => new[] { App(app) };
		}
		else if (app == "iphone-select")
		{
			Engine.Scenes[0] = () => new[] { Bootstrap(app) };
			Engine.Scenes[1] = () => new[] { App("iphone") };
			Engine.Scenes[2] = () => new[] { App("iphone-sd") };
		}
		else Engine.Scenes[0] = () => new[] { App(app) };
	}

	/// <summary>
	/// The appstore bootstrap carries its own AppInfo, with the same bundle ID and version as the
	/// one App builds. Any app other than beta or appstore gets the generation selector, with a
	/// GUIText on the same object as its loading text.
	/// </summary>
	static GameObject Bootstrap(string app)
	{
		GameObject g = new GameObject("Bootstrap");
		if (app == "beta")
		{
			g.AddComponent<VersionExpiration>();
		}
		else if (app == "appstore")
		{
			AppInfo info = g.AddComponent<AppInfo>();
			info.BundleID = "com.example.cubetastic";
			info.BundleVersion = "1.2.0";
			g.AddComponent<ReceiptValidationConroller>().AppInfo = info;
		}
		else
		{
			g.AddComponent<iPhoneGenerationSelector>().loadingText = g.AddComponent<GUIText>();
		}
		return g;
	}
}
