/*
 * Draws this device's layout of the game's menu screens with Unity's immediate-mode GUI,
 * overriding Update and the Draw_ and DrawElement_ methods of DeviceSpecificMenu. Update eases the
 * shared animation factors (Menu.WindowFactor, ChallengeFactor) and rebuilds the panel rectangles
 * and alpha values that the draw methods read later in the same frame. Screens that slide over one
 * another draw what lies behind them first: Draw_Levels calls Draw_Stages, which calls
 * Draw_Challenges while ChallengeFactor is below 3, and Draw_Quickgame calls Draw_Challenges. Each
 * scrollable list works out its own scroll range, but only the list whose screen matches
 * Menu.State publishes its rectangle and range into the shared scroll fields and reads
 * scrollVector back. Starting a level runs a coroutine that waits for the window to slide off
 * screen before it calls Menu.StartGame.
 */
using UnityEngine;

public class iPhoneHDSpecificMenu : DeviceSpecificMenu
{
	#region init

	public iPhoneHDSpecificMenu() { }

	#endregion


	#region start

	public override void Start()
	{
		base.Start();
	}

	#endregion


	#region update

	/// <summary>
	/// Runs once per frame and moves animation values at a fixed rate instead of setting them, so
	/// every transition takes the same time whatever the frame rate.
	/// </summary>
	public override void Update()
	{
		// The side window opens only while it is requested and the main panel is hidden; any other
		// combination closes it.
		if (Menu.ShowWindow && !Menu.MainPanelVisible)
		{
			// A rate of 4 per second makes a full 0 to 1 change take 0.25 s; at 60 fps deltaTime
			// is about 0.0167, so each frame moves the factor by about 0.067 and the change takes
			// about 15 frames.
			Menu.WindowFactor = Mathf.MoveTowards(Menu.WindowFactor, 1f, Time.deltaTime * 4f);
		}
		else
		{
			Menu.WindowFactor = Mathf.MoveTowards(Menu.WindowFactor, 0f, Time.deltaTime * 4f);
		}

		// Rebuilt every frame from the current screen size, so it holds only the right half of the
		// screen; Draw_Statistics and Draw_Achievements overwrite its x with Menu.WindowX before
		// drawing.
		Menu.r_Window = new Rect(Menu.ScreenWidthHalf, 0, k_Window_Width, Menu.ScreenHeight);


		// ChallengeFactor stays frozen while the main panel is showing, so the challenge screens
		// keep their slide position until the main panel goes away.
		if (!Menu.MainPanelVisible)
		{
			// ChallengeFactor chases ChallengeIndent, the depth the player has navigated to;
			// Draw_Stages compares it with 3 to decide whether the challenge list is still drawn
			// underneath.
			ChallengeFactor = Mathf.MoveTowards(ChallengeFactor, ChallengeIndent, Time.deltaTime * 4f);
		}

		// Only the width and height of this rect carry over between calls; each draw method sets
		// its x to its own screen position (ChallengeScreenX, StagesScreenX or StageScreenX)
		// before it uses the rect.
		ChallengeRect = new Rect(ChallengeScreenX, 0, k_Window_Width, Menu.ScreenHeight);

		// Both alphas come from the same ChallengeFactor, read against the points 0, 1, 2 for the
		// challenge list and 1, 2, 3 for the stage list, so the two values change over
		// neighbouring ranges of the factor.
		ChallengeScreenAlpha = MathS.MedianLerpFast(0f, 1f, 2f, ChallengeFactor);
		StagesScreenAlpha    = MathS.MedianLerpFast(1f, 2f, 3f, ChallengeFactor);
	}

	#endregion


	#region click

	/// <summary>
	/// Drops the click without effect unless the main panel is shown, no dialog is open and no
	/// action is locked; otherwise the work runs as a coroutine hosted by Menu.Current, so it can
	/// span several frames.
	/// </summary>
	public override void DoClick(int id)
	{
		if (!Menu.ShowMainPanel || UIDialog.IsVisible || Menu.LockedAction) { return; }

		Menu.Current.StartCoroutine(_DoClick(id));
	}

	#endregion


	#region draw

	#region main

	/// <summary>
	/// Draws the footer of the main menu: a news line, the settings entry, two square link buttons
	/// on the left and a wide link button on the right. Passing false for interactive greys out and
	/// disables every control drawn here.
	/// </summary>
	public override void Draw_Main(bool interactive)
	{
		// Skipping the reset at the end of this method would leave this colour and the enabled
		// flag applied to whatever the GUI draws next.
		GUI.color      = Menu.c_white_80;
		GUI.enabled    = interactive;
		// News
		r_Main_News = new Rect(
			k_Window_Footer + k_Window_Footer + 5,
			Menu.ScreenHeight - (k_Window_Footer - 2),
			Menu.ScreenWidth - k_Main_URL_Width - (k_Window_Footer + k_Window_Footer),
			k_Window_Footer);

		// The news text is drawn only when it is non-empty, but the click area below depends only
		// on NewsHasClickAction.
		if (Settings.NewsMessage != string.Empty)
		{
			// These settings change the shared skin, so the alignment is restored right after the
			// label; later labels expect UpperCenter.
			GUI.skin.label.font = AppAssets.Fonts[2];
			GUI.skin.label.alignment = TextAnchor.MiddleLeft;
			GUI.Label(r_Main_News, Settings.NewsMessage);
			GUI.skin.label.alignment = TextAnchor.UpperCenter;
		}

		// Lifted 2 px so the invisible button sits over the text it belongs to; the button is
		// drawn with an empty caption purely as a click area.
		r_Main_News.y -= 2;

		// GUI.Button is evaluated first, so the button is always drawn and takes the click; the
		// LockedAction test only decides whether anything happens.
		if (Settings.NewsHasClickAction && GUI.Button(r_Main_News, string.Empty) && !Menu.LockedAction)
		{
			Menu.Sound_Click();
			Settings.ProcessNewsClick();
		}

		App.Current.MainMenu_Settings();

		// Buttons
		r_Main_News = new Rect(0, Menu.ScreenHeight - k_Window_Footer, k_Window_Footer, k_Window_Footer);
		// The same rect is reused for the left buttons: each is a square of footer size, the first
		// at the bottom-left corner and the next one footer width to its right; the news line
		// starts after both, at twice the footer width plus 5.
		if (GUIButton(r_Main_News, AppAssets.Textures[54]) && !Menu.LockedAction)
		{
			Menu.Sound_Click();
			App.Current.VisitWebsite( "http://facebook.colorgame.example", "Facebook.com");
		}
		r_Main_News.x += k_Window_Footer;
		// Second square button, right of the first; the shift above keeps the two from
		// overlapping.
		if (GUIButton(r_Main_News, AppAssets.Textures[53]) && !Menu.LockedAction)
		{
			Menu.Sound_Click();
			App.Current.VisitWebsite("http://twitter.colorgame.example", "Twitter.com");
		}

		// URL button
		r_Main_News.x = Menu.ScreenWidth - k_Main_URL_Width;
		// The right button takes the last k_Main_URL_Width pixels, the same width subtracted from
		// the news line, so the two never overlap.
		r_Main_News.width = k_Main_URL_Width;
		if (GUIButton(r_Main_News, string.Empty) && !Menu.LockedAction)
		{
			Menu.Sound_Click();
			App.Current.VisitWebsite("http://www.colorgame.example", "colorgame.example");
		}

		// Reset Color
		GUI.color = Menu.c_white_100;
		// Always re-enables the GUI, whatever interactive was, so later drawing is not left
		// disabled.
		GUI.enabled = true;
	}

	#endregion


	#region challenges

