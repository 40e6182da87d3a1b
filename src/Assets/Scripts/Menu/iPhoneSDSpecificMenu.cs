/*
 * Draws the menu screens for this class with Unity's immediate-mode GUI, overriding the drawing
 * hooks inherited from iPhoneHDSpecificMenu and leaving Start and Update to the base class. Every
 * Draw_ method rebuilds its rectangles on each GUI pass from Menu screen metrics and the k_ size
 * constants. A screen that is still fading out is drawn first, so during a transition both screens
 * show. Scrolling screens share one touch-scroll state: only the screen matching Menu.State writes
 * ScrollTouchRect and scrollMin and copies scrollVector into its own stored offset, which then
 * shifts a clipped content group and places a clamped scrollbar thumb. Actions go through Menu,
 * App, Settings and ProfileTools calls, often as coroutines on Menu.Current, and many are skipped
 * while Menu.LockedAction is set.
 */
using System.Collections;
using UnityEngine;

public class iPhoneSDSpecificMenu : iPhoneHDSpecificMenu
{
    // constructor
    public iPhoneSDSpecificMenu() { }

    // property for X screensize
    public static float IngameX { get { return Menu.ScreenWidthHalf + (1f - Menu.WindowFactor) * Menu.ScreenWidthHalf; } }

    #region Methods
    public override void Start()
    {
        base.Start();
    }

    public override void Update()
    {
        base.Update();
    }

    public override void DoClick(int id)
    {
        // Clicks are ignored unless the main panel is showing, no UIDialog is visible and no
        // locked action is in progress, so a click during a transition or behind a dialog does
        // nothing.
        if (!Menu.ShowMainPanel || UIDialog.IsVisible || Menu.LockedAction)
            return;

        // The click is handled by the _DoClick coroutine, run on Menu.Current because that object
        // owns the coroutine host, so the handling can span several frames.
        Menu.Current.StartCoroutine(_DoClick(id));
    }

    public override void Draw_Main(bool interactive)
    {
        GUI.color = Menu.c_white_80;
        GUI.enabled = interactive;

        // The news strip sits on the footer row between the two square icon buttons on the left (2
        // × k_Window_Footer) and the link button on the right (k_Main_URL_Width). For example,
        // with a 480 wide screen, a 40 footer and a 120 URL width, it starts at x 80 and is 280
        // wide.
        r_Main_News = new Rect(
            k_Window_Footer * 2f,
            Menu.ScreenHeight - k_Window_Footer,
            Menu.ScreenWidth - k_Main_URL_Width - k_Window_Footer * 2f,
            k_Window_Footer
        );

        // if there are any news, print them
        if (Settings.NewsMessage != string.Empty)
        {
            // The font and alignment are changed on the shared GUI.skin label style, so they also
            // affect every later label drawn with that style in this pass.
            GUI.skin.label.font = AppAssets.Fonts[4];
            GUI.skin.label.alignment = TextAnchor.MiddleLeft;
            GUI.Label(r_Main_News, Settings.NewsMessage);
            // Puts the skin label alignment back to UpperCenter, the baseline that other draws in
            // this class also restore after changing it.
            GUI.skin.label.alignment = TextAnchor.UpperCenter;
        }

        // if there is a news action assigned => Settings.NewsHasClickAction is true
        if (Settings.NewsHasClickAction)
            if (GUI.Button(r_Main_News, string.Empty) && !Menu.LockedAction)
            {
                // The empty-text button covers the same rect as the news label, so the whole strip
                // acts as the click target. LockedAction is tested after GUI.Button, so the button
                // is still drawn while locked but its action is skipped.
                Menu.Sound_Click();
                Settings.ProcessNewsClick();
            }

        #region Settings Button
        // The settings button is drawn by App rather than here, so its look and placement are
        // shared with other menu variants.
        App.Current.MainMenu_Settings();
        #endregion

        #region Social Media Shortcuts
        // r_Main_News is reused as a scratch rect for the footer icons: a footer-sized square at x
        // 0, then one footer width to the right for the second icon.
        r_Main_News = new Rect(0f, Menu.ScreenHeight - k_Window_Footer, k_Window_Footer, k_Window_Footer);

        // facebook
        if (GUIButton(r_Main_News, AppAssets.Textures[54]) && !Menu.LockedAction)
        {
            Menu.Sound_Click();
            App.Current.VisitWebsite("http://facebook.puzzlegame.example", "Facebook.com");
        }

        // twitter
        r_Main_News.x += k_Window_Footer;
        if (GUIButton(r_Main_News, AppAssets.Textures[53]) && !Menu.LockedAction)
        {
            Menu.Sound_Click();
            App.Current.VisitWebsite("http://twitter.puzzlegame.example", "Twitter.com");
        }

        // website
        r_Main_News.x = Menu.ScreenWidth - k_Main_URL_Width;
        // The link button takes exactly the right-hand k_Main_URL_Width strip that the news rect
        // above leaves free, so the two do not overlap.
        r_Main_News.width = k_Main_URL_Width;
        if (GUIButton(r_Main_News, string.Empty) && !Menu.LockedAction)
        {
            Menu.Sound_Click();
            App.Current.VisitWebsite("http://www.puzzlegame.example", "puzzlegame.example");
        }
        #endregion

        // This relies on the declaration order of MenuState, treating any state after Main as a
        // screen stacked on top. The main screen is then dimmed with an alpha of
        // min(ChallengeFactor, 1) × 0.75: a factor of 0.4 gives 0.3, and any factor of 1 or more
        // gives 0.75.
        if (Menu.State > MenuState.Main)
        {
            Menu.GetAlphaColor(Mathf.Min(ChallengeFactor, 1f) * 0.75f);
            GUI.DrawTexture(Menu.ScreenRectFull, AppAssets.Textures[0]);
        }

        // Resets colour and enabled state so that later GUI drawing this frame does not inherit
        // the dimmed or disabled values set above.
        GUI.color = Menu.c_white_100;
        GUI.enabled = true;
    }

    public override void Draw_Challenges()
    {
        // enabled?
        GUI.enabled = ChallengeEnabled;

        // background
        Menu.GetAlphaColor(ChallengeScreenAlpha);
        // The panel's x comes from ChallengeScreenX on every pass, so the panel slides as that
        // value animates. Other Draw_ methods move ChallengeRect.x as well, so it must be set
        // again here.
        ChallengeRect.x = ChallengeScreenX;
        GUI.DrawTexture(ChallengeRect, AppAssets.Textures[7], ScaleMode.StretchToFill, false);

        // title
        r_Challanges = new Rect(ChallengeRect.x, 0f, ChallengeRect.width, k_Window_TitleBar);
        // The title is drawn before BeginGroup, in screen coordinates, which is why its rect takes
        // ChallengeRect.x. The later rects are relative to the group.
        GUI.Label(r_Challanges, "Pick a Game Mode", AppAssets.UIStyles[5]);

        // gamesetup buttons
        GUI.BeginGroup(ChallengeRect);

        // From here on, coordinates are relative to ChallengeRect. The viewport starts below the
        // title bar and ends above the footer.
        r_Challanges.x = 0f;
        r_Challanges.y = k_Window_TitleBar;
        r_Challanges.height = Menu.ScreenHeight - k_Window_TitleBar - k_Window_Footer;

        #region Scrollview Begin
        // The viewport group clips the scrolled content, so rows shifted above or below it are cut
        // off.
        GUI.BeginGroup(r_Challanges);

        // The content is three rows of 113, i.e. 339 high, so the scroll limit is the part that
        // does not fit. A 220-high viewport gives 119, and a viewport taller than 339 gives a
        // negative value.
        Scroll_Challanges_Min = 113f * 3f - r_Challanges.height;

        // only for touch - set scrollParamters
        if (Menu.State == MenuState.Challenges)
        {
            // Only the active screen hands its viewport to the touch scroller. x is converted back
            // to screen space because r_Challanges is relative to the group, and the scroller's
            // vector is copied into this screen's stored offset.
            ScrollTouchRect = r_Challanges;
            ScrollTouchRect.x = ChallengeScreenX;
            scrollMin = Scroll_Challanges_Min;
            Scroll_Challanges = scrollVector;
        }

        // set scrollview size
        r_ScrollView.height = r_Challanges.height + Scroll_Challanges_Min;

        // set offset
        r_ScrollView.y = Scroll_Challanges;

        // draw scrollview
        GUI.BeginGroup(r_ScrollView);

        // initial rect
        r_Challanges = new Rect(0f, 0f, k_Window_Width, 113f);

        // The three challenge cards are stacked at y 0, 113 and 226 inside the content group. The
        // content group's height was set to viewport height plus the scroll limit, i.e. the full
        // content height.
        r_Challanges.y = 0f;
        DrawElement_Challenge(ref r_Challanges, Challenge.k_StandardID);

        r_Challanges.y = 113f;
        DrawElement_Challenge(ref r_Challanges, Challenge.k_SpecialID);

        r_Challanges.y = 113f * 2f;
        DrawElement_Challenge(ref r_Challanges, Challenge.k_QuickgameID);

        // Closes the scrolled content group opened just above. The viewport group is still open
        // for the scrollbar thumb.
        GUI.EndGroup();
        #region Scrollview End

        // draw scrollbar
        r_Challanges.height = Menu.ScreenHeight - k_Window_TitleBar - k_Window_Footer;

        // only for touch - show sroller while scrolling
        if (Menu.State == MenuState.Challenges && IsSkrolling)
        {
            // The thumb's y maps the offset onto the track (viewport height minus the 48 thumb
            // height): y = -scrollVector × track / scrollMin. For example, with height 248,
            // scrollMin 400 and offset -200, the track is 200 and y = 100. An offset of -scrollMin
            // reaches the bottom, and out-of-range values are clamped in the next two lines.
            newVectorPosition = new Vector2(r_Challanges.width - 14f, -scrollVector / (scrollMin / (r_Challanges.height - 48f)));
            newVectorPosition.y = newVectorPosition.y < 0f ? 0f : newVectorPosition.y;
            newVectorPosition.y = newVectorPosition.y > r_Challanges.height - 48f ? r_Challanges.height - 48f : newVectorPosition.y;
            GUIButton(new Rect(newVectorPosition.x, newVectorPosition.y, 14f, 48f), string.Empty, AppAssets.Skin.verticalScrollbarThumb);
        }
        #endregion

        // Closes the viewport group. The panel group from BeginGroup(ChallengeRect) stays open for
        // the back button.
        GUI.EndGroup();
        #endregion

        #region Back Button
        // The back button is enabled even when ChallengeEnabled disabled the rest of the panel.
        GUI.enabled = true;

        r_Challanges.x = 0f;
        r_Challanges.height = k_Window_Footer;
        r_Challanges.y = Menu.ScreenHeight - r_Challanges.height;
        r_Challanges.width = k_Window_Footer;

        if (GUIButton(r_Challanges, AppAssets.Textures[17]))
        {
            Menu.Sound_Click();
            // Leaves the challenge screen for Main through LeaveChallengeWithTransition, which
            // receives the target state both as a MenuState and as its int value.
            Menu.Current.StartCoroutine(LeaveChallengeWithTransition(MenuState.Main, (int)MenuState.Main));
        }
        #endregion

        // Closes the ChallengeRect group. The back button above was therefore positioned relative
        // to the panel.
        GUI.EndGroup();
    }

