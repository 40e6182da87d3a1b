/*
 * Provides the base app behaviour that device-specific subclasses change by overriding its virtual
 * members. Set stores the instance and copies its platform and localisation into statics.
 * Initialize then runs a startup coroutine that fills AppInfo, publishes AppAssets.Active, spawns
 * the logo screen and waits a frame. It then sets up menu drawing, creates the menu and game
 * controllers, computes UI coordinates, waits again, starts asset loading, disables this camera
 * and calls StartApp. The menu helpers read Menu screen sizes from GetScreenInfo, which
 * _Initialize does not call itself, and they read AppAssets.Textures.
 */
using System;
using System.Collections;
using UnityEngine;

/// Device-independant App logic
[AddComponentMenu("Devices/Generic App")]
public class App : MonoBehaviour
{
	// Constants
	public const int k_LiteEdition_MaxLevelsInStage = 4;
	public const string k_Review_String = "Like the game? Help us out and write a review!";
	public readonly static string k_UPDATE_SERVER = "http://update.app.example/";
	public static bool k_Use_News					= true;
	public static bool k_Use_Social					= true;
	public static bool k_Use_Weblink				= true;

	// Static
	public static App Current;
	public static BaseLocalisation Loc;
	public static bool Started;
	public static bool AdsEnabled;
	public static Platform Platform;
	public static bool IsLiteEdition;
    /// <summary>
    /// Must run before Initialize, because _Initialize reads Current.AppInfo.
    /// </summary>
    public static void Set(App app)
    {
        Current = app;
        Platform	= app.platform;
        Loc			= app.Localisation;
    }
	public virtual bool IsReleaseBuild() { return true; }
	public virtual bool IsIOSDevice() { return false; }
	public virtual bool IsTouchDevice { get { return false; } }
	public virtual bool HasWindowMode { get { return false; } }
	public virtual bool IsWebPlayer() { return false; }

	// Instance
	public AppInfo AppInfo;
	public AppAssets AppAssets;
    public Platform platform;
	public BaseLocalisation Localisation;
	
	public virtual bool IsAppGenuine() { return true; }
	public virtual void StartApp() {}
	public virtual void UpdateApp() {}
	public virtual void QuitApp()
	{
		// Settings are saved before the profile.
		Settings.Save();
		Profile.Save();
	}
	public virtual void Vibrate() {}

	public virtual void GarbageCollect( bool force ) {}
	public virtual void EnableBatching(GameObject go, GameObject[] childs) {}
	
	public virtual void ProcessCustomEvent( string eventID ) {}
	
	public static bool EligibleForReview()
	{
		if( IsLiteEdition ) return false;
		if( Profile.Current.AllLevelsCompleted < 23 ) return false;		// Don't bother until at least the 3rd stage is complete
		if( Game.LastLevelHadTutorials ) return false;					// If the player needed the tutorials don't ask for review (otherwise he'll leave a bad review)
		// Tracing the rule: 23 completed levels gives 0 % 8 = 0 and asks; 31 asks; 27 gives 4 and
		// does not ask. Values below 23 were already rejected above.
		return ( ( Profile.Current.AllLevelsCompleted - 23 ) % 8 == 0 ); // Ask every 8 Stages
	}
	
	public virtual void AskForReview() {}
	
    /// <summary>
    /// The coroutine runs on Menu.Current, so a menu must exist.
    /// </summary>
    public virtual void VisitWebsite( string url, string msg ) { Menu.Current.StartCoroutine( _VisitWebsite( url, msg ) ); }
	public static IEnumerator _VisitWebsite( string url, string site )
	{
        // The site name fills {0} in the localised message, and the loop then polls each frame
        // until the dialog closes.
        UIDialog.ShowDialog(string.Format(Current.Localisation.k_MSG_Website, site ), "yes", "no");
        while (UIDialog.IsVisible) yield return null;
        if (UIDialog.Result < 2) // 2 is Cancel-Button, which should not execute action
            Application.OpenURL( url );
	}
    public virtual bool HasInternetAccess() { return true; }

	public virtual string GetUpdateID()
	{
		// Joins the server address, "?t=", the platform name, a dot and AppVersionString, and
		// appends "_hacked" when IsAppGenuine returns false.
		string	id	= k_UPDATE_SERVER + "?t=" + Current.platform.ToString() + "." + AppInfo.AppVersionString;
				if( !Current.IsAppGenuine() ) id	+= "_hacked";
		return	id;
	}

