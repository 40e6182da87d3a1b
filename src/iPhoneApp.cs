/*
 * Provides the device layer for a touch build through App's overrides: screen size, menu and HUD
 * layouts, drawing classes and platform hooks. Start picks standard or high resolution from
 * useForOlderGenerations, stores it in static fields, registers the instance with App.Set and then
 * calls Initialize. GetUICoords reads those sizes through GetScreenInfo before it writes the
 * layout constants, so the resolution has to be chosen first. StartApp clears the dialog flags on
 * every call but applies the camera and drag settings only once, guarded by App.Started.
 */
using UnityEngine;


[AddComponentMenu( "Devices/iPhone App" )]
public class iPhoneApp : App
{
	public const int k_Screen_NonRetina_Width = 480;
	public const int k_Screen_NonRetina_Height = 320;
	public const int k_Screen_Retina_Width = 960;
	public const int k_Screen_Retina_Height = 640;
	
	
	public const string k_ReviewURL_Full = "itms-apps://ax.itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?type=Purple+Software&id=417146589";
	
	public const string k_ReviewURL_Lite = "itms-apps://ax.itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?type=Purple+Software&id=418546329";
	
	public const string k_FullVersionURL = "http://itunes.apple.com/app/cubetastic/id417146589?mt=8&ls=1";
	
	
	/// <summary>
	/// These default to the smaller resolution until Start chooses one.
	/// </summary>
	public static int k_Screen_Width = k_Screen_NonRetina_Width;
	
	public static int k_Screen_Height = k_Screen_NonRetina_Height;
	
	public static bool isHD = false;
	
	public static bool reviewDialogVisible = false;
	
	public static bool reviewDialogMaybeVisible = false;
	
	public bool useForOlderGenerations = false;
	
	public static bool OrientationLocked = false;
	
	
	public static string k_ReviewURL
	{
		get
		{
			// Lite editions get the lite address.
			return App.IsLiteEdition ? k_ReviewURL_Lite : k_ReviewURL_Full;
		}
	}
	
	
	public override bool IsReleaseBuild ()
	{
		return false;
	}
   
   
    public override bool IsIOSDevice ()
    {
        return true;
    }
   
   
	public override bool IsTouchDevice
	{
		get { return true; }
	}
	
	
	public override bool IsAppGenuine()
	{
		return true;
	}
   