    public override void Draw_Stages()
    {
        // draw "Back to game modes"
        if (ChallengeScreenAlpha > 0f)
            Draw_Challenges();

        // output
        Menu.GetAlphaColor(StagesScreenAlpha);

        // enabled?
        GUI.enabled = true;

        // background
        ChallengeRect.x = StagesScreenX;
        // Draw_Challenges runs first while ChallengeScreenAlpha is above zero, so the fading list
        // appears beneath this panel. It also moves ChallengeRect.x, which is why x is reassigned
        // to StagesScreenX just before this draw.
        GUI.DrawTexture(ChallengeRect, AppAssets.Textures[7], ScaleMode.StretchToFill, false);

        // title
        r_Stages = new Rect(ChallengeRect.x, 0f, ChallengeRect.width, k_Window_TitleBar);
        GUI.Label(r_Stages, Challenges_Title, AppAssets.UIStyles[5]);

        #region Scrollview Begin
        // The viewport keeps the panel's screen x and is inset by one footer height at the top and
        // one at the bottom. For example, a 320-high panel with a 40 footer gives y 40 and height
        // 240.
        r_Stages = ChallengeRect;
        r_Stages.y = k_Window_Footer;
        r_Stages.height -= k_Window_Footer * 2f;
        GUI.BeginGroup(r_Stages);

        // Each challenge keeps its own scroll limit and offset, so switching challenges restores
        // that challenge's scroll position. For example, 6 stages of box height 70 in a 280-high
        // viewport give a limit of 140.
        Challenge.Current.scrollMin = Challenge.Current.StagesCount * k_Stages_BoxHeight - r_Stages.height;

        // only for touch - set scrollParamters
        if (Menu.State == MenuState.Stages)
        {
            // No x correction is needed here, unlike the other screens, because r_Stages was
            // copied from ChallengeRect and its x is already in screen space.
            ScrollTouchRect = r_Stages;
            scrollMin = Challenge.Current.scrollMin;
            Challenge.Current.scroll = scrollVector;
        }

        // set scrollview size
        r_ScrollView.height = r_Stages.height + Challenge.Current.scrollMin;

        // set offset
        r_ScrollView.y = Challenge.Current.scroll;

        GUI.BeginGroup(r_ScrollView);

        // DrawElement_Stage uses GUILayout, so the stage rows stack vertically on their own inside
        // the content group.
        for (int i = 0; i < Challenge.Current.StagesCount; i++)
        {
            DrawElement_Stage(ref Challenge.Current.Stages, i);
        }

        GUI.EndGroup();
        #region Scrollview End

        // only for touch - show sroller while scrolling
        if (Menu.State == MenuState.Stages && IsSkrolling)
        {
            newVectorPosition = new Vector2(r_Stages.width - 14f, -scrollVector / (scrollMin / (r_Stages.height - 48f)));
            newVectorPosition.y = newVectorPosition.y < 0f ? 0f : newVectorPosition.y;
            newVectorPosition.y = newVectorPosition.y > r_Stages.height - 48f ? r_Stages.height - 48f : newVectorPosition.y;
            GUIButton(new Rect(newVectorPosition.x, newVectorPosition.y, 14f, 48f), string.Empty, AppAssets.Skin.verticalScrollbarThumb);
        }
        #endregion

        // Closes the viewport group opened at BeginGroup(r_Stages). The warning and the back
        // button below are drawn in screen coordinates.
        GUI.EndGroup();
        #endregion

        #region Warning about stage unlock
        r_Stages.height = k_Window_Footer;
        r_Stages.y = Menu.ScreenHeight - r_Stages.height;
        r_Stages.x = StagesScreenX + k_Window_Footer;
        r_Stages.width = k_Window_Width - k_Window_Footer;
        // The hint shows only when a next challenge is set, is still locked and needs more
        // completed levels. Its wording depends on whether the current challenge is the standard
        // one.
        if (Challenge.Current.next && !Challenge.Current.next.Unlocked && Challenge.Current.LevelsLeftForNextChallenge > 0)
            GUI.Label(r_Stages, string.Format(Challenge.CurrentID == Challenge.k_StandardID ? "complete {0} more levels to unlock next challenge" : "complete {0} more levels to unlock quickgame mode", Challenge.Current.LevelsLeftForNextChallenge), AppAssets.UIStyles[4]);
        #endregion

        #region Back Button
        GUI.color = Menu.c_white_100;
        GUI.enabled = true;

        // The back button is a footer-sized square at the panel's left edge, on the bottom row,
        // and returns to the Challenges state.
        r_Stages.x = StagesScreenX;
        r_Stages.width = k_Window_Footer;
        r_Stages.height = k_Window_Footer;
        r_Stages.y = Menu.ScreenHeight - r_Stages.height;

        if (GUIButton(r_Stages, AppAssets.Textures[17]))
        {
            Menu.Sound_Click();
            Menu.Current.StartCoroutine(LeaveChallengeWithTransition(MenuState.Challenges, (int)MenuState.Challenges));
        }
        #endregion
    }

    public override void Draw_Levels()
    {
        // draw "Back to setups"
        if (StagesScreenAlpha > 0f)
            Draw_Stages();

        GUI.color = Menu.c_white_100;

        // enabled?
        GUI.enabled = true;
        // This screen takes its x from StageScreenX, a different value from the StagesScreenX used
        // by Draw_Stages.
        ChallengeRect.x = StageScreenX;
        GUI.DrawTexture(ChallengeRect, AppAssets.Textures[6], ScaleMode.StretchToFill, false);

        GUI.BeginGroup(ChallengeRect);

        r_Levels = new Rect(0f, 0f, k_Window_Width, k_Window_Header);
        LevelStage currentStage = Menu.SelectedStage;
        // The header box is tinted with the stage's uiColor and inset by one unit on every side,
        // so the panel border stays visible around it.
        GUI.color = currentStage.uiColor;
        r_Levels_Box = r_Levels;
        r_Levels_Box.x++;
        r_Levels_Box.y++;
        r_Levels_Box.width -= 2f;
        r_Levels_Box.height -= 2f;
        // The box and the texture share the inset rect. GUI.color is reset right after, so only
        // the header carries the stage tint.
        GUI.Box(r_Levels_Box, string.Empty, AppAssets.DeviceStyles[0]);
        GUI.DrawTexture(r_Levels_Box, AppAssets.Textures[9]);
        GUI.color = Menu.c_white_100;

        // stage title
        GUI.Label(r_Levels, currentStage.title, AppAssets.UIStyles[8]);

        // stage number
        GUI.Label(r_Levels, "Stage " + currentStage.ID.ToString(), AppAssets.UIStyles[9]);

        #region Scrollview Begin
        r_Levels.y = k_Window_Header;
        // The level list fills the space between the header and the footer inside the
        // ChallengeRect group.
        r_Levels.height = Menu.ScreenHeight - k_Window_Footer - k_Window_Header;
        GUI.BeginGroup(r_Levels);

        // assign to max
        Menu.SelectedStage.scrollMin = Menu.SelectedStage.levels.Length * k_Stages_BoxHeight - r_Levels.height;

        // only for touch - set scrollParamters
        if (Menu.State == MenuState.Levels)
        {
            // r_Levels is relative to the ChallengeRect group, so the touch rect's x is replaced
            // with the panel's screen x. The stage's own scroll fields store the limit and offset.
            ScrollTouchRect = r_Levels;
            ScrollTouchRect.x = ChallengeRect.x;
            scrollMin = Menu.SelectedStage.scrollMin;
            Menu.SelectedStage.scroll = scrollVector;
        }

        // set scrollview size
        r_ScrollView.height = r_Levels.height + Menu.SelectedStage.scrollMin;

        // set offset
        r_ScrollView.y = Menu.SelectedStage.scroll;

        // A GUILayout area is used so that each DrawElement_LevelEntry row is placed below the
        // previous one without explicit y values.
        GUILayout.BeginArea(r_ScrollView);

        for (int i = 0; i < Menu.SelectedStage.levels.Length; i++)
        {
            DrawElement_LevelEntry(Menu.SelectedStage, i);
        }

        GUILayout.EndArea();
        #region Scrollview End

        // only for touch - show sroller while scrolling
        if (Menu.State == MenuState.Levels && IsSkrolling)
        {
            newVectorPosition = new Vector2(r_Levels.width - 14f, -scrollVector / (scrollMin / (r_Levels.height - 48f)));
            newVectorPosition.y = newVectorPosition.y < 0f ? 0f : newVectorPosition.y;
            newVectorPosition.y = newVectorPosition.y > r_Levels.height - 48f ? r_Levels.height - 48f : newVectorPosition.y;
            GUI.Button(new Rect(newVectorPosition.x, newVectorPosition.y, 14f, 48f), string.Empty, AppAssets.Skin.verticalScrollbarThumb);
        }
        #endregion

        // Closes the viewport group opened at BeginGroup(r_Levels). The ChallengeRect group is
        // still open.
        GUI.EndGroup();
        #endregion

        #region Warning about level unlock
        r_Levels.x = k_Window_Footer;
        r_Levels.y = Menu.ScreenHeight - k_Window_Footer;
        r_Levels.width = k_Window_Width - r_Levels.x;
        r_Levels.height = k_Window_Footer;
        // The hint shows only when the unlock threshold falls inside the stage's level count and
        // has not been reached. For example, a threshold of 8 with 5 levels complete shows
        // "complete 3 more levels".
        if (Menu.SelectedStage.UnlockNextStageAfterLevel < Menu.SelectedStage.levels.Length && Menu.SelectedStage.LevelsComplete < Menu.SelectedStage.UnlockNextStageAfterLevel)
            GUI.Label(r_Levels, string.Format("complete {0} more levels to unlock next stage", Menu.SelectedStage.UnlockNextStageAfterLevel - Menu.SelectedStage.LevelsComplete), AppAssets.UIStyles[4]);
        #endregion

        #region Back Button
        GUI.enabled = true;
        r_Levels.x = 0f;
        r_Levels.width = k_Window_Footer;
        r_Levels.height = k_Window_Footer;
        r_Levels.y = Menu.ScreenHeight - r_Levels.height;
        if (GUIButton(r_Levels, AppAssets.Textures[17]))
        {
            Menu.Sound_Click();
            Menu.Current.StartCoroutine(LeaveChallengeWithTransition(MenuState.Stages, (int)MenuState.Stages));
        }
        #endregion

        // Closes the ChallengeRect group opened before the header, so the warning and back button
        // above were laid out relative to the panel.
        GUI.EndGroup();
    }

