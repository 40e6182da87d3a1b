/*
 * Draws and animates the on-screen game HUD for this device layout. Update runs per frame to ease
 * the top bar in and out, mirror the camera lock, and pulse the tutorial highlight colours. OnGUI
 * then draws dimming, the stage-name banner, the top-bar buttons, the time and move counters, the
 * trophy and goal boxes, and the tutorial overlay from those values. All state is static on
 * DeviceSpecificHUD, and the single shared TopBar rect is reused by every draw step, so each step
 * must set every rect field it relies on before drawing.
 */
using UnityEngine;

public class iPhoneSDSpecificHUD : DeviceSpecificHUD
{
    public iPhoneSDSpecificHUD() : base()
    {
    }

    public override void Update()
    {
        // Copying the camera lock here each frame lets OnGUI disable the buttons through
        // GUI.enabled without querying CameraControl again.
        DeviceSpecificHUD.Lock = CameraControl.LockInteraction;
        // MoveTowards with a step of deltaTime*5 takes the bar from 0 to 1 in 0.2 s; every top-bar
        // and bottom-box position below scales with this factor.
        DeviceSpecificHUD.TopBarFactor = Mathf.MoveTowards(DeviceSpecificHUD.TopBarFactor, (DeviceSpecificHUD.ShowHUD) ? 1 : 0, Time.deltaTime * 5);

        // Tutorial taps and the highlight pulse are handled only while the stage-name banner is
        // off and no menu is open.
        if (DeviceSpecificHUD.ShowStageName == false && Menu.State == MenuState.hidden)
        {
            if (DeviceSpecificHUD.isShowingTutorial || DeviceSpecificHUD.isShowingQuickhelp)
            {
                // The tap area is set to the continue button's rectangle.
                DeviceSpecificHUD.r_Tutorial_TouchArea = DeviceSpecificHUD.r_Tutorial_ButtonArea;

                // Releasing either the left or the right button starts the tap handling as a
                // coroutine hosted on HUD.Current.
                if (Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1))
                {
                    HUD.Current.StartCoroutine(iPhoneHDSpecificHUD.DoTutorialTap());
                }

                // This block keeps running while the highlight fades out: once highlight_current
                // passes 0.99 the flag is cleared, so the value heads back to 0, and the block
                // stops only when it reaches 0.
                if (DeviceSpecificHUD.highlightTutorial || DeviceSpecificHUD.highlightTutorial_current > 0)
                {
                    DeviceSpecificHUD.highlightTutorial_current = MathS.Lerp(DeviceSpecificHUD.highlightTutorial_current, (DeviceSpecificHUD.highlightTutorial) ? 1 : 0, Time.deltaTime * 5);

                    if (DeviceSpecificHUD.highlightTutorial_current > 0.99f)
                    {
                        DeviceSpecificHUD.highlightTutorial = false;
                    }
                }

                // At highlight 0 the outline is plain white and the overlay is transparent white;
                // at 1 the outline is red and the overlay is 75% white.
                DeviceSpecificHUD.tutorial_Color = MathS.ColorLerp(Menu.c_white_100, Color.red, DeviceSpecificHUD.highlightTutorial_current);
                DeviceSpecificHUD.tutorial_OverlayColor = MathS.ColorLerp(Menu.c_white_0, Menu.c_white_75, DeviceSpecificHUD.highlightTutorial_current);
            }
        }
    }

    public override void OnGUI()
    {
        // Alignment is reset because the draw steps below change it. GUI.color is saved so it can
        // be restored after the dimming and banner alpha changes.
        AppAssets.Skin.label.alignment = TextAnchor.UpperCenter;
        DeviceSpecificHUD.GUIColorBak = GUI.color;
        GUI.enabled = true;

        if (DeviceSpecificHUD.NeedsDimming)
        {
            // At a step of deltaTime*4, dimming takes 0.25 s to fade fully in or out.
            DeviceSpecificHUD.DimmingFactor = Mathf.MoveTowards(DeviceSpecificHUD.DimmingFactor, 1, Time.deltaTime * 4);
        }
        else
        {
            DeviceSpecificHUD.DimmingFactor = Mathf.MoveTowards(DeviceSpecificHUD.DimmingFactor, 0, Time.deltaTime * 4);
        }

        // The dim texture is drawn only while the factor is above zero, with the factor used as
        // its alpha.
        if (DeviceSpecificHUD.DimmingFactor > 0)
        {
            DeviceSpecificHUD.GUIColor = GUI.color;
            DeviceSpecificHUD.GUIColor.a = Mathf.Clamp01(DeviceSpecificHUD.DimmingFactor);
            GUI.color = DeviceSpecificHUD.GUIColor;
            GUI.DrawTexture(DeviceSpecificHUD.r_Tutorial, AppAssets.Textures[50]);
        }

        if (DeviceSpecificHUD.ShowStageName)
        {
            // The banner fades in only once the menu overlay alpha is below 0.25, taking 0.5 s
            // from 0 to 1.
            if (Menu.overlayAlpha < 0.25f)
            {
                DeviceSpecificHUD.StageNameFactor = Mathf.MoveTowards(DeviceSpecificHUD.StageNameFactor, 1, Time.deltaTime * 2);
            }

            if (DeviceSpecificHUD.StageNameFactor > 0)
            {
                Draw_StageNameBar();
            }
        }
        else
        {
            // The banner is still drawn while its factor falls back to 0, so it fades out instead
            // of vanishing.
            DeviceSpecificHUD.StageNameFactor = Mathf.MoveTowards(DeviceSpecificHUD.StageNameFactor, 0, Time.deltaTime * 2);

            if (DeviceSpecificHUD.StageNameFactor > 0)
            {
                Draw_StageNameBar();
            }
        }

        // The colour is restored here because Draw_StageNameBar leaves its alpha-modified colour
        // set. After that, the buttons are disabled while the camera lock is on.
        GUI.color = DeviceSpecificHUD.GUIColorBak;
        GUI.enabled = (DeviceSpecificHUD.Lock == false);

        DeviceSpecificHUD.TopBar = new Rect(0, DeviceSpecificHUD.TopBarY, Menu.ScreenWidth, HUD.k_BarHeight);

        if (DeviceSpecificHUD.TopBarFactor > 0)
        {
            if (Goal.SwitchCount > 0 && Goal.Active == false)
            {
                // This is drawn before TopBar is rebuilt below, because it overwrites the shared
                // rect's fields.
                Draw_GoalSwitches();
            }

            DeviceSpecificHUD.TopBar = new Rect(0, DeviceSpecificHUD.TopBarFactor, Menu.ScreenWidth, HUD.k_BarHeight);

            // Before play starts, two text rows are shown instead of the controls: a title at
            // TopBarY+8 and the level title in quotes at TopBarY+48.
            if (Game.State == GameState.PreGame || ActorPlayer.isStarted == false)
            {
                DeviceSpecificHUD.TopBar.y = DeviceSpecificHUD.TopBarY + 8;
                DeviceSpecificHUD.TopBar.height = 32;
                AppAssets.Skin.label.font = AppAssets.Fonts[1];
                GUI.Label(DeviceSpecificHUD.TopBar, "Preparing Game");

                DeviceSpecificHUD.TopBar.y = DeviceSpecificHUD.TopBarY + 48;
                AppAssets.Skin.label.font = AppAssets.Fonts[0];
                GUI.Label(DeviceSpecificHUD.TopBar, "'" + Game.CurrentLevel.DisplayTitle + "'");
            }
            else if (Game.State == GameState.Running)
            {
                DeviceSpecificHUD.TopBar.x = 0;
                // The left button column slides down with the factor. At factor 0, y =
                // -k_BarHeight (hidden above the screen); at factor 1, y = 0. The box is four bars
                // tall to back this pause button and the three buttons below it.
                DeviceSpecificHUD.TopBar.y = (HUD.k_BarHeight * -1) + DeviceSpecificHUD.TopBarFactor * HUD.k_BarHeight;
                DeviceSpecificHUD.TopBar.height = HUD.k_BarHeight * 4;
                DeviceSpecificHUD.TopBar.width = HUD.k_BarHeight;
                MenuTools.Box(DeviceSpecificHUD.TopBar);
                DeviceSpecificHUD.TopBar.height = HUD.k_BarHeight;
                // LockTopButtons disables the pause button on its own. While paused the button is
                // not drawn, and while quickhelp is open a press is ignored.
                GUI.enabled = (DeviceSpecificHUD.LockTopButtons == false);

                if (Menu.State != MenuState.Game_Paused)
                {
                    if (DeviceSpecificMenu.GUIButton(DeviceSpecificHUD.TopBar, AppAssets.Textures[15]) && DeviceSpecificHUD.isShowingQuickhelp == false)
                    {
                        Menu.Sound_Click();
                        Menu.ShowIngame();
                    }
                }

                GUI.enabled = (DeviceSpecificHUD.Lock == false);
                // The right-hand box is 80 px wide and pinned to the right screen edge. The time
                // is drawn at TopBarY+4 and the two-line moves and turns text at TopBarY+24.
                DeviceSpecificHUD.TopBar.width = 80;
                DeviceSpecificHUD.TopBar.x = Menu.ScreenWidth - DeviceSpecificHUD.TopBar.width;
                DeviceSpecificHUD.TopBar.height = HUD.k_BarHeight + 20;
                MenuTools.Box(DeviceSpecificHUD.TopBar);
                DeviceSpecificHUD.TopBar.y = DeviceSpecificHUD.TopBarY + 4;
                DeviceSpecificHUD.TopBar.height = 18;
                AppAssets.Skin.label.alignment = TextAnchor.UpperCenter;
                AppAssets.Skin.label.font = AppAssets.Fonts[1];
                GUI.Label(DeviceSpecificHUD.TopBar, MenuTools.GetTime(ProfileTools.current_Level_Time));
                DeviceSpecificHUD.TopBar.y = DeviceSpecificHUD.TopBarY + 24;
                AppAssets.Skin.label.font = AppAssets.Fonts[2];

                GUI.Label(DeviceSpecificHUD.TopBar, ProfileTools.current_Level_Moves.ToString() + " Moves\n" + ProfileTools.current_Level_Turns.ToString() + " Turns");

                if (Game.CurrentLevel.allowTrophy)
                {
                    // This is drawn before the rect is reset below, because it overwrites all of
                    // TopBar's fields.
                    Draw_Trophy();
                }

                DeviceSpecificHUD.TopBar.x = 0;
                // Slot n sits at -k + factor*k*n, so at factor 1 restart, quickhelp and zoom land
                // at k, 2k and 3k, just below the pause button at 0.
                DeviceSpecificHUD.TopBar.y = -HUD.k_BarHeight + DeviceSpecificHUD.TopBarFactor * HUD.k_BarHeight * 2;
                DeviceSpecificHUD.TopBar.height = HUD.k_BarHeight;
                DeviceSpecificHUD.TopBar.width = HUD.k_BarHeight;
                // These three buttons are also disabled while the tutorial is showing, and each
                // press is ignored while quickhelp is open.
                GUI.enabled = (DeviceSpecificHUD.LockTopButtons == false && DeviceSpecificHUD.isShowingTutorial == false);

                if (DeviceSpecificMenu.GUIButton(DeviceSpecificHUD.TopBar, AppAssets.Textures[19]))
                {
                    if (DeviceSpecificHUD.isShowingQuickhelp == false)
                    {
                        Menu.Sound_Click();
                        Game.RestartGame();
                    }
                }

                DeviceSpecificHUD.TopBar.y = -HUD.k_BarHeight + DeviceSpecificHUD.TopBarFactor * HUD.k_BarHeight * 3;

                if (DeviceSpecificMenu.GUIButton(DeviceSpecificHUD.TopBar, AppAssets.Textures[20]))
                {
                    if (DeviceSpecificHUD.isShowingQuickhelp == false)
                    {
                        Menu.Sound_Click();
                        DeviceSpecificHUD.ShowQuickhelp();
                    }
                }

                DeviceSpecificHUD.TopBar.y = -HUD.k_BarHeight + DeviceSpecificHUD.TopBarFactor * HUD.k_BarHeight * 4;

                // The icon shows the current zoom setting, and a press toggles it.
                if (DeviceSpecificMenu.GUIButton(DeviceSpecificHUD.TopBar, ((Settings.CameraZoom) ? AppAssets.Textures[38] : AppAssets.Textures[37])))
                {
                    if (DeviceSpecificHUD.isShowingQuickhelp == false)
                    {
                        Menu.Sound_Click();
                        Settings.CameraZoom = !Settings.CameraZoom;
                    }
                }

                GUI.enabled = true;
            }
        }

        GUI.enabled = true;

        // The tutorial is drawn last so it sits above the HUD. It appears only when the banner is
        // off, the camera is fully visible and no menu window is open.
        if (DeviceSpecificHUD.ShowStageName == false && CameraControl.FullyVisible && Menu.ShowWindow == false)
        {
            Draw_Tutorial();
        }

        GUI.color = DeviceSpecificHUD.GUIColorBak;
    }

    static void Draw_Tutorial()
    {
        // The quickhelp fade runs over 0.5 s. It is advanced only while Draw_Tutorial is being
        // called.
        DeviceSpecificHUD.QuickhelpFactor = Mathf.MoveTowards(DeviceSpecificHUD.QuickhelpFactor, (DeviceSpecificHUD.isShowingQuickhelp) ? 1 : 0, Time.deltaTime * 2);

        GUI.color = Menu.c_white_100;

        if (DeviceSpecificHUD.isShowingTutorial || DeviceSpecificHUD.QuickhelpVisible)
        {
            if (DeviceSpecificHUD.isShowingTutorial)
            {
                // The tutorial image is drawn on top of a 40% white backdrop texture.
                DeviceSpecificHUD.r_Tutorial.height = iPhoneApp.k_Screen_Height;
                GUI.color = Menu.c_white_40;
                GUI.DrawTexture(DeviceSpecificHUD.r_Tutorial, AppAssets.Textures[0]);
                GUI.color = Menu.c_white_100;
                GUI.DrawTexture(DeviceSpecificHUD.r_Tutorial, DeviceSpecificHUD.TutorialScreen);
            }

            if (DeviceSpecificHUD.QuickhelpVisible)
            {
                DeviceSpecificHUD.GUIColor = Menu.c_white_100;
                // The quickhelp image fades with QuickhelpFactor and covers the full screen
                // rectangle.
                DeviceSpecificHUD.GUIColor.a = Mathf.Clamp01(DeviceSpecificHUD.QuickhelpFactor);
                GUI.color = DeviceSpecificHUD.GUIColor;
                DeviceSpecificHUD.r_Tutorial.height = iPhoneApp.k_Screen_Height;
                GUI.DrawTexture(Menu.ScreenRectFull, AppAssets.Textures[T.quickhelp]);
            }

            // While the highlight pulse is active, a tinted full-screen box and texture are laid
            // over the help.
            if (DeviceSpecificHUD.highlightTutorial_current > 0)
            {
                GUI.color = DeviceSpecificHUD.tutorial_OverlayColor;
                MenuTools.Box(Menu.ScreenRectFull);
                GUI.DrawTexture(Menu.ScreenRectFull, AppAssets.Textures[49]);
            }

            // The button outline takes the pulsing tutorial colour, and its caption is drawn as a
            // box-styled label in white.
            GUI.color = DeviceSpecificHUD.tutorial_Color;
            MenuTools.BoxOutlined(DeviceSpecificHUD.r_Tutorial_ButtonArea);
            GUI.color = Menu.c_white_100;
            GUI.Label(DeviceSpecificHUD.r_Tutorial_ButtonArea, App.Loc.k_BTN_Tutorial_Continue, GUI.skin.box);
            // An empty-content button with its own style is drawn over the same rect; its return
            // value is not used, and taps are handled in Update through mouse-up instead.
            DeviceSpecificMenu.GUIButton(DeviceSpecificHUD.r_Tutorial_ButtonArea, string.Empty, AppAssets.UIStyles[15]);
        }
    }

    static void Draw_Trophy()
    {
        GUI.color = Menu.c_white_90;
        // The box is 165 px wide by 44 px tall, right-aligned, and rises from the bottom edge: at
        // factor 1, y = ScreenHeight - 44.
        DeviceSpecificHUD.TopBar.width = (140 + 25);
        DeviceSpecificHUD.TopBar.x = Menu.ScreenWidth - DeviceSpecificHUD.TopBar.width;
        DeviceSpecificHUD.TopBar.height = 44;
        DeviceSpecificHUD.TopBar.y = Menu.ScreenHeight - DeviceSpecificHUD.TopBarFactor * DeviceSpecificHUD.TopBar.height;
        AppAssets.Skin.label.font = AppAssets.Fonts[5];
        MenuTools.Box(DeviceSpecificHUD.TopBar);

        // The text depends on whether achievements are already unlocked, and both versions show
        // the level's best score.
        if (Profile.Current.Achievements_Unlocked)
        {
            GUI.Label(DeviceSpecificHUD.TopBar, "beat to earn a trophy:\n" + Game.CurrentLevel.bestScore.ToBlock_iPhone());
        }
        else
        {
            GUI.Label(DeviceSpecificHUD.TopBar, "beat to unlock achievements:\n" + Game.CurrentLevel.bestScore.ToBlock_iPhone());
        }

        GUI.color = Menu.c_white_100;
    }

    static void Draw_GoalSwitches()
    {
        GUI.color = Menu.c_white_90;
        DeviceSpecificHUD.TopBar.width = 50 + 80;
        DeviceSpecificHUD.TopBar.x = Menu.ScreenWidth - DeviceSpecificHUD.TopBar.width;
        DeviceSpecificHUD.TopBar.height = 30;
        if (Game.CurrentLevel.allowTrophy)
        {
            // With a trophy box present, the offset 30+44+4 = 78 puts this box's bottom edge at
            // ScreenHeight-48, leaving a 4 px gap above the 44 px trophy box.
            DeviceSpecificHUD.TopBar.y = Menu.ScreenHeight - DeviceSpecificHUD.TopBarFactor * (DeviceSpecificHUD.TopBar.height + 44 + 4);
        }
        else
        {
            DeviceSpecificHUD.TopBar.y = Menu.ScreenHeight - DeviceSpecificHUD.TopBarFactor * (DeviceSpecificHUD.TopBar.height + 4);
        }
        AppAssets.Skin.label.font = AppAssets.Fonts[5];
        MenuTools.Box(DeviceSpecificHUD.TopBar);
        AppAssets.Skin.label.alignment = TextAnchor.MiddleRight;
        // The remaining count is total minus active: 5 switches with 2 active reads "3 of 5
        // triggers left".
        GUI.Label(DeviceSpecificHUD.TopBar, "goal not active\n" + (Goal.SwitchCount - Goal.SwitchesActive) + " of " + Goal.SwitchCount + " triggers left");
        // The icon is drawn over the same rect with its own style.
        GUI.Label(DeviceSpecificHUD.TopBar, AppAssets.Textures[52], AppAssets.UIStyles[30]);
        GUI.color = Menu.c_white_100;
        // Alignment is reset so that later labels are not right-aligned.
        AppAssets.Skin.label.alignment = TextAnchor.UpperCenter;
    }

    static void Draw_StageNameBar()
    {
        // Alpha comes from the saved colour, so the banner fades with StageNameFactor while
        // keeping the caller's tint.
        DeviceSpecificHUD.GUIColor = DeviceSpecificHUD.GUIColorBak;
        DeviceSpecificHUD.GUIColor.a = Mathf.Clamp01(DeviceSpecificHUD.StageNameFactor);
        GUI.color = DeviceSpecificHUD.GUIColor;
        // The box shrinks as it fades in: factor 0 gives 72 px, 0.5 gives 64+8*0.75 = 70 px, and 1
        // gives 64 px. It is kept vertically centred.
        DeviceSpecificHUD.StageNameHeight = 64 + 8 * (1f - DeviceSpecificHUD.StageNameFactor * DeviceSpecificHUD.StageNameFactor);
        DeviceSpecificHUD.rectBox = new Rect(0, (Menu.ScreenHeight - DeviceSpecificHUD.StageNameHeight) / 2, Menu.ScreenWidth, DeviceSpecificHUD.StageNameHeight);
        // The text rect stays a fixed 64 px tall and centred, so the text does not move while the
        // box resizes.
        DeviceSpecificHUD.rectBar = new Rect(0, (Menu.ScreenHeight - 64) / 2, Menu.ScreenWidth, 64);

        MenuTools.BoxOpaque(DeviceSpecificHUD.rectBox);
        DeviceSpecificHUD.rectBar.y += 10;

        // Story mode shows the stage number and title above the level line. Quick game shows a
        // "quickgame" heading 2 px lower, with the stage title and colour count under it.
        if (Game.isQuickgameMode == false)
        {
            AppAssets.Skin.label.font = AppAssets.Fonts[0];
            GUI.Label(DeviceSpecificHUD.rectBar, "stage " + Game.CurrentStage.ID.ToString() + ": " + Game.CurrentStage.title);
            DeviceSpecificHUD.rectBar.y += 24;
            AppAssets.Skin.label.font = AppAssets.Fonts[1];
            GUI.Label(DeviceSpecificHUD.rectBar, Game.CurrentLevel.DisplayNumberAndTitle);
        }
        else
        {
            DeviceSpecificHUD.rectBar.y += 2;
            AppAssets.Skin.label.font = AppAssets.Fonts[1];
            GUI.Label(DeviceSpecificHUD.rectBar, "quickgame");
            DeviceSpecificHUD.rectBar.y += 24;
            AppAssets.Skin.label.font = AppAssets.Fonts[0];
            GUI.Label(DeviceSpecificHUD.rectBar, Game.CurrentStage.title + " - " + Game.CurrentLevel.NumberOfColors.ToString() + " colors");
        }
    }
}
