/*
 * Runs the in-game HUD on top of UnityGUI, with all of its state kept in static fields. Update
 * reads input each frame: it advances or flashes the tutorial and quickhelp, opens the in-game
 * menu on Escape, and rebuilds the tutorial rectangles. OnGUI then uses those rectangles and
 * colours. OnGUI steps the fade factors for dimming, stage name, bars and quickhelp. It draws the
 * top bar, the bottom camera buttons, the goal and trophy panels and the tutorial overlay. Mouse
 * clicks on the tutorial go through a coroutine started on HUD.Current, which waits for release
 * before continuing. ShowQuickhelp, HideQuickhelp and NextTutorial switch
 * CameraControl.LockInteraction and Lock together.
 */
using System.Collections;
using UnityEngine;
/// <summary>
/// Controls rendering and behaviour of the HUD GUI, on top of the regular UnityGUI master system.
/// </summary>
public class DeviceSpecificHUD
{
    /// <summary>
    /// Index into Game.Cube.tutorialScreens; NextTutorial advances it and sets it back to 0 after
    /// the last screen.
    /// </summary>
    public static int TutorialID = 0;

    /// <summary>
    /// Holds a GUI rectangle for a bar.
    /// </summary>
    protected static Rect rectBar;
    /// <summary>
    /// Holds a GUI rectangle for a box.
    /// </summary>
    protected static Rect rectBox;

    /// <summary>
    /// Holds general GUI color.
    /// </summary>
    protected static Color GUIColor;
    /// <summary>
    /// Holds a backup of the original GUI color.
    /// </summary>
    protected static Color GUIColorBak;

    /// <summary>
    /// Determines whether the stage name bar should be rendered.
    /// </summary>
    public static bool ShowStageName = false;
    /// <summary>
    /// The animation factor for the stage name bar.
    /// </summary>
    public static float StageNameFactor = 0f;
    /// <summary>
    /// The temporary height of the stage name bar.
    /// </summary>
    protected static float StageNameHeight;

    /// <summary>
    /// Determines whether the tutorial should be rendered.
    /// </summary>
    public static bool isShowingTutorial = true;
    /// <summary>
    /// Determines whether the player has completed the tutorial.
    /// </summary>
    public static bool tutorialHasBeenCompleted = true;

    /// <summary>
    /// Gets the tutorial screen based on the passed in ID.
    /// </summary>
    public static Texture2D TutorialScreen
    {
        get
        {
            if (Game.Cube != null)
            {
                // Two lookups: the cube's tutorialScreens entry at TutorialID picks the key into
                // AppAssets.Tutorials; the `as` cast yields null if that asset is not a Texture2D.
                return AppAssets.Tutorials[Game.Cube.tutorialScreens[TutorialID]] as Texture2D;
            }
            else
            {
                return null;
            }
        }
    }
    /// <summary>
    /// Gets a value indicating whether the cube has tutorials enabled.
    /// </summary>
    public static bool HasTutorials
    {
        get
        {
            // Reads false when no cube is loaded.
            return Game.Cube == null ? false : Game.Cube.hasTutorials;
        }
    }
    /// <summary>
    /// Gets a value indicating whether the player can skip the tutorial.
    /// </summary>
    public static bool AllowSkipTutorial
    {
        get
        {
            // With tutorialHasBeenCompleted initialised to true, this stays true until something
            // clears that flag; otherwise skipping needs a completed level or a reset game.
            return (Game.CurrentLevel.completedCount > 0 || Game.hasBeenReset || tutorialHasBeenCompleted);
        }
    }

    /// <summary>
    /// Gets the control rectangle of the tutorial screen.
    /// </summary>
    public static Rect r_Tutorial;
    /// <summary>
    /// Gets the control rectangle of the tutorial touch area.
    /// </summary>
    public static Rect r_Tutorial_TouchArea;
    /// <summary>
    /// Gets the control rectangle of the tutorial menu area.
    /// </summary>
    public static Rect r_Tutorial_MenuArea;
    /// <summary>
    /// Gets the control rectangle of the tutorial's continue button.
    /// </summary>
    public static Rect r_Tutorial_ButtonArea;