    public override void Draw_Quickgame()
    {
        // draw "Back to game modes"
        if (ChallengeScreenAlpha > 0f)
            Draw_Challenges();

        // enabled?
        GUI.color = Menu.c_white_100;
        GUI.enabled = true;

        // background
        ChallengeRect.x = StagesScreenX;
        // The quickgame panel reuses ChallengeRect and StagesScreenX, so it slides in at the same
        // position the stage list would use.
        GUI.DrawTexture(ChallengeRect, AppAssets.Textures[7], ScaleMode.StretchToFill, false);

        GUI.BeginGroup(ChallengeRect);

        // title
        r_Quickgame = new Rect(0f, 0f, ChallengeRect.width, k_Window_TitleBar);
        GUI.Label(r_Quickgame, "Quickgame", AppAssets.UIStyles[5]);

        // gamesetup buttons
        DrawElement_CubeSize(ref r_Quickgame, "3x3x3", 1, ref AppAssets.Textures[22]);
        // Each DrawElement_CubeSize call sets its own y and advances r_Quickgame.x by the button
        // width, so the three size buttons (ids 1 to 3) line up left to right under the title.
        DrawElement_CubeSize(ref r_Quickgame, "4x4x4", 2, ref AppAssets.Textures[23]);
        DrawElement_CubeSize(ref r_Quickgame, "5x5x5", 3, ref AppAssets.Textures[24]);

        #region Stage List
        GUI.enabled = true;

        // The stage field is shared with DrawElement_Stage and holds the quickgame stage currently
        // selected in Menu.
        stage = Menu.SelectedQuickgameStage;
        // The level list starts 42 below the title bar, leaving room for the size buttons. Its
        // height subtracts two title-bar heights and those 42, which leaves space at the bottom
        // for the back button.
        r_Quickgame = new Rect(0f, k_Window_TitleBar + 42f, k_Window_Width, Menu.ScreenHeight - k_Window_TitleBar * 2f - 42f);
        GUI.BeginGroup(r_Quickgame);

        #region Scrollview Begin

        // The scroll limit is stored on the quickgame stage itself, so each cube size keeps its
        // own scroll position.
        stage.scrollMin = k_Stages_BoxHeight * stage.levels.Length - r_Quickgame.height;

        // only for touch - set scrollParamters
        if (Menu.State == MenuState.Quickgame)
        {
            // r_Quickgame is relative to the ChallengeRect group, so the touch rect's x is
            // replaced with the panel's screen x.
            ScrollTouchRect = r_Quickgame;
            ScrollTouchRect.x = StagesScreenX;
            scrollMin = stage.scrollMin;
            stage.scroll = scrollVector;
        }

        r_ScrollView.height = r_Quickgame.height + stage.scrollMin;
        r_ScrollView.y = stage.scroll;

        GUILayout.BeginArea(r_ScrollView);

        for (int i = 0; i < stage.levels.Length; i++)
        {
            // Levels are passed as 1-based numbers. DrawElement_LevelEntry_Quickgame subtracts 1
            // to index the array, and its start coroutine uses the number directly as the selected
            // level ID.
            DrawElement_LevelEntry_Quickgame(ref stage, i + 1);
        }

        GUILayout.EndArea();
        #region Scrollview End

        // only for touch - show sroller while scrolling
        if (Menu.State == MenuState.Quickgame && IsSkrolling)
        {
            newVectorPosition = new Vector2(r_Quickgame.width - 14f, -scrollVector / (scrollMin / (r_Quickgame.height - 48f)));
            newVectorPosition.y = newVectorPosition.y < 0f ? 0f : newVectorPosition.y;
            newVectorPosition.y = newVectorPosition.y > r_Quickgame.height - 48f ? r_Quickgame.height - 48f : newVectorPosition.y;
            GUI.Button(new Rect(newVectorPosition.x, newVectorPosition.y, 14f, 48f), string.Empty, AppAssets.Skin.verticalScrollbarThumb);
        }
        #endregion

        GUI.EndGroup();
        #endregion

        #endregion

        #region Back Button
        // The back button is drawn while the ChallengeRect group is still open, so x 0 is the
        // panel's left edge.
        r_Quickgame.x = 0f;
        r_Quickgame.height = k_Window_Footer;
        r_Quickgame.y = Menu.ScreenHeight - r_Quickgame.height;
        r_Quickgame.width = k_Window_Footer;

        if (GUIButton(r_Quickgame, AppAssets.Textures[17]))
        {
            Menu.Sound_Click();
            Menu.Current.StartCoroutine(LeaveChallengeWithTransition(MenuState.Challenges, (int)MenuState.Challenges));
        }
        #endregion

        // Closes the ChallengeRect group opened after the background was drawn.
        GUI.EndGroup();

        GUI.enabled = true;
    }

    public override void Draw_Game_Paused()
    {
        // The pause screen accepts input only while the menu window is enabled and no action is
        // locked.
        GUI.enabled = Menu.WindowEnabled && !Menu.LockedAction;

        #region Headbox
        // IngameX slides the panel horizontally: ScreenWidthHalf + (1 − WindowFactor) ×
        // ScreenWidthHalf. On a 480 screen, a factor of 1 puts it at 240 (the right half), 0.5
        // puts it at 360, and 0 moves it fully off screen.
        r_Game_Paused = new Rect(IngameX, 0f, Menu.ScreenWidthHalf, HUD.k_BarHeight);
        MenuTools.BoxWithBG(r_Game_Paused);
        DrawElement_LevelTitle(Game.isQuickgameMode ? "quickgame" : "stage " + Game.CurrentStage.ID.ToString(), ref r_Game_Paused);
        #endregion

        #region Infobox
        // The info box sits k_ButtonGap + 16 below the top, and the settings buttons start 16
        // below the box.
        r_Game_Paused.y = HUD.k_ButtonGap + 16;
        r_Game_Paused.height = k_PauseMenu_Height;
        MenuTools.BoxWithBG(r_Game_Paused);
        GUILayout.BeginArea(r_Game_Paused);
        GUILayout.FlexibleSpace();

        // The fonts are set on the shared skin label style, so each GUILayout.Label takes
        // whichever font was set just before it.
        AppAssets.Skin.label.font = AppAssets.Fonts[1];
        GUILayout.Label("game paused");
        GUILayout.Space(20f);

        AppAssets.Skin.label.font = AppAssets.Fonts[0];
        GUILayout.Label("quit level and return to menu?");

        GUILayout.FlexibleSpace();
        GUILayout.EndArea();
        #endregion

        #region Buttons
        r_Game_Paused.y = HUD.k_ButtonGap + 16 + k_PauseMenu_Height + 16f;
        r_Game_Paused.height = HUD.k_ButtonHeight;
        // IngameMenu_Settings takes the rect by ref, so x, width and height are set again
        // afterwards before the action buttons are placed.
        App.Current.IngameMenu_Settings(ref r_Game_Paused);

        r_Game_Paused.x = IngameX;
        r_Game_Paused.width = Menu.ScreenWidthHalf;
        r_Game_Paused.height = HUD.k_ButtonHeight;
        GUI.enabled = !Menu.LockedAction;

        // continue game
        Game_Paused_Buttons = 0;
        // Buttons stack upward from the bottom edge. Slot n sits at ScreenHeight − k_ButtonHeight
        // − n × k_ButtonGap, so slot 0 is flush with the bottom and each later slot is one gap
        // higher.
        r_Game_Paused.y = Menu.ScreenHeight - HUD.k_ButtonHeight - Game_Paused_Buttons * HUD.k_ButtonGap;
        if (DrawElement_LineButton(ref r_Game_Paused, "continue game", AppAssets.Textures[16]) && !Menu.LockedAction)
        {
            Menu.Sound_Click();
            // LockAction is set before hiding the menu, so the !Menu.LockedAction checks can skip
            // further clicks while the transition runs.
            Menu.LockAction = true;
            Menu.HideIngame(false);
        }

        // back to menu
        Game_Paused_Buttons = 1;
        r_Game_Paused.y = Menu.ScreenHeight - HUD.k_ButtonHeight - Game_Paused_Buttons * HUD.k_ButtonGap;
        if (DrawElement_LineButton(ref r_Game_Paused, "back to menu", AppAssets.Textures[18]) && !Menu.LockedAction)
        {
            Menu.Sound_Click();
            Menu.LockAction = true;
            // A quickgame returns to the quickgame list, and any other level returns to its stage
            // list.
            if (Game.isQuickgameMode)
                Menu.QuitGameToQuickgame();
            else
                Menu.QuitGameToStage();
        }

        // exit game
        if (App.Platform < Platform.iPhone5G)
        {
            // The quit button appears only for App.Platform values that come before iPhone5G in
            // the Platform enum. When shown, it takes the next slot up.
            Game_Paused_Buttons++;
            r_Game_Paused.y = Menu.ScreenHeight - HUD.k_ButtonHeight - Game_Paused_Buttons * HUD.k_ButtonGap;
            if (DrawElement_LineButton(ref r_Game_Paused, "quit game", AppAssets.Textures[39]) && !Menu.LockedAction)
            {
                Menu.Sound_Click();
                Menu.LockAction = true;
                Menu.QuitGameCompletely(true);
            }
        }

        if (!Game.isQuickgameMode)
        {
            // skip this level
            Game_Paused_Buttons++;
            // Skipping is allowed only outside tutorials and only when the current level has a
            // next level that is not locked. The button is still drawn, but greyed out, when these
            // fail.
            GUI.enabled = !Menu.LockedAction && !DeviceSpecificHUD.HasTutorials && Game.CurrentLevel.NextLevel != null && !Game.CurrentLevel.NextLevel.locked;
            r_Game_Paused.y = Menu.ScreenHeight - HUD.k_ButtonHeight - Game_Paused_Buttons * HUD.k_ButtonGap;
            if (DrawElement_LineButton(ref r_Game_Paused, "skip this level", AppAssets.Textures[21]))
            {
                Menu.Sound_Click();
                Menu.ContinueToNextLevel();
            }
            // Re-enables GUI after the skip button's own enabled condition, so it does not carry
            // over to later controls.
            GUI.enabled = true;
        }

        GUI.enabled = true;
        #endregion
    }