	/// <summary>
	/// Draws the challenge panel at ChallengeScreenX with three fixed entries in a scrolling list.
	/// Three groups are nested: the panel, the list area between title bar and footer, and the
	/// scroll view whose y is the scroll offset; all three must be closed in reverse order.
	/// </summary>
	public override void Draw_Challenges()
	{
		// ChallengeEnabled governs only the list; the enabled flag is forced back to true before
		// the back button.
		GUI.enabled            = ChallengeEnabled;
		GUI.color              = Menu.c_white_100;
		ChallengeRect.x        = ChallengeScreenX;
		GUI.DrawTexture(ChallengeRect, AppAssets.Textures[7]);
		r_Challanges           = new Rect(ChallengeRect.x, 0, ChallengeRect.width, k_Window_TitleBar);
		// Drawn before the panel group begins, so this label uses screen coordinates.
		GUI.Label(r_Challanges, "Pick a Game Mode", AppAssets.UIStyles[5]);

		// Scrollable Box //
		GUI.BeginGroup(ChallengeRect);

		// From here r_Challanges is relative to the panel group, so x is 0 and y starts below the
		// title bar.
		r_Challanges.x         = 0;
		r_Challanges.y         = k_Window_TitleBar;
		r_Challanges.height    = Menu.ScreenHeight - k_Window_TitleBar - k_Window_Footer;
		GUI.BeginGroup(r_Challanges);

		// The three entries are 170 px apart, so the content is 510 px high; the scroll range is
		// what exceeds the visible area. With a 400 px list area the range is 110 px.
		Scroll_Challanges_Min  = 510f - r_Challanges.height;
		// Only the screen that is currently active writes the shared scroll state, so when panels
		// are stacked the one behind keeps its scroll position and ignores touches.
		if (Menu.State == MenuState.Challenges)
		{
			ScrollTouchRect        = r_Challanges;
			// The touch rect must be in screen space, so the group-relative x is replaced by the
			// panel's screen x.
			ScrollTouchRect.x      = ChallengeScreenX;
			scrollMin              = Scroll_Challanges_Min;
			Scroll_Challanges      = scrollVector;
		}

		// The scroll view is as tall as the content (visible height plus range, 510 px) and is
		// moved by the scroll value, so negative values move the entries up.
		r_ScrollView.height    = r_Challanges.height + Scroll_Challanges_Min;
		r_ScrollView.y         = Scroll_Challanges;
		GUI.BeginGroup(r_ScrollView);

		// Every entry gets the full window width and header height; only y changes between the
		// three calls.
		r_Challanges.x = 0;
		r_Challanges.y = 0;
		r_Challanges.width = k_Window_Width;
		r_Challanges.height = k_Window_Header;

		// Fixed order: standard, special, quickgame, at y 0, 170 and 340 within the scroll view.
		r_Challanges.y = 0 * 170;
		DrawElement_Challenge(ref r_Challanges, Challenge.k_StandardID);
		r_Challanges.y = 1 * 170;
		DrawElement_Challenge(ref r_Challanges, Challenge.k_SpecialID);
		r_Challanges.y = 2 * 170;
		DrawElement_Challenge(ref r_Challanges, Challenge.k_QuickgameID);

		GUI.EndGroup();

		// The entry setup shrank the height to the header size, so the list area height is
		// restored for the thumb track.
		r_Challanges.height = Menu.ScreenHeight - k_Window_TitleBar - k_Window_Footer;

		// Scroll Thumb
		if (Menu.State == MenuState.Challenges && IsSkrolling)
		{
			// The thumb sits at the right edge; its y maps the scroll value from 0 down to
			// -scrollMin onto 0 to (track height - thumb height). With scrollMin 110, track 400,
			// thumb 40 and scrollVector -55, y = 55 / (110 / 360) = 180, halfway down.
			newVectorPosition.x = (r_Challanges.width - k_ScrollThumb_Width);
			newVectorPosition.y = -scrollVector / (scrollMin / (r_Challanges.height - k_ScrollThumb_Height));

			// Clamping keeps the thumb inside the track when the scroll value overshoots its
			// range.
			if (newVectorPosition.y < 0) { newVectorPosition.y = 0; }
			if (newVectorPosition.y > r_Challanges.height - k_ScrollThumb_Height) { newVectorPosition.y = r_Challanges.height - k_ScrollThumb_Height; }

			GUI.Label(new Rect(newVectorPosition.x, newVectorPosition.y, k_ScrollThumb_Width, k_ScrollThumb_Height), string.Empty, AppAssets.Skin.verticalScrollbarThumb);
		}

		// Closes the list area; the back button below is placed relative to the panel group.
		GUI.EndGroup();

		GUI.enabled = true;

		// The back button appears only at shallow depth; deeper screens draw their own back
		// buttons over this panel.
		if (ChallengeIndent < 2)
		{
			// Back Button
			r_Challanges.y          = Menu.ScreenHeight - k_Window_Footer;
			// A square of footer size at the bottom-left corner of the panel.
			r_Challanges.height     = k_Window_Footer;
			r_Challanges.width      = k_Window_Footer;
			r_Challanges.x          = 0;

			if (GUI.Button(r_Challanges, AppAssets.Textures[17]))
			{
				Menu.Sound_Click();

				if (ChallengeIndent > 1)
				{
					Menu.ShowWindow = false;
					Menu.Current.StartCoroutine(LeaveChallengeWithTransition(MenuState.Challenges, 1));
				}
				else
				{
					// Returns to the main menu with depth 0.
					Menu.Current.StartCoroutine(LeaveChallengeWithTransition(MenuState.Main, 0));
				}
			}
		}

		// Closes the panel group opened at the start of the method.
		GUI.EndGroup();
	}

	#endregion


	#region stages

	/// <summary>
	/// Draws the stage list of the current challenge at StagesScreenX, with the challenge panel
	/// drawn underneath while it can still be on screen. Unlike the challenge panel it opens no
	/// outer group, so the list rect and the footer rects are in screen coordinates.
	/// </summary>
	public override void Draw_Stages()
	{
		// Challenges
		if (ChallengeFactor < 3f)
		{
			// Once ChallengeFactor reaches 3 the challenge panel is skipped completely.
			Draw_Challenges();
		}


		// Rect and Background
		GUI.color      = Menu.c_white_100;
		GUI.enabled    = true;
		ChallengeRect.x = StagesScreenX;
		GUI.DrawTexture(ChallengeRect, AppAssets.Textures[7]);


		// Title
		r_Stages       = new Rect(ChallengeRect.x, 0, ChallengeRect.width, k_Window_TitleBar);
		// Challenges_Title is shown here as the title of the stage list.
		GUI.Label(r_Stages, Challenges_Title, AppAssets.UIStyles[5]);


		// Scrollable Box 
		r_Stages = ChallengeRect;
		r_Stages.y      = k_Window_TitleBar;
		// The list area starts below the title bar and is two footer heights shorter than the
		// screen.
		r_Stages.height -= (k_Window_Footer * 2);
		GUI.BeginGroup(r_Stages);

		// The range is stored on the challenge itself, so each challenge keeps its own scroll
		// position. For example, 6 stages of 100 px each in a 500 px area give a range of 100.
		Challenge.Current.scrollMin = Challenge.Current.StagesCount * k_Stages_BoxHeight - r_Stages.height;
		if (Menu.State == MenuState.Stages)
		{
			ScrollTouchRect = r_Stages;
			scrollMin                = Challenge.Current.scrollMin;
			// The current challenge's scroll is taken from the shared scrollVector only while this
			// screen is active.
			Challenge.Current.scroll = scrollVector;
		}

		r_ScrollView.height = r_Stages.height + Challenge.Current.scrollMin;
		r_ScrollView.y      = Challenge.Current.scroll;
		GUI.BeginGroup(r_ScrollView);

		// DrawElement_Stage lays each row out with GUILayout inside the scroll view, so rows stack
		// in index order.
		for (int i = 0; i < Challenge.Current.StagesCount; i++)
		{
			DrawElement_Stage(ref Challenge.Current.Stages, i);
		}

		GUI.EndGroup();

		// Scroll Thumb
		if (Menu.State == MenuState.Stages && IsSkrolling)
		{
			newVectorPosition.x = (r_Stages.width - k_ScrollThumb_Width);
			newVectorPosition.y = -scrollVector / (scrollMin / (r_Stages.height - k_ScrollThumb_Height));

			if (newVectorPosition.y < 0) { newVectorPosition.y = 0; }
			if (newVectorPosition.y > r_Stages.height - k_ScrollThumb_Height) { newVectorPosition.y = r_Stages.height - k_ScrollThumb_Height; }

			GUI.Button(new Rect(newVectorPosition.x, newVectorPosition.y, k_ScrollThumb_Width, k_ScrollThumb_Height), string.Empty, AppAssets.Skin.verticalScrollbarThumb);
		}

		// Closes the list area; the footer rects below are in screen coordinates.
		GUI.EndGroup();

		// UnlockInfo
		GUI.color = Menu.c_white_100;
		GUI.enabled = true;
		r_Stages.x = StagesScreenX;
		// While this screen is active the hint is moved right and narrowed by one footer width,
		// leaving room for the back button at its left.
		if (Menu.State == MenuState.Stages) { r_Stages.x += k_Window_Footer; }
		r_Stages.y = Menu.ScreenHeight - k_Window_Footer;
		r_Stages.width = k_Window_Width;
		if (Menu.State == MenuState.Stages)
		{
			r_Stages.width -= k_Window_Footer;
		}
		r_Stages.height = k_Window_Footer;

		// The hint is shown only while a next challenge exists, is still locked and levels remain;
		// the wording depends on whether the current challenge is the standard one.
		if (Challenge.Current.next != null && !Challenge.Current.next.Unlocked && Challenge.Current.LevelsLeftForNextChallenge > 0)
		{
			GUI.Label(r_Stages, string.Format(Challenge.CurrentID == Challenge.k_StandardID ? "complete {0} more levels to unlock next challenge" : "complete {0} more levels to unlock quickgame mode", Challenge.Current.LevelsLeftForNextChallenge), AppAssets.UIStyles[4]);
		}
		// Back Button
		if (ChallengeIndent == 2)
		{
			r_Stages.x              = k_Window_Width;
			r_Stages.width          = k_Window_Footer;
			r_Stages.height         = k_Window_Footer;
			r_Stages.y              = Menu.ScreenHeight - r_Stages.height;
			if (GUIButton(r_Stages, AppAssets.Textures[17]))
			{
				Menu.Sound_Click();
				// Returns to the challenge list with depth 1.
				Menu.Current.StartCoroutine(LeaveChallengeWithTransition(MenuState.Challenges, 1));
			}
		}
	}

	#endregion


	#region levels