    /// <summary>
    /// Recomputed in Update from highlightTutorial_current and read by Draw_Tutorial for the flash
    /// overlay and the button outline.
    /// </summary>
    protected static Color tutorial_OverlayColor;
    protected static Color tutorial_Color;

    /// <summary>
    /// Determines whether the quickhelp (the new, more visual version of the tutorial) should be rendered.
    /// </summary>
    public static bool isShowingQuickhelp = false;
    /// <summary>
    /// Gets a value indicating whether the quickhelp (the new, more visual version of the tutorial) is currently visible.
    /// </summary>
    public static bool QuickhelpVisible
    {
        get
        {
            // Tied to the fade factor rather than isShowingQuickhelp, so the quickhelp keeps
            // drawing while it fades out after being hidden.
            return (QuickhelpFactor > 0f);
        }
    }
    /// <summary>
    /// The animation factor for the quickhelp.
    /// </summary>
    public static float QuickhelpFactor = 0f;

    /// <summary>
    /// Gets a value indicating whether the HUD has locked its own controls.
    /// </summary>
    public static bool Lock = false;
    /// <summary>
    /// Determines whether the HUD should lock the top buttons.
    /// </summary>
    public static bool LockTopButtons = false;

    /// <summary>
    /// The animation factor for dimming the background.
    /// </summary>
    public static float DimmingFactor = 0f;
    /// <summary>
    /// Gets a value indicating whether the HUD should dim the background.
    /// </summary>
    public static bool NeedsDimming
    {
        get
        {
            // `Game.Cube &&` uses Unity's object-to-bool test, so a missing or destroyed cube
            // counts as no scripted rotation.
            return (Game.State >= GameState.Starting) &&
                (isShowingQuickhelp || isShowingTutorial || (Game.Cube && Game.Cube.InScriptedRotation));
        }
    }

    /// <summary>
    /// Controls whether the tutorial screen should highlight itself.
    /// </summary>
    public static bool highlightTutorial = false;
    /// <summary>
    /// Controls the current highlight of the tutorial screen.
    /// </summary>
    public static float highlightTutorial_current = 0f;

    /// <summary>
    /// Scratch rectangles rebuilt and mutated piece by piece while drawing; TopBar is also reused
    /// by the goal and trophy panels.
    /// </summary>
    protected static Rect BottomBar;
    protected static Rect BottomBarTouch;
    protected static Rect TopBar;

    /// <summary>
    /// Holds animation factor for the top bar.
    /// </summary>
    public static float TopBarFactor = 0f;
    /// <summary>
    /// Holds animation factor for the bottom bar.
    /// </summary>
    public static float BottomBarFactor = 0f;
    /// <summary>
    /// Gets or sets a value indicating whether the top and bottom HUD bars should be rendered.
    /// </summary>
    public static bool ShowHUD = false;
    /// <summary>
    /// Calculates the position of the top bar based on the <c>TopBarFactor</c>.
    /// This allows the top bar to fold away when not used.
    /// </summary>
    public static float TopBarY
    {
        get
        {
            // Factor 1 gives 0 (fully on screen), factor 0 gives -k_BarHeight (just above the top
            // edge), factor 0.5 gives half the bar hidden.
            return (TopBarFactor - 1f) * HUD.k_BarHeight;
        }
    }