    public override void Draw_Game_Complete()
    {
        GUI.enabled = true;

        #region Headbox
        // The title panel uses the same sliding IngameX position as the pause screen.
        r_Game_Completed = new Rect(IngameX, 0f, Menu.ScreenWidthHalf, HUD.k_BarHeight);
        MenuTools.BoxWithBG(r_Game_Completed);
        DrawElement_LevelTitle("level complete", ref r_Game_Completed);
        #endregion

        #region Infobox
        // The info area starts 4 below the title bar and runs to the screen height minus the title
        // bar and two button gaps.
        r_Game_Completed.y = HUD.k_BarHeight + 4;
        r_Game_Completed.height = Menu.ScreenHeight - (HUD.k_BarHeight + HUD.k_ButtonGap * 2);

        GUILayout.BeginArea(r_Game_Completed);
        GUILayout.FlexibleSpace();

        GUILayout.BeginVertical(AppAssets.UIStyles[26]);

        AppAssets.UIStyles[25].font = AppAssets.Fonts[1];
        GUILayout.Label("STATS", AppAssets.UIStyles[25]);

        AppAssets.UIStyles[25].font = AppAssets.Fonts[0];
        // A new best score is shown in dark green with different wording. GUI.color is reset right
        // after, so only that line is tinted.
        if (Game.Result_NewBestScore)
        {
            GUI.color = Menu.c_darkGreen;
            GUILayout.Label("new top score: " + Game.CurrentLevel.lastScore.ScoreString, AppAssets.UIStyles[25]);
            GUI.color = Menu.c_white_100;
        }
        else
            GUILayout.Label("your score: " + Game.CurrentLevel.lastScore.ScoreString, AppAssets.UIStyles[25]);
        AppAssets.UIStyles[25].font = AppAssets.Fonts[0];
        // ToBlock_iPhone supplies the multi-line score breakdown shown under the score line.
        GUILayout.Label(Game.CurrentLevel.lastScore.ToBlock_iPhone(), AppAssets.UIStyles[25]);

        GUILayout.EndVertical();

        GUILayout.Space(8);

        // Every one of the LevelCompleteMessagesMax slots takes space, but only the first
        // LevelCompleteMessagesShown get a label, so unshown slots still take a 5-unit gap.
        for (int i = 0; i < Menu.LevelCompleteMessagesMax; i++)
            if (i < Menu.LevelCompleteMessagesShown)
            {
                string item = (string)Menu.LevelCompleteMessages[i];
                GUILayout.Label(item, AppAssets.DeviceStyles[1]);
                GUILayout.Space(5);
            }
            else
                GUILayout.Space(5);

        // The lite-edition block is placed 5 units below the last laid-out element. Its height is
        // then reserved with a Space, so the flexible space below accounts for it.
        if (App.IsLiteEdition)
        {
            Rect _r = GUILayoutUtility.GetLastRect();
            _r.y += 5f + _r.height;
            LiteAppController.Draw_GameComplete(_r);
            GUILayout.Space(LiteAppController.k_Line_Height);
        }

        GUILayout.FlexibleSpace();
        GUILayout.EndArea();
        #endregion

        #region Buttons
        r_Game_Completed.x = IngameX;
        r_Game_Completed.width = Menu.ScreenWidthHalf;
        r_Game_Completed.y = Menu.ScreenHeight - k_Window_Footer;
        r_Game_Completed.height = k_Window_Footer;
        // None of the result buttons can be pressed until every level-complete message has been
        // revealed.
        GUI.enabled = Menu.LevelCompleteMessagesShown >= Menu.LevelCompleteMessagesMax;

        if (!Game.isQuickgameMode)
        {
            if (!Game.Result_AllLevelsComplete)
            {
                r_Game_Completed.y = Menu.ScreenHeight - k_Window_Footer;
                if (DrawElement_LineButton(ref r_Game_Completed, "back to menu", AppAssets.Textures[18]) && !Menu.LockedAction)
                {
                    Menu.LockAction = true;
                    Menu.Sound_Click();
                    Menu.QuitGameToStage();
                }

                // Mid-stage levels offer "next level", enabled only if the next level is unlocked.
                // The GUI.enabled check first means a button still disabled by the message reveal
                // stays disabled.
                if (!Game.CurrentLevel.lastLevelOfStage)
                {
                    r_Game_Completed.y = Menu.ScreenHeight - HUD.k_ButtonGap - HUD.k_ButtonHeight;
                    if (GUI.enabled)
                        GUI.enabled = !Game.CurrentLevel.NextLevel.locked;
                    if (DrawElement_LineButton(ref r_Game_Completed, "next level", AppAssets.Textures[16]) && !Menu.LockedAction)
                    {
                        Menu.LockAction = true;
                        Menu.Sound_Click();
                        Menu.ContinueToNextLevel();
                    }
                }
                else if (Game.CurrentStage.NextStage != null && !Game.CurrentStage.NextStage.locked)
                {
                    // After the last level of a stage, "next stage" is shown only when a next
                    // stage exists and is unlocked. It is enabled only if the level also links to
                    // a next level.
                    r_Game_Completed.y = Menu.ScreenHeight - HUD.k_ButtonGap - HUD.k_ButtonHeight;
                    if (GUI.enabled)
                        GUI.enabled = Game.CurrentLevel.NextLevel != null;
                    if (DrawElement_LineButton(ref r_Game_Completed, "next stage", AppAssets.Textures[16]) && !Menu.LockedAction)
                    {
                        Menu.LockAction = true;
                        Menu.Sound_Click();
                        Menu.ContinueToNextLevel();
                    }
                }
            }
            else
            {
                // When all levels are complete, the single button returns to the challenge list
                // instead of the stage.
                r_Game_Completed.y = Menu.ScreenHeight - HUD.k_ButtonGap;
                if (DrawElement_LineButton(ref r_Game_Completed, "continue to menu", AppAssets.Textures[18]) && !Menu.LockedAction)
                {
                    Menu.LockAction = true;
                    Menu.Sound_Click();
                    Menu.QuitGameToChallenges();
                }
            }
        }
        else
        {
            // Quickgames only offer a return to the quickgame list, placed one button height above
            // the bottom.
            r_Game_Completed.y = Menu.ScreenHeight - HUD.k_ButtonHeight;
            if (DrawElement_LineButton(ref r_Game_Completed, "back to menu", AppAssets.Textures[18]) && !Menu.LockedAction)
            {
                Menu.LockAction = true;
                Menu.Sound_Click();
                Menu.QuitGameToQuickgame();
            }
        }

        GUI.enabled = true;
        #endregion
    }

    public override void Draw_Statistics()
    {
        // The statistics window is interactive only while Menu.WindowEnabled is set.
        GUI.enabled = Menu.WindowEnabled;
        // Background

        Menu.r_Window.x = Menu.WindowX;
        // The window slides with Menu.WindowX, which is written into the shared Menu.r_Window
        // before drawing.
        GUI.DrawTexture(Menu.r_Window, AppAssets.Textures[6], ScaleMode.StretchToFill, false);

        GUI.BeginGroup(Menu.r_Window);

        // The title uses the window header height. The rows below are laid out in content
        // coordinates starting at 0.
        r_Statistics = new Rect(0f, 0f, k_Window_Width, Menu.ScreenHeight);

        r_Statistics.height = k_Window_Header;
        GUI.Label(r_Statistics, UI_Statistics_Title, AppAssets.UIStyles[21]);

        r_Statistics.y += k_Window_Header;
        r_Statistics.height = Menu.ScreenHeight - k_Window_Header - k_Window_Footer;
        GUI.BeginGroup(r_Statistics);

        // The statistics content has a fixed height of 300, so the scroll limit is 300 minus the
        // viewport. A 220-high viewport allows 80 units of scrolling.
        Scroll_Statistics_Min = 300f - r_Statistics.height;

        // only for touch - set scrollParamters
        if (Menu.State == MenuState.Statistics)
        {
            // r_Statistics is relative to the window group, so the touch rect's x is set to the
            // window's screen x.
            ScrollTouchRect = r_Statistics;
            ScrollTouchRect.x = Menu.r_Window.x;
            scrollMin = Scroll_Statistics_Min;
            Scroll_Statistics = scrollVector;
        }

        // set scrollview size
        r_ScrollView.height = r_Statistics.height + Scroll_Statistics_Min;
        r_ScrollView.y = Scroll_Statistics;
        GUI.BeginGroup(r_ScrollView);

        r_Statistics.y = 0;
        r_Statistics.height = 300;
        // The content box spans the full 300-unit content height inside the scrolled group.
        GUI.Box(r_Statistics, string.Empty, AppAssets.Skin.scrollView);

        r_Statistics.height = 24f;
        GUI.Label(r_Statistics, "base stats", AppAssets.UIStyles[7]);
        // Rows advance by k_Statistics_Header after section titles and by k_Statistics_LineHeight
        // between rows. Each row is a label/value pair drawn by DrawElement_TwoRowText.
        r_Statistics.y += k_Statistics_Header;
        DrawElement_TwoRowText("App launches", Settings.stats_AppLaunches + "x", ref r_Statistics, ref AppAssets.UIStyles[6]);
        r_Statistics.y += k_Statistics_LineHeight;
        DrawElement_TwoRowText("App runtime", MenuTools.GetTime(Settings.stats_OverallTimer), ref r_Statistics, ref AppAssets.UIStyles[6]);

        r_Statistics.y += k_Statistics_Header;
        GUI.Label(r_Statistics, "Levels", AppAssets.UIStyles[7]);
        r_Statistics.y += k_Statistics_Header;
        DrawElement_TwoRowText("Overall Played", Profile.Current.stats_Overall_Played.ToString(), ref r_Statistics, ref AppAssets.UIStyles[6]);
        r_Statistics.y += k_Statistics_LineHeight;
        DrawElement_TwoRowText("Challenges Played", Profile.Current.stats_Challenges_Played.ToString(), ref r_Statistics, ref AppAssets.UIStyles[6]);
        r_Statistics.y += k_Statistics_LineHeight;
        DrawElement_TwoRowText("Quickgames Played", Profile.Current.stats_Quickgames_Played.ToString(), ref r_Statistics, ref AppAssets.UIStyles[6]);
        // k_Statistics_LineGap separates the played, completed and totals groups within the Levels
        // section.
        r_Statistics.y += k_Statistics_LineGap;
        DrawElement_TwoRowText("Overall Completed", Profile.Current.stats_Overall_Completed.ToString(), ref r_Statistics, ref AppAssets.UIStyles[6]);
        r_Statistics.y += k_Statistics_LineHeight;
        DrawElement_TwoRowText("Challenges Completed", Profile.Current.stats_Challenges_Completed.ToString(), ref r_Statistics, ref AppAssets.UIStyles[6]);
        r_Statistics.y += k_Statistics_LineHeight;
        DrawElement_TwoRowText("Quickgames Completed", Profile.Current.stats_Quickgames_Completed.ToString(), ref r_Statistics, ref AppAssets.UIStyles[6]);
        r_Statistics.y += k_Statistics_LineGap;
        DrawElement_TwoRowText("Overall Play Time", MenuTools.GetTime(Profile.Current.stats_All_Time), ref r_Statistics, ref AppAssets.UIStyles[6]);
        r_Statistics.y += k_Statistics_LineHeight;
        DrawElement_TwoRowText("Overall Moves", Profile.Current.stats_All_Moves.ToString(), ref r_Statistics, ref AppAssets.UIStyles[6]);
        r_Statistics.y += k_Statistics_LineHeight;
        DrawElement_TwoRowText("Overall Turns", Profile.Current.stats_All_Turns.ToString(), ref r_Statistics, ref AppAssets.UIStyles[6]);

        GUI.EndGroup();

        // The rows shrank r_Statistics.height to 24, so the viewport height is computed again
        // before placing the scrollbar thumb.
        r_Statistics.height = Menu.ScreenHeight - k_Window_Header - k_Window_Footer;
        // draw scrollbar
        if (Menu.State == MenuState.Statistics && IsSkrolling)
        {
            newVectorPosition = new Vector2(r_Statistics.width - 14f, -scrollVector / (scrollMin / (r_Statistics.height - 48f)));
            newVectorPosition.y = newVectorPosition.y < 0f ? 0f : newVectorPosition.y;
            newVectorPosition.y = newVectorPosition.y > r_Statistics.height - 48f ? r_Statistics.height - 48f : newVectorPosition.y;
            GUI.Button(new Rect(newVectorPosition.x, newVectorPosition.y, 14f, 48f), string.Empty, AppAssets.Skin.verticalScrollbarThumb);
        }

        GUI.EndGroup();

        #region Back Button
        // The back button is drawn inside the window group after the viewport group closes, so it
        // is relative to the sliding window.
        r_Statistics.x = 0f;
        r_Statistics.width = k_Window_Footer;
        r_Statistics.height = k_Window_Footer;
        r_Statistics.y = Menu.ScreenHeight - r_Statistics.height;
        if (GUIButton(r_Statistics, AppAssets.Textures[17]))
        {
            Menu.Sound_Click();
            Menu.Current.StartCoroutine(Menu.LeaveMenuStateWithTransition(MenuState.Main));
        }
        #endregion

        // GUI.enabled is restored both inside and after the window group.
        GUI.enabled = true;
        GUI.EndGroup();
        GUI.enabled = true;
    }