	/// <summary>
	/// Draws the level list of the selected stage at StageScreenX, on top of the stage screen (and
	/// through it the challenge screen). It opens a panel group, a list group and a GUILayout area
	/// for the scrolling rows, and closes them in reverse order.
	/// </summary>
	public override void Draw_Levels()
	{
		// Stages
		Draw_Stages();

		// Rect and Background
		GUI.color      = Menu.c_white_100;
		GUI.enabled    = true;
		ChallengeRect.x = StageScreenX;
		GUI.DrawTexture(ChallengeRect, AppAssets.Textures[6]);

		// Everything up to the closing EndGroup is relative to this panel.
		GUI.BeginGroup(ChallengeRect);

		// Stage Info Box
		r_Levels = new Rect(0, 0, Menu.ScreenWidthHalf, k_Window_Header);
		// The header box takes the stage's own colour; the colour is reset to white before the
		// labels.
		GUI.color = Menu.SelectedStage.uiColor;
		r_Levels_Box = r_Levels;
		// A 1 px inset on each side lets the tinted fill sit inside the box's border.
		r_Levels_Box.x++; r_Levels_Box.y++; r_Levels_Box.width -= 2; r_Levels_Box.height -= 2;
		GUI.Box(r_Levels_Box, string.Empty, AppAssets.DeviceStyles[0]);
		GUI.DrawTexture(r_Levels_Box, AppAssets.Textures[9]);
		GUI.color = Menu.c_white_100;

		// Title and stage number share one rect; the two styles decide where each of them appears.
		GUI.Label(r_Levels, Menu.SelectedStage.title, AppAssets.UIStyles[8]);
		GUI.Label(r_Levels, "Stage " + Menu.SelectedStage.ID, AppAssets.UIStyles[9]);

		r_Levels.y = k_Window_Header;
		r_Levels.height = Menu.ScreenHeight - k_Window_Footer - k_Window_Header;
		GUI.BeginGroup(r_Levels);

		// Scrollable Box 
		Menu.SelectedStage.scrollMin = Menu.SelectedStage.levels.Length * k_Stages_BoxHeight - r_Levels.height;
		if (Menu.State == MenuState.Levels)
		{
			ScrollTouchRect = r_Levels;
			// The list rect is panel-relative, so the panel's screen x is used for the touch area.
			ScrollTouchRect.x = ChallengeRect.x;
			scrollMin = Menu.SelectedStage.scrollMin;
			Menu.SelectedStage.scroll = scrollVector;
		}

		r_ScrollView.height = r_Levels.height + Menu.SelectedStage.scrollMin;
		r_ScrollView.y = Menu.SelectedStage.scroll;
		// GUILayout.BeginArea is used here instead of a group because the level rows are laid out
		// with GUILayout.
		GUILayout.BeginArea(r_ScrollView);

		for (int i = 0; i < Menu.SelectedStage.levels.Length; i++)
		{
			DrawElement_LevelEntry(Menu.SelectedStage, i);
		}

		GUILayout.EndArea();

		// Scroll Thumb
		if (Menu.State == MenuState.Levels && IsSkrolling)
		{
			newVectorPosition.x = (r_Levels.width - k_ScrollThumb_Width);
			newVectorPosition.y = -scrollVector / (scrollMin / (r_Levels.height - k_ScrollThumb_Height));

			if (newVectorPosition.y < 0) { newVectorPosition.y = 0; }
			if (newVectorPosition.y > r_Levels.height - k_ScrollThumb_Height) { newVectorPosition.y = r_Levels.height - k_ScrollThumb_Height; }

			GUI.Label(new Rect(newVectorPosition.x, newVectorPosition.y, k_ScrollThumb_Width, k_ScrollThumb_Height), string.Empty, AppAssets.Skin.verticalScrollbarThumb);
		}

		// Closes the list group; the footer rects below are relative to the panel group again.
		GUI.EndGroup();

		// UnlockInfo
		r_Levels.x = k_Window_Footer;
		r_Levels.y = Menu.ScreenHeight - k_Window_Footer;
		r_Levels.width = k_Window_Width - r_Levels.x;
		r_Levels.height = k_Window_Footer;
		// Shown only when the unlock threshold lies inside the stage and has not been reached;
		// with a threshold of 8 and 5 levels complete it asks for 3 more.
		if (Menu.SelectedStage.UnlockNextStageAfterLevel < Menu.SelectedStage.levels.Length && Menu.SelectedStage.LevelsComplete < Menu.SelectedStage.UnlockNextStageAfterLevel)
		{
			GUI.Label(r_Levels, string.Format("complete {0} more levels to unlock next stage", Menu.SelectedStage.UnlockNextStageAfterLevel - Menu.SelectedStage.LevelsComplete), AppAssets.UIStyles[4]);
		}


		// Back Button
		GUI.enabled = true;

		// The back button appears only deeper than the stage list and leads back to it with depth
		// 2.
		if (ChallengeIndent > 2)
		{
			r_Levels.x = 0;
			r_Levels.width = k_Window_Footer;
			r_Levels.height = k_Window_Footer;
			r_Levels.y = Menu.ScreenHeight - r_Levels.height;
			if (GUI.Button(r_Levels, AppAssets.Textures[17]))
			{
				Menu.Sound_Click();
				Menu.Current.StartCoroutine(LeaveChallengeWithTransition(MenuState.Stages, 2));
			}
		}

		// Closes the panel group.
		GUI.EndGroup();
	}

	#endregion


	#region quickgame

	/// <summary>
	/// Draws the quickgame screen at StagesScreenX over the challenge panel: a title, three
	/// cube-size tabs and the scrolling level list of the selected size. The shared stage field is
	/// pointed at the selected quickgame stage and then used by the list rows.
	/// </summary>
	public override void Draw_Quickgame()
	{
		// Rect and Background
		GUI.color = Menu.c_white_100;
		// The challenge panel is always drawn underneath here; no ChallengeFactor test is made.
		Draw_Challenges();

		GUI.enabled    = true;
		ChallengeRect.x = StagesScreenX;
		GUI.DrawTexture(ChallengeRect, AppAssets.Textures[7]);
		GUI.BeginGroup(ChallengeRect);

		// Title
		r_Quickgame = new Rect(0, 0, ChallengeRect.width, k_Window_TitleBar);
		GUI.Label(r_Quickgame, "Quickgame", AppAssets.UIStyles[5]);


		// Levels
		DrawElement_CubeSize(ref r_Quickgame, "3x3x3", 1, ref AppAssets.Textures[22]);
		DrawElement_CubeSize(ref r_Quickgame, "4x4x4", 2, ref AppAssets.Textures[23]);
		DrawElement_CubeSize(ref r_Quickgame, "5x5x5", 3, ref AppAssets.Textures[24]);

		GUI.enabled = true;

		stage = Menu.SelectedQuickgameStage;
		// The list starts two title-bar heights down (title plus tabs) and fills the screen height
		// minus three title bars.
		r_Quickgame = new Rect(0, k_Window_TitleBar * 2, Menu.ScreenWidthHalf, Menu.ScreenHeight - (k_Window_TitleBar * 3));
		GUI.BeginGroup(r_Quickgame);

		// Scrollable Box 
		stage.scrollMin = k_Stages_BoxHeight * stage.levels.Length - r_Quickgame.height;
		if (Menu.State == MenuState.Quickgame)
		{
			ScrollTouchRect = r_Quickgame;
			// The list rect is relative to the panel group, so StagesScreenX gives the touch
			// area's screen x.
			ScrollTouchRect.x = StagesScreenX;
			scrollMin = stage.scrollMin;
			stage.scroll = scrollVector;
		}

		r_ScrollView.height = r_Quickgame.height + stage.scrollMin;
		r_ScrollView.y = stage.scroll;
		GUILayout.BeginArea(r_ScrollView);

		// Passes 1-based level numbers; the row method subtracts 1 to index the array.
		for (int i = 0; i < stage.levels.Length; i++)
		{
			DrawElement_LevelEntry_Quickgame(ref stage, i + 1);
		}

		GUILayout.EndArea();

		// Scroll Thumb
		if (Menu.State == MenuState.Quickgame && IsSkrolling)
		{
			newVectorPosition.x = (r_Quickgame.width - k_ScrollThumb_Width);
			newVectorPosition.y = -scrollVector / (scrollMin / (r_Quickgame.height - k_ScrollThumb_Height));

			if (newVectorPosition.y < 0) { newVectorPosition.y = 0; }
			if (newVectorPosition.y > r_Quickgame.height - k_ScrollThumb_Height) { newVectorPosition.y = r_Quickgame.height - k_ScrollThumb_Height; }

			GUI.Button(new Rect(newVectorPosition.x, newVectorPosition.y, k_ScrollThumb_Width, k_ScrollThumb_Height), string.Empty, AppAssets.Skin.verticalScrollbarThumb);
		}

		// Closes the list group; the back button below is relative to the panel group.
		GUI.EndGroup();

		// Back Button
		GUI.color = Menu.c_white_100;
		GUI.enabled = true;
		// The back button appears only at depth 2 and leads to the challenge list with depth 1.
		if (ChallengeIndent == 2)
		{
			r_Quickgame.x = 0;
			r_Quickgame.y = Menu.ScreenHeight - k_Window_Footer;
			r_Quickgame.height = k_Window_Footer;
			r_Quickgame.width = k_Window_Footer;
			if (GUIButton(r_Quickgame, AppAssets.Textures[17]))
			{
				Menu.Sound_Click();
				Menu.Current.StartCoroutine(LeaveChallengeWithTransition(MenuState.Challenges, 1));
			}
		}

		// Closes the panel group.
		GUI.EndGroup();
	}

	#endregion


	#region game_complete