    public override void StartApp()
    {
		reviewDialogMaybeVisible = false;
		reviewDialogVisible = false;
		
		// The flags above reset on every call; the settings below run only on the first call.
		if (App.Started) return;

		// 1.5 * 30 gives 45 on both axes.
		CameraControl.p_Camera_Rotation_Speed_X = 1.5f * 30;
		CameraControl.p_Camera_Rotation_Speed_Y = 1.5f * 30;
		CubePlane.k_RotationDragPlatformFactor = 1f;
		CameraControl.M_HoveCubeArrowFactor = new float[] { 1.7f,1.7f,1.7f };
		
		GetUICoords();
		
		App.Started = true;
    }
    
    
    public override void UpdateApp ()
    {
    	DeviceSpecificMenu.CalculateInput();
    }
    
    
	public override void GetUICoords ()
	{
		// Has to run first, because the layouts below read Menu.ScreenWidth and ScreenHeight,
		// which it sets.
		GetScreenInfo();

		if (useForOlderGenerations)
		{
			DeviceSpecificMenu.k_Window_Width = 320;
			DeviceSpecificMenu.k_Window_Footer = 32;
			DeviceSpecificMenu.k_Window_Header = 85;
			DeviceSpecificMenu.k_Main_URL_Width = 144;
			DeviceSpecificMenu.k_PauseMenu_Height = 96;
			DeviceSpecificMenu.k_Window_TitleBar = 32;
			DeviceSpecificMenu.k_Stages_BoxHeight = 60;
			DeviceSpecificMenu.k_Settings_Btn = 128;
			
			DeviceSpecificMenu.k_Achievements_Line = 110;
			
			DeviceSpecificMenu.k_Statistics_Header = 32;
			DeviceSpecificMenu.k_Statistics_LineHeight = 16;
			DeviceSpecificMenu.k_Statistics_LineGap = 24;
			
			DeviceSpecificMenu.k_Scrolling_Treshold = 5;
			
			// The dialog width uses the height constant: 320 here and 640 in the other branch.
			UIDialog.k_Width = k_Screen_NonRetina_Height;
			UIDialog.k_Height = 160;
			
			Menu.r_Settings = new Rect(Menu.ScreenWidth - 57, 25f, 32, 32);
			DeviceSpecificMenu.ScrollTouchRect = new Rect(0, 0, DeviceSpecificMenu.k_Window_Width, Menu.ScreenHeight);
			
			Menu.r_Version = new Rect(Menu.ScreenWidth-60, -1f, 64, 24);
			Menu.k_VersionAlignment = TextAnchor.UpperRight;
			Menu.k_VersionFont = 4;
			
			Menu.k_News_SeperationChar = " ";
			
			// HUD
			HUD.k_BarHeight = 40;
			HUD.k_ButtonHeight = 32;
			HUD.k_ButtonGap = 40;
			
			DeviceSpecificHUD.r_Tutorial = Menu.ScreenRectFull;
			// Centers a 140-wide button area, since (480 - 140) / 2 = 170, and places it 72 above
			// the bottom.
			DeviceSpecificHUD.r_Tutorial_ButtonArea = new Rect((Menu.ScreenWidth - 140) / 2, Menu.ScreenHeight - 72, 140, 50);
		}
		else
		{
			DeviceSpecificMenu.k_Window_Width = 480;
			DeviceSpecificMenu.k_Window_TitleBar = 65;
			DeviceSpecificMenu.k_Window_Footer = 65;
			
			DeviceSpecificMenu.k_Main_URL_Width = 289;
			DeviceSpecificMenu.k_PauseMenu_Height = 192;
			DeviceSpecificMenu.k_Window_Header = 170;
			
			UIDialog.k_Width = k_Screen_Retina_Height;
			UIDialog.k_Height = k_Screen_NonRetina_Height;
			
			Menu.r_Version = new Rect(Menu.ScreenWidth-94, 2, 96, 24);
			Menu.k_VersionAlignment = TextAnchor.UpperRight;
			Menu.r_Settings = new Rect(Menu.ScreenWidth - 114, 50, 64, 64);
			DeviceSpecificMenu.ScrollTouchRect = new Rect(0, 0, DeviceSpecificMenu.k_Window_Width, Menu.ScreenHeight);
			
			// HUD
			HUD.k_BarHeight = 80;
			HUD.k_ButtonHeight = 64;
			HUD.k_ButtonGap = 80;
			
			DeviceSpecificHUD.r_Tutorial = Menu.ScreenRectFull;
			// (960 - 300) / 2 = 330 centers the 300-wide area.
			DeviceSpecificHUD.r_Tutorial_ButtonArea = new Rect((Menu.ScreenWidth - 300) / 2, Menu.ScreenHeight - 124, 300, 80);
		}
		
		DeviceSpecificMenu.r_ScrollView = new Rect(0, 0, DeviceSpecificMenu.k_Window_Width, 0);
		// Menu windows are right-aligned: 960 - 480 = 480 in high resolution and 480 - 320 = 160
		// otherwise.
		Menu.WindowOriginX = Menu.ScreenWidth - DeviceSpecificMenu.k_Window_Width;
	}
	
	
	public override void GetScreenInfo ()
	{
		Menu.ScreenWidth = k_Screen_Width;
		Menu.ScreenHeight = k_Screen_Height;
		
		Menu.ScreenWidthHalf = Menu.ScreenWidth / 2;
		Menu.ScreenHeightHalf = Menu.ScreenHeight / 2;

		Menu.UIViewport = new Rect(0, 0, Menu.ScreenWidth, Menu.ScreenHeight);
		
		Menu.ScreenRectFull = new Rect(0, 0, Menu.ScreenWidth, Menu.ScreenHeight);
		// The half rect covers the right half of the screen.
		Menu.ScreenRectHalf = new Rect(Menu.ScreenWidth / 2, 0, Menu.ScreenWidth / 2, Menu.ScreenHeight);
	}
	
	
	public override void GetMenuDrawing ()
	{
		if (useForOlderGenerations)
		{
			Menu.Drawing = new iPhoneSDSpecificMenu();
		}
		else
		{
			Menu.Drawing = new iPhoneHDSpecificMenu();
		}
		
		// The new drawing object is started right after it replaces the previous one.
		Menu.Drawing.Start();
	}
	
	
	public override void GetHUDDrawing ()
	{
		if (useForOlderGenerations)
		{
			HUD.Drawing = new iPhoneSDSpecificHUD();
		}
		else
		{
			HUD.Drawing = new iPhoneHDSpecificHUD();
		}
	}
	
	
	public override void MainMenu_Settings ()
	{
		// The button is drawn on each pass; the dialog opens only if it is not already enabled,
		// and LockAction is set along with it.
		if (DeviceSpecificMenu.GUIButton(Menu.r_Settings, AppAssets.Textures[T.settings]) && !Menu.SettingsDialogEnabled)
		{
			Menu.Sound_Click();
			Menu.UpdateSettings();
			Menu.ShowSettingsDialog = true;
			Menu.LockAction = true;
		}
	}
	
