/*
 * Runs the desktop build of the app: it sets desktop input and camera tuning, handles Escape as a
 * back key through the menu states, and toggles fullscreen from a key combination. It fixes the UI
 * at 1024x768, centres it on larger screens and shrinks the camera viewport to match. Start reads
 * the native resolution before applying the saved fullscreen choice. Quitting is intercepted so
 * settings and the profile are saved behind an opaque overlay before the real quit. It may also
 * ask for a store review.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using Object=UnityEngine.Object;

[AddComponentMenu("Devices/Desktop App")]
public class DesktopApp : App {	
	/// <summary>
	/// These three keys are the names Unity's standalone player uses for its stored window
	/// settings, so writing them changes the window mode and size at next launch.
	/// </summary>
	private const string k_Settings_Fullscreen = "Screenmanager Is Fullscreen mode";
	private const string k_Settings_Width = "Screenmanager Resolution Width";
	private const string k_Settings_Height = "Screenmanager Resolution Height";

	/// <summary>
	/// Fixed logical UI size; the menu always lays out in this many pixels and is centred inside a
	/// larger screen.
	/// </summary>
	public readonly static int k_Screen_Width = 1024;
	public readonly static int k_Screen_Height = 768;
	public const string k_FullVersionURL = "http://itunes.apple.com/app/cubetastic/id413716467?mt=12&ls=1";

	public const string k_ReviewURL = "http://itunes.apple.com/app/cubetastic/id413716467?mt=12&ls=1";
	public const string k_ReviewURL_Lite = "http://itunes.apple.com/app/cubetastic-lite/id418546756?mt=12&ls=1";
	public bool useSocial = true;
	public bool useNews = true;
	public bool useWeblink = true;

	public bool isAppStoreVersion;
	public bool isAffiliateVersion;

	public static Resolution NativeRes;
	public static float NativeAspect;
	/// <summary>
	/// Counts how many more GetScreenInfo calls will recompute the camera viewport; SetFullscreen
	/// resets it to 3 so the viewport follows a resolution change over the next frames.
	/// </summary>
	private static int updateScreen = 10;
	public static bool mayAskForReview = true;
	
	#region IsReleaseBuild
	public override bool IsReleaseBuild() {
		const string distributionId = "distribution.id";
		// A release build is recognised only by a file named distribution.id sitting in the data
		// folder.
		if (File.Exists(Application.dataPath + "/" + distributionId)) {
			return true;
		}
		return false;
	}
	#endregion
	
	public override bool HasWindowMode { get { return true; } }
	
	#region StartApp
	public override void StartApp() {
		DeviceSpecificMenu.k_AlwaysShowScrollBar = true;
		UIDialog.k_Use_Input_Keys = true;
		
		// Only affiliate builds take the inspector toggles; other builds keep the base class
		// values.
		if (isAffiliateVersion) {
			k_Use_News = useNews;
			k_Use_Social = useSocial;
			k_Use_Weblink = useWeblink;
		}		
		
		CameraRotationSpeedX = 350f;
		CameraRotationSpeedY = 400f;
		CameraControl.p_Camera_Rotation_Speed_X = CameraRotationSpeedX;
		CameraControl.p_Camera_Rotation_Speed_Y = CameraRotationSpeedY;
		CubePlane.k_RotationDragPlatformFactor = 2;
		
		Started = true;
		// The stored value -1 means "don't ask again"; the key is created as 1 on first run, so
		// any value above -1 allows asking.
		if (!PlayerPrefs.HasKey("mayAskForReview")) {
			PlayerPrefs.SetInt("mayAskForReview", 1);
			mayAskForReview = true;
		} else {
			mayAskForReview = PlayerPrefs.GetInt("mayAskForReview") > -1;
		}
	}
	#endregion
	
	#region UpdateApp
	public override void UpdateApp() {
		DeviceSpecificMenu.CalculateInput();
		
		// NeedsScreenUpdate is a frame countdown: after a fullscreen toggle it is 30, so screen
		// info is re-read on each of the next 30 frames in which the menu is hidden.
		if (Menu.State == MenuState.hidden && NeedsScreenUpdate > 0) {
			GetScreenInfo();
			NeedsScreenUpdate--;
		}
		
		// Escape is ignored while a dialog is open, so the dialog keeps the key.
		if (UIDialog.IsVisible) return;
		
		// Escape works as a back key: each menu state steps one level up, a paused game resumes,
		// and a finished game returns to the stage, challenge or quick game list.
		if (Input.GetKeyDown(KeyCode.Escape)) {
			if (Menu.ShowSettingsDialog) {
				Menu.ShowSettingsDialog = false;
				Menu.LockAction = false;
			}
			else if (Menu.State == MenuState.Main) {
				Menu.Current.StartCoroutine(SignalToQuitApp(true));
			}
			else if (Menu.State == MenuState.Profiles) {
				Menu.Current.StartCoroutine(Menu.LeaveMenuStateWithTransition(MenuState.Main));
			}
			else if (Menu.State == MenuState.Challenges) {
				Menu.Current.StartCoroutine(DeviceSpecificMenu.LeaveChallengeWithTransition(MenuState.Main, 0));
			}
			else if (Menu.State == MenuState.Stages) {
				Menu.Current.StartCoroutine(DeviceSpecificMenu.LeaveChallengeWithTransition(MenuState.Challenges, 1));
			}
			else if (Menu.State == MenuState.Levels) {
				Menu.Current.StartCoroutine(DeviceSpecificMenu.LeaveChallengeWithTransition(MenuState.Stages, 2));
			}
			else if (Menu.State == MenuState.Statistics) {
				Menu.Current.StartCoroutine(Menu.LeaveMenuStateWithTransition(MenuState.Main));
			}
			else if (Menu.State == MenuState.Achievements) {
				Menu.Current.StartCoroutine(Menu.LeaveMenuStateWithTransition(MenuState.Main));
			}
			else if (Menu.State == MenuState.Game_Paused) {
				Menu.LockAction = true;
				Menu.HideIngame(false);
			} else if (Menu.State == MenuState.Game_Complete)  {
				if (!Game.isQuickgameMode) {
					if (!Game.Result_AllLevelsComplete) {
						Menu.LockAction = true;
						Menu.QuitGameToStage();
					} else {
						Menu.LockAction = true;
						Menu.QuitGameToChallenges();
					}
				} else {
					Menu.LockAction = true;
					Menu.QuitGameToQuickgame();
				}
			}
		}
	}
	#endregion
	

	#region QuitApp
	/// <summary>
	/// CancelQuit stops any quit already under way; the real quit happens only after _QuitApp has
	/// saved everything and set AllowQuitting.
	/// </summary>
	public override void QuitApp() {
		Menu.LockAction = true;
		IsQuitting = true;
		Application.CancelQuit();
		
		Debug.Log("QuitApp");
		Menu.ShowOverlay = true;
		StartCoroutine(_QuitApp());
	}

	/// <summary>
	/// Each save runs in its own frame once the overlay is fully opaque, so the screen is covered
	/// while the data is written.
	/// </summary>
	private IEnumerator _QuitApp() {
		while (!Menu.OverlayOpaque) yield return null;

		// Writing zeros here leaves no stored window size for the next launch; otherwise the
		// current mode and size are stored.
		if (LaunchFromZeroScreen) {
			PlayerPrefs.SetInt(k_Settings_Fullscreen, 0);
			PlayerPrefs.SetInt(k_Settings_Height, 0);
			PlayerPrefs.SetInt(k_Settings_Width, 0);
		} else {
			PlayerPrefs.SetInt(k_Settings_Fullscreen, (Screen.fullScreen ? 1 : 0));
			PlayerPrefs.SetInt(k_Settings_Height, Screen.height);
			PlayerPrefs.SetInt(k_Settings_Width, Screen.width);
		}
		
		PlayerPrefs.SetInt("locked", 1);

		yield return null;
		Settings.Save();
		yield return null;
		Profile.Save();			
		
		if (platform == Platform.Mac_OSX) {
			yield return null;
			// Opening the settings file seems to make the preferences flush.
			try {
				File.Open(Settings.Path + "../../Preferences/" + App.Current.AppInfo.BundleID + ".plist", FileMode.Open, FileAccess.ReadWrite,
				          FileShare.None);
			} catch { }
		}
		
		// With AllowQuitting set, OnApplicationQuit lets this second Quit through, and IsQuitting
		// stops it from starting QuitApp again.
		AllowQuitting = true;
		Application.Quit();
	}
	
	public static bool AllowQuitting;
	public static bool IsQuitting;
	
	public static bool DidGetExitSignal;
	/// <summary>
	/// Any quit not started by _QuitApp is cancelled and routed through QuitApp so the saves still
	/// run.
	/// </summary>
	private void OnApplicationQuit() {
		if (!AllowQuitting)
			Application.CancelQuit();
		
		if (!IsQuitting)
			QuitApp();
	}
	#endregion
	
	#region QuitGame
	public static IEnumerator SignalToQuitApp(bool ask) {
		// DidGetExitSignal blocks a second quit request until the quit dialog has closed.
		if (DidGetExitSignal) yield break;
		
		DidGetExitSignal = true;
		Menu.QuitGameCompletely(true);
		yield return null;
		while (UIDialog.IsVisible) yield return null;
		
		DidGetExitSignal = false;
	}
	#endregion
	
	/// <summary>
	/// Fullscreen uses the resolution chosen by GetNativeResolution, so that must run first;
	/// windowed mode always uses 1024x768.
	/// </summary>
	public static void SetFullscreen() {
		if (Settings.Fullscreen) {
			Screen.SetResolution (NativeRes.width, NativeRes.height, true, 0);
			Debug.Log("DesktopApp.SetFullscreen() true");
		} else {
			Screen.SetResolution(k_Screen_Width, k_Screen_Height, false, 0);
			Debug.Log("DesktopApp.SetFullscreen() false");
		}
		updateScreen = 3;
	}
	
	/// <summary>
	/// The last entry of Screen.resolutions is taken as native. The loop then walks from high to
	/// low and keeps overwriting NativeRes with each mode of at least 1024x768 and exactly the
	/// native aspect, so the result is the smallest such mode. Example: native 1920x1080; 1280x720
	/// is too short and is skipped, and 1600x900 has the same 16:9 float ratio, so it wins if
	/// nothing smaller qualifies.
	/// </summary>
	private static void GetNativeResolution() {
		Resolution[] resolutions= Screen.resolutions;
		int max= resolutions.Length;
		NativeRes= resolutions[max-1];
		int width= NativeRes.width;
		int height= NativeRes.height;
		NativeAspect= (float)width / (float)height;
		
		Debug.LogWarning(String.Format("GetNativeResolution() {0}x{1}", width, height));
		if (height <= 800) {
			Settings.PreferFullscreenBecauseOfLowRes= true;
			Debug.Log("GetNativeResolution() PreferFullscreenBecauseOfLowRes");
		}
		// A screen smaller than the UI in either direction sets the abort flag and clears the
		// fullscreen preference set just above.
		if (NativeRes.height < k_Screen_Height || NativeRes.width < k_Screen_Width) {
			Settings.LowResolutionAbort = true;
			Settings.PreferFullscreenBecauseOfLowRes = false;
		}
		
		for (int i = max; i > 0; i--) {
			Resolution res= resolutions[i-1];
			if (res.width < k_Screen_Width || res.height < k_Screen_Height)
				continue;
			
			float aspect= (float)res.width / (float)res.height;
			if (aspect != NativeAspect) continue;
			
			NativeRes= res;
			
		}
		Debug.LogWarning(String.Format("Native Resolution: {0}x{1}@{2}", NativeRes.width, NativeRes.height, NativeAspect));
	}
	
	public override void GarbageCollect(bool force) {
		GC.Collect();
		// Unused assets are unloaded only when force is set; plain calls just run the managed
		// collector.
		if (force) Resources.UnloadUnusedAssets();
	}
	
	public override void VisitWebsite(string url, string msg) {
		Menu.Current.StartCoroutine(_GotoWindowModeAndVisitWebsite(url, msg));
	}

	private static IEnumerator _GotoWindowModeAndVisitWebsite(string url, string site) {
		var msg = String.Format(App.Current.Localisation.k_MSG_Website, site);
		// Without window mode the browser can only be seen by quitting, so the dialog warns of it.
		if (Settings.Fullscreen && !Settings.SupportsWindowMode)
			msg += "\n(game will exit)";
		
		UIDialog.ShowDialog(msg, "yes", "no");
		while (UIDialog.IsVisible) yield return null;
		
		// A result below 2 is taken as the "yes" button; fullscreen is then left, or the game
		// quits if windowed mode is not supported.
		if (UIDialog.Result < 2) {
			Application.OpenURL(url);
			if (Settings.Fullscreen) {
				if (Settings.SupportsWindowMode) {
					Settings.Fullscreen = false;
					Settings.Apply_Fullscreen();
				} else {
					Application.Quit();
				}
			}
		}
	}
	
	
	private static float FullscreenWidth;
	private static float FullscreenHeight;
	public override void GetScreenInfo() {
		FullscreenWidth = Screen.width;
		FullscreenHeight = Screen.height;
		Menu.ScreenWidth = k_Screen_Width;
		Menu.ScreenHeight = k_Screen_Height;
		Menu.ScreenWidthHalf = Menu.ScreenWidth/2;
		Menu.ScreenHeightHalf = Menu.ScreenHeight/2;
		// The fixed UI rectangle is centred on the real screen: on 1920x1080 it starts at (448,
		// 156).
		Menu.UIViewport = new Rect((FullscreenWidth-k_Screen_Width)/2f, (FullscreenHeight-k_Screen_Height)/2f,
			                           Menu.ScreenWidth, Menu.ScreenHeight);
		Menu.ScreenRectFull = new Rect(0f, 0f, Menu.ScreenWidth, Menu.ScreenHeight);
		Menu.ScreenRectHalf = new Rect(Menu.ScreenWidth/2, 0f, Menu.ScreenWidth/2, Menu.ScreenHeight);
		
		Menu.WindowOriginX = Menu.ScreenWidth - DeviceSpecificMenu.k_Window_Width;
		
		if (updateScreen > 0) {
			GetAdaptiveScreen();
			updateScreen --;
		}
	}
	
	public override void GetUICoords() {
		GetScreenInfo();
		
		Menu.r_Version = new Rect(-2, 2, 96, 24);
		Menu.r_Settings = new Rect(Menu.ScreenWidth-56, 8, 48, 48);
		
		DeviceSpecificMenu.k_Challanges_Entry = new Rect(0, 0, 512, 180);
		DeviceSpecificMenu.k_Challenges_EntryYs = new int[] { 0, 180, 360 };
		
		DeviceSpecificMenu.k_Stages_BoxHeight = 105;
		DeviceSpecificMenu.k_Levels_BoxHeight = 120;
		DeviceSpecificMenu.k_Window_Header = 170;	
		DeviceSpecificMenu.r_ScrollView = new Rect(0f, 0f, DeviceSpecificMenu.k_Window_Width, 0f);
	}
	
	#region MainMenu_Settings
	public override void MainMenu_Settings()
	{
		if (GUI.Button(Menu.r_Settings, AppAssets.Textures[T.settings]) && !Menu.SettingsDialogEnabled) {
			Menu.Sound_Click();
			
			Menu.UpdateSettings();
		           
			Menu.ShowSettingsDialog = true;
			Menu.LockAction = true;
		}
	}
	#endregion

	public override void IngameMenu_Settings(ref Rect r) {
		if (Menu.Drawing.DrawElement_LineButton(ref r, "settings", AppAssets.Textures[T.settings]) && !Menu.SettingsDialogEnabled) {
			Menu.Sound_Click();
			
			Menu.UpdateSettings();
           
			Menu.ShowSettingsDialog = true;
			Menu.LockAction = true;
		}
	}

	private static float hAspect;
	private static float vAspect;

	private static float CameraRotationSpeedX;
	private static float CameraRotationSpeedY;
	/// <summary>
	/// In fullscreen (or the editor) the cameras draw only into the centred 1024x768 area, as
	/// fractions of the screen. On 1920x1080, hAspect is 0.533 and vAspect 0.711, giving a viewport
	/// origin of about (0.233, 0.144). Rotation speed is divided by the square of each fraction, so
	/// 350 becomes about 1230 and 400 about 791. Windowed mode uses the full viewport and the base
	/// speeds.
	/// </summary>
	private void GetAdaptiveScreen() {
		if (Screen.fullScreen || Application.isEditor) {
			hAspect = (float)k_Screen_Width / Screen.width;
			vAspect = (float)k_Screen_Height / Screen.height;
			CameraControl.Viewport = new Rect((1-hAspect)/2f, (1-vAspect)/2f, hAspect, vAspect);
			CameraControl.p_Camera_Rotation_Speed_X = CameraRotationSpeedX / (hAspect * hAspect);
			CameraControl.p_Camera_Rotation_Speed_Y = CameraRotationSpeedY / (vAspect * vAspect);
		} else {
			CameraControl.Viewport = new Rect(0, 0, 1, 1);
			CameraControl.p_Camera_Rotation_Speed_X = CameraRotationSpeedX;
			CameraControl.p_Camera_Rotation_Speed_Y = CameraRotationSpeedY;
		}
		
		Camera.rect = CameraControl.Viewport;
		
		// The background and UI cameras are updated only once their owners report ready; until
		// then only this component's camera gets the viewport.
		if (CameraControl.isReady)
			CameraControl.Current.BackgroundCamera.rect = CameraControl.Viewport;
		
		if (Menu.isReady)
			Menu.UICamera.rect = CameraControl.Viewport;
	}

	public static Camera BG;
	public static Camera Camera;
	private void Awake() {
		LiteAppController.FullVersionURL = k_FullVersionURL;
		LiteAppController.k_Line_Height = 96;
		HUD.k_CanSkipTutorialWithSpaceKey = true;
		Camera = camera;
	}

	private void Start() {
		// GetNativeResolution must run before SetFullscreen, because fullscreen mode uses the
		// NativeRes it picks.
		GetScreenInfo();
		App.Set (this);
		Initialize ();
		
		AppInfo.StartInFullscreen = StartInFullscreen;
		GetNativeResolution();
		Settings.Load();
		SetFullscreen();
	}
	
	
	public bool StartInFullscreen;
	public bool LaunchFromZeroScreen;

	void OnGUI() {
		if (App.Platform == Platform.Mac_OSX) {
			// Holding Alt on Mac or Ctrl on Windows switches the camera to key control on every
			// GUI event.
			CameraControl.controlCameraByKey = Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt);
			if (Event.current.Equals(Event.KeyboardEvent("%return"))) {	// [command-enter]
				Do_FullscreenChange();
			}
		} else 	if (App.Platform == Platform.Desktop_Windows) {
			CameraControl.controlCameraByKey = Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl);
			if (Event.current.Equals(Event.KeyboardEvent("#return"))) {	// [shift-enter]
				Do_FullscreenChange();
			}
		}
	}
	
	
	
	public override void AskForReview()
	{
		if (!isAppStoreVersion) return;
		// Only store builds ask. A release build asks only if asking is still allowed and the app
		// reports eligibility; a non-release build always asks.
		if (!((mayAskForReview && App.EligibleForReview()) || !AppInfo.isReleaseBuild)) return;
		StartCoroutine(_AskForReview());
	}
	
	public static bool reviewDialogVisible = false;
	private static IEnumerator _AskForReview() {
		// reviewDialogVisible stops a second review prompt while one is pending, and the loops
		// hold the prompt until no event lock, logo, dialog or overlay is showing.
		if (reviewDialogVisible) yield break;
		
		while (Game.LockForEvents) yield return null;
		while (Logo.visible) yield return null;
		while (UIDialog.IsVisible) yield return null;
		while (Menu.ShowOverlay) yield return null;

		reviewDialogVisible = true;
		
		var msg = "do you want to review Cubetastic on the Mac App Store?";
		if (Settings.Fullscreen && !Settings.SupportsWindowMode)
			msg += "\n(game will exit)";
		
		UIDialog.ShowDialog(msg, new string[] { "yes, take me there", "not now", "don't ask\nagain" });
		while (UIDialog.IsVisible) yield return null;
		
		reviewDialogVisible = false;
		
		// Result 1 opens the review page and stops future prompts; result 3 ("don't ask again")
		// only stops them; "not now" changes nothing, so the prompt can return.
		if (UIDialog.Result == 1) {
			Application.OpenURL(IsLiteEdition ? k_ReviewURL_Lite : k_ReviewURL);
			
			PlayerPrefs.SetInt("mayAskForReview", -1);
			if (Settings.Fullscreen) {
				if (!Settings.SupportsWindowMode) {
					Application.Quit();
				} else {
					Settings.Fullscreen = false;
					Settings.Apply_Fullscreen();
				}
			}
		} else if (UIDialog.Result == 3) {
			PlayerPrefs.SetInt("mayAskForReview", -1);
		}
	}
	
	public static int NeedsScreenUpdate = 0;
	
	/// <summary>
	/// Without window mode, leaving fullscreen goes through a warning dialog; either successful
	/// switch sets 30 frames of screen updates.
	/// </summary>
	public static void Do_FullscreenChange() {
		if (Settings.Fullscreen) {
			if (Settings.SupportsWindowMode) {
				Settings.Fullscreen = false;
				Settings.Apply_Fullscreen();
				NeedsScreenUpdate = 30;
			} else {
				App.Current.StartCoroutine(_Do_FullscreenChange());
			}
		} else {
			Settings.Fullscreen= true;
			Settings.Apply_Fullscreen();
			
			NeedsScreenUpdate = 30;
		}
	}
	
	private static IEnumerator _Do_FullscreenChange() {
		UIDialog.ShowDialog("your screen is too small for windowed mode!\nthe window will be cut off!\ncontinue anyway?", "yes", "no");
		while (UIDialog.IsVisible) yield return null;
		
		if (UIDialog.Result < 2) {	// leave
			Settings.Fullscreen = false;
			Settings.Apply_Fullscreen();
			NeedsScreenUpdate = 30;
		}
	}
}
