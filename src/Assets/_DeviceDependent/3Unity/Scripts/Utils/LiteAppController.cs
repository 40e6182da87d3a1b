/*
 * Runs the lite edition's free-level limit and the links to the full version. The static
 * LevelsLeftToPlay, computed from the standard challenge's unlocked levels, drives the CanUnlock
 * checks, the main menu counter and the game-complete banner. Awake marks the app as lite and
 * registers the instance. Update caches the counter text that OnGUI draws on the main menu, next
 * to a button that calls GetFullVersion.
 */
using UnityEngine;

[AddComponentMenu("Devices/Utils/Lite App Controller")]
public class LiteAppController : MonoBehaviour
{
    public static LiteAppController Current;

    /// indices into AppAssets.DeviceStyles of the iPhone editions
    public static class Style
    {
        public const int Green = 4;
        public const int GreenText = 5;
        public const int MenuButton = 6;
    }

    /// <summary>
    /// These are indices into AppAssets.DeviceStyles. They are mutable statics, and iPadApp.Awake
    /// overwrites k_Line_Height with 96.
    /// </summary>
    public static int k_Style_Button = 0;
    public static int k_Style_Number = 1;
    public static int k_Style_LineButton = 3;
    public static int k_Line_Height = 48;

    private Rect rectBG = new Rect(0, 0, 352, 92);
    private Rect rectNumber = new Rect(0, 0, 48, 48);
    private Rect rectButton = new Rect(0, 0, 92, 92);

    public Vector2 Origin;
    public Vector2 NumberOffset;
    public Vector2 ButtonOffset;
    public Vector2 BGSize;
    public int ButtonSize = 96;
    public static string FullVersionURL;

    private static int _LevelsLeftNumber = -1;
    private static string _LevelsLeft;

    public static int LevelsLeftToPlay
    {
        get
        {
            // In the lite edition the limit is 17 unlocked levels, so 12 unlocked leaves 5. The
            // full edition reports 1000, so its checks always pass.
            if (App.IsLiteEdition) return 17 - Challenge.cStandard.LevelsUnlocked;
            return 1000;
        }
    }

    public static bool NoLevelsLeft
    {
        get { return (LevelsLeftToPlay < 1); }
    }

    public static bool CanUnlock()
    {
        if (!App.IsLiteEdition) return true;
        bool b = (LevelsLeftToPlay > 0);
        return b;
    }

    public static bool CanUnlock(int count)
    {
        if (!App.IsLiteEdition) return true;
        // This is true when at least count levels remain. For example, with 5 left, a count of 5
        // passes (5 > 4) and a count of 6 fails.
        bool b = (LevelsLeftToPlay > (count - 1));
        return b;
    }

    public static void GetFullVersion()
    {
        Menu.Sound_Click();
        // On desktop builds without window mode, the app opens the store link and quits. With
        // window mode, it leaves fullscreen first so the browser is visible and keeps running.
        if (App.Platform == Platform.macOS || App.Platform == Platform.Desktop_Windows)
        {
            if (!Settings.SupportsWindowMode)
            {
                Application.OpenURL(FullVersionURL);
                Application.Quit();
            }
            else
            {
                Settings.Fullscreen = false;
                Settings.Apply_Fullscreen();
                Application.OpenURL(FullVersionURL);
            }
        }
        else
        {
            Application.OpenURL(FullVersionURL);
        }
    }

    void Update()
    {
        // The label string is rebuilt only when the count changes. Negative counts are shown as 0.
        if (_LevelsLeftNumber != LevelsLeftToPlay)
        {
            _LevelsLeft = Mathf.Max(0, LevelsLeftToPlay).ToString();
            _LevelsLeftNumber = LevelsLeftToPlay;
        }
    }

    void Awake()
    {
        // The component starts disabled, so Update and OnGUI do not run until it is enabled.
        enabled = false;
        Current = this;
        App.IsLiteEdition = true;
        // The background size from the inspector replaces the 352x92 default.
        rectBG.width = BGSize.x;
        rectBG.height = BGSize.y;
    }

    void OnGUI()
    {
        GUI.BeginGroup(Menu.UIViewport);
        GUI.depth = -88;
        if (Menu.State == MenuState.Main)
        {
            Draw_MainMenu(Origin);
        }
        GUI.EndGroup();
    }

    void Draw_MainMenu(Vector2 p)
    {
        rectBG.x = p.x;
        rectBG.y = p.y;
        rectButton.y = p.y + ButtonOffset.y;
        // The button sits to the right of the background, offset by ButtonOffset, and is always
        // ButtonSize square.
        rectButton.x = p.x + rectBG.width + ButtonOffset.x;
        rectButton.width = ButtonSize;
        rectButton.height = ButtonSize;

        rectNumber.y = p.y + NumberOffset.y;
        rectNumber.x = p.x + NumberOffset.x;

        GUI.DrawTexture(rectBG, AppAssets.DeviceTextures[0], ScaleMode.ScaleAndCrop);
        GUI.Label(rectNumber, _LevelsLeft, AppAssets.DeviceStyles[k_Style_Number]);
        if (GUI.Button(rectButton, string.Empty, AppAssets.DeviceStyles[k_Style_Button])) if (!Menu.LockAction)
        {
            GetFullVersion();
        }
    }

    /// <summary>
    /// r is a struct passed by value, so the caller's rect is untouched. t keeps the full
    /// half-screen-wide line so that the whole line acts as the full-version button, while r is
    /// narrowed to a square for the icon.
    /// </summary>
    public static void Draw_GameComplete(Rect r)
    {
        r.height = k_Line_Height;
        r.width = Menu.ScreenWidthHalf;
        Rect t = r;

        if (NoLevelsLeft)
        {
            GUI.Box(r, "no more free levels to unlock\nget 150+ levels with the full game", AppAssets.DeviceStyles[k_Style_LineButton]);
        }
        else
        {
            GUI.Box(r, "levels left to unlock: " + LevelsLeftToPlay +"\nget 150+ levels with the full game", AppAssets.DeviceStyles[k_Style_LineButton]);
        }
        r.width = k_Line_Height;
        GUI.Label(r, string.Empty, AppAssets.DeviceStyles[k_Style_Button]);
        if (GUI.Button(t, string.Empty)) if (!Menu.LockAction)
            {
                GetFullVersion();
            }
    }
}