	/// Device-specific App Setup
	public virtual void SetOrientation()
	{
	}
	public virtual void GetScreenInfo()
	{
		Menu.ScreenWidth			= Screen.width;
		Menu.ScreenHeight			= Screen.height;
		Menu.ScreenWidthHalf		= Menu.ScreenWidth / 2f;
		Menu.ScreenHeightHalf		= Menu.ScreenHeight / 2f;
		Menu.UIViewport				= new Rect( 0, 0, Menu.ScreenWidth, Menu.ScreenHeight );
		Menu.ScreenRectFull			= new Rect( 0, 0, Menu.ScreenWidth, Menu.ScreenHeight );
		// This rect is the right half of the screen: a width of 1024 gives x 512 and width 512.
		Menu.ScreenRectHalf			= new Rect( Menu.ScreenWidth / 2f, 0, Menu.ScreenWidth / 2f, Menu.ScreenHeight );
	}
	public virtual void GetUICoords()
	{
		// Store UI element origins and sizes
		Menu.WindowOriginX			= Menu.ScreenWidth - DeviceSpecificMenu.k_Window_Width;
	}
	public virtual void GetMenuDrawing()
	{
		Menu.Drawing = new DeviceSpecificMenu();
		Menu.Drawing.Start();
	}
	public virtual void GetHUDDrawing()
	{
		HUD.Drawing = new DeviceSpecificHUD();
	}
	
	/// Menu Code
	public virtual void MainMenu_Settings()
	{
		// A 48-pixel square 8 pixels from the top and right edges; a width of 1024 gives x 968.
		Menu.r_Settings = new Rect( Menu.ScreenWidth - 56, 8, 48, 48 );
		if( GUI.Button( Menu.r_Settings, Settings.Music ? AppAssets.Textures[30] : AppAssets.Textures[29] ) )
		{
			Settings.Music = !Settings.Music;
		}
	}
	public virtual void IngameMenu_Settings( ref Rect r )
	{
		if( Menu.Drawing.DrawElement_LineButton( ref r, Settings.Music ? "sound on": "sound off", Settings.Music ? AppAssets.Textures[30] : AppAssets.Textures[29] ) )
		{
			Menu.Sound_Click();
			// Turn Music on/off
			Settings.Music = !Settings.Music;
		}
	}
	
	public void Initialize()
	{
		StartCoroutine( _Initialize() );
	}
	IEnumerator _Initialize()
	{
		// 0. Initialzation
		if( Current.AppInfo == null )
			Current.AppInfo = (AppInfo)GetComponent(typeof(AppInfo));
		// AppInfo.AppVersionString reads this flag to choose its format.
		AppInfo.isReleaseBuild = IsReleaseBuild();
		AppAssets.Active = AppAssets;
		
		// 1. Create Logo Screen (from Scene)
		if( AppAssets && AppAssets.Active.LogoScreen ) RuntimeUtil.InstantiateGameObject( AppAssets.Active.LogoScreen );

		// 1.5 Wait to make sure everything else is loaded already
		yield return null;
		
		// 2. Create Basic Game Objects  (from Assets)

		if( AppAssets == null )
		{
			Debug.LogError( "No Asset-Prefab in DeviceSpecificApp, aborting startup" );
			// Stops startup here, so StartApp never runs.
			yield break;
		}

		GetMenuDrawing();
		
		// The menu controller is created only when no menu is ready yet, while a game controller
		// is always created.
		if( !Menu.isReady ) RuntimeUtil.InstantiateGameObject( AppAssets.Active.MenuController );
		RuntimeUtil.InstantiateGameObject( AppAssets.Active.GameController );
		GetUICoords();

		// In the lite edition, LiteAppController.Current must already exist.
		if( IsLiteEdition ) LiteAppController.Current.enabled = true;
		
		// 3. Wait for objects to initialize
		yield return null; // without this there may be NullReferenceException in Menu.Start(), if Menu.SelectedStage is null

		// 4. Load Resources	
		AppAssets.Active.Initialize();

		// This is the Camera on this GameObject.
		camera.enabled = false; // Logo Screen Camera no longer needed

		// AppAssets.Initialize only starts coroutines, so assets may still be loading when
		// StartApp runs.
		StartApp();
	}
	
	void Update()
	{
		UpdateApp();
	}
}
