/*
 * Drives the whole menu from static state on one Menu component: Awake publishes the instance as
 * Current and finds the UI camera, and most static methods use that instance to host coroutines,
 * so Awake must run before any of them. The State property is the main switch. Setting it can
 * start the main-panel rotation or reset the sliding window, and OnGUI reads it each call to
 * choose which DeviceSpecificMenu draw method runs. Transitions between menu and game are
 * coroutines that set ShowOverlay and wait for overlayAlpha to reach 1 or 0. Between those fades
 * they load or remove levels, swap cameras and flip Game.Pause, then clear LockAction at the end.
 * MenuTools adds small drawing helpers: textured boxes, a minutes:seconds formatter and an
 * HSB-to-RGB conversion.
 */
using UnityEngine;
using System.Collections;

#region Menu Core Instance
/// <summary>
/// This is the central script which controls all the menu and inputs in and between menu, game and ingame menu.
/// </summary>
[AddComponentMenu("Cubetastic/Menu")]
public class Menu : MonoBehaviour
{
	/// <summary>
	/// Parameterless draw callback type; CurrentWindow holds one and Awake resets it to null.
	/// </summary>
	public delegate void UIElement ();
	
	public const int k_SmallestFont = 2;
	public const int k_SmallFont = 3;
	public const int k_LargeFont = 0;
	public const int k_LargestFont = 1;
	
	/// <summary>
	/// Cached elements from Application.
	/// </summary>
	public static Rect r_Settings;
	public static Rect r_Window;
	
	/// <summary>
	/// Must be assigned before this component's first Update, because Update, OnGUI and _QuitGame
	/// all call into it.
	/// </summary>
	public static DeviceSpecificMenu Drawing;
	
	// UI fragments
	public static UIElement CurrentWindow;
	
	#region Variables: Core
	/// <summary>
	/// If the game is ready (all assets)
	/// </summary>
	public static bool isReady;
	
	/// <summary>
	/// Current active instance
	/// </summary>
	public static Menu Current;
		
	/// <summary>
	/// The ui camera.
	/// </summary>
	public static Camera UICamera;
	
	/// <summary>
	/// Mouse position.
	/// </summary>
	public static Vector2 MousePosition;
	
	/// <summary>
	/// Viewport is screen or UIViewport is screen or chopped 4:3 window.
	/// </summary>
	public static Rect UIViewport;
	
	/// <summary>
	/// The UI constants based on aspect ration. Needed for splitview and independent scale.
	/// </summary>
	public static float ScreenWidth, ScreenHeight, ScreenWidthHalf, ScreenHeightHalf;
	public static Rect ScreenRectFull, ScreenRectHalf;
	/// <summary>
	/// Base X of the sliding window; WindowX adds the slide-out offset to it.
	/// </summary>
	public static float WindowOriginX;
	
	/// <summary>
	/// GUI color.
	/// </summary>
	public static Color GUIColor;
	
	/// <summary>
	/// Multiplying Color.white by a float scales alpha as well, so c_white_50 is (0.5, 0.5, 0.5,
	/// 0.5) and c_white_0 is fully transparent black, not opaque grays.
	/// </summary>
	public static Color c_white_100 = Color.white;
	public static Color c_white_95	= Color.white * 0.95f;
	public static Color c_white_90	= Color.white * 0.9f;
	public static Color c_white_80	= Color.white * 0.8f;
	public static Color c_white_75	= Color.white * 0.75f;
	public static Color c_white_60	= Color.white * 0.6f;
	public static Color c_white_50	= Color.white * 0.5f;
	public static Color c_white_40	= Color.white * 0.4f;
	public static Color c_white_20	= Color.white * 0.2f;
	public static Color c_white_0	= Color.white * 0f;
	
	public static Color c_gray		= Color.gray;
	/// <summary>
	/// Scratch color that the GetColor and GetAlphaColor helpers overwrite and then copy into
	/// GUI.color, so each call replaces the previous one's result.
	/// </summary>
	public static Color c_alpha		= Color.white;
	
	public static Color c_darkGreen	= new Color(0, 1, 0, 1);
	public static Color c_darkRed	= new Color(1, 0, 0, 1);
		
	public static Color c_lightGrey	= new Color(.8f, .8f, .8f, 1);
	public static Color c_darkGrey	= new Color(.35f, .35f, .35f, 1);
		
	public static Color c_orange	= new Color(1, .5f, 0, 1);
		