    public override void Draw_Achievements()
    {
        GUI.enabled = Menu.WindowEnabled;

        Menu.r_Window.x = Menu.WindowX;

        GUI.DrawTexture(Menu.r_Window, AppAssets.Textures[6], ScaleMode.StretchToFill, false);

        GUI.BeginGroup(Menu.r_Window);

        // The header label uses the window width and header height in window coordinates.
        r_Achievements = new Rect(0f, 0f, k_Window_Width, k_Window_Header);
        GUI.Label(r_Achievements, UI_Achievements_Title, AppAssets.UIStyles[21]);

        r_Achievements.y = k_Window_Header;
        r_Achievements.height = Menu.ScreenHeight - k_Window_Header - k_Window_Footer;
        GUI.BeginGroup(r_Achievements);

        // There are four trophy rows, each k_Achievements_Line tall, so the scroll limit is that
        // total minus the viewport height.
        Scroll_Achievements_Min = 4 * k_Achievements_Line - r_Achievements.height;

        // only for touch - set scrollParamters
        if (Menu.State == MenuState.Achievements)
        {
            // r_Achievements is relative to the window group, so the touch rect's x is set to the
            // window's screen x.
            ScrollTouchRect = r_Achievements;
            ScrollTouchRect.x = Menu.r_Window.x;
            scrollMin = Scroll_Achievements_Min;
            Scroll_Achievements = scrollVector;
        }

        // set scrollview size
        r_ScrollView.height = r_Achievements.height + Scroll_Achievements_Min;

        // set offset
        r_ScrollView.y = Scroll_Achievements;
        GUI.BeginGroup(r_ScrollView);

        r_Achievements.y = 0f;
        // Each DrawElement_Trophy call draws one row at r.y, then advances r.y by
        // k_Achievements_Line and restores x and width, which stacks the four rows.
        DrawElement_Trophy(ref r_Achievements, "movement trophy", AppAssets.Textures[46], Trophy.Moves);
        DrawElement_Trophy(ref r_Achievements, "combination trophy", AppAssets.Textures[47], Trophy.Turns);
        DrawElement_Trophy(ref r_Achievements, "beat-the-clock trophy", AppAssets.Textures[45], Trophy.Time);
        DrawElement_Trophy(ref r_Achievements, "triple trophy", AppAssets.Textures[48], Trophy.Combi);

        GUI.EndGroup();
        #region Scrollview End

        // only for touch - show sroller while scrolling
        if (Menu.State == MenuState.Achievements && IsSkrolling)
        {
            newVectorPosition = new Vector2(r_Achievements.width - 14f, -scrollVector / (scrollMin / (r_Achievements.height - 48f)));
            newVectorPosition.y = newVectorPosition.y < 0f ? 0f : newVectorPosition.y;
            newVectorPosition.y = newVectorPosition.y > r_Achievements.height - 48f ? r_Achievements.height - 48f : newVectorPosition.y;
            GUIButton(new Rect(newVectorPosition.x, newVectorPosition.y, 14f, 48f), string.Empty, AppAssets.Skin.verticalScrollbarThumb);
        }
        #endregion

        GUI.EndGroup();

        #region Back Button
        // The back button is a footer-sized square at the left of the bottom row, inside the
        // window group.
        r_Achievements.x = 0f;
        r_Achievements.height = k_Window_Footer;
        r_Achievements.width = k_Window_Footer;
        r_Achievements.y = Menu.ScreenHeight - r_Achievements.height;
        if (GUIButton(r_Achievements, AppAssets.Textures[17]))
        {
            Menu.Sound_Click();
            Menu.Current.StartCoroutine(Menu.LeaveMenuStateWithTransition(MenuState.Main));
        }
        #endregion

        GUI.EndGroup();
        GUI.enabled = true;
    }