	/// <summary>
	/// Draws the level-complete window: a title bar, a vertically centred block with score and
	/// stats, level-complete messages revealed one by one, and the buttons that leave the game. The
	/// buttons stay disabled until every message is shown.
	/// </summary>
	public override void Draw_Game_Complete()
	{
		GUI.enabled = true;

		r_Game_Completed = new Rect(Menu.WindowX, 0, k_Window_Width, HUD.k_BarHeight);
		MenuTools.BoxWithBG(r_Game_Completed);
		// Writes the "level complete" title and, below it, the level or quickgame name into the
		// header rect, moving the rect down as it goes.
		DrawElement_LevelTitle("level complete", ref r_Game_Completed);

		r_Game_Completed.y = HUD.k_ButtonGap + 16;
		// The content area runs from just below the header to 240 px above the bottom, leaving
		// room for the buttons.
		r_Game_Completed.height = Menu.ScreenHeight - 240f;

		GUILayout.BeginArea(r_Game_Completed);

		// Flexible space before and after the content centres the block vertically in the area.
		GUILayout.FlexibleSpace();

		GUILayout.BeginVertical(AppAssets.UIStyles[26]);
		// Style 25 is shared, so its font is switched only for the heading and set back for the
		// lines after it.
		AppAssets.UIStyles[25].font = AppAssets.Fonts[1];
		GUILayout.Label("STATS", AppAssets.UIStyles[25]);
		AppAssets.UIStyles[25].font = AppAssets.Fonts[0];
		// A new best score is shown in dark green with different wording; the colour is reset
		// right after.
		if (Game.Result_NewBestScore)
		{
			GUI.color = Menu.c_darkGreen;
			GUILayout.Label("new top score: " + Game.CurrentLevel.lastScore.ScoreString, AppAssets.UIStyles[25]);
			GUI.color = Menu.c_white_100;
		}
		else
		{
			GUILayout.Label("your score: " + Game.CurrentLevel.lastScore.ScoreString, AppAssets.UIStyles[25]);
		}
		AppAssets.UIStyles[25].font = AppAssets.Fonts[0];
		GUILayout.Label(Game.CurrentLevel.lastScore.ToBlock_iPhone(), AppAssets.UIStyles[25]);
		GUILayout.EndVertical();



		GUILayout.Space(16);

		// Every message slot always takes space: slots not yet revealed reserve 42 px, so the
		// block does not jump as messages appear.
		for (int i = 0; i < Menu.LevelCompleteMessagesMax; i++)
		{
			if (i >= Menu.LevelCompleteMessagesShown)
			{
				GUILayout.Space(42);
				continue;
			}
			// The messages are read from an untyped collection, so each entry is cast to string.
			string msg = (string)Menu.LevelCompleteMessages[i];
			GUILayout.Label(msg, AppAssets.DeviceStyles[1]);
			GUILayout.Space(8);
		}

		// Lite //////////////////////////////////////////////////

		if (App.IsLiteEdition)
		{
			// In the lite edition extra content is drawn 8 px below the last laid-out element, and
			// a line of matching height is reserved so the centring accounts for it.
			Rect
				rect = GUILayoutUtility.GetLastRect();

			rect.y = rect.y + 8 + rect.height;

			LiteAppController.Draw_GameComplete(rect);

			GUILayout.Space(LiteAppController.k_Line_Height);
		}

		// Lite //////////////////////////////////////////////////
		GUILayout.FlexibleSpace();
		GUILayout.EndArea();

		r_Game_Completed.x = Menu.WindowX;
		r_Game_Completed.width = k_Window_Width;
		r_Game_Completed.y = Menu.ScreenHeight - k_Window_Footer;
		r_Game_Completed.height = k_Window_Footer;

		// Buttons are enabled only once the shown count reaches the maximum; the later narrowing
		// steps only ever turn this off, never on.
		GUI.enabled = Menu.LevelCompleteMessagesShown >= Menu.LevelCompleteMessagesMax;

		if (!Game.isQuickgameMode)
		{
			// In challenge mode, while levels remain, there is a back button at the footer and,
			// above it, either a next-level or a next-stage button.
			if (!Game.Result_AllLevelsComplete)
			{
				// Back Button
				r_Game_Completed.y = Menu.ScreenHeight - k_Window_Footer;
				r_Game_Completed.x = Menu.WindowX;
				if (DrawElement_LineButton(ref r_Game_Completed, "back to menu", AppAssets.Textures[18])&& !Menu.LockedAction)
				{
					// The action is locked before the menu change so that further clicks during
					// the transition do nothing.
					Menu.LockAction = true;
					Menu.Sound_Click();
					Menu.QuitGameToStage();
				}

				// Within a stage the next level is offered but disabled while it is locked.
				if (!Game.CurrentLevel.lastLevelOfStage)
				{
					r_Game_Completed.y = Menu.ScreenHeight - (HUD.k_ButtonGap + HUD.k_ButtonHeight);
					r_Game_Completed.x = Menu.WindowX;
					// Narrowed only when already enabled, so the message gate still wins.
					if (GUI.enabled) { GUI.enabled = !Game.CurrentLevel.NextLevel.locked; }
					if (DrawElement_LineButton(ref r_Game_Completed, "next level", AppAssets.Textures[16])&& !Menu.LockedAction)
					{
						Menu.LockAction = true;
						Menu.Sound_Click();
						Menu.ContinueToNextLevel();
					}
				}
				else if (Game.CurrentStage.NextStage != null && !Game.CurrentStage.NextStage.locked)
				{
					r_Game_Completed.y = Menu.ScreenHeight - (HUD.k_ButtonGap + HUD.k_ButtonHeight);
					r_Game_Completed.x = Menu.WindowX;
					if (GUI.enabled) { GUI.enabled = Game.CurrentLevel.NextLevel != null; }
					if (DrawElement_LineButton(ref r_Game_Completed, "next stage", AppAssets.Textures[16])&& !Menu.LockedAction)
					{
						Menu.LockAction = true;
						Menu.Sound_Click();
						Menu.ContinueToNextLevel();
					}
				}
			}
			else
			{
				// When every level is complete a single button leads back to the challenge list.
				r_Game_Completed.y = Menu.ScreenHeight - HUD.k_ButtonGap;
				r_Game_Completed.x = Menu.WindowX;
				if (DrawElement_LineButton(ref r_Game_Completed, "continue to menu", AppAssets.Textures[18])&& !Menu.LockedAction)
				{
					Menu.LockAction = true;
					Menu.Sound_Click();
					Menu.QuitGameToChallenges();
				}
			}
		}
		else
		{
			// Quickgames always return to the quickgame list.
			r_Game_Completed.x = Menu.WindowX;
			r_Game_Completed.y = Menu.ScreenHeight - HUD.k_ButtonHeight;
			if (DrawElement_LineButton(ref r_Game_Completed, "back to menu", AppAssets.Textures[18]) && !Menu.LockedAction)
			{
				Menu.LockAction = true;
				Menu.Sound_Click();
				Menu.QuitGameToQuickgame();
			}
		}

		// Leaves the GUI enabled for whatever draws after this window.
		GUI.enabled = true;
	}

	#endregion


	#region statistics

	/// <summary>
	/// Draws the statistics window at Menu.WindowX: a title, then rows of label and value in a list
	/// area, with a back button at the bottom-left. It opens the window group, the list group and a
	/// scroll-view group, and closes them in reverse order.
	/// </summary>
	public override void Draw_Statistics()
	{
		// Menu.WindowEnabled disables the controls, including the back button, whenever it is
		// false.
		GUI.enabled = Menu.WindowEnabled;
		Menu.r_Window.x = Menu.WindowX;
		GUI.DrawTexture(Menu.r_Window, AppAssets.Textures[6]);
		GUI.BeginGroup(Menu.r_Window);

		r_Statistics = new Rect(0, 0, k_Window_Width, Menu.ScreenHeight);
		r_Statistics.height = k_Window_Header;
		GUI.Label(r_Statistics, UI_Statistics_Title, AppAssets.UIStyles[21]);
		r_Statistics.y += k_Window_Header;
		// The list fills the window between header and footer.
		r_Statistics.height = Menu.ScreenHeight - k_Window_Header - k_Window_Footer;

		GUI.BeginGroup(r_Statistics);

		// This evaluates to 0, so the scroll range is empty and the scroll view has the same
		// height as the visible area.
		Scroll_Statistics_Min = r_Statistics.height - r_Statistics.height;
		if (Menu.State == MenuState.Statistics)
		{
			ScrollTouchRect = r_Statistics;
			ScrollTouchRect.x = Menu.r_Window.x;
			scrollMin = Scroll_Statistics_Min;
			Scroll_Statistics = scrollVector;
		}

		r_ScrollView.height = r_Statistics.height + Scroll_Statistics_Min;
		r_ScrollView.y = Scroll_Statistics;
		GUI.BeginGroup(r_ScrollView);

		// Rows are positioned from the top of the scroll view; each row advances y by hand,
		// because the row helper does not move the rect.
		r_Statistics.y = 0;

		GUI.Box(r_Statistics, string.Empty, AppAssets.Skin.scrollView);

		GUI.Label(r_Statistics, "base stats", AppAssets.UIStyles[7]);
		// Section headings advance by k_Statistics_Header, rows within a section by
		// k_Statistics_LineHeight, and k_Statistics_LineGap separates groups of rows.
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

		// Closes the scroll view; the thumb is drawn in list-group coordinates.
		GUI.EndGroup();

		if (Menu.State == MenuState.Statistics && IsSkrolling)
		{
			newVectorPosition.x = (r_Statistics.width - k_ScrollThumb_Width);
			newVectorPosition.y = -scrollVector / (scrollMin / (r_Statistics.height - k_ScrollThumb_Height));

			if (newVectorPosition.y < 0) { newVectorPosition.y = 0; }
			if (newVectorPosition.y > r_Statistics.height - k_ScrollThumb_Height) { newVectorPosition.y = r_Statistics.height - k_ScrollThumb_Height; }

			GUI.Button(new Rect(newVectorPosition.x, newVectorPosition.y, k_ScrollThumb_Width, k_ScrollThumb_Height), string.Empty, AppAssets.Skin.verticalScrollbarThumb);
		}

		// Closes the list group; the back button is relative to the window group.
		GUI.EndGroup();

		r_Statistics.x = 0;
		r_Statistics.y = Menu.ScreenHeight - k_Window_Footer;
		r_Statistics.width = k_Window_Footer;
		r_Statistics.height = k_Window_Footer;
		if (GUIButton(r_Statistics, AppAssets.Textures[17]))
		{
			Menu.Sound_Click();
			Menu.Current.StartCoroutine(Menu.LeaveMenuStateWithTransition(MenuState.Main));
		}

		GUI.enabled = true;
		// Closes the window group opened at the start.
		GUI.EndGroup();

		GUI.enabled = true;
	}

	#endregion


	#region achievements