	/// <summary>
	/// Changes only alpha and keeps whatever RGB the last GetColor call left in c_alpha; the tint
	/// stays on GUI.color until OnGUI resets it to white on its next call.
	/// </summary>
	public static void GetAlphaColor(float alpha){
		c_alpha.a = alpha;
		GUI.color = c_alpha;
	}

	/// <summary>
	/// Gray level g with alpha forced back to 1, since white times g would also scale alpha; g =
	/// 0.8 gives (0.8, 0.8, 0.8, 1).
	/// </summary>
	public static void GetColor(float g){
		c_alpha = c_white_100 * g;
		c_alpha.a = 1;
		GUI.color = c_alpha;
	}

	/// <summary>
	/// Same as the one-argument GetColor, but with alpha set to the given value, e.g. (0.5, 0.3)
	/// gives (0.5, 0.5, 0.5, 0.3).
	/// </summary>
	public static void GetColor(float g, float alpha){
		c_alpha = c_white_100 * g;
		c_alpha.a = alpha;
		GUI.color = c_alpha;
	}	
	
	// Elements
	public UIButton3D btnChallenge;
	/// <summary>
	/// Update re-reads their isLocked flags from Profile.Current every frame, so setting them
	/// anywhere else has no lasting effect.
	/// </summary>
	public UIButton3D btnAchievements;
	public UIButton3D btnStatistics;
	public TextMesh currentPlayerDisplay;
	
	/// <summary>
	/// Colors to use for on/off buttons
	/// </summary>
	public Color buttonOff;
	public Color buttonOn;
	
	/// <summary>
	/// Level button textures.
	/// </summary>
	public Texture2D[] colors;
	
	#region Color: Trophys
	public Color trophysLow;
	public Color trophysNone;
	public Color trophysBronze;
	public Color trophysSilver;
	public Color trophysGold;
	#endregion

	#region Other: Colors
	/// <summary>
	/// Position relative to UIViewport, because OnGUI draws the version label inside a GUI group
	/// opened on that rect.
	/// </summary>
	public static Rect r_Version = new Rect(2,3,128,24);
	public static int k_VersionFont = 2;
	public static TextAnchor k_VersionAlignment = TextAnchor.UpperLeft;
	#endregion

	#endregion
	
	#region Highlight
	/// <summary>
	/// Drawn last in OnGUI at depth -128; OnGUI drops it once it has peaked and its alpha falls
	/// below 0.05.
	/// </summary>
	public static RectHighlight Highlight = null;
	/// <summary>
	/// Count of revealed messages, advanced by ShowLevelCompleteMessages up to
	/// LevelCompleteMessagesMax.
	/// </summary>
	public static int LevelCompleteMessagesShown = 0;
	#endregion

	#region State: Main
	
	public static string k_News_SeperationChar = "\n";
	
	/// <summary>
	/// Set while an action is in progress; every transition coroutine in this class clears it at
	/// its end. LockedAction also reports true while a UIDialog is visible.
	/// </summary>
	public static bool LockAction = false;
	
	public static bool LockedAction
	{
		get{ return LockAction || UIDialog.IsVisible;}
	}

	#region Settings
	/// <summary>
	/// OnGUI moves SettingsDialogFactor toward 1 while this is true and toward -0.1 while false, by
	/// Time.deltaTime * 4 per OnGUI call. Draw_Settings runs only while the factor is above 0, and
	/// SettingsDialogEnabled stays true until the factor settles at -0.1.
	/// </summary>
	public static bool ShowSettingsDialog = false;
	public static float SettingsDialogFactor = 0;
	#endregion

	#region Window
	/// <summary>
	/// Slide factor of the side window: 1 means fully in, 0 means shifted right by one window
	/// width.
	/// </summary>
	public static float WindowFactor = 0;
	public static bool ShowWindow = false;
	
	public static bool SettingsDialogEnabled
	{
		get{ return SettingsDialogFactor > -0.1f;}
	}

	public static float WindowX
	{
		// With WindowFactor 0.25 the window sits at WindowOriginX + 0.75 * k_Window_Width;
		// _HideIngame waits on this value reaching 98% of ScreenWidth.
		get{ return WindowOriginX + (1 - WindowFactor) * DeviceSpecificMenu.k_Window_Width; }
	}

	public static bool WindowEnabled
	{
		get{ return WindowFactor > 0.99f;}
	}
	#endregion
	