    public override void Draw_Profile()
    {
        GUI.enabled = Menu.WindowEnabled;

        // The profile card is 256 × 144, centered horizontally, 48 below the top.
        r_Profiles = new Rect((Menu.ScreenWidth - 256f) / 2f, 48f, 256f, 144f);

        r_Profiles_BG = r_Profiles;

        // Overlay BG
        Menu.GUIColor = GUI.color;
        // The full-screen overlay fades with the window, taking its alpha from WindowFactor
        // clamped to 0..1.
        Menu.GUIColor.a = Mathf.Clamp01(Menu.WindowFactor);
        GUI.color = Menu.GUIColor;
        GUI.DrawTexture(Menu.ScreenRectFull, AppAssets.Textures[2]);

        #region BG Box
        // The backing strip spans the full screen width, from 8 above the card to 32 below it (y −
        // 8, height + 40), which leaves room for the indicator dots.
        r_Profiles_BG.x = 0f;
        r_Profiles_BG.y -= 8f;
        r_Profiles_BG.height = r_Profiles.height + 40f;
        r_Profiles_BG.width = Menu.ScreenWidth;
        MenuTools.BoxSolid(r_Profiles_BG);
        #endregion

        r_Profiles_BG = r_Profiles;

        #region Profile Box
        MenuTools.Box(r_Profiles);
        MenuTools.BoxOutlined(r_Profiles);

        #region Settings Btn
        r_Settings_Btns = new Rect(8f, r_Profiles.y, 96f, 144f);
        // Profile IDs run from 1 to MaxProfiles. The left arrow appears only above 1 and the right
        // arrow only below MaxProfiles, so stepping cannot leave that range.
        if (Profile.selectedID > 1 && GUIButton(r_Settings_Btns, AppAssets.Textures[41], AppAssets.UIStyles[40]) && !UIDialog.IsVisible)
        {
            Menu.Sound_Click();
            Profile.selectedID--;
        }

        r_Settings_Btns = new Rect(r_Profiles.x + r_Profiles.width + 8f, r_Profiles.y, 96f, 144f);
        if (Profile.selectedID < Profile.MaxProfiles && GUIButton(r_Settings_Btns, AppAssets.Textures[42], AppAssets.UIStyles[40]) && !UIDialog.IsVisible)
        {
            Menu.Sound_Click();
            Profile.selectedID++;
        }
        #endregion

        #region Prepare Items
        // The card content is inset by one unit on each side. A darker strip is drawn from 24
        // below the top, leaving 28 at the bottom for the options row.
        r_Profiles.x++;
        r_Profiles.y++;
        r_Profiles.width -= 2f;
        r_Profiles.height -= 2f;
        r_Settings_Btns = r_Profiles;
        r_Settings_Btns.y += 24f;
        r_Settings_Btns.height -= 52f;
        GUI.DrawTexture(r_Settings_Btns, AppAssets.Textures[2]);
        #endregion

        GUILayout.BeginArea(r_Profiles);

        #region Items
        GUILayout.BeginHorizontal();
        if (Profile.Selected.enabled)
        {
            // The colour swatch is chosen by profile ID, with the ID number drawn over the
            // swatch's own rect.
            GUILayout.Label(Menu.Current.colors[Profile.selectedID], AppAssets.UIStyles[35]);
            GUI.Label(GUILayoutUtility.GetLastRect(), "#" + Profile.selectedID.ToString(), AppAssets.UIStyles[38]);
            GUILayout.Label(Profile.Selected.name, AppAssets.UIStyles[36]);
        }
        else
        {
            GUILayout.Label(Menu.Current.colors[0], AppAssets.UIStyles[35]);
            // The style's normal text colour is stashed in onNormal, replaced with c_white_95 for
            // this one label, then copied back, so the empty-slot number is drawn in a different
            // colour.
            AppAssets.UIStyles[38].onNormal.textColor = AppAssets.UIStyles[38].normal.textColor;
            AppAssets.UIStyles[38].normal.textColor = Menu.c_white_95;
            GUI.Label(GUILayoutUtility.GetLastRect(), "#" + Profile.selectedID.ToString(), AppAssets.UIStyles[38]);
            AppAssets.UIStyles[38].normal.textColor = AppAssets.UIStyles[38].onNormal.textColor;
            GUILayout.Label("empty slot", AppAssets.UIStyles[36]);
        }
        GUILayout.EndHorizontal();
        #endregion

        #region Options
        r_Profiles_Box = r_Profiles;
        GUILayout.FlexibleSpace();
        // The active profile shows only a status line. Other slots offer delete and use if they
        // exist, or create if they are empty.
        if (Profile.currentID == Profile.selectedID)
            GUILayout.Label("profile is active", AppAssets.UIStyles[41]);
        else
        {
            GUILayout.BeginHorizontal(AppAssets.UIStyles[41]);
            GUILayout.FlexibleSpace();

            if (Profile.Selected.enabled)
            {
                GUI.enabled = Profile.selectedID != Profile.currentID;
                if (GUILayoutButton(UI_Profile_Delete, AppAssets.UIStyles[39]) && !UIDialog.IsVisible)
                {
                    Menu.Sound_Click();
                    Menu.LockAction = false;
                    ProfileTools.DeleteProfile(Profile.selectedID);
                }
                GUI.enabled = true;
                if (GUILayoutButton(UI_Profile_Use, AppAssets.UIStyles[39]) && !UIDialog.IsVisible)
                {
                    Menu.Sound_Click();
                    ProfileTools.SelectProfile();
                }
            }
            else
            {
                if (GUILayoutButton(UI_Profile_Create, AppAssets.UIStyles[39]) && !UIDialog.IsVisible)
                {
                    Menu.Sound_Click();
                    ProfileTools.CreateProfile(Profile.selectedID);
                }
            }

            GUILayout.EndHorizontal();
        }
        #endregion

        GUILayout.EndArea();

        #region Profile Indicator Box
        // The indicator row sits 4 below the card and is 24 high.
        r_Profiles_Box.y += r_Profiles_Box.height;
        r_Profiles_Box.y += 4f;
        r_Profiles_Box.height = 24f;

        GUILayout.BeginArea(r_Profiles_Box);

        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        for (int i = 0; i < Profile.MaxProfiles; i++)
        {
            // One dot is drawn per profile slot. The dot whose 1-based position matches selectedID
            // is drawn brighter.
            GUI.color = Profile.selectedID == (i + 1) ? Menu.c_white_80 : Menu.c_white_40;
            GUILayout.Label(AppAssets.Textures[55], AppAssets.UIStyles[37]);
        }
        GUI.color = Menu.c_white_100;
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();

        GUILayout.EndArea();
        #endregion

        #region Back Button
        // The back strip spans the screen 88 above the bottom. The 256-wide button is centered on
        // it.
        r_Profiles = new Rect(0f, Menu.ScreenHeight - 88f, Menu.ScreenWidth, 48f);
        MenuTools.BoxSolid(r_Profiles);
        r_Profiles.x = Menu.ScreenWidthHalf - 128f;
        r_Profiles.width = 256f;
        if (GUIButton(r_Profiles, UI_Dialog_Back, AppAssets.UIStyles[34]) && !UIDialog.IsVisible)
        {
            Menu.Sound_Click();
            Menu.LockAction = false;
            Menu.Current.StartCoroutine(Menu.LeaveMenuStateWithTransition(MenuState.Main));
        }
        #endregion

        #endregion

        #region Progress Bar
        // The progress bars are greyed out for empty slots.
        GUI.enabled = Profile.Selected.enabled;

        r_Profiles_Box.x += 16f;
        r_Profiles_Box.width -= 32f;
        // r_Profiles_BG was reset to the card rect earlier, so the bar's frame sits 50 below the
        // card top (62 − 12), inset 16 from each side.
        r_Profiles_Box.y = r_Profiles_BG.y + 62f;
        r_Profiles_Box.height = 12f;

        r_ProgressBar1 = r_Profiles_Box;
        r_ProgressBar1.y -= 12f;
        GUI.Box(r_ProgressBar1, string.Empty, AppAssets.UIStyles[2]);

        r_ProgressBar1.x++;
        r_ProgressBar1.y++;
        r_ProgressBar1.width -= 2f;
        r_ProgressBar1.height -= 2f;
        r_ProgressBar2 = r_ProgressBar1;

        // completed Levels
        r_ProgressBar1.width *= Profile.Selected.DisplayProgress;
        // Both fills start from the same inner rect. One is scaled by level progress and the other
        // by stage progress, and they are drawn on top of each other.
        GUI.DrawTexture(r_ProgressBar1, AppAssets.Textures[4]);

        // completed stages
        r_ProgressBar2.width *= Profile.Selected.DisplayStageProgress;
        GUI.DrawTexture(r_ProgressBar2, AppAssets.Textures[4]);

        // label
        r_Profiles_Box.height = 18f;
        r_Profiles_Box.y = r_ProgressBar1.y - 7f;
        AppAssets.Skin.label.font = AppAssets.Fonts[0];
        AppAssets.Skin.label.alignment = TextAnchor.MiddleRight;
        GUI.Label(r_Profiles_Box, Profile.Selected.ProgressInPercent);

        AppAssets.Skin.label.alignment = TextAnchor.UpperCenter;

        r_Profiles_Box.y = r_ProgressBar1.y + 14f;
        AppAssets.Skin.label.font = AppAssets.Fonts[2];
        AppAssets.Skin.label.alignment = TextAnchor.MiddleCenter;
        // The placeholders are filled out of order: {2}/{1} are levels completed/total and {3}/{0}
        // are stages completed/total, giving for example "12/40 levels and 2/8 stages complete".
        GUI.Label(r_Profiles_Box, string.Format("{2}/{1} levels and {3}/{0} stages complete", Profile.AllStagesCount, Profile.AllLevelsCount, Profile.Selected.AllLevelsCompleted, Profile.Selected.AllStagesCompleted));

        // enabling all of it
        GUI.enabled = true;
        #endregion
    }

    public override void Draw_Settings()
    {
        Menu.GUIColor = GUI.color;
        // The settings overlay fades in with SettingsDialogFactor, clamped to 0..1, and two
        // full-screen textures are drawn under the buttons.
        Menu.GUIColor.a = Mathf.Clamp01(Menu.SettingsDialogFactor);
        GUI.color = Menu.GUIColor;
        GUI.DrawTexture(Menu.ScreenRectFull, AppAssets.Textures[2]);
        GUI.DrawTexture(Menu.ScreenRectFull, AppAssets.Textures[50]);

        #region Toggle Buttons
        r_Settings = new Rect(0f, 92f, Menu.ScreenWidth, k_Settings_Btn);
        MenuTools.BoxSolid(r_Settings);
        // The three toggle buttons are centered as a block. A 480 screen with a 96 button gives x
        // 96, with the buttons at 96, 192 and 288.
        r_Settings.x = (Menu.ScreenWidth - 3f * k_Settings_Btn) / 2f;
        r_Settings.width = k_Settings_Btn;

        // sound
        if (GUIButton(r_Settings, Menu.settingsSound, AppAssets.UIStyles[33]))
        {
            Menu.Sound_Click();
            Settings.Sound = !Settings.Sound;
            Settings.Apply_Sound();
        }

        // music
        r_Settings.x += k_Settings_Btn;
        // The music toggle works only while sound is on and hasiPodMusic is false.
        GUI.enabled = Settings.Sound && !Settings.hasiPodMusic;
        if (GUIButton(r_Settings, Menu.settingsMusic, AppAssets.UIStyles[33]))
        {
            Menu.Sound_Click();
            Settings.Music = !Settings.Music;
            Settings.Apply_Music();
        }
        GUI.enabled = true;

        // colorblind
        r_Settings.x += k_Settings_Btn;
        if (GUI.Button(r_Settings, Menu.settingsColorblind, AppAssets.UIStyles[33]))
        {
            Menu.Sound_Click();
            Settings.ColorblindMode = !Settings.ColorblindMode;
            Settings.Apply_ColorblindMode();
        }
        #endregion

        #region Back Button
        r_Settings = new Rect(0f, Menu.ScreenHeight - 90f, Menu.ScreenWidth, 48f);
        MenuTools.BoxSolid(r_Settings);
        r_Settings.width = k_Settings_Btn * 2f;
        r_Settings.x = (Menu.ScreenWidth - r_Settings.width) / 2f;
        r_Settings.width = 256f;
        // Going back saves the settings, hides the settings dialog and clears the action lock.
        if (GUIButton(r_Settings, UI_Dialog_Back, AppAssets.UIStyles[34]))
        {
            Menu.Sound_Click();
            Settings.SaveChanges();
            Menu.ShowSettingsDialog = false;
            Menu.LockAction = false;
        }
        #endregion
    }