	/// <summary>
	/// Draws the achievements window: four trophy rows in a scrolling list with a back button,
	/// using the same three-level group nesting as the statistics window.
	/// </summary>
	public override void Draw_Achievements()
	{
		// Background
		GUI.enabled = Menu.WindowEnabled;
		Menu.r_Window.x = Menu.WindowX;
		GUI.DrawTexture(Menu.r_Window, AppAssets.Textures[6]);
		GUI.BeginGroup(Menu.r_Window);

		// Title
		r_Achievements = new Rect(0, 0, Menu.ScreenWidthHalf, k_Window_Header);
		GUI.Label(r_Achievements, UI_Achievements_Title, AppAssets.UIStyles[21]);


		// Start Scroll 
		r_Achievements.y = k_Window_Header;
		r_Achievements.height = Menu.ScreenHeight - k_Window_Header - k_Window_Footer;
		GUI.BeginGroup(r_Achievements);

		// Achivements List
		Scroll_Achievements_Min = 4 * k_Achievements_Line - r_Achievements.height;
		if (Menu.State == MenuState.Achievements)
		{
			ScrollTouchRect = r_Achievements;
			ScrollTouchRect.x = Menu.r_Window.x;
			scrollMin = Scroll_Achievements_Min;
			Scroll_Achievements = scrollVector;
		}

		r_ScrollView.height = r_Achievements.height + Scroll_Achievements_Min;
		r_ScrollView.y = Scroll_Achievements;
		GUI.BeginGroup(r_ScrollView);

		// Each trophy call moves the rect down by one line and restores its x and width, so the
		// four calls stack without extra arithmetic.
		r_Achievements.y = 0;

		// Fixed order: moves, turns, time, combination.
		DrawElement_Trophy(ref r_Achievements, "movement trophy", AppAssets.Textures[46], Trophy.Moves);
		DrawElement_Trophy(ref r_Achievements, "combination trophy", AppAssets.Textures[47], Trophy.Turns);
		DrawElement_Trophy(ref r_Achievements, "beat-the-clock trophy", AppAssets.Textures[45], Trophy.Time);
		DrawElement_Trophy(ref r_Achievements, "triple trophy", AppAssets.Textures[48], Trophy.Combi);


		GUI.EndGroup();

		// Scroll Thumb
		if (Menu.State == MenuState.Achievements && IsSkrolling)
		{
			newVectorPosition.x = (r_Achievements.width - k_ScrollThumb_Width);
			newVectorPosition.y = -scrollVector / (scrollMin / (r_Achievements.height - k_ScrollThumb_Height));

			if (newVectorPosition.y < 0) { newVectorPosition.y = 0; }
			if (newVectorPosition.y > r_Achievements.height - k_ScrollThumb_Height) { newVectorPosition.y = r_Achievements.height - k_ScrollThumb_Height; }

			GUI.Button(new Rect (newVectorPosition.x, newVectorPosition.y, k_ScrollThumb_Width, k_ScrollThumb_Height), string.Empty, AppAssets.Skin.verticalScrollbarThumb);
		}

		// Closes the list group; the back button is relative to the window group.
		GUI.EndGroup();

		// Back Button
		r_Achievements.x = 0;
		r_Achievements.y = Menu.ScreenHeight - k_Window_Footer;
		r_Achievements.height = k_Window_Footer;
		r_Achievements.width = k_Window_Footer;
		if (GUIButton(r_Achievements, AppAssets.Textures[17]))
		{
			Menu.Sound_Click();
			Menu.Current.StartCoroutine(Menu.LeaveMenuStateWithTransition(MenuState.Main));
		}

		// Closes the window group.
		GUI.EndGroup();

		GUI.enabled = true;
	}

	#endregion


	#region profile

	/// <summary>
	/// Draws the profile picker as a centred card over a dimmed screen. Arrows step
	/// Profile.selectedID through 1 to Profile.MaxProfiles, and the card offers use, delete or
	/// create for the selected slot and shows its progress. The whole screen fades with
	/// Menu.WindowFactor.
	/// </summary>
	public override void Draw_Profile()
	{
		GUI.enabled = Menu.WindowEnabled;
		// A 512 x 240 card centred on screen and raised 2 px: x = (ScreenWidth - 512) / 2, y =
		// (ScreenHeight - 240) / 2 - 2.
		r_Profiles = new Rect((Menu.ScreenWidth - (256 * 2)) / 2, (Menu.ScreenHeight - (120 * 2)) / 2 - 2, 512, 240);
		r_Profiles_BG = r_Profiles;
		Menu.GUIColor = GUI.color;
		// Only the alpha is taken from the window factor, clamped to 0 to 1, so the current tint
		// is kept while the screen fades.
		Menu.GUIColor.a = Mathf.Clamp01(Menu.WindowFactor);
		GUI.color = Menu.GUIColor;
		GUI.DrawTexture(Menu.ScreenRectFull, AppAssets.Textures[2]);
		GUI.DrawTexture(Menu.ScreenRectFull, AppAssets.Textures[50]);

		r_Profiles_BG.x = 0;
		// The opaque band spans the full width from 16 px above the card to 32 px below it (height
		// plus 48).
		r_Profiles_BG.y -= 16;
		r_Profiles_BG.height += 48;
		r_Profiles_BG.width = Menu.ScreenWidth;
		MenuTools.BoxOpaque(r_Profiles_BG);
		r_Profiles_BG = r_Profiles;
		MenuTools.Box(r_Profiles);
		MenuTools.BoxOutlined(r_Profiles);

		// The left arrow is 192 px wide with a 16 px gap to the card, hence card x minus 208.
		r_Settings_Btns = new Rect(r_Profiles.x - 208, r_Profiles.y, 192, 240);
		// The arrow exists only above the first slot, so the id cannot drop below 1; the right
		// arrow stops at MaxProfiles the same way.
		if (Profile.selectedID > 1 && GUI.Button(r_Settings_Btns, AppAssets.Textures[41], AppAssets.UIStyles[40]) && !UIDialog.IsVisible)
		{
			Menu.Sound_Click();
			Profile.selectedID--;
		}
		r_Settings_Btns = new Rect(r_Profiles.x + r_Profiles.width +  + 16, r_Profiles.y, 192, 240);
		if (Profile.selectedID < Profile.MaxProfiles && GUI.Button(r_Settings_Btns, AppAssets.Textures[42], AppAssets.UIStyles[40]) && !UIDialog.IsVisible)
		{
			Menu.Sound_Click();
			Profile.selectedID++;
		}

		// The card contents are drawn 1 px inside the outline.
		r_Profiles.x++; r_Profiles.y++; r_Profiles.width-=2; r_Profiles.height-=2;
		r_Settings_Btns = r_Profiles;
		// A background strip from 36 px below the top that leaves 68 px clear at the bottom of the
		// card.
		r_Settings_Btns.y += 36;
		r_Settings_Btns.height -= 104;
		GUI.DrawTexture(r_Settings_Btns, AppAssets.Textures[2]);

		GUILayout.BeginArea(r_Profiles);

		GUILayout.BeginHorizontal();

		if (Profile.Selected.enabled)
		{
			// Selected ids index the colour list directly; an empty slot uses entry 0 instead.
			GUILayout.Label(Menu.Current.colors[Profile.selectedID], AppAssets.UIStyles[35]);
			GUI.Label(GUILayoutUtility.GetLastRect(), "#" + Profile.selectedID, AppAssets.UIStyles[38]);
			GUILayout.Label(Profile.Selected.name, AppAssets.UIStyles[36]);
		}
		else
		{
			GUILayout.Label(Menu.Current.colors[0], AppAssets.UIStyles[35]);
			// onNormal.textColor is used as a place to keep the style's normal colour while the
			// slot number is drawn in white, and the normal colour is put back right after;
			// onNormal keeps the saved value afterwards.
			AppAssets.UIStyles[38].onNormal.textColor = AppAssets.UIStyles[38].normal.textColor;
			AppAssets.UIStyles[38].normal.textColor = Menu.c_white_95;
			GUI.Label(GUILayoutUtility.GetLastRect(), "#" + Profile.selectedID, AppAssets.UIStyles[38]);
			AppAssets.UIStyles[38].normal.textColor = AppAssets.UIStyles[38].onNormal.textColor;
			GUILayout.Label("empty slot", AppAssets.UIStyles[36]);
		}

		GUILayout.EndHorizontal();

		// The card rect is kept for the dot row and the progress bars placed below.
		r_Profiles_Box = r_Profiles;
		GUILayout.FlexibleSpace();

		// The active profile shows only a notice; other slots get buttons.
		if (Profile.currentID == Profile.selectedID)
		{
			GUILayout.Label("profile is active", AppAssets.UIStyles[41]);
		}
		else
		{
			GUILayout.BeginHorizontal(AppAssets.UIStyles[41]);
			GUILayout.FlexibleSpace();
			// An existing profile can be deleted or made active; an empty slot can only be
			// created.
			if (Profile.Selected.enabled)
			{
				GUI.enabled = !(Profile.selectedID == Profile.currentID);
				if (GUILayout.Button(UI_Profile_Delete, AppAssets.UIStyles[39]) && !UIDialog.IsVisible)
				{
					Menu.Sound_Click();
					Menu.LockAction = false;
					ProfileTools.DeleteProfile(Profile.selectedID);
				}
				GUI.enabled = true;
				if (GUILayout.Button(UI_Profile_Use, AppAssets.UIStyles[39]) && !UIDialog.IsVisible)
				{
					Menu.Sound_Click();
					ProfileTools.SelectProfile();
				}
			}
			else
			{
				if (GUILayout.Button(UI_Profile_Create, AppAssets.UIStyles[39]) && !UIDialog.IsVisible)
				{
					Menu.Sound_Click();
					ProfileTools.CreateProfile(Profile.selectedID);
				}
			}
			GUILayout.EndHorizontal();
		}

		GUILayout.EndArea();

		// A 42 px strip directly below the card holds one dot per profile slot.
		r_Profiles_Box.y += r_Profiles_Box.height;
		r_Profiles_Box.height = 42;
		GUILayout.BeginArea(r_Profiles_Box);

		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		for (int i = 0; i < Profile.MaxProfiles; i++)
		{
			// Slot ids are 1-based, so dot i is highlighted when selectedID equals i + 1.
			GUI.color = Profile.selectedID == i + 1 ? Menu.c_white_80 : Menu.c_white_40;
			GUILayout.Label(AppAssets.Textures[55], AppAssets.UIStyles[37]);
		}
		GUI.color = Menu.c_white_100;
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();

		GUILayout.EndArea();

		// The back-button band sits 168 px below the screen centre; the button itself is 512 px
		// wide and centred.
		r_Profiles = new Rect(0, (Menu.ScreenHeightHalf + 128) + 40, Menu.ScreenWidth, 72);
		MenuTools.BoxOpaque(r_Profiles);

		r_Profiles.x = Menu.ScreenWidthHalf - 256;
		r_Profiles.width = 512;

		if (GUIButton(r_Profiles, DeviceSpecificMenu.UI_Dialog_Back, AppAssets.UIStyles[34]) && !UIDialog.IsVisible)
		{
			Menu.Sound_Click();
			Menu.LockAction = false;
			Menu.Current.StartCoroutine(Menu.LeaveMenuStateWithTransition(MenuState.Main));
		}

		// The progress block is drawn disabled for an empty slot.
		GUI.enabled = Profile.Selected.enabled;
		r_Profiles_Box.x += 32;
		r_Profiles_Box.width -= 64;
		// Placed relative to the un-inset card rect and narrowed by 32 px on each side.
		r_Profiles_Box.y = r_Profiles_BG.y + 114;
		r_Profiles_Box.height = 18;

		// The bar sits 24 px above the box position and is inset 1 px inside its frame.
		r_ProgressBar1 = r_Profiles_Box;
		r_ProgressBar1.y -= 24;
		GUI.Box(r_ProgressBar1, string.Empty, AppAssets.UIStyles[2]);
		r_ProgressBar1.x++;
		r_ProgressBar1.y++;
		r_ProgressBar1.width -= 2;
		r_ProgressBar1.height -= 2;

		r_ProgressBar2 = r_ProgressBar1;
		// Both fills start from the same inset rect and scale its width, so the two bars overlap
		// and each value is used as a fraction of the track.
		r_ProgressBar1.width *= Profile.Selected.DisplayProgress;
		GUI.DrawTexture(r_ProgressBar1, AppAssets.Textures[4]);

		r_ProgressBar2.width *= Profile.Selected.DisplayStageProgress;
		GUI.DrawTexture(r_ProgressBar2, AppAssets.Textures[4]);

		r_Profiles_Box.height = 36;
		r_Profiles_Box.y = r_ProgressBar1.y - 14;
		AppAssets.Skin.label.font = AppAssets.Fonts[0];
		// The skin's label alignment is shared, so it is restored to UpperCenter after each label
		// that changes it.
		AppAssets.Skin.label.alignment = TextAnchor.MiddleRight;
		GUI.Label(r_Profiles_Box, Profile.Selected.ProgressInPercent);
		AppAssets.Skin.label.alignment = TextAnchor.UpperCenter;

		r_Profiles_Box.y = r_ProgressBar1.y + 14;
		r_Profiles_Box.x -= 8;
		r_Profiles_Box.width += 20;
		AppAssets.Skin.label.font = AppAssets.Fonts[2];
		AppAssets.Skin.label.alignment = TextAnchor.MiddleLeft;
		// Arguments are picked out of order so the text reads completed/all levels and
		// completed/all stages.
		GUI.Label(r_Profiles_Box, string.Format("{2}/{1} levels and {3}/{0} stages complete", Profile.AllStagesCount, Profile.AllLevelsCount, Profile.Selected.AllLevelsCompleted, Profile.Selected.AllStagesCompleted));
		GUI.enabled = true;
	}