	#region Overlay
	private static MenuState _state = MenuState.hidden;
	public static MenuState State
	{
		get{ return Menu._state;}
		// A rotation of the main panel starts only when the new state disagrees with
		// ShowMainPanel. StartCoroutine runs panelMain_Change up to its first yield at once, so
		// ShowMainPanel updates right away and repeated sets do not start a second rotation. The
		// pause and complete states reset WindowFactor only when no rotation was started, so the
		// window slides in from off-screen. The setter needs Menu.Current to be set already.
		set{
			Menu._state = value;
			if( Menu._state == MenuState.Main && !ShowMainPanel || Menu._state != MenuState.Main && ShowMainPanel )
			{
				Menu.Current.StartCoroutine(Menu.Current.panelMain_Change(Menu._state == MenuState.Main));
			}
			else if(Menu._state == MenuState.Game_Paused || Menu._state == MenuState.Game_Complete)
			{
				Menu.WindowFactor = 0;
			}
		}
	}
	
	/// <summary>
	/// The transition coroutines set ShowOverlay and then spin until overlayAlpha reaches 1 or 0
	/// before going on.
	/// </summary>
	public static bool ShowOverlay = true;
	public static bool OverlayOpaque = true;
	public static float overlayAlpha = 1;
	#endregion
	
	#region Level complete
	
	/// <summary>
	/// Untyped list; Hide and _QuitGame clear it, but neither resets LevelCompleteMessagesShown.
	/// </summary>
	public static System.Collections.ArrayList LevelCompleteMessages = new System.Collections.ArrayList();

	/// <summary>
	/// Waits 0.5 s, then reveals one message every 0.5 s with a sound. With 3 messages and a count
	/// of 0, the count reaches 1, 2 and 3 at 0.5, 1.0 and 1.5 s, and the coroutine ends at 2.0 s.
	/// It continues from the current count instead of restarting.
	/// </summary>
	public static IEnumerator ShowLevelCompleteMessages()
	{
		yield return new WaitForSeconds(0.5f);
		while(Menu.LevelCompleteMessagesShown < LevelCompleteMessagesMax)
		{
			Menu.LevelCompleteMessagesShown++;
			AppAssets.PlaySound(Sound.Item, 0.75f);
			yield return new WaitForSeconds(0.5f);
		}
	}

    public static int LevelCompleteMessagesMax
    {
        // The lite edition caps the count at 2, so 5 messages give 2 and 1 message gives 1.
        get { return App.IsLiteEdition ? Mathf.Min(LevelCompleteMessages.Count, 2) : LevelCompleteMessages.Count; }
    }
	
	#endregion

	#region Anim: Main Panel

	/// <summary>
	/// ShowMainPanel is the target that panelMain_Change sets at once, while MainPanelVisible and
	/// MainPanelFullyVisible follow the angle as it animates. Submenus in OnGUI and _StartGame wait
	/// for MainPanelVisible to become false.
	/// </summary>
	public static bool ShowMainPanel = false;
	public static bool MainPanelVisible = true;
	public static bool MainPanelFullyVisible = true;
	public Transform panelMain;
	public float panelMain_OutAngle = 0.0f; // At the front.
	public float panelMain_InAngle; // Turn away.
	/// <summary>
	/// Progress of the current panel rotation, from 0 to at least 1.
	/// </summary>
	float panelMain_ChangeFac;
	float panelMain_ChangeTarget;
	#endregion

	#region Stages, Levels, Quickgame
	/// <summary>
	/// Current Y angle of panelMain, kept between frames so each rotation starts where the last one
	/// stopped.
	/// </summary>
	private float MainPanelAngle = 0.0f;
	public static GUIContent settingsWindow;
	public static GUIContent settingsMusic;
	public static GUIContent settingsSound;
	public static GUIContent settingsColorblind;
	#endregion
	#endregion
	
	#region Getter: Selected Stage, Level, Quickgame
	/// <summary>
	/// These IDs are 1-based. SelectedStage returns null while SelectedStageID is below 1, so
	/// SelectedLevel needs SelectedStageID of at least 1 before it is read.
	/// </summary>
	public static int SelectedStageID = 0;
	public static int SelectedLevelID = 1;
	public static int SelectedQuickgameStageID = 1;

    public static LevelStage SelectedStage
    {
        get { return SelectedStageID < 1 ? null : Challenge.Current.Stages[SelectedStageID - 1]; }
    }

    public static LevelEntry SelectedLevel
    {
        get { return SelectedStage.levels[SelectedLevelID-1]; }
    }