    public override void DrawElement_Challenge(ref Rect r, int id)
    {
        // The card texture is looked up by challenge id. The label box starts 100 from the card's
        // left and is 194 wide.
        Challenge c = Challenge.All[id];
        r_Challanges_Box = new Rect(100f, 0f, 194f, 0f);
        GUI.DrawTexture(r, AppAssets.ChallangeTextures[id]);
        // A locked card gets an overlay and returns before any button is drawn, so it cannot be
        // selected.
        if (!c.Unlocked)
        {
            GUI.DrawTexture(r, AppAssets.Textures[8]);
            return;
        }

        // selection button
        if (Challenge.CurrentID != id && GUIButton(r, string.Empty))
            Do_SelectChallange(id);

        // Progress details are drawn only for challenges with an id below the quickgame id.
        if (id < Challenge.k_QuickgameID)
        {
            // labels
            r_Challanges_Box.y = r.y + 104;
            // Once a level has been played, the card shows the two progress bars. Otherwise it
            // shows a start prompt with an arrow.
            if (c.LevelsPlayed > 0)
            {
                r_Challanges_Box.height = 12f;

                #region Progress Bar
                r_ProgressBar1 = r_Challanges_Box;
                r_ProgressBar1.y -= 24f;
                GUI.Box(r_ProgressBar1, string.Empty, AppAssets.UIStyles[2]);

                r_ProgressBar1.x++;
                r_ProgressBar1.y++;
                r_ProgressBar1.width -= 2f;
                r_ProgressBar1.height -= 2f;
                r_ProgressBar2 = r_ProgressBar1;

                // completed Levels
                if (c.CurrentProgress < c.Progress)
                    c.CurrentProgress = Mathf.Min(100f, c.CurrentProgress + Time.deltaTime * 25f);
                r_ProgressBar1.width *= c.DisplayProgress;
                GUI.DrawTexture(r_ProgressBar1, AppAssets.Textures[4]);

                // completed stages
                r_ProgressBar2.width *= c.UnlockProgress;
                // The unlock bar reuses the same frame, so both fills overlap in one bar.
                GUI.DrawTexture(r_ProgressBar2, AppAssets.Textures[4]);

                // label
                r_Challanges_Box.y = r_ProgressBar1.y - 20f;
                r_Challanges_Box.height = 42f;
                AppAssets.Skin.label.font = AppAssets.Fonts[0];
                AppAssets.Skin.label.alignment = TextAnchor.MiddleRight;
                GUI.Label(r_Challanges_Box, c.ProgressInPercent);

                AppAssets.Skin.label.alignment = TextAnchor.UpperCenter;

                r_Challanges_Box.y = r_ProgressBar1.y;
                r_Challanges_Box.x -= 8f;
                r_Challanges_Box.width += 20f;
                AppAssets.Skin.label.font = AppAssets.Fonts[2];
                AppAssets.Skin.label.alignment = TextAnchor.MiddleLeft;
                // Same out-of-order placeholders as the profile bar: levels completed/total, then
                // stages completed/total.
                GUI.Label(r_Challanges_Box, string.Format("{2}/{1} levels and {3}/{0} stages complete", c.StagesCount, c.LevelsCount, c.LevelsCompleted, c.StagesCompleted));
                #endregion
            }
            else
            {
                // The start prompt is placed lower and further right on the card, with the arrow
                // drawn over the same rect.
                r_Challanges_Box.x = 130f;
                r_Challanges_Box.y = r.y + 67;
                r_Challanges_Box.height = 48f;
                r_Challanges_Box.width = 165f;
                AppAssets.Skin.label.font = AppAssets.Fonts[3];
                AppAssets.Skin.label.alignment = TextAnchor.MiddleLeft;
                GUI.Label(r_Challanges_Box, App.Current.Localisation.k_BTN_Challenge_Start);
                AppAssets.Skin.label.alignment = TextAnchor.UpperCenter;
                GUI.Label(r_Challanges_Box,
                          AppAssets.Textures[16],
                          AppAssets.UIStyles[15]);
            }
        }
    }

    public override void DrawElement_Stage(ref LevelStage[] stages, int stageID)
    {
        // The stage field is shared with Draw_Quickgame and holds the stage being drawn.
        stage = stages[stageID];

        // SelectedStageID is 1-based while stageID is an array index, hence the + 1. When a stage
        // is selected, the others are drawn grey at half tint. With no selection (0), all are
        // drawn at full colour.
        if (Menu.SelectedStageID > 0)
        {
            Stage_Color = Menu.SelectedStageID == stageID + 1 ? Menu.c_white_100 : Menu.c_gray;
            Stage_ColorFac = Menu.SelectedStageID == stageID + 1 ? 1f : 0.5f;
        }
        else
        {
            Stage_Color = Menu.c_white_100;
            Stage_ColorFac = 1f;
        }

        AppAssets.Skin.label.alignment = TextAnchor.MiddleRight;
        // Both the tint and the colour are scaled by StagesScreenAlpha, so the rows fade together
        // with the stage screen.
        Stage_ColorFac *= StagesScreenAlpha;
        GUI.color = Stage_Color * StagesScreenAlpha;

        // A locked stage is a plain box with its lockedTitle and a lock icon, and it has no select
        // button.
        if (stage.locked)
        {
            GUILayout.Box(string.Empty, AppAssets.UIStyles[11]);
            lastRect = GUILayoutUtility.GetLastRect();
            customRect = lastRect;
            GUI.color = stage.uiColor * 0.5f;
            customRect.x++;
            customRect.width -= 2f;
            GUI.DrawTexture(customRect, AppAssets.Textures[9]);
            GUI.color = Stage_Color;
            lastRect.x += 10f;
            lastRect.y += 3f;
            AppAssets.Skin.label.alignment = TextAnchor.MiddleLeft;
            GUI.Label(lastRect, new GUIContent(stage.lockedTitle + " - locked", AppAssets.Textures[28]));
        }
        else
        {
            GUILayout.BeginHorizontal(AppAssets.UIStyles[11]);
            GUILayout.Label(string.Empty, AppAssets.UIStyles[12]);
            lastRect = GUILayoutUtility.GetLastRect();
            customRect = lastRect;
            GUI.color = stage.uiColor * Stage_ColorFac;
            GUI.DrawTexture(customRect, AppAssets.Textures[9]);
            GUI.color = Stage_Color;
            GUI.Label(customRect, stage.title, AppAssets.UIStyles[12]);

            customRect.x += 13f;
            customRect.y += 36f;
            customRect.width = 160f;

            #region Progress Bar
            r_ProgressBar1 = customRect;
            r_ProgressBar1.width = 160f;
            r_ProgressBar1.height = 10f;
            GUI.Box(r_ProgressBar1, string.Empty, AppAssets.UIStyles[2]);

            r_ProgressBar1.x++;
            r_ProgressBar1.y++;
            r_ProgressBar1.width -= 2f;
            r_ProgressBar1.height -= 2f;
            r_ProgressBar2 = r_ProgressBar1;

            // The bar animates toward the real progress at 25 per second. When it passes 99, it
            // snaps to 100 and, once per stage, starts a highlight and plays a sound, guarded by
            // HighlightCompleted.
            if (stage.CurrentProgress < stage.Progress)
                stage.CurrentProgress += Time.deltaTime * 25f;
            else if (stage.CurrentProgress > 99f)
            {
                stage.CurrentProgress = 100f;
                if (!stage.HighlightCompleted)
                {
                    stage.Highlight = new RectHighlight(lastRect.x, lastRect.y, lastRect.width, lastRect.height);
                    AppAssets.PlaySound(Sound.Item, 0.75f);
                    stage.HighlightCompleted = true;
                }
            }

            r_ProgressBar1.width *= stage.DisplayProgress;
            GUI.color = stage.uiColor * Stage_ColorFac;
            GUI.DrawTexture(r_ProgressBar1, AppAssets.Textures[4]);
            GUI.DrawTexture(r_ProgressBar1, AppAssets.Textures[4]);

            GUI.color = Stage_Color;
            r_ProgressBar1.y -= 11f;
            r_ProgressBar1.height = 21f;
            r_ProgressBar1.width = 160f;
            AppAssets.Skin.label.font = AppAssets.Fonts[0];
            GUI.Label(r_ProgressBar1, stage.ProgressInPercent);

            // The highlight is drawn each pass and dropped once it has peaked and its alpha falls
            // below 0.05.
            if (stage.Highlight != null)
            {
                stage.Highlight.Draw(AppAssets.Textures[4]);
                if (stage.Highlight.peaked && stage.Highlight.alpha < 0.05f)
                {
                    stage.Highlight = null;
                }
            }
            #endregion

            GUILayout.EndHorizontal();
            lastRect = GUILayoutUtility.GetLastRect();

            // The arrow button covers the whole row rect, so tapping anywhere on the row selects
            // the stage.
            if (GUIButton(lastRect, AppAssets.Textures[16], AppAssets.UIStyles[15]))
                Do_SelectStage(stageID);
        }
        AppAssets.Skin.label.alignment = TextAnchor.UpperCenter;
    }

    public override void DrawElement_LevelEntry(LevelStage stage, int lvl)
    {
        // The level field is shared with DrawElement_LevelEntry_Quickgame.
        level = stage.levels[lvl];
        GUI.color = Menu.c_white_100;

        if (level.locked)
        {
            GUILayout.Label(new GUIContent(level.DisplayNumber, AppAssets.Textures[28]), AppAssets.UIStyles[13]);
        }
        else
        {
            GUILayout.BeginHorizontal(AppAssets.UIStyles[13]);
            GUILayout.Label(level.DisplayTitle, AppAssets.UIStyles[16]);
            lastRect = GUILayoutUtility.GetLastRect();
            lastRect.x += 8f;
            lastRect.width -= 8f;
            lastRect.y += 14f;
            customRect = lastRect;

            // There are three status cases: played but never completed (red), never played, or
            // completed at least once (green), with trophy icons shown only in the last case.
            if (level.completedCount < 1 && level.playCount > 0)
            {
                GUI.color = Color.red * 1.5f;
                lastRect.y += 8f;
                GUI.Label(lastRect, "played: " + level.playCount + "x\nnot yet completed", AppAssets.UIStyles[18]);
                GUI.color = Menu.c_white_100;
            }
            else if (level.playCount < 1)
            {
                lastRect.y += 12f;
                GUI.Label(lastRect, "not yet played", AppAssets.UIStyles[18]);
                GUI.color = Menu.c_white_100;
            }
            else
            {
                GUI.color = level.completedCount > 0 ? Color.green : Color.red;
                lastRect.y += 8f;
                GUI.Label(lastRect, "played: " + level.playCount + "x\ncompleted: " + level.completedCount + "x", AppAssets.UIStyles[18]);
                GUI.color = Menu.c_white_100;

                // Each trophy icon is full white when earned and dark grey otherwise, 18 apart,
                // starting 144 to the right of the status text.
                if (level.trophyCount > 0)
                {
                    customRect.y -= 4f;
                    customRect.x += 130f;
                    GUI.Label(customRect, "achievements:", AppAssets.UIStyles[18]);
                    customRect.y += 5f;
                    customRect.x += 14f;
                    GUI.color = level.trophies[(int)Trophy.Time] > 0 ? Menu.c_white_100 : Menu.c_darkGrey;
                    GUI.Label(customRect, AppAssets.Textures[45], AppAssets.UIStyles[19]);
                    customRect.x += 18f;
                    GUI.color = level.trophies[(int)Trophy.Moves] > 0 ? Menu.c_white_100 : Menu.c_darkGrey;
                    GUI.Label(customRect, AppAssets.Textures[46], AppAssets.UIStyles[19]);
                    customRect.x += 18f;
                    GUI.color = level.trophies[(int)Trophy.Turns] > 0 ? Menu.c_white_100 : Menu.c_darkGrey;
                    GUI.Label(customRect, AppAssets.Textures[47], AppAssets.UIStyles[19]);
                    customRect.x += 18f;
                    GUI.color = level.trophies[(int)Trophy.Combi] > 0 ? Menu.c_white_100 : Menu.c_darkGrey;
                    GUI.Label(customRect, AppAssets.Textures[48], AppAssets.UIStyles[19]);
                    GUI.color = Menu.c_white_100;
                }
                else
                {
                    customRect.x += 130f;
                    GUI.Label(customRect, "achievements:\nnone", AppAssets.UIStyles[18]);
                }
            }

            GUILayout.EndHorizontal();
            lastRect = GUILayoutUtility.GetLastRect();

            // Starting a level runs DrawElement_LevelEntry_Start as a coroutine, so the window can
            // slide away first.
            if (GUIButton(lastRect, AppAssets.Textures[16], AppAssets.UIStyles[15]) && !Menu.LockedAction)
            {
                Menu.Sound_Click();
                Menu.Current.StartCoroutine(DrawElement_LevelEntry_Start(lvl));
            }
        }
    }