	public override void IngameMenu_Settings (ref Rect r)
	{
		if (Menu.Drawing.DrawElement_LineButton(ref r, "settings", AppAssets.Textures[T.settings]) && !Menu.SettingsDialogEnabled)
		{
			Menu.Sound_Click();
			Menu.UpdateSettings();
			Menu.ShowSettingsDialog = true;
			Menu.LockAction = true;
		}
	}
	
	
	public override bool HasInternetAccess()
	{
		return true;
	}


	public override void AskForReview ()
	{
	}
	
	
	public override void VisitWebsite(string url, string site)
	{
		// Without access only a dialog is shown; otherwise the site opens through a coroutine run
		// on Menu.Current.
		if (!HasInternetAccess ())
		{
			UIDialog.ShowDialog("no internet access");
		}
		else
		{
			Menu.Current.StartCoroutine(_VisitWebsite(url, site));
		}
	}


	public override void GarbageCollect (bool force)
	{
		// A normal collection runs on every call; force also unloads assets that are no longer
		// referenced.
		System.GC.Collect();
		
		if (force)
		{
			Resources.UnloadUnusedAssets();
		}
	}


	public override void EnableBatching (GameObject go, GameObject[] childs)
	{
		// Combines the child objects into a static batch with go as the root, so the children must
		// not move relative to it afterwards.
		StaticBatchingUtility.Combine(childs, go);
	}


	public override void ProcessCustomEvent (string eventID)
	{
		// Unknown event IDs are logged as errors, and the resign event is accepted with no action.
		switch (eventID)
		{
		// The dismissal event clears both dialog flags.
		case "reviewDialogDismissed":
		{
			// handle ratings success
			reviewDialogVisible = false;
			reviewDialogMaybeVisible = false;
			break;
		}
		case "applicationWillResignActive":
		{
			break;
		}
		default:
		{
			Debug.LogError("Custom Event has no Handler: " + eventID);
			
			break;
		}
		}

	}


	void Awake ()
	{
		// Awake runs before Start, so these settings are in place before Initialize.
		CameraControl.p_Enable_Zoom = true;
		LiteAppController.FullVersionURL = k_FullVersionURL;
		LiteAppController.k_Style_Button = LiteAppController.Style.Green;
		LiteAppController.k_Style_Number = LiteAppController.Style.GreenText;
		LiteAppController.k_Style_LineButton = LiteAppController.Style.MenuButton;
	}
    
   
    void Start ()
    {
		if (useForOlderGenerations)
		{
			isHD = false;
			
			k_Screen_Width = k_Screen_NonRetina_Width;
			k_Screen_Height = k_Screen_NonRetina_Height;
			
			// Standard resolution also turns off anisotropic filtering.
			QualitySettings.anisotropicFiltering = AnisotropicFiltering.Disable;
		}
		else
		{
			isHD = true;
			
			k_Screen_Width = k_Screen_Retina_Width;
			k_Screen_Height = k_Screen_Retina_Height;
			
			LiteAppController.k_Line_Height = 96;
		}
		
    	// The static sizes are set before registering and initializing, so anything that reads
    	// them from then on sees the chosen resolution.
    	App.Set(this);
		Initialize();
    }
	
	
	void OnApplicationQuit ()
	{
		// Quitting the application goes through App's QuitApp.
		QuitApp();
	}
    
}