    public static LevelStage SelectedQuickgameStage
    {
        // Indexes the quickgame challenge's stages, not Challenge.Current's, with the same 1-based
        // offset.
        get { return Challenge.cQuickgame.Stages[SelectedQuickgameStageID - 1]; }
    }
	#endregion

	#region MonoBehaviours: Awake, Start, Update, OnGUI
	/// <summary>
	/// Publishes this instance and creates the settings GUIContent objects, so UpdateSettings and
	/// every static method that uses Current need Awake to have run first.
	/// </summary>
	void Awake()
	{
		UICamera = (Camera)GetComponentInChildren(typeof(Camera));
		Current = this;
		isReady = true;
		CurrentWindow = null;
		settingsMusic = new GUIContent();
		settingsSound = new GUIContent();
		settingsWindow = new GUIContent();
		settingsColorblind = new GUIContent();
		currentPlayerDisplay.text = string.Empty;
	}
	
	/// <summary>
	/// Snaps the panel to its out angle, so the first rotation starts from there.
	/// </summary>
	void Start()
	{
		MainPanelAngle = panelMain_OutAngle;
		panelMain.localEulerAngles = Vector3.up * MainPanelAngle;
	}
	
	public static void UpdateSettings()
	{
		// When hasiPodMusic is set, the music entry ignores Settings.Music and always shows the
		// same text and icon.
		if(Settings.hasiPodMusic)
		{
			settingsMusic.text = "iPod music";
			settingsMusic.image = AppAssets.Textures [29];
		}
		else 
		{
			settingsMusic.text = Settings.Music ? "music on" : "music off";
			settingsMusic.image = Settings.Music ? AppAssets.Textures[30] : AppAssets.Textures[29];
		}
		
		settingsSound.text = Settings.Sound ? "sound on" : "sound off";
		settingsSound.image = Settings.Sound ? AppAssets.Textures[32] : AppAssets.Textures[31];
		
		settingsWindow.text = Settings.Fullscreen ? "fullscreen on" : "fullscreen off" ;
		settingsWindow.image = Settings.Fullscreen ? AppAssets.Textures[33] : AppAssets.Textures[34];

		settingsColorblind.text = Settings.ColorblindMode ? "colorblind mode on" : "colorblind mode off" ;
		settingsColorblind.image = Settings.ColorblindMode ? AppAssets.Textures[36] : AppAssets.Textures[35];

	}
	
	void Update()
	{
        // Screen info is refreshed every frame before drawing, so the size fields follow
        // resolution changes.
        App.Current.GetScreenInfo();

        btnAchievements.isLocked = !Profile.Current.Achievements_Unlocked;
        btnStatistics.isLocked = !Profile.Current.Statistics_Unlocked;

		Drawing.Update();
	}
	#endregion
	
	#region Basic feature methods: SHOW/HIDE menu and ingame menu
	/// <summary>
	/// Hide and disable this menu instance. Enables game ui camera and disables and loads and ingame extra user interface.
	/// </summary>
	public static void Hide()
	{
		// Turns the menu and all its children off, then turns only the root back on, so this
		// script's Update, OnGUI and coroutines keep running while the child objects stay hidden.
		Current.gameObject.SetActiveRecursively(false);
		Current.gameObject.active = true;
		
		CameraControl.Camera.enabled = true;
		UICamera.enabled = false;
		
		// Set after the root is active again, because the State setter may start a coroutine on
		// this object.
		State = MenuState.hidden;
        LevelCompleteMessages.Clear();
    }
    
	/// <summary>
	/// Activates this menu instance and disables game UI camera.
	/// </summary>
	public static void Show()
	{
		CameraControl.Camera.enabled = false;
		UICamera.enabled = true;
		// Done in the reverse order of Hide: cameras first, then the whole hierarchy.
		Current.gameObject.SetActiveRecursively(true);
	}
	
	/// <summary>
	/// Activate menu and ingame menu. Disable game UI camera.
	/// </summary>
	public static void ShowIngame()
	{
		// Pauses the game and locks the HUD and camera interaction. Only the root object is
		// activated, not its children. Setting State to Game_Paused zeroes WindowFactor, so the
		// pause window slides in.
		ShowWindow = true;
		MainPanelVisible = false;
		DeviceSpecificHUD.Lock = true;
		DeviceSpecificHUD.ShowHUD = false;
		
		CameraControl.SplitView = true;
		CameraControl.LockInteraction = true;
		
		Current.gameObject.active = true;
		Game.Pause = true;
		
		State = MenuState.Game_Paused;
		
		LockAction = false;
	}
	