    /// <summary>
    /// Hides and locks the menu, waits each frame until WindowX is within one unit of the right
    /// screen edge, then stores the 1-based level ID (index + 1) and starts a non-quickgame game.
    /// </summary>
    private IEnumerator DrawElement_LevelEntry_Start(int lvl)
    {
        Menu.ShowWindow = false;
        Menu.LockAction = true;
        while (Menu.WindowX < Menu.ScreenWidth - 1f)
            yield return null;
        Menu.SelectedLevelID = lvl + 1;
        Menu.StartGame(false, false);
    }

    public override void DrawElement_CubeSize(ref Rect r, string title, int id, ref Texture2D tex)
    {
        r.y = k_Window_TitleBar;
        // The width is one third of 320, so the three size buttons fill a 320-wide row.
        r.width = 106.66667f;
        // Naming the control and focusing it when its id is selected gives the selected size
        // button the style's focused look.
        GUI.SetNextControlName(title);
        if (GUIButton(r, tex, AppAssets.UIStyles[20]) && (Menu.SelectedQuickgameStageID != id))
            Do_SwitchQuickgameChallange(id);
        if (Menu.SelectedQuickgameStageID == id)
            GUI.FocusControl(title);
        AppAssets.Skin.label.font = AppAssets.Fonts[1];
        AppAssets.Skin.label.alignment = TextAnchor.UpperCenter;
        r.y += 10f;
        GUI.color = Menu.SelectedQuickgameStageID == id ? Menu.c_white_100 : Menu.c_gray;
        GUI.Label(r, title);
        GUI.color = Menu.c_white_100;
        // Moves r to the right by one button width, ready for the next size button.
        r.x += r.width;
    }

    /// <summary>
    /// lvl is 1-based, so the array is indexed with lvl − 1.
    /// </summary>
    public override void DrawElement_LevelEntry_Quickgame(ref LevelStage stage, int lvl)
    {
        level = stage.levels[lvl - 1];

        GUILayout.BeginHorizontal(AppAssets.UIStyles[14]);
        GUILayout.Label(level.NumberOfColors + " color" + (level.NumberOfColors > 1 ? "s" : string.Empty), AppAssets.UIStyles[16]);
        lastRect = GUILayoutUtility.GetLastRect();
        customRect = lastRect;
        lastRect.y += 14f;
        customRect.y += 30f;
        customRect.x += 8f;
        customRect.width -= 8f;
        AppAssets.UIStyles[16].alignment = TextAnchor.MiddleLeft;
        GUI.Label(customRect, "achievements:", AppAssets.UIStyles[18]);
        customRect.x += 100f;
        customRect.y -= 12f;
        // The trophy icons here are 16 apart, starting 108 to the right of the row's left edge.
        GUI.color = level.trophies[(int)Trophy.Time] > 0 ? Menu.c_white_100 : Menu.c_darkGrey;
        GUI.Label(customRect, AppAssets.Textures[45], AppAssets.UIStyles[19]);
        customRect.x += 16f;
        GUI.color = level.trophies[(int)Trophy.Moves] > 0 ? Menu.c_white_100 : Menu.c_darkGrey;
        GUI.Label(customRect, AppAssets.Textures[46], AppAssets.UIStyles[19]);
        customRect.x += 16f;
        GUI.color = level.trophies[(int)Trophy.Turns] > 0 ? Menu.c_white_100 : Menu.c_darkGrey;
        GUI.Label(customRect, AppAssets.Textures[47], AppAssets.UIStyles[19]);
        customRect.x += 16f;
        GUI.color = level.trophies[(int)Trophy.Combi] > 0 ? Menu.c_white_100 : Menu.c_darkGrey;
        GUI.Label(customRect, AppAssets.Textures[48], AppAssets.UIStyles[19]);
        GUI.color = Menu.c_white_100;

        // The swatches are laid out as NumberOfColors filled colours (colors[1] onward) padded
        // with colors[0]. With 3 colours, the row is colors[1..3] followed by two colors[0], five
        // in total.
        for (int i = 0; i < level.NumberOfColors; i++)
            GUILayout.Label(Menu.Current.colors[i + 1], AppAssets.UIStyles[17]);

        for (int j = 0; j < 5 - level.NumberOfColors; j++)
            GUILayout.Label(Menu.Current.colors[0], AppAssets.UIStyles[17]);

        GUILayout.EndHorizontal();
        lastRect = GUILayoutUtility.GetLastRect();
        if (GUIButton(lastRect, AppAssets.Textures[16], AppAssets.UIStyles[15]) && !Menu.LockedAction)
        {
            Menu.Sound_Click();
            Menu.Current.StartCoroutine(DrawElement_LevelEntry_Quickgame_Start(lvl));
        }
    }

    /// <summary>
    /// Like DrawElement_LevelEntry_Start, but lvl is already 1-based. It also copies the quickgame
    /// stage into SelectedStageID before starting a quickgame.
    /// </summary>
    private IEnumerator DrawElement_LevelEntry_Quickgame_Start(int lvl)
    {
        Menu.ShowWindow = false;
        Menu.LockAction = true;
        while (Menu.WindowX < Menu.ScreenWidth - 1f)
            yield return null;
        Menu.SelectedStageID = Menu.SelectedQuickgameStageID;
        Menu.SelectedLevelID = lvl;
        Menu.StartGame(true, false);
    }

    /// <summary>
    /// Draws two lines inside r and moves r.y down by 20 in total, which the caller sees through
    /// the ref.
    /// </summary>
    public override void DrawElement_LevelTitle(string title, ref Rect r)
    {
        r.y += 1f;
        AppAssets.Skin.label.font = AppAssets.Fonts[1];
        GUI.Label(r, title);

        r.y += 19f;
        AppAssets.Skin.label.font = AppAssets.Fonts[0];
        // Quickgames show the stage title and colour count. Other levels show the level's number
        // and title.
        GUI.Label(r, Game.isQuickgameMode ? Game.CurrentStage.title + " - " + Game.CurrentLevel.NumberOfColors + " colors" : Game.CurrentLevel.DisplayNumberAndTitle);
    }

    public override void DrawElement_Trophy(ref Rect r, string text, Texture2D tex, Trophy t)
    {
        // The tier depends on the profile's total for this trophy: below 1 none, below 10 low,
        // below 20 bronze, below 30 silver, otherwise gold. A total of 15 shows as bronze.
        if (Profile.Current.trophies_All[(int)t] < 1)
        {
            GUI.color = Menu.Current.trophysNone;
            TrophyLevel = "no trophies yet";
        }
        else if (Profile.Current.trophies_All[(int)t] < 10)
        {
            GUI.color = Menu.Current.trophysLow;
            TrophyLevel = "collect 10 trophies to reach bronze level";
        }
        else if (Profile.Current.trophies_All[(int)t] < 20)
        {
            GUI.color = Menu.Current.trophysBronze;
            TrophyLevel = "bronze level";
        }
        else if (Profile.Current.trophies_All[(int)t] < 30)
        {
            GUI.color = Menu.Current.trophysSilver;
            TrophyLevel = "silver level";
        }
        else
        {
            GUI.color = Menu.Current.trophysGold;
            TrophyLevel = "gold level";
        }

        // The incoming x, y and width are saved so the row can be restored and advanced by one
        // line at the end.
        TrophyWidth = r.width;
        TrophyX = r.x;
        TrophyY = r.y;

        // image
        r.width = k_Achievements_Line;
        GUI.Label(r, tex, AppAssets.UIStyles[22]);

        // text
        r.x += 96f;
        r.width = TrophyWidth - 10f - k_Achievements_Line;
        r.y += 8f;
        DrawElement_TwoRowText(text, Profile.Current.trophies_All[(int)t] + "x", ref r, ref AppAssets.UIStyles[23]);

        // level
        r.x += 42f;
        r.y -= 6f;
        // Counts below 10 show the longer "collect 10 trophies" text, so the label is drawn 8
        // higher and y is restored afterwards.
        if (Profile.Current.trophies_All[(int)t] < 10) r.y -= 8f;
        GUI.Label(r, TrophyLevel, AppAssets.UIStyles[24]);
        if (Profile.Current.trophies_All[(int)t] < 10) r.y += 8f;

        r.y += 28f;
        // The challenge count is the standard and special totals added together. The quickgame
        // count is shown separately.
        DrawElement_TwoRowText("in challenges", (Challenge.cStandard.stats_Trophies[(int)t] + Challenge.cSpecial.stats_Trophies[(int)t]) + "x", ref r, ref AppAssets.UIStyles[24]);
        r.y += 18f;
        DrawElement_TwoRowText("in quickgame", Challenge.cQuickgame.stats_Trophies[(int)t] + "x", ref r, ref AppAssets.UIStyles[24]);

        // Leaves r one k_Achievements_Line below where this row started, with the original x and
        // width, for the next row.
        r.y = TrophyY + k_Achievements_Line;
        r.width = TrophyWidth;
        r.x = TrophyX;
        GUI.color = Menu.c_white_100;
    }

    /// <summary>
    /// Splits r into a 75% title column and a 20% value column, then restores it. For width 200 at
    /// x 0: the title is 150 wide at 0, the value 40 wide at 150, and r ends at x 0, width 200 (150
    /// × 4/3 × 0.2 × 5).
    /// </summary>
    public override void DrawElement_TwoRowText(string title, string text, ref Rect r, ref GUIStyle style)
    {
        DrawElement_TwoRowText_TmpX = r.x;
        r.width *= 0.75f;
        GUI.Label(r, title, style);

        r.x += r.width;
        r.width *= 1.3333334f;
        r.width *= 0.2f;
        GUI.Label(r, text, style);

        r.x = DrawElement_TwoRowText_TmpX;
        r.width *= 5f;
    }
    #endregion
}