	#endregion


	#region settings

	/// <summary>
	/// Draws the settings dialog over a dimmed screen: a centred row of three toggles (sound,
	/// music, colour-blind mode) and a back button that saves the changes and closes the dialog.
	/// </summary>
	public override void Draw_Settings()
	{
		Menu.GUIColor = GUI.color;
		// The dialog fades with its own factor, clamped to 0 to 1.
		Menu.GUIColor.a = Mathf.Clamp01(Menu.SettingsDialogFactor);
		GUI.color = Menu.GUIColor;
		GUI.DrawTexture(Menu.ScreenRectFull, AppAssets.Textures[2]);
		GUI.DrawTexture(Menu.ScreenRectFull, AppAssets.Textures[50]);

		// top - slider
		r_Settings = new Rect(0, (Menu.ScreenHeight - (k_Settings_Btn + 4)) / 2, Menu.ScreenWidth, k_Settings_Btn);
		MenuTools.BoxOpaque(r_Settings);

		// Three square buttons centred as a group: the first starts at (ScreenWidth - 3 x
		// k_Settings_Btn) / 2 and each following one moves right by one button width.
		r_Settings.x = (Menu.ScreenWidth - (3 * k_Settings_Btn)) / 2f;
		r_Settings.width = k_Settings_Btn;
		if (GUIButton(r_Settings, Menu.settingsSound, AppAssets.UIStyles[33]))
		{
			Menu.Sound_Click();
			// Each toggle flips its setting and applies it at once; nothing is saved until the
			// back button is pressed.
			Settings.Sound = !Settings.Sound;
			Settings.Apply_Sound();
		}
		r_Settings.x += k_Settings_Btn;
		// Music can be switched only while sound is on and no iPod music is playing.
		GUI.enabled = Settings.Sound && !Settings.hasiPodMusic;
		if (GUIButton(r_Settings, Menu.settingsMusic, AppAssets.UIStyles[33]))
		{
			Menu.Sound_Click();
			Settings.Music = !Settings.Music;
			Settings.Apply_Music();
		}
		GUI.enabled = true;

		r_Settings.x += k_Settings_Btn;
		if (GUI.Button(r_Settings, Menu.settingsColorblind, AppAssets.UIStyles[33]))
		{
			Menu.Sound_Click();
			Settings.ColorblindMode = !Settings.ColorblindMode;
			Settings.Apply_ColorblindMode();
		}
		
		// The back band sits below the toggle row: half a button height plus 28 px past the
		// screen's vertical centre.
		r_Settings = new Rect(0, Menu.ScreenHeightHalf + (k_Settings_Btn / 2) + 28, Menu.ScreenWidth, 72);
		MenuTools.BoxOpaque(r_Settings);

		r_Settings.height = 72;
		r_Settings.width = k_Settings_Btn * 2;
		// x is centred for a width of 2 x k_Settings_Btn, and the width is then set to 512.
		r_Settings.x = (Menu.ScreenWidth - r_Settings.width) / 2;

		r_Settings.width = 512;

		if (GUIButton(r_Settings, DeviceSpecificMenu.UI_Dialog_Back, AppAssets.UIStyles[34]))
		{
			Menu.Sound_Click();
			// Closing saves the changes, hides the dialog and releases the action lock.
			Settings.SaveChanges();
			Menu.ShowSettingsDialog = false;
			Menu.LockAction = false;
		}

	}

	#endregion


	#region subcells

	/// <summary>
	/// Draws one challenge entry in the challenge list: its picture, a lock overlay or a select
	/// button, and for the two non-quickgame challenges either a progress block or a start prompt.
	/// r is the entry rect in scroll-view coordinates.
	/// </summary>
	public override void DrawElement_Challenge(ref Rect r, int id)
	{
		Challenge
			cC = Challenge.All[id];


		// The text and progress box starts 158 px into the entry and is 290 px wide; its y is set
		// relative to r.y below.
		r_Challanges_Box.x = 158;
		r_Challanges_Box.y = 0;
		r_Challanges_Box.width = 290;
		r_Challanges_Box.height = 0;


		// Background Image
		if (Challenge.CurrentID < 0)
		{
			GUI.color = Menu.c_white_100;
		}
		else
		{
			GUI.color = Challenge.CurrentID == id ? Menu.c_white_100 : Menu.c_gray;
		}
		GUI.DrawTexture(r, AppAssets.ChallangeTextures[id]);

		// A locked entry gets the overlay and nothing else: no button, no progress.
		if (!cC.Unlocked)
		{
			GUI.DrawTexture(r, AppAssets.Textures[8]);
			return;
		}


		// Background Button
		if (Challenge.CurrentID != id)
		{
			if (GUIButton(r, string.Empty))
			{
				Do_SelectChallange(id);
			}
		}


		// Progress bar
		if (id < Challenge.k_QuickgameID)
		{
			r_Challanges_Box.y = r.y + 146;

			// Entries already played show progress; unplayed ones show a start prompt.
			if (cC.LevelsPlayed > 0)
			{
				// The bar is 18 px high and its top is 122 px below the entry top (146 - 24),
				// inset 1 px inside its frame.
				r_Challanges_Box.height = 18;
				r_ProgressBar1 = r_Challanges_Box;
				r_ProgressBar1.y -= 24;
				GUI.Box(r_ProgressBar1, string.Empty, AppAssets.UIStyles[2]);
				r_ProgressBar1.x++;
				r_ProgressBar1.y++;
				r_ProgressBar1.width -= 2;
				r_ProgressBar1.height -= 2;

				r_ProgressBar2 = r_ProgressBar1;

				// The shown progress climbs toward the real value at 25 per second and is capped
				// at 100; from 0 to 60 that takes 2.4 s.
				if (cC.CurrentProgress < cC.Progress) { cC.CurrentProgress = Mathf.Min(100, cC.CurrentProgress + Time.deltaTime * 25); }
				r_ProgressBar1.width *= cC.DisplayProgress;
				GUI.DrawTexture(r_ProgressBar1, AppAssets.Textures[4]);
				
				// A second fill from the same start shows the unlock progress over the overall
				// progress.
				r_ProgressBar2.width *= cC.UnlockProgress;
				GUI.DrawTexture(r_ProgressBar2, AppAssets.Textures[4]);

				r_Challanges_Box.y = r_ProgressBar1.y - 20;
				r_Challanges_Box.height = 42;
				AppAssets.Skin.label.font = AppAssets.Fonts[0];
				AppAssets.Skin.label.alignment = TextAnchor.MiddleRight;
				GUI.Label(r_Challanges_Box, cC.ProgressInPercent);
				AppAssets.Skin.label.alignment = TextAnchor.UpperCenter;

				r_Challanges_Box.y = r_ProgressBar1.y + 14;
				// The count text is shifted 8 px left and widened by 20 px so the longer line
				// fits.
				r_Challanges_Box.x -= 8;
				r_Challanges_Box.width += 20;
				AppAssets.Skin.label.font = AppAssets.Fonts[2];
				AppAssets.Skin.label.alignment = TextAnchor.MiddleLeft;
				GUI.Label(r_Challanges_Box, string.Format("{2}/{1} levels and {3}/{0} stages complete", cC.StagesCount, cC.LevelsCount, cC.LevelsCompleted, cC.StagesCompleted));
			}
			else
			{
				// The start prompt uses its own box, 285 x 55, from 110 px below the entry top.
				r_Challanges_Box.x = 165;
				r_Challanges_Box.y = r.y + 110;
				r_Challanges_Box.height = 55;
				r_Challanges_Box.width = 285;
				AppAssets.Skin.label.font = AppAssets.Fonts[3];
				AppAssets.Skin.label.alignment = TextAnchor.MiddleLeft;
				GUI.Label(r_Challanges_Box, App.Current.Localisation.k_BTN_Challenge_Start);
				AppAssets.Skin.label.alignment = TextAnchor.UpperCenter;

				GUI.Label(r_Challanges_Box, AppAssets.Textures[16], AppAssets.UIStyles[15]);

			}
		}
	}