	/// <summary>
	/// Hides ingame menu.
	/// </summary>
	public static void HideIngame(bool force)
	{
		// Forced hiding restores everything at once; otherwise _HideIngame unpauses immediately
		// but waits for the window to slide away.
		if(force)
		{
			ShowWindow = false;
			
			CameraControl.SplitView = false;
			
			State = MenuState.hidden;
			Current.gameObject.active = false;
			DeviceSpecificHUD.ShowHUD = true;
			DeviceSpecificHUD.Lock = false;
			CameraControl.LockInteraction = false;
			Game.Pause = false;
			
			LockAction = false;
		}
		else
		{
			Current.StartCoroutine (_HideIngame());
		}
	}
	
	/// <summary>
	/// Deactivating the object stops the coroutines running on it, so that step comes last, after
	/// the window has passed 98% of the screen width.
	/// </summary>
	static IEnumerator _HideIngame()
	{
		ShowWindow = false;
		
		CameraControl.SplitView = false;
		DeviceSpecificHUD.ShowHUD = true;
		DeviceSpecificHUD.Lock = false;
		CameraControl.LockInteraction = false;
		
		Game.Pause = false;

		while(Menu.WindowX < Menu.ScreenWidth * 0.98f ) yield return null;
		
		Menu.State = MenuState.hidden;
		Menu.LockAction = false;
		
		Current.gameObject.active = false;
	}
	
	#endregion
	
	#region State: Profiles
	
	public static void UpdatePlayerName()
	{
		Current.currentPlayerDisplay.text = Profile.CurrentName;
	}
	#endregion

	#region State: Main
	/// <summary>
	/// Activates the panel before a show animation but deactivates it only after a hide finishes.
	/// After 0.25 s the angle blends toward the target with a factor that grows by Time.deltaTime
	/// each frame, ending after about a second. The &gt; comparisons treat larger angles as more
	/// visible, so panelMain_InAngle is expected to exceed panelMain_OutAngle.
	/// MainPanelFullyVisible turns true within 2 degrees of the target.
	/// </summary>
	IEnumerator panelMain_Change(bool state)
	{
		ShowMainPanel = state;
		panelMain_ChangeFac = 0;
		panelMain_ChangeTarget = ShowMainPanel ? panelMain_InAngle : panelMain_OutAngle;
		
		if( ShowMainPanel ) panelMain.gameObject.SetActiveRecursively(true);
		
		 yield return new WaitForSeconds(0.25f);
		while( panelMain_ChangeFac < 1 ) 
		{
			panelMain_ChangeFac += Time.deltaTime * 1f;
			MainPanelAngle = MathS.Lerp( MainPanelAngle, panelMain_ChangeTarget, panelMain_ChangeFac );
			panelMain.localEulerAngles = (Vector3.up * MainPanelAngle);
			
			MainPanelVisible = MainPanelAngle > panelMain_OutAngle;
			MainPanelFullyVisible = MainPanelAngle > panelMain_ChangeTarget - 2;
			yield return null;
		}
		if( !ShowMainPanel ) 
		{
			panelMain.gameObject.SetActiveRecursively(false);
			MainPanelVisible = false;
			MainPanelFullyVisible = false;
		}
	}
	
	/// <summary>
	/// Closes the window, waits until WindowFactor drops to 0.01 or less, and only then switches
	/// state and reopens. LockAction is cleared here only when leaving Profiles.
	/// </summary>
	public static IEnumerator LeaveMenuStateWithTransition(MenuState target)
	{
		ShowWindow = false;
		while(WindowFactor > 0.01f) yield return null;
		
		if(State == MenuState.Profiles) LockAction = false;
		
		State = target;
		ShowWindow = true;
	}
	
	#endregion
	#region Click
	public static void Sound_Click(){AppAssets.PlaySound(Sound.Click, 0.5f);}
	
	#endregion
	#region Input: Coroutines QuitGameCompletely, StartGame, QuitGame, ContinueToNextLevel
	public static void QuitGameCompletely(bool ask)
	{
		Debug.Log("Menu.QuitGameCompletely()");
		Current.StartCoroutine(_QuitGameCompletely(ask));
	}
	