    /// <summary>
    /// Per-frame logic; the rectangles and colours set here are what OnGUI draws with.
    /// </summary>
    public virtual void Update()
    {
        Lock = CameraControl.LockInteraction;
        r_Tutorial = Menu.ScreenRectFull;
        // A 256-wide strip centred horizontally over the bottom k_BarHeight of the screen; on a
        // 1024-wide screen x is (1024 - 256) / 2 = 384.
        r_Tutorial_TouchArea = new Rect((Menu.ScreenWidth - 256f) / 2f, (Menu.ScreenHeight - HUD.k_BarHeight), 256f, HUD.k_BarHeight);
        // Rebuilt every frame with the same x as the touch area and 64 high, so any shift
        // Draw_Tutorial makes to it lasts one frame at most.
        r_Tutorial_ButtonArea = new Rect((Menu.ScreenWidth - 256f) / 2f, (Menu.ScreenHeight - HUD.k_BarHeight), 256f, 64f);


        // A rate of 5 per second slides the top bar fully in or out in 0.2 seconds.
        TopBarFactor = Mathf.MoveTowards(TopBarFactor, (ShowHUD ? 1f : 0f), Time.deltaTime * 5f);

        // Tutorial input is read only while no stage name is requested and no menu is open.
        if (!ShowStageName && Menu.State == MenuState.hidden)
        {
            if (isShowingTutorial || isShowingQuickhelp)
            {
                if (Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1))
                {
                    // The coroutine runs on HUD.Current and decides between continuing and
                    // flashing the warning once the button is released.
                    HUD.Current.StartCoroutine(DoTutorialClick());
                }
                if (Input.GetKeyDown(KeyCode.Space)) { ContinueTutorial(); }

                if (highlightTutorial || highlightTutorial_current > 0f)
                {
                    // Eases towards 1 while flagged; past 0.99 the flag clears and the value eases
                    // back to 0, so each wrong click gives one flash.
                    highlightTutorial_current = MathS.Lerp(highlightTutorial_current, (highlightTutorial ? 1f : 0f), Time.deltaTime * 5f);
                    if (highlightTutorial_current > 0.99f) { highlightTutorial = false; }
                }
                // At 0 the outline is white and the overlay transparent; at 1 the outline is red
                // and the overlay 75% white.
                tutorial_Color = MathS.ColorLerp(Menu.c_white_100, Color.red, highlightTutorial_current);
                tutorial_OverlayColor = MathS.ColorLerp(Menu.c_white_0, Menu.c_white_75, highlightTutorial_current);
            }
        }

        if (Menu.State != MenuState.hidden) { return; }
        if (Menu.State == MenuState.Game_Paused) { return; }
        if (isShowingQuickhelp) { return; }

