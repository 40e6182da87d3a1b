/*
 * Gives the shared App base its iPad behaviour: fixed 1024x768 screen constants, touch input,
 * store review links chosen by edition, and the UI layout numbers and settings buttons for this
 * device. Awake sets the lite-edition statics on LiteAppController. Start then registers this
 * instance with App.Set before calling Initialize. Platform events reach ProcessCustomEvent as
 * string ids.
 */
using UnityEngine;
using System;

[AddComponentMenu("Devices/iPad App")]
public class iPadApp : App
{
    public static readonly int k_Screen_Width = 1024;
    public static readonly int k_Screen_Height = 768;

    public const string k_ReviewURL_Full = "itms-apps://ax.itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?type=Purple+Software&id=FULL_APP_ID";
    public const string k_ReviewURL_Lite = "itms-apps://ax.itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?type=Purple+Software&id=LITE_APP_ID";
    /// <summary>
    /// Returns the lite or full review link depending on App.IsLiteEdition.
    /// </summary>
    public static string k_ReviewURL
    {
        get { return App.IsLiteEdition ? k_ReviewURL_Lite : k_ReviewURL_Full; }
    }

    public static bool reviewDialogVisible = false;
    public static bool reviewDialogMaybeVisible = false;
    public static bool OrientationLocked = false;

    public const string k_FullVersionURL = "http://itunes.apple.com/app/cubetastic-hd/idFULL_APP_ID?mt=8";

    public override bool IsReleaseBuild()
    {
        return false;
    }

    public override bool IsIOSDevice()
    {
        return true;
    }

    public override bool IsTouchDevice { get { return true; } }

    public override bool IsAppGenuine()
    {
        return true;
    }

    public override bool HasInternetAccess()
    {
        return true;
    }

    public override void VisitWebsite(string url, string msg)
    {
        if (!HasInternetAccess()) { UIDialog.ShowDialog("no internet access"); return; }
        Menu.Current.StartCoroutine(App._VisitWebsite(url, msg));
    }

    public override void AskForReview()
    {
    }

    public override void StartApp()
    {
        reviewDialogMaybeVisible = false;
        reviewDialogVisible = false;

        // App.Started makes the faster camera rotation and drag settings apply only on the first
        // start.
        if (!App.Started)
        {
            // special auto motion
            CameraControl.p_Camera_Rotation_Speed_X = 45;
            CameraControl.p_Camera_Rotation_Speed_Y = 45;
            CubePlane.k_RotationDragPlatformFactor = 1f;

            App.Started = true;
        }
    }

    public override void UpdateApp()
    {
        DeviceSpecificMenu.CalculateInput();
    }

    public override void GetScreenInfo()
    {
        base.GetScreenInfo();
        // Pins the menu window to the right edge. For example, with a 1024 wide screen the origin
        // is 1024 minus k_Window_Width.
        Menu.WindowOriginX = Menu.ScreenWidth - DeviceSpecificMenu.k_Window_Width;
    }

    public override void GetUICoords()
    {
        GetScreenInfo();

        Menu.r_Version = new Rect(-2, 2, 96, 24);

        DeviceSpecificMenu.k_Challanges_Entry = new Rect(0, 0, 512, 180);
        // The offsets are multiples of the 180 entry height, so three challenge entries stack
        // without gaps.
        DeviceSpecificMenu.k_Challenges_EntryYs = new int[3] { 0, 180, 360 };
        DeviceSpecificMenu.k_Stages_BoxHeight = 105;
        DeviceSpecificMenu.k_Levels_BoxHeight = 120;
        DeviceSpecificMenu.k_Window_Header = 170;

        DeviceSpecificMenu.r_ScrollView = new Rect(0, 0, DeviceSpecificMenu.k_Window_Width, 0);
    }

    public override void MainMenu_Settings()
    {
        // A 48 pixel square sits 8 pixels from the top and right edges: 56 is 48 plus 8, so on a
        // 1024 wide screen x is 968. GUI.Button runs first, so the button is drawn even while the
        // settings dialog is open, and only the click is ignored then.
        Menu.r_Settings = new Rect(Menu.ScreenWidth - 56, 8, 48, 48);
        if (GUI.Button(Menu.r_Settings, AppAssets.Textures[T.settings]) && !Menu.SettingsDialogEnabled) // settings
        {
            Menu.Sound_Click();
            Menu.UpdateSettings();
            Menu.ShowSettingsDialog = true;
            Menu.LockAction = true;
        }
    }

    public override void IngameMenu_Settings(ref Rect r)
    {
        if (Menu.Drawing.DrawElement_LineButton(ref r, "settings", AppAssets.Textures[T.settings]) && !Menu.SettingsDialogEnabled)
        {
            Menu.Sound_Click();
            Menu.UpdateSettings();
            Menu.ShowSettingsDialog = true;
            Menu.LockAction = true;
        }
    }

    public override void GarbageCollect(bool force)
    {
        GC.Collect();
        // A forced collection also unloads assets that are no longer referenced.
        if (force) Resources.UnloadUnusedAssets();
    }

    public override void EnableBatching(GameObject go, GameObject[] childs)
    {
        StaticBatchingUtility.Combine(childs, go);
    }
    
    public override void ProcessCustomEvent(string eventID)
    {
        if (eventID == "reviewDialogDismissed")
        {
            reviewDialogVisible = false;
            reviewDialogMaybeVisible = false;
        }
        else if (eventID == "applicationWillResignActive")
        {
        }
        else
        {
            Debug.LogError("Custom Event has no Handler: " + eventID);
        }
    }

    void Awake()
    {
        // Awake runs before Start, so these values are in place before Initialize runs.
        LiteAppController.FullVersionURL = iPadApp.k_FullVersionURL;
        LiteAppController.k_Line_Height = 96;
    }

    void Start()
    {
        // The instance must be registered with App before Initialize runs.
        App.Set(this);
        Initialize();
    }

    void OnApplicationQuit()
    {
        QuitApp();
    }
}