	/// <summary>
	/// Any UIDialog.Result above 1 cancels and releases the action lock; otherwise the application
	/// quits.
	/// </summary>
	static IEnumerator _QuitGameCompletely(bool ask)
	{
		if(ask)
		{
			UIDialog.ShowDialog("really quit game?", "yes", "no");
			while(UIDialog.IsVisible)yield return null;
			
			if(UIDialog.Result > 1)
			{
				LockAction = false;
				yield break;
			}
		}

		Application.Quit();
		yield break;
	}
	
	public static void StartGame(bool asQuickgame, bool onlineLevel)
	{
		// Hosted on Game.Current, not on the menu object, which the coroutine deactivates at its
		// end.
		Game.Current.StartCoroutine(_StartGame(asQuickgame, onlineLevel));
	}
	
	/// <summary>
	/// Order: wait for the main panel to turn away, lock the camera, fade to the full overlay,
	/// pause 0.5 s, and hide the level camera. Then start the challenge or quickgame level and fade
	/// back out before unlocking and deactivating the menu. A quickgame pairs
	/// SelectedQuickgameStageID with SelectedLevelID.
	/// </summary>
	static IEnumerator _StartGame(bool asQuickgame, bool onlineLevel)
	{
		Debug.Log("Menu.StartGame()");
		while(MainPanelVisible) yield return null;

		CameraControl.LockInteraction = true;
		
		ShowOverlay = true;
		while(overlayAlpha < 1) yield return null;
		overlayAlpha = 1;

		yield return new WaitForSeconds(.5f);

		CameraControl.SetLevelCameraToHidden();

		if(!asQuickgame) Game.StartGame_Challenge(Menu.SelectedStageID, Menu.SelectedLevelID);
		else Game.StartGame_Quickgame(Menu.SelectedQuickgameStageID, Menu.SelectedLevelID);
		
		State = MenuState.hidden;
		ShowOverlay = false;
		while(overlayAlpha > 0) yield return null;

		CameraControl.LockInteraction = false;
		Current.gameObject.active = false;

		Menu.LockAction = false;

		Debug.Log("Menu.StartGame() exit coroutine");
	}
	
	public static void QuitGameToStages(bool next)
	{
		// Moves the selection one stage forward before returning to the stage list.
		Menu.SelectedStageID++;
		Game.Current.StartCoroutine (_QuitGame(MenuState.Stages));
	}

	public static void QuitGameToStage()
	{
		// Selects the stage just played so the Levels screen opens on it.
		Menu.SelectedStageID = Game.CurrentStageID;
		Game.Current.StartCoroutine (_QuitGame(MenuState.Levels));
	}	
	
	public static void QuitGameToQuickgame()
	{
		Menu.SelectedQuickgameStageID = Game.CurrentStageID;
		Game.Current.StartCoroutine (_QuitGame(MenuState.Quickgame));
	}
	
	public static void QuitGameToChallenges()
	{
		DeviceSpecificMenu.ChallengeIndent = 1;
		Game.Current.StartCoroutine (_QuitGame(MenuState.Challenges));
	}
	
	/// <summary>
	/// Runs on Game.Current because HideIngame(true) deactivates the menu object partway through.
	/// Behind the full overlay it tears down the level, switches Game.State and collects garbage.
	/// After one frame it saves the profile, reactivates the menu, sets the target state and
	/// reopens the window, then fades in. The all-complete dialog shows once, after the fade, and
	/// its flag is cleared.
	/// </summary>
	static IEnumerator _QuitGame(MenuState target)
	{
		Debug.Log("Menu.QuitGame()");

		ShowOverlay = true;
		while(overlayAlpha < 1) yield return null;
		overlayAlpha = 1;
		
		HideIngame(true);
		DeviceSpecificHUD.ShowHUD = false;
		CameraControl.CameraReset();
		Game.RemoveLevel();
		Game.State = GameState.Menu;
		App.Current.GarbageCollect(true);
		yield return null;
		
		CameraControl.SplitView = false;
		
		Profile.Save_Async();
		Show();
		State = target;
		Drawing.SetState();
		ShowWindow = true;
		
		LevelCompleteMessages.Clear();
		
		LockAction = false;
		ShowOverlay = false;
		while(overlayAlpha > 0) yield return null;
		
		if(Game.Result_AllLevelsComplete)
		{
			UIDialog.ShowDialog("Congratulations!\nYou have completed all the standard and the special challenges!");
			Game.Result_AllLevelsComplete = false;
		}
	}
	