        // Escape opens the in-game menu only when no menu is showing and the quickhelp is closed.
        if (Input.GetKeyDown(KeyCode.Escape)) { Menu.ShowIngame(); }
    }

    public virtual void OnGUI()
    {

        // Resets the shared skin's label alignment, because the goal panel switches it to
        // MiddleRight.
        AppAssets.Skin.label.alignment = TextAnchor.UpperCenter;
        // Backup of the incoming GUI colour, restored before the bars and again at the end.
        GUIColorBak = GUI.color;
        GUI.enabled = true;


        // A rate of 4 per second gives a quarter-second fade of the dimming layer.
        DimmingFactor = Mathf.MoveTowards(DimmingFactor, (NeedsDimming ? 1f : 0f), Time.deltaTime * 4f);

        if (DimmingFactor > 0f)
        {
            GUIColor = GUI.color;
            GUIColor.a = Mathf.Clamp01(DimmingFactor);
            GUI.color = GUIColor;
            // Drawn over r_Tutorial, the full-screen rectangle set in Update, with alpha equal to
            // the dimming factor.
            GUI.DrawTexture(r_Tutorial, AppAssets.Textures[50]);
        }


       

        if (ShowStageName)
        {
            // The stage name only starts fading in once the menu overlay is below 0.25 alpha;
            // fading out ignores the overlay.
            if (Menu.overlayAlpha < 0.25f)
            {
                StageNameFactor = Mathf.MoveTowards(StageNameFactor, 1f, Time.deltaTime * 2f);
            }
        }
        else { StageNameFactor = Mathf.MoveTowards(StageNameFactor, 0f, Time.deltaTime * 2f); }


        if (StageNameFactor > 0f)
        { Draw_StageNameBar(); }



        GUI.color = GUIColorBak;
        // Locking the HUD disables every control drawn until GUI.enabled is changed again.
        GUI.enabled = !Lock;
        TopBar = new Rect(0, TopBarY, Menu.ScreenWidth, HUD.k_BarHeight);
        MenuTools.Box(TopBar);

        if (App.AdsEnabled)
        {
            // Reuses TopBar for the ads footer; TopBar is rebuilt before the bar contents are
            // drawn.
            TopBar = new Rect(0, (Menu.ScreenHeight - 0 * DeviceSpecificMenu.k_Window_Footer), Menu.ScreenWidth, DeviceSpecificMenu.k_Window_Footer);
            MenuTools.BoxOpaque(TopBar);
        }


        if (TopBarFactor > 0f)
        {
            // The switch panel appears only while the goal has switches and is still inactive.
            if (Goal.SwitchCount > 0 && !Goal.Active)
            { Draw_GoalSwitches(); }


            TopBar = new Rect(0, TopBarY, Menu.ScreenWidth, HUD.k_BarHeight);
            // Until the game runs and the player actor has started, the bar shows a preparing
            // message and the level title.
            if (Game.State == GameState.PreGame || !ActorPlayer.isStarted)
            {
                TopBar.y = TopBarY + 8f;
                TopBar.height = 32f;
                AppAssets.Skin.label.font = AppAssets.Fonts[1];
                GUI.Label(TopBar, "Preparing Game");

                TopBar.y = TopBarY + 48f;
                AppAssets.Skin.label.font = AppAssets.Fonts[0];
                GUI.Label(TopBar, "'" + Game.CurrentLevel.DisplayTitle + "'");
            }
            else if (Game.State == GameState.Running)
            {
                // The menu button is a k_BarHeight square at the left end of the bar.
                TopBar.width = HUD.k_BarHeight;


                GUI.enabled = !LockTopButtons;
                // The state check short-circuits, so no menu button is drawn while paused; during
                // quickhelp the button still takes the click but does nothing.
                if ((Menu.State != MenuState.Game_Paused) && GUI.Button(TopBar, AppAssets.Textures[15]) && !isShowingQuickhelp)
                {
                    Menu.Sound_Click();
                    Menu.ShowIngame();
                }
                GUI.enabled = !Lock;


                TopBar.width = Menu.ScreenWidth;
                // The time goes on the upper line at +8 and the move and turn counts on the lower
                // line at +48.
                TopBar.y = TopBarY + 8f;
                TopBar.height = 36f;
                AppAssets.Skin.label.font = AppAssets.Fonts[1];
                GUI.Label(TopBar, MenuTools.GetTime(ProfileTools.current_Level_Time));

                TopBar.y = TopBarY + 48f;
                AppAssets.Skin.label.font = AppAssets.Fonts[0];
                GUI.Label(TopBar, ProfileTools.current_Level_Moves.ToString() + " Moves - "
                    + ProfileTools.current_Level_Turns.ToString() + " Turns");


                if (Game.CurrentLevel.allowTrophy) { Draw_Trophy(); }

                if (CameraControl.p_Show_HUD_Buttons)
                {
                    // While locked the factor goes to 0, which pushes the bar down to y =
                    // ScreenHeight and off screen.
                    BottomBarFactor = Mathf.MoveTowards(BottomBarFactor, (!Lock ? 1f : 0f), Time.deltaTime * 5f);
                    // 156 wide holds three 52-wide buttons, at ScreenWidthHalf - 78, - 26 and +
                    // 26.
                    BottomBar = new Rect(Menu.ScreenWidthHalf - 78f, (Menu.ScreenHeight - 52f * BottomBarFactor), 156f, 52f);
                    MenuTools.Box(BottomBar);

                    BottomBar.width = 52f;
                    // Both rotate buttons are disabled while camera control is forced or the
                    // automatic look-down runs.
                    GUI.enabled = !CameraControl.forceCameraControl && !CameraControl.automaticLookDown;
                    if (GUI.Button(BottomBar, AppAssets.Textures[10]) && !isShowingQuickhelp)
                    {
                        Menu.Sound_Click();
                        CameraControl.CameraRotate(-1);
                    }
                    GUI.enabled = true;

                    BottomBar.x = Menu.ScreenWidthHalf - 26f;
                    if (CameraControl.hasCameraControl)
                    {
                        // While camera control is active, the middle slot shows a highlighted
                        // label in button style instead of a clickable button.
                        MenuTools.BoxHighlight(BottomBar);
                        GUI.Label(BottomBar, AppAssets.Textures[12], AppAssets.Skin.button);
                        if (CameraControl.rotationLockedByClick)
                        {
                            // The hint is drawn 24 pixels above the slot; the y shift and the
                            // shared skin's wrap and clipping settings are restored afterwards.
                            BottomBar.y -= 24f;
                            AppAssets.Skin.label.font = AppAssets.Fonts[2];
                            AppAssets.Skin.label.wordWrap = false;
                            AppAssets.Skin.label.clipping = TextClipping.Overflow;
                            GUI.Label(BottomBar, "click to end rotation");
                            BottomBar.y += 24f;
                            AppAssets.Skin.label.wordWrap = true;
                            AppAssets.Skin.label.clipping = TextClipping.Clip;
                        }
                    }
                    else
                    {
                        GUI.enabled = !CameraControl.automaticLookDown;
                        if (GUI.Button(BottomBar, AppAssets.Textures[12]) && !isShowingQuickhelp)
                        {
                            // Forces camera control and marks it as locked by click, which makes
                            // the hint above appear; unlike the side buttons, no click sound
                            // plays.
                            CameraControl.forceCameraControl = true;
                            CameraControl.rotationLockedByClick = true;
                            CameraControl.ResetForceCameraControlClick();
                        }
                    }

                    BottomBar.x = Menu.ScreenWidthHalf + 26f;
                    GUI.enabled = !CameraControl.forceCameraControl && !CameraControl.automaticLookDown;
                    if (GUI.Button(BottomBar, AppAssets.Textures[11]) && !isShowingQuickhelp)
                    {
                        Menu.Sound_Click();
                        CameraControl.CameraRotate(1);
                    }
                    GUI.enabled = true;
                }

                // Restart and quickhelp are disabled while the top buttons are locked or a
                // tutorial is showing.
                GUI.enabled = !LockTopButtons && !isShowingTutorial;

                // Restart sits at the far right, with the quickhelp button one bar-width to its
                // left.
                TopBar.x = Menu.ScreenWidth - HUD.k_BarHeight;
                TopBar.y = TopBarY;
                TopBar.height = HUD.k_BarHeight;
                TopBar.width = HUD.k_BarHeight;
                if (GUI.Button(TopBar, AppAssets.Textures[19]) && !isShowingQuickhelp)
                {
                    Menu.Sound_Click();
                    Game.RestartGame();
                }
                TopBar.x = Menu.ScreenWidth - HUD.k_BarHeight * 2;
                TopBar.y = TopBarY;
                if (GUI.Button(TopBar, AppAssets.Textures[20]) && !isShowingQuickhelp)
                {
                    Menu.Sound_Click();
                    ShowQuickhelp();
                }
                TopBar.x = 0f;

                GUI.enabled = true;
            }
        }


        GUI.enabled = true;
        // The tutorial layer needs no stage name, a fully visible camera and no menu window.
        if (!ShowStageName && CameraControl.FullyVisible && !Menu.ShowWindow)
        { Draw_Tutorial(); }

        GUI.color = GUIColorBak;
    }

    /// <summary>
    /// Borrows TopBar for a 180x40 panel 16 pixels in from the right edge; its y = ScreenHeight -
    /// TopBarFactor * 56 slides it up from below the screen.
    /// </summary>
    private static void Draw_GoalSwitches()
    {
        GUI.color = Menu.c_white_90;

        TopBar.width = 180f;
        TopBar.x = Menu.ScreenWidth - (TopBar.width + 16f);
        TopBar.height = 40f;
        TopBar.y = Menu.ScreenHeight - TopBarFactor * (TopBar.height + 16f);

        AppAssets.Skin.label.font = AppAssets.Fonts[2];
        MenuTools.Box(TopBar);
        AppAssets.Skin.label.alignment = TextAnchor.MiddleRight;
        // Remaining triggers are SwitchCount minus SwitchesActive; with 5 switches and 2 active it
        // reads "3 of 5".
        GUI.Label(TopBar, string.Format("goal not active\n{0} of {1} triggers left",
            (Goal.SwitchCount - Goal.SwitchesActive), Goal.SwitchCount));

        GUI.Label(TopBar, AppAssets.Textures[52], AppAssets.UIStyles[30]);


        // Resets the colour and alignment so later labels are drawn as they were before.
        GUI.color = Menu.c_white_100;
        AppAssets.Skin.label.alignment = TextAnchor.UpperCenter;
    }

    /// <summary>
    /// Stage name banner, faded by StageNameFactor.
    /// </summary>
    private static void Draw_StageNameBar()
    {
        GUIColor = GUIColorBak;
        GUIColor.a = Mathf.Clamp01(StageNameFactor);
        GUI.color = GUIColor;

        // Height is 128 + 16 * (1 - f²): 144 at f = 0, 140 at f = 0.5 and 128 at f = 1, so the box
        // tightens as it fades in.
        StageNameHeight = (128 + 16f * (1f - (StageNameFactor * StageNameFactor)));
        rectBox = new Rect(0, (Menu.ScreenHeight - StageNameHeight) / 2, Menu.ScreenWidth, StageNameHeight);
        // The text band stays a fixed 128 high and centred while the box around it changes size.
        rectBar = new Rect(0, (Menu.ScreenHeight - 128) / 2, Menu.ScreenWidth, 128);

        MenuTools.BoxOpaque(rectBox);
        rectBar.y += 24;

        // Normal levels show the stage line, then the level number and title; quickgame shows a
        // heading, then the stage title and colour count.
        if (!Game.isQuickgameMode)
        {
            AppAssets.Skin.label.font = AppAssets.Fonts[0];
            GUI.Label(rectBar, "stage " + Game.CurrentStage.ID.ToString()
                + ": " + Game.CurrentStage.title);

            rectBar.y += 48;
            AppAssets.Skin.label.font = AppAssets.Fonts[1];
            GUI.Label(rectBar, Game.CurrentLevel.DisplayNumberAndTitle);
        }
        else
        {
            rectBar.y += 4;
            AppAssets.Skin.label.font = AppAssets.Fonts[1];
            GUI.Label(rectBar, "quickgame");

            rectBar.y += 48;
            AppAssets.Skin.label.font = AppAssets.Fonts[0];
            GUI.Label(rectBar, Game.CurrentStage.title + " - "
                + Game.CurrentLevel.NumberOfColors.ToString() + " colors");
        }
    }

    /// <summary>
    /// A 320x40 panel 16 pixels from the left edge that slides up with the top bar, like the goal
    /// panel.
    /// </summary>
    private static void Draw_Trophy()
    {
        GUI.color = Menu.c_white_90;

        TopBar.x = 16f;
        TopBar.width = 320f;
        TopBar.height = 40f;
        TopBar.y = Menu.ScreenHeight - TopBarFactor * (TopBar.height + 16f);

        AppAssets.Skin.label.font = AppAssets.Fonts[2];
        MenuTools.Box(TopBar);
        TopBar.y += 2f;
        // The wording depends on whether the profile has already unlocked achievements.
        if (Profile.Current.Achievements_Unlocked)
        {
            GUI.Label(TopBar, "beat this score to earn a trophy:\n"
                + Game.CurrentLevel.bestScore.ToBlock());
        }
        else
        {
            GUI.Label(TopBar, "beat this score to unlock achievements:\n"
                + Game.CurrentLevel.bestScore.ToBlock());
        }

        GUI.color = Menu.c_white_100;
    }

    private static void Draw_Tutorial()
    {
        // A rate of 2 per second fades the quickhelp in or out in half a second.
        QuickhelpFactor = Mathf.MoveTowards(QuickhelpFactor, (isShowingQuickhelp ? 1f : 0f), Time.deltaTime * 2f);

        GUI.color = Menu.c_white_100;

        // Draw tutorial
        if (isShowingTutorial || QuickhelpVisible)
        {
            if (isShowingTutorial)
            {
                // Only the height follows the texture; the width stays the full screen width from
                // Update, so the image stretches across it.
                r_Tutorial.height = TutorialScreen.height;
                GUI.color = Menu.c_white_100;
                GUI.DrawTexture(r_Tutorial, TutorialScreen, ScaleMode.StretchToFill);
            }

            if (QuickhelpVisible)
            {
                GUIColor = Menu.c_white_100;
                GUIColor.a = Mathf.Clamp01(QuickhelpFactor);
                GUI.color = GUIColor;
                // Sets r_Tutorial back to full screen height while the quickhelp texture covers
                // the whole screen at the fade alpha.
                r_Tutorial.height = Menu.ScreenHeight;
                GUI.DrawTexture(Menu.ScreenRectFull, AppAssets.Textures[T.quickhelp], ScaleMode.StretchToFill);
            }

            if (highlightTutorial_current > 0f)
            {
                // The flash overlay uses the colour Update derives from the highlight value.
                GUI.color = tutorial_OverlayColor;
                MenuTools.Box(Menu.ScreenRectFull);
                GUI.DrawTexture(Menu.ScreenRectFull, AppAssets.Textures[49]);
            }

            GUI.color = tutorial_Color;
            // The outline is drawn in tutorial_Color, so it turns red during a flash.
            MenuTools.BoxOutlined(r_Tutorial_ButtonArea);
            GUI.color = Menu.c_white_100;

            AppAssets.Skin.label.font = AppAssets.Fonts[2];
            if (HUD.k_CanSkipTutorialWithSpaceKey)
            {
                // The three shifts of -8, +44 and -36 add up to zero, so the rectangle ends where
                // it started.
                r_Tutorial_ButtonArea.y -= 8;
                GUI.Label(r_Tutorial_ButtonArea, App.Loc.k_BTN_Tutorial_Continue, GUI.skin.box);

                r_Tutorial_ButtonArea.y += 44f;
                GUI.color = Menu.c_white_75;
                GUI.Label(r_Tutorial_ButtonArea, "or hit space");

                r_Tutorial_ButtonArea.y -= 36f;
                GUI.color = Menu.c_white_100;
            }
            else
            {
                GUI.Label(r_Tutorial_ButtonArea, App.Loc.k_BTN_Tutorial_Continue, GUI.skin.box);
            }
            // An empty button over the continue area; continuing is done by the mouse-up check in
            // Update and DoTutorialClick.
            DeviceSpecificMenu.GUIButton(r_Tutorial_ButtonArea, string.Empty, AppAssets.UIStyles[15]);
        }
    }

    /// <summary>
    /// Waits out a click on the tutorial layer: clicks in the bottom touch area continue once every
    /// button is released; clicks elsewhere flash a warning.
    /// </summary>
    protected IEnumerator DoTutorialClick()
    {
        // The top-left square holding the menu button is exempt from the warning.
        r_Tutorial_MenuArea = new Rect(0, 0, HUD.k_BarHeight, HUD.k_BarHeight);
        if (r_Tutorial_TouchArea.Contains(Menu.MousePosition))
        {
            while (Input.GetMouseButton(0) || Input.GetMouseButton(1))
            {
                yield return null;
            }
            ContinueTutorial();
        }
        else if (!isShowingQuickhelp && !r_Tutorial_MenuArea.Contains(Menu.MousePosition))
        {
            // During quickhelp, clicks outside the touch area are ignored with no warning.
            AppAssets.PlaySound(Sound.Error, 0.7f);
            highlightTutorial = true;
        }
    }

    private static void ContinueTutorial()
    {
        // Quickhelp takes priority, so continuing closes it before any tutorial screen advances.
        if (isShowingQuickhelp)
        {
            HideQuickhelp();
        }
        else if (isShowingTutorial)
        {
            NextTutorial();
        }
    }

    protected static void HideQuickhelp()
    {
        isShowingQuickhelp = false;
        // Releases the camera lock together with the HUD lock set by ShowQuickhelp.
        CameraControl.LockInteraction = false;
        Lock = false;
        Menu.Sound_Click();
    }

    protected static void NextTutorial()
    {
        Menu.Sound_Click();

        TutorialID++;
        // With 3 screens the IDs run 0 to 2; continuing from 2 gives 3, which is past the end, so
        // the tutorial ends and the ID goes back to 0.
        if (TutorialID > Game.Cube.tutorialScreens.Length - 1)
        {
            tutorialHasBeenCompleted = true;

            isShowingTutorial = false;
            CameraControl.LockInteraction = false;
            Lock = false;

            TutorialID = 0;
        }
    }


    public static void ShowQuickhelp()
    {
        // Sets the camera lock and Lock together; Update copies LockInteraction into Lock each
        // frame, so the two stay the same.
        HUD.ResetTutorialWarning();
        isShowingQuickhelp = true;
        CameraControl.LockInteraction = true;
        Lock = true;
    }
}