	/// <summary>
	/// Draws one stage row with GUILayout, either as a locked strip or as a coloured row with an
	/// animated progress bar and a select button. It writes the shared stage, lastRect and
	/// customRect fields, and sets the skin's label alignment on entry and restores it on exit.
	/// </summary>
	public override void DrawElement_Stage(ref LevelStage[] stages, int stageID)
	{
		stage = stages[stageID];


		// Selected stage ids are 1-based (stageID + 1). With one selected, the others are greyed
		// and their colours halved; with none selected every row is at full strength.
		if (Menu.SelectedStageID > 0)
		{
			Stage_Color = (Menu.SelectedStageID == stageID + 1) ? Menu.c_white_100 : Menu.c_gray;
			Stage_ColorFac = (Menu.SelectedStageID == stageID + 1) ? 1 : 0.5f;
		}
		else
		{
			Stage_Color = Menu.c_white_100;
			Stage_ColorFac = 1;
		}
		AppAssets.Skin.label.alignment = TextAnchor.MiddleRight;
		GUI.color = Stage_Color;

		// A locked stage gets a layout box with a half-strength colour strip and its title with a
		// lock icon; it has no button.
		if (stage.locked)
		{
			GUILayout.Box(string.Empty, AppAssets.UIStyles[11]);

			// COLOR AND TITLE //
			lastRect = GUILayoutUtility.GetLastRect();
			customRect = lastRect;
			GUI.color = stage.uiColor * 0.5f;
			// The strip is inset 1 px horizontally inside the box.
			customRect.x++;
			customRect.width -= 2;
			GUI.DrawTexture(customRect, AppAssets.Textures[9]);
			GUI.color = Stage_Color;

			// The label rect is moved 160 px left and 5 px down from the box.
			lastRect.x -= 160;
			lastRect.y += 5;
			GUI.Label(lastRect, new GUIContent(stage.lockedTitle + " - locked", AppAssets.Textures[28]));
		}
		else
		{
			GUILayout.BeginHorizontal(AppAssets.UIStyles[11]);
			// Color Label
			GUILayout.Label(string.Empty, AppAssets.UIStyles[12]);
			lastRect = GUILayoutUtility.GetLastRect();
			customRect = lastRect;

			GUI.color = stage.uiColor * Stage_ColorFac;
			GUI.DrawTexture(customRect, AppAssets.Textures[9]);
			GUI.color = Stage_Color;
			// Label
			GUI.Label(customRect, stage.title, AppAssets.UIStyles[12]);

			// Progress Bar
			customRect.x += 25;
			customRect.y += 72;
			customRect.width = 320;
			r_ProgressBar1 = customRect;
			r_ProgressBar1.width = 320;
			r_ProgressBar1.height = 20;
			GUI.Box(r_ProgressBar1, string.Empty, AppAssets.UIStyles[2]);
			r_ProgressBar1.x++;
			r_ProgressBar1.y++;
			r_ProgressBar1.width -= 2;
			r_ProgressBar1.height -= 2;

			r_ProgressBar2 = r_ProgressBar1;

			// The shown progress climbs at 25 per second until it reaches the real value; once it
			// is no longer below and above 99, it snaps to 100.
			if (stage.CurrentProgress < stage.Progress) { stage.CurrentProgress += Time.deltaTime * 25; }
			else if (stage.CurrentProgress > 99)
			{
				stage.CurrentProgress = 100;
				// HighlightCompleted makes the completion flash and sound happen only once per
				// stage.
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
			r_ProgressBar1.y -= 22;
			r_ProgressBar1.height = 42;
			r_ProgressBar1.width = 320;
			AppAssets.Skin.label.font = AppAssets.Fonts[0];
			GUI.Label(r_ProgressBar1, stage.ProgressInPercent);

			// The highlight is drawn every frame and dropped once it has peaked and faded below 5%
			// alpha.
			if (stage.Highlight != null)
			{
				stage.Highlight.Draw(AppAssets.Textures[4]);

				if (stage.Highlight.peaked && stage.Highlight.alpha < 0.05f)
				{
					stage.Highlight = null;
				}
			}

			GUILayout.EndHorizontal();

			// Rows other than the selected one get a full-row select button laid over them.
			if (Menu.SelectedStageID != stageID + 1)
			{
				lastRect = GUILayoutUtility.GetLastRect();
				if (GUIButton(lastRect, AppAssets.Textures[16], AppAssets.UIStyles[15]))
				{
					Do_SelectStage(stageID);
				}
			}
		}
		// Restores the skin alignment changed at the start; both branches reach here.
		AppAssets.Skin.label.alignment = TextAnchor.UpperCenter;
	}
	/// <summary>
	/// Draws a text line with an icon and lays an invisible button over the same rect; it returns
	/// true only on a click while no action is locked.
	/// </summary>
	public override bool DrawElement_LineButton(ref Rect rect, string text, Texture2D tex)
	{
		bool
			retVal = false;

		GUI.Label(rect, text, AppAssets.UIStyles[28]);
		GUI.Label(rect, tex, AppAssets.UIStyles[27]);

		if (GUIButton(rect, string.Empty, AppAssets.UIStyles[1]) && !Menu.LockedAction)
		{
			retVal = true;
		}
		return retVal;
	}

	/// <summary>
	/// Draws one level row of the stage list with its play and completion counts and earned
	/// trophies, and lays a start button over the row. lvl is the 0-based index into the stage's
	/// levels.
	/// </summary>
	public override void DrawElement_LevelEntry(LevelStage stage, int lvl)
	{
		level = stage.levels[lvl];
		GUI.color = Menu.c_white_100;
		// Locked levels show only their number and a lock icon, and return before BeginHorizontal
		// so no layout group is left open.
		if (level.locked)
		{
			GUILayout.Label(new GUIContent(level.DisplayNumber, AppAssets.Textures[28]), AppAssets.UIStyles[13]);
			return;
		}


		// Begin
		GUILayout.BeginHorizontal(AppAssets.UIStyles[13]);
		GUILayout.Label(level.DisplayTitle, AppAssets.UIStyles[16]);


		// More Stats
		lastRect = GUILayoutUtility.GetLastRect();

		// The size text is placed 18 px down and 80 px right of the title, right-aligned; the x
		// shift is undone afterwards.
		lastRect.y += 18;
		lastRect.x += 80;
		GUI.color = Menu.c_gray;
		AppAssets.Skin.label.font = AppAssets.Fonts[3];
		AppAssets.Skin.label.alignment = TextAnchor.UpperRight;
		GUI.Label(lastRect, level.DisplaySize);

		GUI.color = Menu.c_white_100;


		lastRect.x -= 80;

		// The status lines are indented 15 px and drawn 2 px lower; customRect holds the second
		// line, 24 px below.
		lastRect.x += 15;
		lastRect.width -= 15;
		lastRect.y += 2;

		customRect = lastRect;
		customRect.y += 24;
		// Three cases: played but never completed (red), never played, and played and completed.
		if (level.completedCount < 1 && level.playCount > 0)
		{
			GUI.color = Color.red;
			lastRect.y += 12;
			GUI.Label(lastRect, "played: " + level.playCount + "x  -  not yet completed", AppAssets.UIStyles[18]);
			GUI.color = Menu.c_white_100;
		}
		else if (level.playCount < 1)
		{
			lastRect.y += 16;
			GUI.Label(lastRect, "not yet played", AppAssets.UIStyles[18]);
			GUI.color = Menu.c_white_100;
		}
		else
		{
			// In this branch playCount and completedCount are both at least 1.
			GUI.color = level.completedCount > 0 ? Color.green : Color.red;
			GUI.Label(lastRect, "played: " + level.playCount + "x  -  completed: " + level.completedCount + "x", AppAssets.UIStyles[18]);
			GUI.color = Menu.c_white_100;

			customRect.y += 4;
			// With any trophy the four icons follow the label 166 px to the right, 24 px apart, in
			// the order time, moves, turns, combination; unearned ones are dark grey.
			if (level.trophyCount > 0)
			{
				GUI.Label(customRect, "achievements:", AppAssets.UIStyles[18]);
				customRect.y -= 4;
				customRect.x += 166;
				GUI.color = level.trophies[(int)Trophy.Time] > 0 ? Menu.c_white_100 : Menu.c_darkGrey;
				GUI.Label(customRect, AppAssets.Textures[45], AppAssets.UIStyles[19]);
				customRect.x += 24;
				GUI.color = level.trophies[(int)Trophy.Moves] > 0 ? Menu.c_white_100 : Menu.c_darkGrey;
				GUI.Label(customRect, AppAssets.Textures[46], AppAssets.UIStyles[19]);
				customRect.x += 24;
				GUI.color = level.trophies[(int)Trophy.Turns] > 0 ? Menu.c_white_100 : Menu.c_darkGrey;
				GUI.Label(customRect, AppAssets.Textures[47], AppAssets.UIStyles[19]);
				customRect.x += 24;
				GUI.color = level.trophies[(int)Trophy.Combi] > 0 ? Menu.c_white_100 : Menu.c_darkGrey;
				GUI.Label(customRect, AppAssets.Textures[48], AppAssets.UIStyles[19]);
				GUI.color = Menu.c_white_100;
			}
			else
			{
				GUI.Label(customRect, "achievements: none", AppAssets.UIStyles[18]);
			}
		}


		// End
		GUILayout.EndHorizontal();

		// After EndHorizontal the last rect covers the whole row, so the button spans it.
		lastRect = GUILayoutUtility.GetLastRect();
		if (GUIButton(lastRect, AppAssets.Textures[16], AppAssets.UIStyles[15]) && !Menu.LockedAction)
		{
			Menu.Sound_Click();
			Menu.Current.StartCoroutine(DrawElement_LevelEntry_Start(lvl));
		}

	}
	/// <summary>
	/// Hides the window and locks input, waits frame by frame until the window has slid to the
	/// right edge of the screen, then starts the level. SelectedLevelID is 1-based, hence lvl + 1.
	/// </summary>
	private System.Collections.IEnumerator DrawElement_LevelEntry_Start(int lvl)
	{
		Menu.ShowWindow = false;
		Menu.LockAction = true;
		while (Menu.WindowX < Menu.ScreenWidth - 1)
		{
			yield return null;
		}
		Menu.SelectedLevelID = lvl + 1;
		Menu.StartGame(false, false);
	}

	/// <summary>
	/// Draws one cube-size tab and moves r right by its width so the next tab follows. id is the
	/// quickgame stage id the tab selects.
	/// </summary>
	public override void DrawElement_CubeSize(ref Rect r, string title, int id, ref Texture2D tex)
	{
		// Btn
		r.y = k_Window_TitleBar;
		r.width = 160;

		// The control is named so the selected tab can be given keyboard focus, which lets its
		// style show it as selected.
		GUI.SetNextControlName(title);
		if (GUIButton(r, tex, AppAssets.UIStyles[20]))
		{
			// Tapping the tab that is already selected does nothing.
			if (Menu.SelectedQuickgameStageID != id)
			{
				Do_SwitchQuickgameChallange(id);
			}
		}
		if (Menu.SelectedQuickgameStageID == id) { GUI.FocusControl(title); }

		AppAssets.Skin.label.font = AppAssets.Fonts[1];
		AppAssets.Skin.label.alignment = TextAnchor.UpperCenter;
		r.y += 15;
		GUI.color = (Menu.SelectedQuickgameStageID == id) ? Menu.c_white_100 : Menu.c_gray;
		GUI.Label(r, title);
		GUI.color = Menu.c_white_100;

		r.x += r.width;
	}
	/// <summary>
	/// Draws one quickgame level row: the colour count, trophy icons, five colour swatches and a
	/// start button over the row. lvl is 1-based; the array index is lvl - 1.
	/// </summary>
	public override void DrawElement_LevelEntry_Quickgame(ref LevelStage stage, int lvl)
	{
		level = stage.levels[lvl - 1];


		// Begin
		GUILayout.BeginHorizontal(AppAssets.UIStyles[14]);
		// Adds "s" only when there is more than one colour.
		GUILayout.Label(level.NumberOfColors + " color" + (level.NumberOfColors > 1 ? "s" : string.Empty), AppAssets.UIStyles[16]);

		lastRect = GUILayoutUtility.GetLastRect();
		customRect = lastRect;
		lastRect.y += 28;
		customRect.y += 36;
		customRect.x += 15;
		customRect.width -= 15;
		AppAssets.UIStyles[16].alignment = TextAnchor.MiddleLeft;
		GUI.Label(customRect, "achievements:", AppAssets.UIStyles[18]);
		// Icons start 162 px right of the label and are spaced 24 px, in the order time, moves,
		// turns, combination; unearned ones are dark grey.
		customRect.x += 162;
		customRect.y -= 4;
		GUI.color = level.trophies[(int)Trophy.Time] > 0 ? Menu.c_white_100 : Menu.c_darkGrey;
		GUI.Label(customRect, AppAssets.Textures[45], AppAssets.UIStyles[19]);
		customRect.x += 24;
		GUI.color = level.trophies[(int)Trophy.Moves] > 0 ? Menu.c_white_100 : Menu.c_darkGrey;
		GUI.Label(customRect, AppAssets.Textures[46], AppAssets.UIStyles[19]);
		customRect.x += 24;
		GUI.color = level.trophies[(int)Trophy.Turns] > 0 ? Menu.c_white_100 : Menu.c_darkGrey;
		GUI.Label(customRect, AppAssets.Textures[47], AppAssets.UIStyles[19]);
		customRect.x += 24;
		GUI.color = level.trophies[(int)Trophy.Combi] > 0 ? Menu.c_white_100 : Menu.c_darkGrey;
		GUI.Label(customRect, AppAssets.Textures[48], AppAssets.UIStyles[19]);
		GUI.color = Menu.c_white_100;


		// Colors
		for (int i = 0; i < level.NumberOfColors; i++)
		{
			GUILayout.Label(Menu.Current.colors[i + 1], AppAssets.UIStyles[17]);
		}
		for (int i = 0; i < 5 - level.NumberOfColors; i++)
		{
			GUILayout.Label(Menu.Current.colors[0], AppAssets.UIStyles[17]);
		}

		// End
		GUILayout.EndHorizontal();

		lastRect = GUILayoutUtility.GetLastRect();
		if (GUIButton(lastRect, AppAssets.Textures[16], AppAssets.UIStyles[15]) && !Menu.LockedAction)
		{
			Menu.Sound_Click();
			Menu.Current.StartCoroutine(DrawElement_LevelEntry_Quickgame_Start(lvl));
		}
		

	}
	/// <summary>
	/// Like the challenge start, but selects the quickgame stage and uses lvl as it is, since it is
	/// already 1-based, then starts in quickgame mode.
	/// </summary>
	private System.Collections.IEnumerator DrawElement_LevelEntry_Quickgame_Start(int lvl)
	{
		Menu.ShowWindow = false;
		Menu.LockAction = true;
		while (Menu.WindowX < Menu.ScreenWidth - 1)
		{
			yield return null;
		}
		Menu.SelectedStageID = Menu.SelectedQuickgameStageID;
		Menu.SelectedLevelID = lvl;
		Menu.StartGame(true, false);
	}

	/// <summary>
	/// Draws a title and, 38 px below it, the level name; r is moved down 43 px in total. In
	/// quickgame mode the name is the stage title with the colour count.
	/// </summary>
	public override void DrawElement_LevelTitle(string title, ref Rect r)
	{
		r.y += 5;
		AppAssets.Skin.label.font = AppAssets.Fonts[1];
		GUI.Label(r, title);
		r.y += 38;
		AppAssets.Skin.label.font = AppAssets.Fonts[0];
		GUI.Label(r, (Game.isQuickgameMode ? Game.CurrentStage.title + " - " + Game.CurrentLevel.NumberOfColors + " colors" : Game.CurrentLevel.DisplayNumberAndTitle));
	}
	/// <summary>
	/// Draws one trophy row: icon, name and total count, level text, and the split between
	/// challenges and quickgame. Totals below 1 mean none, 1 to 9 low, 10 to 19 bronze, 20 to 29
	/// silver, 30 or more gold; 14 trophies gives bronze.
	/// </summary>
	public override void DrawElement_Trophy(ref Rect r, string text, Texture2D tex, Trophy t)
	{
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

		// The incoming position and width are saved so the row can be laid out freely and r
		// restored at the end.
		TrophyWidth = r.width;
		TrophyX = r.x;
		TrophyY = r.y;


		// Image
		r.width = k_Achievements_Line;
		GUI.Label(r, tex, AppAssets.UIStyles[22]);
		r.x += k_Achievements_Line;
		r.width = TrophyWidth - 10 - k_Achievements_Line;


		// Text Box 1
		r.y += 8;
		DrawElement_TwoRowText(text, Profile.Current.trophies_All[(int)t] + "x", ref r, ref AppAssets.UIStyles[23]);


		// Text Box 2
		r.x += 42;
		r.y -= 2;
		GUI.Label(r, TrophyLevel, AppAssets.UIStyles[24]);

		r.y += 24;
		// The challenge figure is the sum of the standard and special challenge counts.
		DrawElement_TwoRowText("in challenges", (Challenge.cStandard.stats_Trophies[(int)t] + Challenge.cSpecial.stats_Trophies[(int)t]) + "x", ref r, ref AppAssets.UIStyles[24]);

		r.y += 18;
		DrawElement_TwoRowText("in quickgame", Challenge.cQuickgame.stats_Trophies[(int)t] + "x", ref r, ref AppAssets.UIStyles[24]);


		// Leaves r one row lower with its original x and width, ready for the next call.
		r.y = TrophyY + k_Achievements_Line;
		r.width = TrophyWidth;
		r.x = TrophyX;
		GUI.color = Menu.c_white_100;
	}

	#endregion

	#endregion
}