	public static void ContinueToNextLevel()
	{
		// Reads the next level before Game.RemoveLevel runs in the coroutine;
		// Game.CurrentLevel.NextLevel must not be null.
		Menu.SelectedLevelID = Game.CurrentLevel.NextLevel.ID;
		Menu.SelectedStageID = Game.CurrentLevel.NextLevel.Stage.ID;
		Game.Current.StartCoroutine (_ContinueToNextLevel());
	}
	
	/// <summary>
	/// Behind the overlay it starts the animated ingame hide, removes the old level and starts the
	/// next one. Single-frame yields spread this work over several frames. The level camera stays
	/// hidden until the overlay has faded out.
	/// </summary>
	static IEnumerator _ContinueToNextLevel()
	{
		Debug.Log("Menu.ContinueToNextLevel() stage " + Menu.SelectedStageID + ", level " + Menu.SelectedLevelID);
		
		ShowOverlay = true;
		while(overlayAlpha < 1) yield return null;
		overlayAlpha = 1;
		
		yield return new WaitForSeconds(.25f);
		
		HideIngame(false);
		DeviceSpecificHUD.ShowHUD = false;

		yield return null;
		
		CameraControl.CameraReset();
		Game.RemoveLevel();
		
		yield return null;
		
		App.Current.GarbageCollect(false);
		yield return null;

		State = MenuState.hidden;
		
		yield return null;
		
		Game.StartGame_Challenge(Menu.SelectedStageID, Menu.SelectedLevelID);
		
		CameraControl.SplitView = false;
		
		yield return null;
        
		CameraControl.SetLevelCameraToHidden();
		
		LockAction = false;
		
		Profile.Save_Async();
		
		ShowOverlay = false;
		while(overlayAlpha > 0 ) yield return null;
		
		CameraControl.SetLevelCameraToVisible();
	}
	
	#endregion
	#region Basic unity method OnGUI
	void OnGUI()
	{
		// The skin is assigned only when it differs; every element below is positioned relative to
		// UIViewport through the group.
		if(GUI.skin != AppAssets.Skin) GUI.skin = AppAssets.Skin;
		
		GUI.color = Menu.c_white_100;
		GUI.depth = 0;
		GUI.BeginGroup(Menu.UIViewport);
		
		// The range check relies on the MenuState declaration order: states from Main up to, but
		// not including, Transition show the version label.
		if(State >= MenuState.Main && State < MenuState.Transition && !Logo.visible)
		{
			GUI.color = c_white_60;
			AppAssets.Skin.label.font = AppAssets.Fonts[k_VersionFont];
			AppAssets.Skin.label.alignment = k_VersionAlignment;
			GUI.Label(r_Version, AppInfo.AppVersionString );
			GUI.color = Menu.c_white_100;
		}
		
		AppAssets.Skin.label.alignment = TextAnchor.UpperCenter;
		if(State == MenuState.Main && !Logo.visible)
		{
            Drawing.Draw_Main(true);
		}
		else if(State == MenuState.Profiles)
		{
			// Each submenu draws the main screen as a backdrop and draws its own content only once
			// the main panel has turned away.
			Drawing.Draw_Main(false);
			
			GUI.depth = -96;
			if(!MainPanelVisible){
				Drawing.Draw_Profile();
			}
		}
		else if(State == MenuState.Challenges)
		{
			Drawing.Draw_Main(false);
			
			if(!MainPanelVisible){
				Drawing.Draw_Challenges();
			}
		}
		else if(State == MenuState.Stages)
		{
			Drawing.Draw_Main(false);
			
			if(!MainPanelVisible){
				Drawing.Draw_Stages();
			}
		}
		else if(State == MenuState.Levels)
		{
			Drawing.Draw_Main(false);

			if( !MainPanelVisible  ){
				Drawing.Draw_Levels();
			}
		}
		else if(State == MenuState.Quickgame)
		{
			Drawing.Draw_Main(false);
			
			if(!MainPanelVisible){
				Drawing.Draw_Quickgame();
			}
		}
		else if(State == MenuState.Statistics)
		{
			Drawing.Draw_Main(false);
			
			if(!MainPanelVisible)
			{
				Drawing.Draw_Statistics();
			}
		}
		else if(State == MenuState.Achievements)
		{
			Drawing.Draw_Main(false);
			
			if(!MainPanelVisible)
			{
				Drawing.Draw_Achievements();
			}
		}
		else if(State == MenuState.Game_Paused)
		{
			Drawing.Draw_Game_Paused();
		}
		else if(State == MenuState.Game_Complete)
		{
			Drawing.Draw_Game_Complete();
		}

		if(ShowSettingsDialog)
		{
			SettingsDialogFactor = Mathf.MoveTowards(SettingsDialogFactor, 1f, Time.deltaTime * 4);
		}
		else 
		{
			SettingsDialogFactor = Mathf.MoveTowards(SettingsDialogFactor, -0.1f, Time.deltaTime * 4);
		}

		if(SettingsDialogFactor > 0)
		{
			GUI.depth = -96;
			Drawing.Draw_Settings();
		}

		GUI.depth = -128;
		if(Highlight != null)
		{
			Highlight.Draw(AppAssets.Textures[4]);
			if(Highlight.peaked && Highlight.alpha < 0.05f) Highlight = null;
		}

		GUI.EndGroup();

	}
	#endregion
}
#endregion
#region Drawing helper methods
/// <summary>
/// Shared immediate-mode drawing and formatting helpers used by the menu code.
/// </summary>
public static class MenuTools
{
	public static void Box(Rect r)
	{
		// Each Box variant stretches one fixed AppAssets texture over the rect; BoxOutlined draws
		// a styled GUI.Box instead.
		GUI.DrawTexture(r, AppAssets.Textures[2]);
	}
	public static void BoxWithBG(Rect r)
	{
		GUI.DrawTexture(r, AppAssets.Textures[3]);
	}
	public static void BoxOpaque(Rect r)
	{
		GUI.DrawTexture(r, AppAssets.Textures[1]);
	}
	
	public static void BoxSolid(Rect r)
	{
		GUI.DrawTexture(r, AppAssets.Textures[0]);
	}
	
	public static void BoxOutlined(Rect r)
	{
		GUI.Box(r, string.Empty, AppAssets.UIStyles[2]);
	}
	
	public static void BoxHighlight(Rect r)
	{
		GUI.DrawTexture(r, AppAssets.Textures[4]);
	}
	
	/// <summary>
	/// Gets the time from seconds (as string).
	/// </summary>
	/// <returns>
	/// The time as string
	/// </returns>
	public static string GetTime(int sec)
	{
		// 125 seconds gives "02:05"; minutes do not wrap into hours, so 3725 gives "62:05".
		return string.Format("{0:D2}:{1:D2}", sec / 60, sec % 60);
	}
	
	public static Color HSBToColor(float hsb_h, float hsb_s, float hsb_b)
	{
		return HSBToColor(hsb_h, hsb_s, hsb_b, 1);
	}
	
	/// <summary>
	/// Hue runs 0..1 and is scaled to degrees, max is the brightness and min is brightness * (1 -
	/// saturation). One channel ramps linearly inside each 60-degree sector. For h = 0.5, s = 1, b
	/// = 1, the angle is 180, so the h &lt; 240 branch gives r = 0, g = 1, b = 1. Saturation 0 or
	/// below gives gray at brightness b, and hue above 1 gives black. Channels are clamped and
	/// alpha passes through unchanged.
	/// </summary>
	public static Color HSBToColor(float hsb_h, float hsb_s, float hsb_b, float hsb_a)
	{
		float r = hsb_b, g = hsb_b, b = hsb_b;
		if (hsb_s > 0)
		{
		    float max = hsb_b ;
		    float dif = hsb_b * hsb_s ;
		    float min = hsb_b - dif;
		    
		    float h = hsb_h * 360f;
		    
		    if (h < 60f)
		    {
		        r = max;
		        g = h * dif / 60f + min;
		        b = min;
		    }
		    else if (h < 120f)
		    {
		        r = -(h - 120f) * dif / 60f + min;
		        g = max;
		        b = min;
		    }
		    else if (h < 180f)
		    {
		        r = min;
		        g = max;
		        b = (h - 120f) * dif / 60f + min;
		    }
		    else if (h < 240f)
		    {
		        r = min;
		        g = -(h - 240f) * dif / 60f + min;
		        b = max;
		    }
		    else if (h < 300f)
		    {
		        r = (h - 240f) * dif / 60f + min;
		        g = min;
		        b = max;
		    }
		    else if (h <= 360f)
		    {
		        r = max;
		        g = min;
		        b = -(h - 360f) * dif / 60 + min;
		    }
		    else
		    {
		        r = 0;
		        g = 0;
		        b = 0;
		    }
		}
		return new Color(Mathf.Clamp01(r),Mathf.Clamp01(g),Mathf.Clamp01(b), hsb_a);
		
	}
}
#endregion
