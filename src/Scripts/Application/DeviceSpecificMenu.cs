/*
 * Draws the game's menu screens with Unity's immediate-mode GUI and turns raw mouse, touch and
 * wheel input into taps and momentum scrolling. A single shared scroll state (scrollVector,
 * scrollMin, ScrollTouchRect) serves whichever list is active. Each Draw_ method recomputes its
 * list's range and, only while its own MenuState is current, copies scrollVector back into that
 * list's storage. SetState, Do_SelectChallange, Do_SwitchQuickgameChallange and Do_SelectStage
 * load the saved values back when the screen changes. CalculateInput must run each frame before
 * drawing, because the GUIButton wrappers read the tap flags it sets. Update moves ChallengeFactor
 * toward ChallengeIndent, which slides the challenge, stage and level panels side by side.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Every field is static, so all instances share one layout and scroll state; the Draw_ and Call_
/// methods are virtual so a derived class can replace single screens.
/// </summary>
public class DeviceSpecificMenu
{
// general options ============================================================= 
	
	// general window size	
	// has to match window height in all dialogs (main menu, credits, exit, ..)
	public static float k_Window_Header = 128;
	/// <summary>
	/// Also the horizontal step between the three sliding panels; ChallengeScreenX, StagesScreenX
	/// and StageScreenX each differ by one window width.
	/// </summary>
	public static float k_Window_Width = 512;	
	/// <summary>
	/// Height of a panel's title strip; the scrollable viewport of every sliding panel begins
	/// directly below it.
	/// </summary>
	public static float k_Window_TitleBar = 68;
	/// <summary>
	/// Height of the bottom bar, and also the edge length of the square back buttons and social
	/// buttons drawn in it.
	/// </summary>
	public static float k_Window_Footer = 68;
	/// <summary>
	/// Width of the link button at the bottom right; the news label is shortened by this amount so
	/// the two never overlap.
	/// </summary>
	public static float k_Main_URL_Width = 308;
	
	// main menu options
	public static Rect r_Main_News;
	public static Rect k_Challanges_Entry = new Rect(42f, 101f, 423f, 159f);
	/// <summary>
	/// Y offsets of the three challenge tiles inside the scroll view; the last offset plus the 180
	/// px tile height sets Scroll_Challanges_Min.
	/// </summary>
	public static int[] k_Challenges_EntryYs = new int[3]{101, 301, 501};
	
	// stage options
	protected static Rect r_Challanges;
	/// <summary>
	/// Progress box inside a challenge tile, rebuilt in DrawElement_Challenge for each tile.
	/// </summary>
	protected static Rect r_Challanges_Box;
	/// <summary>
	/// Height per stage row. The stage list's range is StagesCount times this, minus the viewport
	/// height, floored at zero: 6 stages and a 500 px viewport give 720 - 500 = 220 px of
	/// scrolling.
	/// </summary>
	public static float k_Stages_BoxHeight = 120;
	/// <summary>
	/// Set by Do_SelectChallange and shown in the stages panel's title bar.
	/// </summary>
	protected static string Challenges_Title;
	
	// level selection options
	protected static Rect r_Stages;
	protected static Rect r_Levels;
	protected static Rect r_Levels_Box;
	/// <summary>
	/// Height per level row, used for both the regular level list and the quickgame list when
	/// working out their scroll ranges.
	/// </summary>
	public static float k_Levels_BoxHeight = 120;
	
	// statistics options
	public static int k_Statistics_Header = 42;
	/// <summary>
	/// Vertical step between single lines of the statistics list.
	/// </summary>
	public static int k_Statistics_LineHeight = 22;
	/// <summary>
	/// Larger step that separates groups of lines within one section of the statistics list.
	/// </summary>
	public static int k_Statistics_LineGap = 32;
	protected static Rect r_Statistics;
	protected static GUIContent UI_Statistics_Title;
	
	// achievement options
	protected static Rect r_Achievements;
	protected static GUIContent UI_Achievements_Title;
	public static int k_Achievements_Line = 116;
	
	// quickgame options
	protected static Rect r_Quickgame;
	
	// game paused options
	protected static Rect r_Game_Paused;
	/// <summary>
	/// Count of buttons already stacked from the bottom of the pause screen; button n sits n *
	/// HUD.k_ButtonGap above the lowest slot.
	/// </summary>
	protected static int Game_Paused_Buttons = 0;
	
	// game completed options
	protected static Rect r_Game_Completed;
	
	// settings options
	protected static Rect r_Settings;
	/// <summary>
	/// Reused by Draw_Profile for the two arrow buttons and the dark strip inside the profile box.
	/// </summary>
	protected static Rect r_Settings_Btns;
	/// <summary>
	/// Edge length of each square settings button and the height of the band behind them.
	/// </summary>
	public static float k_Settings_Btn = 256;
	/// <summary>
	/// Three buttons, or four when the app has a window mode; used to centre the row and size the
	/// back bar under it.
	/// </summary>
	private static int Settings_BtnCount;
	
	// pause options
	public static float k_PauseMenu_Height = 256;
	
	// profile options
	protected static Rect r_Profiles;
	public static int k_Profile_BottomLine_Height = 48;
	protected static Rect r_Profiles_Box;
	protected static Rect r_Profiles_BG;
	protected static GUIContent UI_Profile_Use;
	protected static GUIContent UI_Profile_Delete;
	protected static GUIContent UI_Profile_Create;
	
	// progress bar options
	protected static Rect r_ProgressBar1;
	protected static Rect r_ProgressBar2;
	/// <summary>
	/// Percent per second at which the stage and challenge progress bars fill. Draw_Achievements
	/// also uses this value as the list's top padding in pixels.
	/// </summary>
	public const float k_ProgressBarSpeed = 25.0f;
	
	// trophy progress
	protected static string completeTrophies;
	
	// dialog options
	protected static GUIContent UI_Dialog_Back;
	
// variables =================================================================
	
	public static int ChallengeIndent = 0;
	/// <summary>
	/// Animated panel position moved toward ChallengeIndent in Update. The code sets
	/// ChallengeIndent to 0 for the main menu, 1 for challenges, 2 for stages or quickgame, and 3
	/// for levels.
	/// </summary>
	public static float ChallengeFactor = 0;
	/// <summary>
	/// Both alphas are recomputed in Update from ChallengeFactor.
	/// </summary>
	public static float ChallengeScreenAlpha = 0;
	public static float StagesScreenAlpha = 0;
	/// <summary>
	/// The panel slides in from the right edge. With ScreenWidth 1024 and width 512: factor 0 gives
	/// x 1024 (off screen), factor 1 gives 512, and factor 2 gives 0.
	/// </summary>
	public static float ChallengeScreenX
	{
		get { return Menu.ScreenWidth - ChallengeFactor * k_Window_Width; }
	}
	/// <summary>
	/// One window width to the right of the challenge panel. With factor 2 and ScreenWidth 1024 it
	/// sits at 512, and with factor 1 it is off screen at 1024.
	/// </summary>
	public static float StagesScreenX
	{
		get { return Menu.ScreenWidth - (ChallengeFactor - 1) * k_Window_Width; }
	}
	/// <summary>
	/// Two widths to the right of the challenge panel, so the level panel reaches x 512 on a 1024
	/// screen at factor 3.
	/// </summary>
	public static float StageScreenX
	{
		get { return Menu.ScreenWidth - (ChallengeFactor - 2) * k_Window_Width; }
	}
	/// <summary>
	/// The challenge tiles are disabled until the slide-in has reached about 1; the property stays
	/// true for the deeper levels 2 and 3.
	/// </summary>
	public static bool ChallengeEnabled
	{
		get { return ChallengeFactor > 0.99f; }
	}
	
	// element drawing
	protected static LevelEntry level;
	/// <summary>
	/// Scratch values shared by the DrawElement_ helpers. They are overwritten on every call and
	/// carry no meaning from one call to the next.
	/// </summary>
	protected static Rect lastRect;
	protected static Rect customRect;
	protected static LevelStage stage;
	protected static float TrophyX;
	protected static float TrophyY;
	protected static float TrophyWidth;
	protected static string TrophyLevel;
	/// <summary>
	/// Holds the caller's x while DrawElement_TwoRowText shifts the rect, so the x can be put back
	/// afterwards.
	/// </summary>
	protected static float DrawElement_TwoRowText_TmpX;
	protected static Color Stage_Color;
	/// <summary>
	/// 1 for the selected stage or when none is selected, and 0.5 for the others, which dims their
	/// stage colour.
	/// </summary>
	protected static float Stage_ColorFac;
	
	
	
	// scrolling ============================================================== 
	
	public static Rect r_ScrollView;
	/// <summary>
	/// Rect of the panel being drawn. Update sets its x for the challenge panel, and each Draw_
	/// method moves the x to its own panel.
	/// </summary>
	protected static Rect ChallengeRect;
	/// <summary>
	/// Kept in screen coordinates because CalculateInput tests Menu.MousePosition against it; only
	/// the Draw_ method whose state is active overwrites it.
	/// </summary>
	public static Rect ScrollTouchRect = new Rect(); // rect used for touch scrolling

	/// <summary>
	/// Positive amount by which the content is taller than its viewport; at rest scrollVector lies
	/// between -scrollMin and scrollMax.
	/// </summary>
	public static float scrollMin;
	/// <summary>
	/// The top of the content. Positive scrollVector values are overscroll above the top.
	/// </summary>
	protected const float scrollMax = 0;
	public static float k_Scrolling_Treshold = 10; // pixels moved before click cancels
	
	/// <summary>
	/// 1 inside the range. It falls linearly to 0 as scrollVector moves scrollMargin pixels past
	/// either end, which damps both dragging and coasting.
	/// </summary>
	protected static float resistance;
	/// <summary>
	/// Spring offset added after clamping each frame that pushes an overscrolled list back toward
	/// its range.
	/// </summary>
	protected static float marginPressure;
	public static float k_ScrollThumb_Width = 28;
	public static float k_ScrollThumb_Height = 96;
	
	/// <summary>
	/// When true, IsSkrolling is always true, so the scroll thumb is drawn even while nothing
	/// moves.
	/// </summary>
	public static bool k_AlwaysShowScrollBar = false;
	
	/// <summary>
	/// Together these detect the start of a press: HasTapDown is true for exactly one frame, and
	/// HadTapDown stays true until the press ends.
	/// </summary>
	public static bool HasTapDown = false;
	public static bool HadTapDown = false;
	public static bool HasTap = false;
	/// <summary>
	/// True only on the first frame with no press after a press; a GUIButton call that fires clears
	/// it again.
	/// </summary>
	public static bool AllowTap = false;
	/// <summary>
	/// Cleared once a press has dragged more than 5 px or the list moved this frame, and set again
	/// when nothing is pressed, so dragging a list does not click the button under the finger.
	/// </summary>
	public static bool AllowButtonTap = false;
	public static bool DidStartScrolling = false;
	/// <summary>
	/// Scales marginPressure; at full overscroll the push is 600 px per second.
	/// </summary>
	public static float marginSpringiness = 600;
	/// <summary>
	/// Sign flip between pointer movement and list movement. Dragging upward makes deltaY negative,
	/// which moves the content up.
	/// </summary>
	public static float touchSpeed = -1;
	/// <summary>
	/// Rate at which the momentum left after release decays; see the coasting step in
	/// CalculateInput.
	/// </summary>
	public static float coastSpeed = 0.5f;
	/// <summary>
	/// Pixels the list may be pulled past either end, and the distance over which resistance drops
	/// from 1 to 0.
	/// </summary>
	public static float scrollMargin = 100;
	/// <summary>
	/// scrollVector at the start of the current physics step, used to measure how far the list
	/// moved this frame.
	/// </summary>
	protected static float savedScrollVector = 0;
	/// <summary>
	/// Shared scroll offset, applied as r_ScrollView.y. Negative values move content upward.
	/// </summary>
	public static float scrollVector = 0;
	/// <summary>
	/// Last per-frame movement, kept after release so the list keeps coasting.
	/// </summary>
	protected static float deltaY = 0;
	/// <summary>
	/// Time of the last dragged frame; coasting decay is measured from here.
	/// </summary>
	protected static float startTime;
	
	protected static Touch touch;
	/// <summary>
	/// Scaled pointer movement of this frame. When it exceeds 5 px, a press counts as scrolling.
	/// </summary>
	protected static float touchPositionDeltaY;
	/// <summary>
	/// Absolute movement of the last dragged frame; zero while coasting or idle.
	/// </summary>
	protected static float lastScrollingDistance = 0;
	/// <summary>
	/// Gates all scroll physics. It is switched off during screen changes and switched on again
	/// once the new screen's values are loaded.
	/// </summary>
	public static bool HasSkrolling = false;
	/// <summary>
	/// True while the left button is held or the wheel turns with the pointer inside
	/// ScrollTouchRect.
	/// </summary>
	protected static bool HasSkrollingTouch = false;
	/// <summary>
	/// Controls whether the Draw_ methods show the scroll thumb.
	/// </summary>
	protected static bool IsSkrolling = false;
	/// <summary>
	/// Raw pointer position of the previous physics step; the difference to the current one is the
	/// drag.
	/// </summary>
	public static Vector2 MousePositionLast = new Vector2();
	/// <summary>
	/// Scratch position for the scroll thumb, computed separately in each Draw_ method.
	/// </summary>
	public static Vector2 newVectorPosition = new Vector2();
	
	protected static float MouseWheelSpeed = 0;
	/// <summary>
	/// Saved offsets and ranges for the three lists that have no object of their own to store them
	/// on.
	/// </summary>
	public static float Scroll_Challanges = 0;
	public static float Scroll_Challanges_Min = 0;
	public static float Scroll_Achievements = 0;
	public static float Scroll_Achievements_Min = 0;
	public static float Scroll_Statistics = 0;
	public static float Scroll_Statistics_Min = 0;
	protected static int DrawLevels_DisplayID;
	
	/// <summary>
	/// Drops any remaining momentum and halts physics until something sets HasSkrolling again.
	/// </summary>
	public static void ResetScrolling ()
	{
		deltaY = 0;
		HasSkrolling = false;
	}
	
	/// <summary>
	/// Call once per frame before the GUI is drawn. The first half derives tap flags from the raw
	/// input, and the second half advances scrolling for the active list.
	/// </summary>
	public static void CalculateInput ()
	{
		AllowTap = false;
		// A release frame still counts as pressed, so the end-of-press branch below runs on the
		// frame after the release.
		HasTap = (Input.touchCount > 0 || Input.GetMouseButton(0) || Input.GetMouseButton(1)
			|| Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1));
		
		if (HasTap)
		{
			// First frame of a press: HasTapDown goes true. Second frame: HadTapDown goes true and
			// HasTapDown goes false. HadTapDown then holds until the press ends.
			if (!HasTapDown)
			{
				// begin down
				if (!HadTapDown)
					HasTapDown = true;
			}
			else
			{
				if (!HadTapDown)
					HadTapDown = true;
				HasTapDown = false;
			}
			
			// Both values come from the previous frame's scroll step below. Once the drag passes 5
			// px, button taps stay blocked until release.
			if (Mathf.Abs(touchPositionDeltaY) > 5 || lastScrollingDistance > 0.05f)
			{
				AllowButtonTap = false;
				DidStartScrolling = true;
			}
		}
		else
		{
			// No press at all: forget the drag, fire the one-frame tap if a press just ended, and
			// re-arm button taps.
			touchPositionDeltaY = 0;
			
			// end touch
			if (HadTapDown)
			{
				AllowTap = true;
				HadTapDown = false;
			}
			
			AllowButtonTap = true;
			DidStartScrolling = false;
		}
		
		// Skipped while a screen change is in progress, so the freshly loaded scroll position is
		// not moved before the new screen has been drawn.
		if (HasSkrolling)
		{
			// start content skrolling
			
			savedScrollVector = scrollVector;
			
			// Inside the range there is no resistance and no push back; the two checks below
			// replace these values when the list is overscrolled.
			resistance = 1;
			marginPressure = 0;
			touchPositionDeltaY = 0;
			
			// Overscrolled above the top. At scrollVector 50 with a 100 px margin, resistance is
			// 0.5 and the push is -(0.5*600*dt), about -4.8 px at 60 fps. Mathf.Lerp clamps its
			// factor, so resistance never drops below 0.
			if (scrollVector >= 0)
			{
				resistance = Mathf.Lerp(1, 0, Mathf.Abs(Mathf.Abs(scrollVector) / scrollMargin));
				marginPressure = -((1-resistance) * marginSpringiness * Time.deltaTime);
			}
			// Overscrolled below the bottom. With scrollMin 200 and scrollVector -250,
			// (250-200)/100 gives resistance 0.5 and a push of +4.8 px at 60 fps. With scrollMin 0
			// at offset 0, both checks match and this one wins with no push.
			if (scrollVector <= -scrollMin)
			{
				resistance = Mathf.Lerp(1, 0, Mathf.Abs((Mathf.Abs(scrollVector) - scrollMin)/ scrollMargin));
				marginPressure = (1-resistance) * marginSpringiness * Time.deltaTime;
			}
			
			MouseWheelSpeed = Input.GetAxis("Mouse ScrollWheel");
			
			// Only the left button or the wheel scrolls, and only over the active list; the right
			// button registers as a tap but never drags.
			HasSkrollingTouch = ( (Input.GetMouseButton(0) || MouseWheelSpeed != 0) && ScrollTouchRect.Contains(Menu.MousePosition) );
			if (HasSkrollingTouch)
			{
				// start scrolling
				touchPositionDeltaY = - (MousePositionLast.y - Input.mousePosition.y) * 5 - (MouseWheelSpeed*10);
				// Moving the pointer 4 px upward gives a raw delta of 20 (the drag is scaled by
				// 5), so deltaY = 20 * -1 * resistance, which moves the content up 20 px at full
				// resistance. One wheel notch adds its axis value times 10.
				deltaY = touchPositionDeltaY * touchSpeed * resistance;
				// The range runs from scrollMargin below -scrollMin up to scrollMargin above the
				// top, so overscroll never exceeds 100 px.
				scrollVector = Mathf.Clamp(scrollVector + deltaY, -(scrollMin + scrollMargin), scrollMax + scrollMargin);
				// Restarted on every dragged frame, so coasting decay is timed from the moment of
				// release.
				startTime = Time.time;
				// Feeds the drag check at the top of the next call and the IsSkrolling flag.
				lastScrollingDistance = Mathf.Abs(savedScrollVector - scrollVector);
			}
			else
			{
				// stop scrolling
				deltaY = Mathf.Lerp(deltaY, 0, (Time.time - startTime) * coastSpeed) * resistance;
				// deltaY has just been lerped toward 0 by (elapsed time * coastSpeed), which
				// reaches 1 after 2 s. Because it is lerped from its own decayed value each frame,
				// the slowdown compounds. The margin push is added after the clamp so it can pull
				// an overscrolled list back.
				scrollVector = Mathf.Clamp(scrollVector + deltaY, -(scrollMin + scrollMargin), scrollMax + scrollMargin) + marginPressure;
				lastScrollingDistance = 0;
			}
			
			// Stored after the step, so the next frame's drag is the pointer movement between two
			// physics steps.
			MousePositionLast = Input.mousePosition;
			
			// hack: input sensibility reset
			IsSkrolling = k_AlwaysShowScrollBar || (DidStartScrolling || HasSkrollingTouch || lastScrollingDistance > 0.01f);
		}
		else
		{
			// Physics is off, so no movement is reported that could block taps.
			lastScrollingDistance = 0;
		}
	}
	
// other =============================================================================== 
	
	
	public virtual void Start ()
	{
		// content
		UI_Profile_Use = new GUIContent("use this profile", AppAssets.Textures[43]);
		// These GUIContent fields are static and are read by Draw_Profile, Draw_Settings,
		// Draw_Statistics and Draw_Achievements, so Start must have run before any of those
		// screens is drawn.
		UI_Profile_Delete = new GUIContent("delete", AppAssets.Textures[39]);
		UI_Profile_Create = new GUIContent("create new profile", AppAssets.Textures[44]);
		UI_Dialog_Back = new GUIContent("back to menu", AppAssets.Textures[17]);
		UI_Statistics_Title = new GUIContent("statistics", AppAssets.Textures[26]);
		UI_Achievements_Title = new GUIContent("achievements", AppAssets.Textures[25]);
	}
	
	
	
	

// logical update(): generally to move windows
	
	public virtual void Update ()
	{
		// transition to from hidden to main
		if (Menu.ShowWindow && (!Menu.MainPanelVisible))
			Menu.WindowFactor = Mathf.MoveTowards(Menu.WindowFactor, 1, Time.deltaTime * 4);
		else
			Menu.WindowFactor = Mathf.MoveTowards(Menu.WindowFactor, 0, Time.deltaTime * 4);
		
		// window position
		Menu.r_Window = new Rect(Menu.WindowX, 0, k_Window_Width, Menu.ScreenHeight);
		
		// challenge screen
		if (!Menu.MainPanelVisible)
			ChallengeFactor = Mathf.MoveTowards(ChallengeFactor, ChallengeIndent, Time.deltaTime * 4);
			
		// ChallengeFactor moves only while the main panel is hidden, at 4 units per second, so a
		// one-panel slide takes a quarter second; the panel rect follows its x every frame.
		ChallengeRect = new Rect(ChallengeScreenX, 0, k_Window_Width, Menu.ScreenHeight);
		
		ChallengeScreenAlpha = MathS.MedianLerpFast(0, 1, 2, ChallengeFactor);
		StagesScreenAlpha = MathS.MedianLerpFast(1, 2, 3, ChallengeFactor);
	}
	
	
	
	
	/// <summary>
	/// Stops scroll physics at once, then restores the new state's saved scroll position through a
	/// coroutine.
	/// </summary>
	public virtual void SetState ()
	{
		HasSkrolling = false;
		Menu.Current.StartCoroutine( SetScrolling() );
	}
	
	
	/// <summary>
	/// Loads the saved offset and range of the list belonging to Menu.State. It waits one frame
	/// before enabling physics so the new screen is drawn first and refreshes scrollMin and
	/// ScrollTouchRect. States without a list leave HasSkrolling false.
	/// </summary>
	protected static IEnumerator SetScrolling ()
	{
		if (Menu.State == MenuState.Challenges)
		{
			// The challenge list has no object of its own, so its values live in the static
			// Scroll_Challanges fields.
			scrollVector	 	= Scroll_Challanges;
			savedScrollVector	= scrollVector;
			scrollMin			= Scroll_Challanges_Min;
			yield return null;
			HasSkrolling		= true;
		}
		else if (Menu.State == MenuState.Stages)
		{
			// The stage list stores its position on the current challenge object, so each
			// challenge keeps its own offset.
			scrollVector	 	= Challenge.Current.scroll;
			savedScrollVector	= scrollVector;
			scrollMin			= Challenge.Current.scrollMin;
			yield return null;
			HasSkrolling		= true;
		}
		else if (Menu.State == MenuState.Levels)
		{
			// The level list stores its position on the selected stage.
			scrollVector	 	= Menu.SelectedStage.scroll;
			savedScrollVector	= scrollVector;
			scrollMin			= Menu.SelectedStage.scrollMin;
			yield return null;
			HasSkrolling		= true;
		}
		else if (Menu.State == MenuState.Quickgame)
		{
			scrollVector	 	= Menu.SelectedQuickgameStage.scroll;
			savedScrollVector	= scrollVector;
			scrollMin			= Menu.SelectedQuickgameStage.scrollMin;
			yield return null;
			HasSkrolling		= true;
		}
		else if (Menu.State == MenuState.Achievements)
		{
			scrollVector	 	= Scroll_Achievements;
			savedScrollVector	= scrollVector;
			scrollMin			= Scroll_Achievements_Min;
			yield return null;
			HasSkrolling		= true;
		}
		else if (Menu.State == MenuState.Statistics)
		{
			scrollVector	 	= Scroll_Statistics;
			savedScrollVector	= scrollVector;
			scrollMin			= Scroll_Statistics_Min;
			yield return null;
			HasSkrolling		= true;
		}
	}
	
	
	
	
	/// <summary>
	/// Ignored while the main panel is hidden, a dialog is open, or an action is locked; otherwise
	/// the work runs in a coroutine.
	/// </summary>
	public virtual void DoClick (int id)
	{
		if (!Menu.ShowMainPanel || UIDialog.IsVisible || Menu.LockedAction)
			return;
		
		Menu.Current.StartCoroutine( _DoClick(id) );
	}
	
	protected static IEnumerator _DoClick (int id)
	{
		// Waits until both mouse buttons are up, so the action happens on release and the press
		// cannot also hit a control on the next screen.
		while (Input.GetMouseButton(0) || Input.GetMouseButton(1))
			yield return null;
		
		Menu.Sound_Click();
		
		// Leaving the main screen hides the window instantly (WindowFactor snaps to 0) and resets
		// the panel strip before the new state opens.
		if (Menu.State == MenuState.Main)
		{
			Menu.ShowWindow = false;
			ChallengeIndent = 0;
			Menu.WindowFactor = 0;
		}
		
		
		// Button ids: 1 challenges, 2 profiles, 3 achievements, 4 statistics, 5 quit. Challenges
		// slide in through ChallengeIndent; the others open the window through ShowWindow.
		if (id == 1)
		{
			Menu.State = MenuState.Challenges;
			ChallengeIndent = 1;
		}
		else if (id == 2)
		{
			Menu.State = MenuState.Profiles;
			Menu.ShowWindow = true;
			// The profile dialog starts on the active profile and locks actions; deleting a
			// profile in Draw_Profile unlocks them again.
			Profile.selectedID = Profile.currentID;
			Menu.LockAction = true;
		}
		else if (id == 3)
		{
			Menu.State = MenuState.Achievements;
			Menu.ShowWindow = true;
		}
		else if (id == 4)
		{
			Menu.State = MenuState.Statistics;
			Menu.ShowWindow = true;
		}
		else if (id == 5)
		{
			Menu.State = MenuState.hidden;
			// Quits only after the main panel has finished hiding.
			while (Menu.MainPanelVisible)
				yield return null;
			Menu.QuitGameCompletely(false);
		}
		
		// Dispatches to the active drawing object so the new state's scroll values are loaded.
		Menu.Drawing.SetState();
	}
	
	
	
	/// <summary>
	/// Slides the panel strip to position id and waits until ChallengeFactor has fallen to id +
	/// 0.01 before switching state. When moving to a deeper panel, the factor is already below that
	/// threshold, so the switch happens at once: Do_SelectStage at factor 2 with id 3 does not
	/// wait.
	/// </summary>
	public static IEnumerator LeaveChallengeWithTransition (MenuState target, int id)
	{
		HasSkrolling = false;
		Menu.LockAction = true;
		ChallengeIndent = id;
		
		// The 0.01 allowance lets the wait end without waiting for an exact float match.
		float t = id + 0.01f;
		
		while (ChallengeFactor > t)
			yield return null;
			
		Menu.State = target;
		Menu.Drawing.SetState();
		
		// Going back to challenges or the main menu (id 0 or 1) clears the chosen challenge; any
		// id below 3 also clears the chosen stage, so the level panel has nothing left selected.
		if (id < 2)
			Challenge.CurrentID = -1;
		
		if (id < 3)
			Menu.SelectedStageID = -1;
		
		// Input stays locked for the whole slide, so a second back button cannot start another
		// transition.
		Menu.LockAction = false;
	}
	
	
	
	
	/// <summary>
	/// The Call_ methods are empty here and exist only as overridable hooks.
	/// </summary>
	public virtual void Call_Main () {}
	/// <summary>
	/// Draws the main screen's bottom bar: news line, app settings, social buttons and link button.
	/// interactive = false disables all of them.
	/// </summary>
	public virtual void Draw_Main (bool interactive)
	{
		GUI.color = Menu.c_white_80;
		GUI.enabled = interactive;
		
		if (App.k_Use_News)
		{
			// On a 1024 px screen the news rect starts at 68*2+10 = 146 and is 1024-308-136 = 580
			// wide, or 384 wide when ads take 196 px.
			if (Settings.NewsMessage != string.Empty)
			{
				r_Main_News = new Rect(k_Window_Footer*2+10, Menu.ScreenHeight - k_Window_Footer+2, Menu.ScreenWidth-k_Main_URL_Width-k_Window_Footer*2, k_Window_Footer);
				if (App.AdsEnabled)
					r_Main_News.width -= 196;
				GUI.skin.label.font = AppAssets.Fonts[2];
				GUI.skin.label.alignment = TextAnchor.MiddleLeft;
				GUI.Label(r_Main_News, Settings.NewsMessage);
				GUI.skin.label.alignment = TextAnchor.UpperCenter;
			}
			
			// The news click area is the news rect raised 2 px. The button is drawn only when the
			// news item has a click action.
			r_Main_News.y -= 2;
			// GUI.Button is evaluated before the lock check, so the button still takes the click
			// while locked but does nothing.
			if (Settings.NewsHasClickAction && GUI.Button(r_Main_News, string.Empty) && !Menu.LockedAction)
			{
				Menu.Sound_Click();
				Settings.ProcessNewsClick();
			}
		}
		
		// Settings controls come from the app object and are drawn between the news line and the
		// social buttons.
		App.Current.MainMenu_Settings();
		
		
		if (App.k_Use_Social)
		{
			// facebook
			r_Main_News = new Rect(0, Menu.ScreenHeight - k_Window_Footer, k_Window_Footer, k_Window_Footer);
			// Two square buttons at the bottom left, one footer size each, that open external
			// pages through App.Current.VisitWebsite.
			if (GUI.Button(r_Main_News, AppAssets.Textures[54]) && !Menu.LockedAction)
			{
				Menu.Sound_Click();
				App.Current.VisitWebsite("http://facebook.game.example", "Facebook.com");
			}
			
			// The second button sits one footer width to the right of the first.
			r_Main_News.x += k_Window_Footer;
			if (GUI.Button(r_Main_News, AppAssets.Textures[53]) && !Menu.LockedAction)
			{
				Menu.Sound_Click();
				App.Current.VisitWebsite("http://twitter.game.example", "Twitter.com");
			}
		}
		
		
		if (App.k_Use_Weblink)
		{
			// URL
			r_Main_News.x = Menu.ScreenWidth - k_Main_URL_Width;
			// y and height carry over from whichever block above last set r_Main_News; only x and
			// width are set here.
			r_Main_News.width = k_Main_URL_Width;
			if (GUI.Button(r_Main_News, string.Empty) && !Menu.LockedAction)
			{
				Menu.Sound_Click();
				App.Current.VisitWebsite("http://www.game.example", "game.example");
			}
		}
		
		// Restores the shared GUI colour and enabled flag for the drawing code that follows.
		GUI.color = Menu.c_white_100;
		GUI.enabled = true;
	}
	
	
	
	
	
	public virtual void Call_Challenges () {}
	public virtual void Draw_Challenges ()
	{
		GUI.enabled = ChallengeEnabled;
		GUI.color = Menu.c_white_100;
		
		ChallengeRect.x = ChallengeScreenX;
		GUI.DrawTexture(ChallengeRect, AppAssets.Textures[7], ScaleMode.StretchToFill, false);
		
		// The title is drawn in screen coordinates before the panel group opens.
		r_Challanges = new Rect(ChallengeRect.x, 0, ChallengeRect.width, k_Window_TitleBar);
		GUI.Label(r_Challanges, "Pick a Game Mode", AppAssets.UIStyles[5]);
		
		GUI.BeginGroup(ChallengeRect);
		
		r_Challanges.x = 0;
		r_Challanges.y = k_Window_TitleBar;
		r_Challanges.height = Menu.ScreenHeight - k_Window_TitleBar - k_Window_Footer;
		GUI.BeginGroup(r_Challanges);
		{
			// Content height is the last tile's y plus 180. On a 768 px screen the viewport is
			// 768-68-68 = 632, so the range is 501+180-632 = 49 px.
			Scroll_Challanges_Min = Mathf.Max(k_Challenges_EntryYs[2] + 180 - r_Challanges.height, 0);
			
			if (Menu.State == MenuState.Challenges)
			{
				ScrollTouchRect = r_Challanges;
				// Converted to screen x because CalculateInput compares screen coordinates; y
				// already matches since the panel starts at the screen top.
				ScrollTouchRect.x = ChallengeScreenX;
				scrollMin = Scroll_Challanges_Min;
				Scroll_Challanges = scrollVector;
			}
			
			// The scroll view is taller than the viewport by the range; a negative y slides the
			// content up inside the clipping group.
			r_ScrollView.height = r_Challanges.height + Scroll_Challanges_Min;
			r_ScrollView.y = Scroll_Challanges;
			GUI.BeginGroup(r_ScrollView);
			
			// r_Challanges is reused as the 512x180 tile rect, with only y changing between tiles.
			r_Challanges = new Rect(0, 0, k_Window_Width, 180);
			
			r_Challanges.y = k_Challenges_EntryYs[0];
			DrawElement_Challenge(ref r_Challanges, Challenge.k_StandardID);
			
			r_Challanges.y = k_Challenges_EntryYs[1];
			DrawElement_Challenge(ref r_Challanges, Challenge.k_SpecialID);
			
			r_Challanges.y = k_Challenges_EntryYs[2];
			DrawElement_Challenge(ref r_Challanges, Challenge.k_QuickgameID);
			
			GUI.EndGroup();
			
			// Restores the viewport height after the tile draws changed the rect, because the
			// thumb maths below needs it.
			r_Challanges.height = Menu.ScreenHeight - k_Window_TitleBar - k_Window_Footer;
			if (Scroll_Challanges_Min > 0 && Menu.State == MenuState.Challenges && IsSkrolling)
			{
				// Thumb y = -scrollVector * (viewport - thumb) / scrollMin. With a 632 px
				// viewport, track 536 and range 49, an offset of -24.5 puts the thumb at 268,
				// halfway down.
				newVectorPosition = new Vector2(
					r_Challanges.width-k_ScrollThumb_Width,
					0 - scrollVector / (scrollMin / (r_Challanges.height-k_ScrollThumb_Height)) 
				);
				
				// Keeps the thumb on its track during overscroll.
				if (newVectorPosition.y < 0) newVectorPosition.y = 0;
				if (newVectorPosition.y > r_Challanges.height-k_ScrollThumb_Height)
					newVectorPosition.y = r_Challanges.height-k_ScrollThumb_Height;
				
				GUI.Label(
					new Rect(
						newVectorPosition.x,
						newVectorPosition.y,
						k_ScrollThumb_Width, k_ScrollThumb_Height
					),
					string.Empty, AppAssets.Skin.verticalScrollbarThumb
				);
			}
			
		}
		GUI.EndGroup();
		
		GUI.enabled = true;
		
		// The back button exists only while the challenge panel is frontmost.
		if (ChallengeIndent < 2)
		{
		// HACK: Transition to main
			// main bt
			r_Challanges.y = Menu.ScreenHeight - k_Window_Footer;
			r_Challanges.height = k_Window_Footer;
			r_Challanges.width = k_Window_Footer;
			r_Challanges.x = 0;
			// Going back to the main menu uses transition id 0, which waits for the panel to slide
			// out before changing state.
			if (GUI.Button(r_Challanges, AppAssets.Textures[17]))
			{
				Menu.Sound_Click();
				if (ChallengeIndent > 1)
				{
					Menu.ShowWindow = false;
					Menu.Current.StartCoroutine( LeaveChallengeWithTransition(MenuState.Challenges, 1) );
				}
				else
				{
					Menu.Current.StartCoroutine( LeaveChallengeWithTransition(MenuState.Main, 0) );
				}
			}
		}
		
		// Closes the panel group opened before the viewport.
		GUI.EndGroup();
	}
	
	
	
	
	public virtual void Call_Stages () {}
	public virtual void Draw_Stages ()
	{
		// The challenge panel is drawn beneath as long as it could still be visible; at factor 3
		// it lies fully off screen.
		if (ChallengeFactor < 3)
			Draw_Challenges();
		
		
		GUI.color = Menu.c_white_100;
		GUI.enabled = true;
		
		// The same rect is moved one window width right for the stages panel.
		ChallengeRect.x = StagesScreenX;
		GUI.DrawTexture(ChallengeRect, AppAssets.Textures[7], ScaleMode.StretchToFill, false);
		
		r_Stages = new Rect(ChallengeRect.x, 0, ChallengeRect.width, k_Window_TitleBar);
		GUI.Label(r_Stages, Challenges_Title, AppAssets.UIStyles[5]);
		
		r_Stages = ChallengeRect;
		r_Stages.y = k_Window_TitleBar;
		// The viewport lies between the title strip and the footer.
		r_Stages.height -= k_Window_Footer + k_Window_TitleBar;
		
		// There is no outer panel group here, so r_Stages is already in screen coordinates and can
		// be used directly as ScrollTouchRect.
		GUI.BeginGroup(r_Stages);
		
		// The range is stored on the challenge object so it survives switching challenges.
		Challenge.Current.scrollMin = Mathf.Max(
			  (Challenge.Current.StagesCount * k_Stages_BoxHeight) - r_Stages.height
			, 0
		);
		
		if (Menu.State == MenuState.Stages)
		{
			// Only while stages are active; when drawn under the level panel, the stage list keeps
			// its saved offset.
			ScrollTouchRect = r_Stages;
			scrollMin = Challenge.Current.scrollMin;
			Challenge.Current.scroll = scrollVector;
		}
			
		
		r_ScrollView.height = r_Stages.height + Challenge.Current.scrollMin;
		
		r_ScrollView.y = Challenge.Current.scroll;
		GUI.BeginGroup(r_ScrollView);
		// Each stage is laid out in order by DrawElement_Stage inside the scroll view.
		for (int a = 0; a < Challenge.Current.StagesCount; a++)
			DrawElement_Stage(ref Challenge.Current.Stages, a);
		GUI.EndGroup();
		
		// The same thumb maths as in Draw_Challenges, over this viewport.
		if (Challenge.Current.scrollMin > 0 && Menu.State == MenuState.Stages && IsSkrolling)
		{
			newVectorPosition = new Vector2(
				r_Stages.width-k_ScrollThumb_Width,
				0 - scrollVector / (scrollMin / (r_Stages.height-k_ScrollThumb_Height)) 
			);
			
			if (newVectorPosition.y < 0) newVectorPosition.y = 0;
			if (newVectorPosition.y > r_Stages.height-k_ScrollThumb_Height)
				newVectorPosition.y = r_Stages.height-k_ScrollThumb_Height;
					
			GUI.Button(
				new Rect(
					newVectorPosition.x,
					newVectorPosition.y,
					k_ScrollThumb_Width, k_ScrollThumb_Height
				),
				string.Empty, AppAssets.Skin.verticalScrollbarThumb
			);
		}
		
		// Ends the viewport group.
		GUI.EndGroup();
		
		GUI.color = Menu.c_white_100;
		GUI.enabled = true;
		
		// While stages are active, the hint starts one footer width further right to leave room
		// for the back button. That button sits at x = k_Window_Width, the stages panel's left
		// edge when ScreenWidth is twice the window width.
		r_Stages.x = StagesScreenX;
		if (Menu.State == MenuState.Stages)
			r_Stages.x += k_Window_Footer;
		r_Stages.y = Menu.ScreenHeight - k_Window_Footer;
		r_Stages.width = k_Window_Width;
		if (Menu.State == MenuState.Stages)
			r_Stages.width -= k_Window_Footer;
		r_Stages.height = k_Window_Footer;
		
		// The hint appears only while a following challenge exists, is still locked and needs more
		// levels; its wording depends on whether this is the standard challenge.
		if (Challenge.Current.next && !Challenge.Current.next.Unlocked && Challenge.Current.LevelsLeftForNextChallenge > 0)
			GUI.Label(r_Stages,
				string.Format( (Challenge.CurrentID == Challenge.k_StandardID)
					? "complete {0} more levels to unlock next challenge"
					: "complete {0} more levels to unlock quickgame mode",
					Challenge.Current.LevelsLeftForNextChallenge ), AppAssets.UIStyles[4]);
		
		// HACK: Transition to main
		if (ChallengeIndent == 2)
		{
			// main bt
			r_Stages.x = k_Window_Width;
			r_Stages.width = k_Window_Footer;
			r_Stages.height = k_Window_Footer;
			r_Stages.y = Menu.ScreenHeight - r_Stages.height;
			// Returns to the challenge list, waiting for ChallengeFactor to fall to 1.01.
			if (GUIButton(r_Stages, AppAssets.Textures[17]))
			{
				Menu.Sound_Click();
				Menu.Current.StartCoroutine( LeaveChallengeWithTransition(MenuState.Challenges, 1) );
			}
		}
	}
	
	// LEVELS
	// ******
	
	
	public virtual void Call_Levels () {}
	public virtual void Draw_Levels ()
	{
		// Draws the stages and challenge panels first, so the level panel covers them as it slides
		// in.
		Draw_Stages();
		
		GUI.color = Menu.c_white_100;
		GUI.enabled = true;
		
		ChallengeRect.x = StageScreenX;
		GUI.DrawTexture(ChallengeRect, AppAssets.Textures[6], ScaleMode.StretchToFill, false);
		
		GUI.BeginGroup(ChallengeRect);
		
		// Header strip of the level panel, coloured with the selected stage's colour and inset by
		// 1 px on each side below.
		r_Levels = new Rect(0, 0, Menu.ScreenWidthHalf, k_Window_Header);
		GUI.color = Menu.SelectedStage.uiColor;
		
		r_Levels_Box = r_Levels;
		r_Levels_Box.x++;
		r_Levels_Box.y++;
		r_Levels_Box.width -= 2;
		r_Levels_Box.height -= 2;
		GUI.DrawTexture(r_Levels_Box, AppAssets.Textures[9]);
		
		GUI.color = Menu.c_white_100;
		GUI.Label(r_Levels, Menu.SelectedStage.title, AppAssets.UIStyles[8]);
		GUI.Label(r_Levels, "Stage "+ Menu.SelectedStage.ID, AppAssets.UIStyles[9]);
		
		// The list viewport starts below the header and ends at the footer.
		r_Levels.y = k_Window_Header;
		r_Levels.height = Menu.ScreenHeight - k_Window_Footer - k_Window_Header;
		GUI.BeginGroup(r_Levels);
		{
			// 10 levels at 120 px in a 572 px viewport give a range of 628 px.
			Menu.SelectedStage.scrollMin = Mathf.Max(
				  (Menu.SelectedStage.levels.Length * k_Levels_BoxHeight) - r_Levels.height
				, 0
			);

			if (Menu.State == MenuState.Levels)
			{
				ScrollTouchRect = r_Levels;
				// Only x needs converting to screen space, because the panel starts at the screen
				// top.
				ScrollTouchRect.x = ChallengeRect.x;
				scrollMin = Menu.SelectedStage.scrollMin;
				Menu.SelectedStage.scroll = scrollVector;
			}
				
			r_ScrollView.height = r_Levels.height + Menu.SelectedStage.scrollMin;
			
			r_ScrollView.y = Menu.SelectedStage.scroll;
			// A layout area is used so the level entries stack automatically at their style
			// heights.
			GUILayout.BeginArea(r_ScrollView);
			for (int a = 0; a < Menu.SelectedStage.levels.Length; a++)
				DrawElement_LevelEntry(Menu.SelectedStage, a);
			GUILayout.EndArea();

			if (Menu.SelectedStage.scrollMin > 0 && Menu.State == MenuState.Levels && IsSkrolling)
			{
				newVectorPosition = new Vector2(
					r_Levels.width-k_ScrollThumb_Width,
					0 - scrollVector / (scrollMin / (r_Levels.height-k_ScrollThumb_Height)) 
				);
				
				if (newVectorPosition.y < 0) newVectorPosition.y = 0;
				if (newVectorPosition.y > r_Levels.height-k_ScrollThumb_Height)
					newVectorPosition.y = r_Levels.height-k_ScrollThumb_Height;
				
				GUI.Label(
					new Rect(
						newVectorPosition.x,
						newVectorPosition.y,
						k_ScrollThumb_Width, k_ScrollThumb_Height
					),
					string.Empty, AppAssets.Skin.verticalScrollbarThumb
				);
			}
			
		}
		GUI.EndGroup();
		
		// The hint starts after the back button's square.
		r_Levels.x = k_Window_Footer;
		r_Levels.y = Menu.ScreenHeight - k_Window_Footer;
		r_Levels.width = k_Window_Width - r_Levels.x;
		r_Levels.height = k_Window_Footer;
		
		// Shown only when the unlock threshold lies inside this stage and has not been reached
		// yet: 10 levels, threshold 6 and 4 completed give "complete 2 more levels".
		if(
			   Menu.SelectedStage.UnlockNextStageAfterLevel < Menu.SelectedStage.levels.Length
			&& Menu.SelectedStage.LevelsComplete < Menu.SelectedStage.UnlockNextStageAfterLevel
		)
			GUI.Label(r_Levels, string.Format("complete {0} more levels to unlock next stage", (Menu.SelectedStage.UnlockNextStageAfterLevel - Menu.SelectedStage.LevelsComplete) ), AppAssets.UIStyles[4]);
		
		
		
		GUI.enabled = true;

		// Only when the level panel is frontmost; going back uses id 2, which waits for the panel
		// and clears SelectedStageID.
		if (ChallengeIndent > 2)
		{
			// back bt
			r_Levels.x = 0;
			r_Levels.width = k_Window_Footer;
			r_Levels.height = k_Window_Footer;
			r_Levels.y = Menu.ScreenHeight - r_Levels.height;
			if (GUIButton(r_Levels, AppAssets.Textures[17]))
			{
				Menu.Sound_Click();
				Menu.Current.StartCoroutine( LeaveChallengeWithTransition(MenuState.Stages, 2) );
			}
		}
		// Closes the panel group opened at the start of the level panel.
		GUI.EndGroup();
	}
	
	
	
	// MENU:STATISTICS
	// ************
	
	
	public virtual void Call_Statistics () {}
	public virtual void Draw_Statistics ()
	{
		// Window-style screen placed at Menu.WindowX rather than on the sliding panel strip.
		GUI.enabled = Menu.WindowEnabled;
		Menu.r_Window.x = Menu.WindowX;
		GUI.DrawTexture(Menu.r_Window, AppAssets.Textures[6], ScaleMode.StretchToFill, false);
		
		GUI.BeginGroup(Menu.r_Window); 
	
// title  ---------------------------------------------------------------------
	
		r_Statistics = new Rect(0, 0, k_Window_Width, Menu.ScreenHeight);
		r_Statistics.height = k_Window_Header;
		GUI.Label(r_Statistics, UI_Statistics_Title, AppAssets.UIStyles[21]);
		r_Statistics.y += k_Window_Header;
		r_Statistics.height = Menu.ScreenHeight - k_Window_Header - k_Window_Footer;
		GUI.BeginGroup(r_Statistics);
	
// scrolling area ---------------------------------------------------------------
		
		{
			// The range is fixed at 0, so this list never scrolls and no thumb is drawn;
			// everything has to fit in the viewport.
			Scroll_Statistics_Min = 0;
			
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
			
			// Inside the scroll view the content starts 20 px down with 20 px side padding.
			r_Statistics.y = 20;
			r_Statistics.x += 20;
			r_Statistics.width -= 40;

	// app ---------------------------------------------------------------
				
			GUI.Label(r_Statistics, "base stats", AppAssets.UIStyles[7]);
			// Section titles are followed by a header-sized step, single lines by a line-height
			// step, and groups by a line-gap step.
			r_Statistics.y += k_Statistics_Header;
			
			// Label and value share one rect, split 80/20 by DrawElement_TwoRowText.
			DrawElement_TwoRowText("App launches", Settings.stats_AppLaunches +"x",
				ref r_Statistics, ref AppAssets.UIStyles[6]);
			r_Statistics.y += k_Statistics_LineHeight;
			
			DrawElement_TwoRowText("App runtime", MenuTools.GetTime(Settings.stats_OverallTimer),
				ref r_Statistics, ref AppAssets.UIStyles[6]);
			// A header-sized step separates this section from the next one.
			r_Statistics.y += k_Statistics_Header;
	
	// level ---------------------------------------------------------------
				
			GUI.Label(r_Statistics, "Levels", AppAssets.UIStyles[7]);
			r_Statistics.y += k_Statistics_Header;
			
			DrawElement_TwoRowText("Overall Played", Profile.Current.stats_Overall_Played.ToString(),
				ref r_Statistics, ref AppAssets.UIStyles[6]
			);
			r_Statistics.y += k_Statistics_LineHeight;
		
			DrawElement_TwoRowText("Challenges Played", Profile.Current.stats_Challenges_Played.ToString(),
				ref r_Statistics, ref AppAssets.UIStyles[6]
			);
			r_Statistics.y += k_Statistics_LineHeight;
		
			DrawElement_TwoRowText("Quickgames Played", Profile.Current.stats_Quickgames_Played.ToString(),
				ref r_Statistics, ref AppAssets.UIStyles[6]
			);
			r_Statistics.y += k_Statistics_LineGap;

			DrawElement_TwoRowText("Overall Completed", Profile.Current.stats_Overall_Completed.ToString(),
				ref r_Statistics, ref AppAssets.UIStyles[6]
			);
			r_Statistics.y += k_Statistics_LineHeight;
		
			DrawElement_TwoRowText("Challenges Completed", Profile.Current.stats_Challenges_Completed.ToString(),
				ref r_Statistics, ref AppAssets.UIStyles[6]
			);
			r_Statistics.y += k_Statistics_LineHeight;
			
			DrawElement_TwoRowText("Quickgames Completed", Profile.Current.stats_Quickgames_Completed.ToString(),
				ref r_Statistics, ref AppAssets.UIStyles[6]
			);
			r_Statistics.y += k_Statistics_LineGap;
			
			DrawElement_TwoRowText("Overall Play Time", MenuTools.GetTime(Profile.Current.stats_All_Time),
				ref r_Statistics, ref AppAssets.UIStyles[6]
			);
			r_Statistics.y += k_Statistics_LineHeight;
			
			DrawElement_TwoRowText("Overall Moves", Profile.Current.stats_All_Moves.ToString(),
				ref r_Statistics, ref AppAssets.UIStyles[6]
			);
			r_Statistics.y += k_Statistics_LineHeight;
			
			DrawElement_TwoRowText("Overall Turns", Profile.Current.stats_All_Turns.ToString(),
				ref r_Statistics, ref AppAssets.UIStyles[6]
			);
			
			// Ends the scroll view group.
			GUI.EndGroup();

			if (Scroll_Statistics_Min > 0 && Menu.State == MenuState.Statistics  && IsSkrolling)
			{
				newVectorPosition = new Vector2(
					r_Statistics.width-k_ScrollThumb_Width,
					0 - scrollVector / (scrollMin / (r_Statistics.height-k_ScrollThumb_Height)) 
				);
				
				if (newVectorPosition.y < 0) newVectorPosition.y = 0;
				if (newVectorPosition.y > r_Statistics.height-k_ScrollThumb_Height)
					newVectorPosition.y = r_Statistics.height-k_ScrollThumb_Height;
						
				GUI.Button(
					new Rect(
						newVectorPosition.x,
						newVectorPosition.y,
						k_ScrollThumb_Width, k_ScrollThumb_Height
					),
					string.Empty, AppAssets.Skin.verticalScrollbarThumb
				);
			}
			
		}
		// Ends the viewport group.
		GUI.EndGroup();
		
// close
			
			r_Statistics.x = 0;
			r_Statistics.y = Menu.ScreenHeight - k_Window_Footer;
			r_Statistics.width = k_Window_Footer;
			r_Statistics.height = k_Window_Footer;
			// Back returns to the main menu through the menu's own window transition.
			if (GUIButton(r_Statistics, AppAssets.Textures[17]))
			{
				Menu.Sound_Click();
				Menu.Current.StartCoroutine( Menu.LeaveMenuStateWithTransition(MenuState.Main) );
				
			}
			GUI.enabled = true;
			
		// Closes the window group.
		GUI.EndGroup();
		GUI.enabled = true;
	}
	
	
	
	
	// QUICKGAME

	public virtual void Call_Quickgame () {}
	public virtual void Draw_Quickgame ()
	{
		GUI.color = Menu.c_white_100;
		
		// The challenge panel stays visible beside the quickgame panel, which uses the stages
		// slot.
		Draw_Challenges();
		
		GUI.enabled = true;
		
		// window background
		ChallengeRect.x = StagesScreenX;
		GUI.DrawTexture(ChallengeRect, AppAssets.Textures[7], ScaleMode.StretchToFill, false);
		
		// window box
		GUI.BeginGroup(ChallengeRect);
		
		r_Quickgame = new Rect(0, 0, ChallengeRect.width, k_Window_TitleBar);
		GUI.Label(r_Quickgame, "Quickgame", AppAssets.UIStyles[5]);
		
		r_Quickgame.y = k_Window_TitleBar;
		
		// Three size tabs with quickgame stage ids 1 to 3; each call advances r.x by a third of
		// the window.
		DrawElement_CubeSize(ref r_Quickgame, "3x3x3", 1, ref AppAssets.Textures[22]);
		DrawElement_CubeSize(ref r_Quickgame, "4x4x4", 2, ref AppAssets.Textures[23]);
		DrawElement_CubeSize(ref r_Quickgame, "5x5x5", 3, ref AppAssets.Textures[24]);
		
		GUI.enabled = true;
		
		// The selected quickgame stage is cached in the shared field for the rest of the method
		// and for DrawElement_LevelEntry_Quickgame.
		stage = Menu.SelectedQuickgameStage;
		// The list starts below the title strip and the tab row and is three title heights shorter
		// than the screen.
		r_Quickgame = new Rect(0, k_Window_TitleBar*2, Menu.ScreenWidthHalf, Menu.ScreenHeight - k_Window_TitleBar*3);
		
		GUI.BeginGroup(r_Quickgame);
		
		// The range is stored on the quickgame stage, so each size keeps its own scroll.
		stage.scrollMin = Mathf.Max(
			  (k_Levels_BoxHeight * stage.levels.Length) - r_Quickgame.height
			, 0
		);
		
		if (Menu.State == MenuState.Quickgame)
		{
			ScrollTouchRect = r_Quickgame;
			// Converted to screen x; y needs no change because the panel group starts at the
			// screen top.
			ScrollTouchRect.x = StagesScreenX;
			scrollMin = stage.scrollMin;
			stage.scroll = scrollVector;
		}
			
		r_ScrollView.height = r_Quickgame.height + stage.scrollMin;
		
		r_ScrollView.y = stage.scroll;
		GUILayout.BeginArea(r_ScrollView);
		for (int a = 0; a < stage.levels.Length; a++)
		{
			// Passed 1-based because the callee indexes levels[lvl-1] and later uses lvl directly
			// as SelectedLevelID.
			DrawElement_LevelEntry_Quickgame(ref stage, a+1);
		}
		GUILayout.EndArea();

		if (stage.scrollMin > 0 && Menu.State == MenuState.Quickgame && IsSkrolling)
		{
			newVectorPosition = new Vector2(
				r_Quickgame.width-k_ScrollThumb_Width,
				0 - scrollVector / (scrollMin / (r_Quickgame.height-k_ScrollThumb_Height)) 
			);
				
			if (newVectorPosition.y < 0) newVectorPosition.y = 0;
			if (newVectorPosition.y > r_Quickgame.height-k_ScrollThumb_Height)
				newVectorPosition.y = r_Quickgame.height-k_ScrollThumb_Height;
				
			GUI.Button(
				new Rect(
					newVectorPosition.x,
					newVectorPosition.y,
					k_ScrollThumb_Width, k_ScrollThumb_Height
				),
				string.Empty, AppAssets.Skin.verticalScrollbarThumb
			);
		}
			
		GUI.EndGroup();
		
		GUI.color = Menu.c_white_100;
		GUI.enabled = true;
		
		// The back button shows only while this panel is frontmost.
		if (ChallengeIndent == 2)
		{
			// main bt
			r_Quickgame.x = 0;
			r_Quickgame.y = Menu.ScreenHeight - k_Window_Footer;
			r_Quickgame.height = k_Window_Footer;
			r_Quickgame.width = k_Window_Footer;
			if (GUIButton(r_Quickgame, AppAssets.Textures[17]))
			{
				Menu.Sound_Click();
				Menu.Current.StartCoroutine( LeaveChallengeWithTransition(MenuState.Challenges, 1) );
			}
		}
		
		// Closes the panel group.
		GUI.EndGroup();
	}
	
	
	
	// MENU:ACHIEVEMENTS
	// ************
	

	public virtual void Call_Achievements () {}
	public virtual void Draw_Achievements ()
	{
		GUI.enabled = Menu.WindowEnabled;
		Menu.r_Window.x = Menu.WindowX;
		GUI.DrawTexture(Menu.r_Window, AppAssets.Textures[6], ScaleMode.StretchToFill, false);
		
		GUI.BeginGroup(Menu.r_Window);
	
// title  ------------------------------------------------------------------
	
		r_Achievements = new Rect(0, 0, Menu.ScreenWidthHalf, k_Window_Header);
		GUI.Label(r_Achievements, UI_Achievements_Title, AppAssets.UIStyles[21]);
		r_Achievements.y = k_Window_Header;
		r_Achievements.height = Menu.ScreenHeight - k_Window_Header - k_Window_Footer;
		GUI.BeginGroup(r_Achievements);
		
	// scrolling area ------------------------------------------------------
		
		{
			// Content is 25 px padding plus four trophy blocks of 128 px. On a 768 px screen the
			// viewport is 572 px, so 537 - 572 floors to 0 and the list does not scroll.
			Scroll_Achievements_Min = Mathf.Max(k_ProgressBarSpeed + (4*128) - r_Achievements.height, 0);
			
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
			
			// Each DrawElement_Trophy call restores x and width and moves y down 128 px for the
			// next trophy.
			r_Achievements.y = k_ProgressBarSpeed;
			r_Achievements.x += 20;
			r_Achievements.width -= 40;
	
			DrawElement_Trophy(ref r_Achievements, "movement trophy", AppAssets.Textures[46], Trophy.Moves);
			
			DrawElement_Trophy(ref r_Achievements, "combination trophy", AppAssets.Textures[47], Trophy.Turns);
			
			DrawElement_Trophy(ref r_Achievements, "beat-the-clock trophy", AppAssets.Textures[45], Trophy.Time);
			
			DrawElement_Trophy(ref r_Achievements, "triple trophy", AppAssets.Textures[48], Trophy.Combi);
			
			GUI.EndGroup();

			if (Scroll_Achievements_Min > 0 && Menu.State == MenuState.Achievements && IsSkrolling)
			{
				newVectorPosition = new Vector2(
					r_Achievements.width-k_ScrollThumb_Width,
					0 - scrollVector / (scrollMin / (r_Achievements.height-k_ScrollThumb_Height)) 
				);
				
				if (newVectorPosition.y < 0) newVectorPosition.y = 0;
				if (newVectorPosition.y > r_Achievements.height-k_ScrollThumb_Height)
					newVectorPosition.y = r_Achievements.height-k_ScrollThumb_Height;
						
				GUI.Button(
					new Rect(
						newVectorPosition.x,
						newVectorPosition.y,
						k_ScrollThumb_Width, k_ScrollThumb_Height
					),
					string.Empty, AppAssets.Skin.verticalScrollbarThumb
				);
			}
			
		}
		GUI.EndGroup();

// close
			
			r_Achievements.x = 0;
			r_Achievements.y = Menu.ScreenHeight - k_Window_Footer;
			r_Achievements.height = k_Window_Footer;
			r_Achievements.width = k_Window_Footer;
			// Back returns to the main menu.
			if (GUIButton(r_Achievements, AppAssets.Textures[17]))
			{
				Menu.Sound_Click();
				Menu.Current.StartCoroutine( Menu.LeaveMenuStateWithTransition(MenuState.Main) );
			}
	
		GUI.EndGroup();
		GUI.enabled = true;
	}

	
	
	
	// pause

	public virtual void Call_Game_Paused () {}
	public virtual void Draw_Game_Paused ()
	{
		// Everything is disabled while an action is locked, so no control reacts during a
		// transition.
		GUI.enabled = Menu.WindowEnabled && !Menu.LockedAction;
		
		// Top bar with the level title; its subtitle differs between quickgame and stage mode.
		r_Game_Paused = new Rect(Menu.WindowX, 0, k_Window_Width, HUD.k_BarHeight);
		MenuTools.BoxWithBG(r_Game_Paused);
		DrawElement_LevelTitle(
			Game.isQuickgameMode ? "quickgame" : "stage "+ Game.CurrentStage.ID,
			ref r_Game_Paused
		);
		
		// Message box below the bar, with its text centred vertically by the flexible spaces.
		r_Game_Paused.y = HUD.k_ButtonGap +16;
		r_Game_Paused.height = k_PauseMenu_Height;
		MenuTools.BoxWithBG(r_Game_Paused);
		
		GUILayout.BeginArea(r_Game_Paused);
		GUILayout.FlexibleSpace();
		AppAssets.Skin.label.font = AppAssets.Fonts[1];
		GUILayout.Label("game paused");
		
		GUILayout.Space(20);
		AppAssets.Skin.label.font = AppAssets.Fonts[0];
		GUILayout.Label("quit level and return to menu?");
		GUILayout.FlexibleSpace();
		GUILayout.EndArea();
		
		// ingame specific settings
		r_Game_Paused.y = HUD.k_ButtonGap +16 + k_PauseMenu_Height + 16;
		r_Game_Paused.height = HUD.k_ButtonHeight;
		// The app draws its in-game settings here and may change the rect, so x, width and height
		// are set again afterwards.
		App.Current.IngameMenu_Settings(ref r_Game_Paused);
		
		// return, default button settings
		r_Game_Paused.x = Menu.WindowX;
		r_Game_Paused.width = k_Window_Width;
		r_Game_Paused.height = HUD.k_ButtonHeight;
		GUI.enabled = !Menu.LockedAction;
		
		// Buttons stack upward from the bottom: slot n sits at ScreenHeight - ButtonHeight - n *
		// ButtonGap.
		Game_Paused_Buttons = 0;
		r_Game_Paused.y = Menu.ScreenHeight - HUD.k_ButtonHeight - (Game_Paused_Buttons * HUD.k_ButtonGap);
		if (DrawElement_LineButton(ref r_Game_Paused, "continue game", AppAssets.Textures[16])
			&& !Menu.LockedAction)
		{
			Menu.Sound_Click();
			Menu.LockAction = true;
			// The lock is set before hiding, so a second click during the hide animation is
			// ignored.
			Menu.HideIngame(false);
		}
		
		Game_Paused_Buttons = 1;
		r_Game_Paused.y = Menu.ScreenHeight - HUD.k_ButtonHeight - (Game_Paused_Buttons * HUD.k_ButtonGap);
		if (DrawElement_LineButton(ref r_Game_Paused, "back to menu", AppAssets.Textures[18])
			&& !Menu.LockedAction)
		{
			Menu.Sound_Click();
			Menu.LockAction = true;
			// The return target depends on the mode the level was started in.
			if (Game.isQuickgameMode)
				Menu.QuitGameToQuickgame();
			else
				Menu.QuitGameToStage();
		}
		
		// No quit button on iOS or web builds; later buttons then take the freed slot.
		if (App.Platform != Platform.iPhone && App.Platform != Platform.iOS
			 && App.Platform != Platform.WebGL
			 && App.Platform != Platform.WebPlayer)
		{
			Game_Paused_Buttons++;
			r_Game_Paused.y = Menu.ScreenHeight - HUD.k_ButtonHeight - (Game_Paused_Buttons * HUD.k_ButtonGap);
			if (DrawElement_LineButton(ref r_Game_Paused, "quit game", AppAssets.Textures[39])
				&& !Menu.LockedAction)
			{
				Menu.Sound_Click();
				Menu.LockAction = true;
				Menu.QuitGameCompletely(true);
			}
		}
		
		// Skipping exists only outside quickgame. It is enabled only without tutorials and when a
		// next level exists and is unlocked; the null check comes first so .locked is never read
		// on a missing level.
		if (!Game.isQuickgameMode)
		{
			Game_Paused_Buttons ++;
			GUI.enabled = !Menu.LockedAction && !DeviceSpecificHUD.HasTutorials && Game.CurrentLevel.NextLevel != null && !Game.CurrentLevel.NextLevel.locked;
			r_Game_Paused.y = Menu.ScreenHeight - HUD.k_ButtonHeight - (Game_Paused_Buttons * HUD.k_ButtonGap);
			if (DrawElement_LineButton(ref r_Game_Paused, "skip this level", AppAssets.Textures[21]))
			{
				Menu.Sound_Click();
				Menu.ContinueToNextLevel();
			}
			GUI.enabled = true;
		}
		
		GUI.enabled = true;
	}
	
	
	
	
	// complete
	
	public virtual void Call_Game_Complete () {}
	public virtual void Draw_Game_Complete ()
	{
		// Level-complete screen. Its layout column holds the score block, the message slots and,
		// in the lite edition, an extra element.
		GUI.enabled = Menu.WindowEnabled;
		
		r_Game_Completed = new Rect(Menu.WindowX, 0, k_Window_Width, HUD.k_BarHeight);
		MenuTools.BoxWithBG(r_Game_Completed);
		DrawElement_LevelTitle("level complete", ref r_Game_Completed);
		
		r_Game_Completed.y = HUD.k_ButtonGap;
		// The layout area leaves 224 px at the bottom for the buttons.
		r_Game_Completed.height = Menu.ScreenHeight - 224;
		GUILayout.BeginArea(r_Game_Completed);
		GUILayout.FlexibleSpace();
		
		GUILayout.BeginVertical(AppAssets.UIStyles[26]);
		// The shared style's font is switched for the heading and switched back right after,
		// because other labels use the same style.
		AppAssets.UIStyles[25].font = AppAssets.Fonts[1];
		GUILayout.Label("STATS", AppAssets.UIStyles[25]);
		AppAssets.UIStyles[25].font = AppAssets.Fonts[0];
		
		// A new best score is shown in dark green; otherwise the plain score line is shown.
		if (Game.Result_NewBestScore)
		{
			GUI.color = Menu.c_darkGreen;
			GUILayout.Label("new top score: "+ Game.CurrentLevel.lastScore.ScoreString, AppAssets.UIStyles[25]);
			GUI.color = Menu.c_white_100;
		}
		else
			GUILayout.Label("your score: "+ Game.CurrentLevel.lastScore.ScoreString, AppAssets.UIStyles[25]);
		
		AppAssets.UIStyles[25].font = AppAssets.Fonts[0];
		GUILayout.Label(Game.CurrentLevel.lastScore.ToBlock(), AppAssets.UIStyles[25]);
		
		GUILayout.EndVertical();

		// challenge complete messages
		GUILayout.Space(26);
		// Every slot takes space: messages not yet shown are replaced by 42 px gaps, so the column
		// stays the same height while they appear. With 3 slots and 1 shown, one message box is
		// followed by two gaps.
		for (int a = 0; a < Menu.LevelCompleteMessagesMax; a++)
		{
			if (a >= Menu.LevelCompleteMessagesShown)
				GUILayout.Space(42);
			else
			{
				string t = (string) Menu.LevelCompleteMessages[a];
				GUILayout.BeginVertical(AppAssets.UIStyles[26]);
				GUILayout.Label(t, AppAssets.UIStyles[25]);
				GUILayout.EndVertical();
				GUILayout.Space(8);
			}
		}
		
		// The lite-edition element is placed 8 px below the last laid-out element.
		if (App.IsLiteEdition)
		{
			Rect r = GUILayoutUtility.GetLastRect();
			r.y += 8 + r.height;
			LiteAppController.Draw_GameComplete(r);
		}
		
		GUILayout.FlexibleSpace();
		GUILayout.EndArea();
		
		// bt
		r_Game_Completed.x = Menu.WindowX;
		r_Game_Completed.width = k_Window_Width;
		r_Game_Completed.y = Menu.ScreenHeight - HUD.k_ButtonHeight;
		r_Game_Completed.height = HUD.k_ButtonHeight;
		
		// All buttons stay disabled until every completion message has appeared.
		GUI.enabled = Menu.LevelCompleteMessagesShown >= Menu.LevelCompleteMessagesMax;
		
		if (!Game.isQuickgameMode)
		{
			if (!Game.Result_AllLevelsComplete)
			{
				// back to stage or quickgame
				r_Game_Completed.y = Menu.ScreenHeight - HUD.k_ButtonHeight;
				r_Game_Completed.x = Menu.WindowX;
				if (DrawElement_LineButton(ref r_Game_Completed, "back to menu", AppAssets.Textures[18])
					&& !Menu.LockedAction)
				{
					Menu.Sound_Click();
					Menu.LockAction = true;
					Menu.QuitGameToStage();
				}
				
				// A following level in the same stage gets a "next level" button that is enabled
				// only if that level is unlocked. The GUI.enabled check keeps the message gating
				// from being overridden.
				if (!Game.CurrentLevel.lastLevelOfStage)
				{
					// continue to next level of stage
					r_Game_Completed.y = Menu.ScreenHeight - HUD.k_ButtonHeight - HUD.k_ButtonGap;
					r_Game_Completed.x = Menu.WindowX;
					if (GUI.enabled)
						GUI.enabled = !Game.CurrentLevel.NextLevel.locked;
					if (DrawElement_LineButton(ref r_Game_Completed, "next level", AppAssets.Textures[16])
						&& !Menu.LockedAction)
					{
						Menu.LockAction = true;
						Menu.Sound_Click();
						Menu.ContinueToNextLevel();
					}
					
				}
				else if (Game.CurrentStage.NextStage != null && !Game.CurrentStage.NextStage.locked)
				{
					// On the last level of a stage whose next stage is unlocked, the same slot
					// offers "next stage", which also continues with ContinueToNextLevel.
					r_Game_Completed.y = Menu.ScreenHeight - HUD.k_ButtonHeight - HUD.k_ButtonGap;
					r_Game_Completed.x = Menu.WindowX;
					if (GUI.enabled)
						GUI.enabled = Game.CurrentLevel.NextLevel != null;
					if (DrawElement_LineButton(ref r_Game_Completed, "next stage", AppAssets.Textures[16])
						&& !Menu.LockedAction)
					{
						Menu.LockAction = true;
						Menu.Sound_Click();
						Menu.ContinueToNextLevel();
					}
				}
			}
			else
			{
				// all levels in challenge complete
				r_Game_Completed.y = Menu.ScreenHeight - HUD.k_ButtonHeight;
				r_Game_Completed.x = Menu.WindowX;
				// Once the whole challenge is complete, the only button leads back to the
				// challenge list.
				if (DrawElement_LineButton(ref r_Game_Completed, "continue to menu", AppAssets.Textures[18])
					&& !Menu.LockedAction)
				{
					Menu.Sound_Click();
					Menu.LockAction = true;
					Menu.QuitGameToChallenges();
				}
			}
		}
		else
		{
			// Quickgame offers only a return to the quickgame list.
			r_Game_Completed.x = Menu.WindowX;
			r_Game_Completed.y = Menu.ScreenHeight - HUD.k_ButtonHeight;
			if (DrawElement_LineButton(ref r_Game_Completed, "back to menu", AppAssets.Textures[18])
				&& !Menu.LockedAction)
			{
				Menu.Sound_Click();
				Menu.LockAction = true;
				Menu.QuitGameToQuickgame();
			}
		}
		
		GUI.enabled = true;
	}
	
	
	
	
// MENU:SETTINGS
// ************
	
	public virtual void Call_Settings () {}
	public virtual void Draw_Settings ()
	{
		// The overlay fades with SettingsDialogFactor; the alpha is clamped because the factor may
		// move outside 0..1.
		Menu.GUIColor = GUI.color;
		Menu.GUIColor.a = Mathf.Clamp01(Menu.SettingsDialogFactor);
		GUI.color = Menu.GUIColor;
		GUI.DrawTexture(Menu.ScreenRectFull, AppAssets.Textures[2]);
		GUI.DrawTexture(Menu.ScreenRectFull, AppAssets.Textures[50]);
		
		// Decided each frame, so the row re-centres if the window mode changes.
		Settings_BtnCount = App.Current.HasWindowMode ? 4 : 3;
		
		// center box
		r_Settings = new Rect(0, (Menu.ScreenHeight - k_Settings_Btn) / 2, Menu.ScreenWidth, k_Settings_Btn);
		// Opaque band across the full width, vertically centred and as tall as one button.
		MenuTools.BoxOpaque(r_Settings);
		
		// bt
		r_Settings.x = (Menu.ScreenWidth - Settings_BtnCount * k_Settings_Btn)/ 2;
		// Row centring: on a 1024 px screen three 256 px buttons start at (1024-768)/2 = 128, and
		// four start at 0.
		r_Settings.width = k_Settings_Btn;
		if (GUI.Button(r_Settings, Menu.settingsSound, AppAssets.UIStyles[33]))
		{
			Menu.Sound_Click();
			Settings.Sound = !Settings.Sound;
			Settings.Apply_Sound ();
		}
		
		r_Settings.x += k_Settings_Btn;
		// The music toggle is disabled while sound is off.
		GUI.enabled = Settings.Sound;
		if (GUI.Button(r_Settings, Menu.settingsMusic, AppAssets.UIStyles[33]))
		{
			Menu.Sound_Click();
			Settings.Music = !Settings.Music;
			Settings.Apply_Music ();
		}
		GUI.enabled = true;
		
		// bt 3
		r_Settings.x += k_Settings_Btn;
		if (GUI.Button(r_Settings, Menu.settingsColorblind, AppAssets.UIStyles[33]))
		{
			Menu.Sound_Click();
			Settings.ColorblindMode = !Settings.ColorblindMode;
			Settings.Apply_ColorblindMode ();
		}
		
		// The fourth button toggles fullscreen and exists only with a window mode.
		if (App.Current.HasWindowMode)
		{
			// bt 4
			r_Settings.x += k_Settings_Btn;
			if (GUI.Button(r_Settings, Menu.settingsWindow, AppAssets.UIStyles[33]))
			{
				Menu.Sound_Click();
				DesktopApp.Do_FullscreenChange ();
			}
		}
		
		
		// Back bar 32 px below the button band and as wide as the whole button row.
		r_Settings = new Rect(0, Menu.ScreenHeightHalf + k_Settings_Btn/2 + 32, Menu.ScreenWidth, 56);
		MenuTools.BoxOpaque(r_Settings);
		r_Settings.height = 56;
		r_Settings.width = k_Settings_Btn * Settings_BtnCount;
		r_Settings.x = (Menu.ScreenWidth - r_Settings.width) / 2;
		if (GUI.Button(r_Settings, UI_Dialog_Back, AppAssets.UIStyles[34]))
		{
			Menu.Sound_Click();
			// Closing saves the settings and releases the action lock.
			Menu.ShowSettingsDialog = false;
			Settings.SaveChanges();
			Menu.LockAction = false;
		}
	}
	
	
	
	
		
	// MENU:PROFILE
	// ************
	
	public virtual void Call_Profile () {}
	public virtual void Draw_Profile ()
	{
		// The profile box is 512x192, centred and raised 16 px; everything in the dialog is placed
		// relative to it.
		GUI.enabled = Menu.WindowEnabled;
	
// content ---------------------------------------------------------------
		r_Profiles = new Rect(
			(Menu.ScreenWidth - 512) / 2,
			(Menu.ScreenHeight - 192) / 2 -16,
			512,
			192
		);	
		
		// BG
		r_Profiles_BG = r_Profiles;
		
		// progress and stages
		Menu.GUIColor = GUI.color;
		// The overlay and box fade with the window factor.
		Menu.GUIColor.a = Mathf.Clamp01(Menu.WindowFactor);
		GUI.color = Menu.GUIColor;
		GUI.DrawTexture(Menu.ScreenRectFull, AppAssets.Textures[2]);
		GUI.DrawTexture(Menu.ScreenRectFull, AppAssets.Textures[50]);
		
		// container
		r_Profiles_BG.x = 0;
		// Opaque full-width band from 16 px above the box, 64 px taller than it.
		r_Profiles_BG.y -= 16;
		r_Profiles_BG.height += 64;
		r_Profiles_BG.width = Menu.ScreenWidth;
		MenuTools.BoxOpaque(r_Profiles_BG);
		
		// box
		r_Profiles_BG = r_Profiles;
		MenuTools.Box(r_Profiles_BG);
		MenuTools.BoxOutlined(r_Profiles_BG);
		
		// scroll bt
		r_Settings_Btns = new Rect(r_Profiles.x - 96-8, r_Profiles.y+48, 96, 96);
		// Arrow buttons sit 96 px outside the box with an 8 px gap. Short-circuiting hides the
		// left arrow at slot 1 and the right arrow at MaxProfiles, because the button is only
		// drawn when the condition holds.
		if (Profile.selectedID > 1 && GUI.Button(r_Settings_Btns, AppAssets.Textures[41], AppAssets.UIStyles[40])
			&& !UIDialog.IsVisible)
		{
			Menu.Sound_Click();
			Profile.selectedID--;
		}
		
		r_Settings_Btns = new Rect(r_Profiles.x + r_Profiles.width+8, r_Profiles.y+48, 96, 96);
		if (Profile.selectedID < Profile.MaxProfiles && GUI.Button(r_Settings_Btns, AppAssets.Textures[42], AppAssets.UIStyles[40])
			&& !UIDialog.IsVisible)
		{
			Menu.Sound_Click();
			Profile.selectedID++;
		}
		
		// Content is inset 1 px so the outline drawn above stays visible.
		r_Profiles.x++;
		r_Profiles.y++;
		r_Profiles.width -= 2;
		r_Profiles.height -= 2;
		r_Settings_Btns = r_Profiles;
		// Dark strip between the 48 px header and the bottom line.
		r_Settings_Btns.y += 48;
		r_Settings_Btns.height -= 104;
		GUI.DrawTexture(r_Settings_Btns, AppAssets.Textures[2]);
		
		GUILayout.BeginArea(r_Profiles);
	
	// headline ---------------------------------------------------------------
		GUILayout.BeginHorizontal();
		
		// A used slot shows its colour swatch with the slot number on top plus the profile name;
		// an empty slot uses colors[0].
		if (Profile.Selected.enabled)
		{
			GUILayout.Label(Menu.Current.colors[Profile.selectedID], AppAssets.UIStyles[35]);
			GUI.Label(GUILayoutUtility.GetLastRect(), "#"+ Profile.selectedID, AppAssets.UIStyles[38]);
			GUILayout.Label(Profile.Selected.name, AppAssets.UIStyles[36]);
		}
		else
		{
			GUILayout.Label(Menu.Current.colors[0], AppAssets.UIStyles[35]);
			// onNormal.textColor holds the style's normal colour while the number is drawn in
			// c_white_95, and the normal colour is then put back.
			AppAssets.UIStyles[38].onNormal.textColor = AppAssets.UIStyles[38].normal.textColor;
			AppAssets.UIStyles[38].normal.textColor = Menu.c_white_95;
			GUI.Label(GUILayoutUtility.GetLastRect(), "#"+ Profile.selectedID, AppAssets.UIStyles[38]);
			AppAssets.UIStyles[38].normal.textColor = AppAssets.UIStyles[38].onNormal.textColor;
			GUILayout.Label("empty slot", AppAssets.UIStyles[36]);
		}
		
		GUILayout.EndHorizontal();
		
	// bottom line ---------------------------------------------------------------
		r_Profiles_Box = r_Profiles;
		GUILayout.FlexibleSpace();
		
		// The active profile only shows a label; any other slot offers delete and use, or create
		// when it is empty.
		if (Profile.currentID == Profile.selectedID)
			GUILayout.Label("profile is active", AppAssets.UIStyles[41]);
		else
		{
			GUILayout.BeginHorizontal(AppAssets.UIStyles[41]);
			
			GUILayout.FlexibleSpace();
			
			if (Profile.Selected.enabled)
			{
				GUI.enabled = Profile.selectedID != Profile.currentID;
				// bt, delete
				if (GUILayout.Button(UI_Profile_Delete, AppAssets.UIStyles[39])
					&& !UIDialog.IsVisible)
				{
					Menu.Sound_Click();
					// Deleting clears the lock set when the dialog opened.
					Menu.LockAction = false;
					ProfileTools.DeleteProfile(Profile.selectedID);
				}
				GUI.enabled = true;
				
				// bt, use profile
				if (GUILayout.Button(UI_Profile_Use, AppAssets.UIStyles[39])
					&& !UIDialog.IsVisible)
				{
					Menu.Sound_Click();
					ProfileTools.SelectProfile();
				}
			}
			else
			{
				// bt, create profile
				if (GUILayout.Button(UI_Profile_Create, AppAssets.UIStyles[39])
					&& !UIDialog.IsVisible)
				{
					Menu.Sound_Click();
					ProfileTools.CreateProfile(Profile.selectedID);
				}
			}
			
			GUILayout.EndHorizontal();
		}
	
		GUILayout.EndArea();
		
	// box bottom (profile IDs) -----------------------------
		r_Profiles_Box.y += r_Profiles_Box.height;
		// Slot-number strip 8 px below the box and 42 px tall.
		r_Profiles_Box.y += 8;
		r_Profiles_Box.height = 42;
		
		GUILayout.BeginArea(r_Profiles_Box);
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		
		// One dot per slot, with the selected slot (1-based) brighter. Touch devices show the dots
		// as plain labels; elsewhere they are buttons that select the slot.
		for (int a = 0; a < Profile.MaxProfiles; a++)
		{
			GUI.color = Profile.selectedID == (a+1) ? Menu.c_white_80 : Menu.c_white_40;
			if (App.Current.IsTouchDevice)
			{
				GUILayout.Label(AppAssets.Textures[55], AppAssets.UIStyles[37]);
			}
			else
			{
				if (GUILayout.Button(AppAssets.Textures[55], AppAssets.UIStyles[37])
					&& !UIDialog.IsVisible)
				{
					Menu.Sound_Click();
					Profile.selectedID = (a+1);
				}
			}
		}
		GUI.color = Menu.c_white_100;
		
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
	
		GUILayout.EndArea();
	
	// close ---------------------------------------------------------------
		r_Profiles = new Rect(0, Menu.ScreenHeightHalf + 160, Menu.ScreenWidth, 56);
		// Back bar 160 px below the screen centre, with a 512 px button centred in it.
		MenuTools.BoxOpaque(r_Profiles);
		
		r_Profiles.x = Menu.ScreenWidthHalf - 256;
		r_Profiles.width = 512;
		r_Profiles.height = 56;
		if (GUI.Button(r_Profiles, UI_Dialog_Back, AppAssets.UIStyles[34])
			&& !UIDialog.IsVisible)
		{
			Menu.Sound_Click();
			Menu.Current.StartCoroutine( Menu.LeaveMenuStateWithTransition(MenuState.Main) );
		}
	
// stats ---------------------------------------------------
		GUI.enabled = Profile.Selected.enabled;
		
	// text
		r_Profiles_Box.x += 32;
		// Stats are disabled for an empty slot. The progress bar sits 76 px below the box top: 100
		// px minus the 24 px taken off below.
		r_Profiles_Box.width-= 64;
		r_Profiles_Box.y = r_Profiles_BG.y + 100;
		r_Profiles_Box.height = 18;
		
		// The outline box is drawn first, then both fills inside a 1 px inset.
		r_ProgressBar1 = r_Profiles_Box;
		r_ProgressBar1.y -= 24;
		GUI.Box(r_ProgressBar1, string.Empty, AppAssets.UIStyles[2]);
		
		r_ProgressBar1.x++;
		r_ProgressBar1.y++;
		r_ProgressBar1.width -= 2;
		r_ProgressBar1.height -= 2;
		
		r_ProgressBar2 = r_ProgressBar1;
		
		// The two fills share one base rect: the first is scaled by DisplayProgress, the second by
		// DisplayStageProgress.
		r_ProgressBar1.width*= Profile.Selected.DisplayProgress;
		GUI.DrawTexture(r_ProgressBar1, AppAssets.Textures[4]);
		
		r_ProgressBar2.width*= Profile.Selected.DisplayStageProgress;
		GUI.DrawTexture(r_ProgressBar2, AppAssets.Textures[4]);
		
	// text
		r_Profiles_Box.height = 36;
		r_Profiles_Box.y = r_ProgressBar1.y - 14;
		AppAssets.Skin.label.font = AppAssets.Fonts[0];
		AppAssets.Skin.label.alignment = TextAnchor.MiddleRight;
		GUI.Label(r_Profiles_Box, Profile.Selected.ProgressInPercent);
		AppAssets.Skin.label.alignment = TextAnchor.UpperCenter;
		
		// text
		r_Profiles_Box.y = r_ProgressBar1.y + 14;
		r_Profiles_Box.x -= 8;
		r_Profiles_Box.width+= 20;
		AppAssets.Skin.label.font = AppAssets.Fonts[2];
		AppAssets.Skin.label.alignment = TextAnchor.MiddleLeft;
		// The argument order is stages total, levels total, levels done, stages done. 12 stages,
		// 120 levels, 30 done and 3 done give "30/120 levels and 3/12 stages complete".
		GUI.Label(r_Profiles_Box,
			string.Format("{2}/{1} levels and {3}/{0} stages complete",
				Profile.AllStagesCount, Profile.AllLevelsCount,
				Profile.Selected.AllLevelsCompleted, Profile.Selected.AllStagesCompleted));
		
		GUI.enabled = true;
	}
	
	
	
	
	// helper

	public virtual void DrawElement_LevelTitle (string title, ref Rect r_Game_Title)
	{
		// Moves the caller's rect down 46 px in total (8 before the title, 38 before the
		// subtitle).
		r_Game_Title.y += 8;
		AppAssets.Skin.label.font = AppAssets.Fonts[1];
		GUI.Label(r_Game_Title, title);
		r_Game_Title.y += 38;
		AppAssets.Skin.label.font = AppAssets.Fonts[0];
		// Quickgame shows the stage title and colour count; otherwise the level's number and
		// title.
		GUI.Label(r_Game_Title, Game.isQuickgameMode ?
			      Game.CurrentStage.title +" - "+ Game.CurrentLevel.NumberOfColors +" colors"
			    : Game.CurrentLevel.DisplayNumberAndTitle);
	}

	public virtual void DrawElement_TrophyEarned (string trophy)
	{
		GUILayout.BeginVertical(AppAssets.UIStyles[26]);
		completeTrophies = "trophy earned: "+ trophy;
		GUILayout.Label(completeTrophies, AppAssets.UIStyles[25]);
		GUILayout.EndVertical();
		GUILayout.Space(8);
	}
	
	public virtual bool DrawElement_LineButton (ref Rect rect, string text, Texture2D tex)
	{
		// Text label, icon label and an invisible button share one rect. This uses GUI.Button
		// directly, so the drag gating of GUIButton does not apply here.
		bool isSelected = false;
		GUI.Label(rect, text, AppAssets.UIStyles[28]);
		GUI.Label(rect, tex, AppAssets.UIStyles[27]);
		if (GUI.Button(rect, string.Empty, AppAssets.UIStyles[1])
			&& !Menu.LockedAction)
			isSelected = true;
		return isSelected;
	}
	
	public virtual void DrawElement_CubeSize (ref Rect r, string title, int id, ref Texture2D tex)
	{
		// Each tab sits on the title strip and is a third of the window wide; the caller starts
		// the first tab at x 0.
		r.y = k_Window_TitleBar;
		r.width = k_Window_Width / 3;
		GUI.SetNextControlName(title);
		// Clicking the size that is already selected does nothing.
		if (GUIButton(r, tex, AppAssets.UIStyles[20])
			&& Menu.SelectedQuickgameStageID != id)
			Do_SwitchQuickgameChallange(id);
		
		// The selected tab keeps keyboard focus through its control name, so it is drawn in the
		// focused style.
		if (Menu.SelectedQuickgameStageID == id)
			GUI.FocusControl(title);
		
		AppAssets.Skin.label.font = AppAssets.Fonts[1];
		AppAssets.Skin.label.alignment = TextAnchor.UpperCenter;
		r.y += 15;
		GUI.color = (Menu.SelectedQuickgameStageID == id) ? Menu.c_white_100 : Menu.c_gray;
		GUI.Label(r, title);
		GUI.color = Menu.c_white_100;
		// Advances x so the next call draws the next tab.
		r.x += r.width;
	}
	
	public virtual void DrawElement_TwoRowText (string title, string text, ref Rect r, ref GUIStyle style)
	{
		// A width W becomes a 0.8W title cell, then a value cell at +0.8W with width 0.8W*1.25*0.2
		// = 0.2W. x is then restored and the width scaled back by 5 to W. For W 472: 377.6 and
		// 94.4.
		DrawElement_TwoRowText_TmpX = r.x;
		
		r.width *= 0.8f;
		GUI.Label(r, title, style);
		
		r.x += r.width;
		r.width *= 1.25f;
		r.width *= 0.2f;
		GUI.Label(r, text, style);
		
		r.x = DrawElement_TwoRowText_TmpX;
		r.width *= 5;
	}
	
	
	public virtual void DrawElement_LevelEntry (LevelStage stage, int lvl)
	{	
		// stage.levels is indexed 0-based here, while the start coroutine stores lvl + 1.
		level = stage.levels[lvl];
		
		GUI.color = Menu.c_white_100;
		// A locked level shows only its number with a lock icon and returns before any button is
		// drawn.
		if (level.locked)
		{
			GUILayout.Label(new GUIContent(level.DisplayNumber, AppAssets.Textures[28]), AppAssets.UIStyles[13]);
			return;
		}
		
		GUILayout.BeginHorizontal(AppAssets.UIStyles[13]);
		GUILayout.Label(level.DisplayTitle, AppAssets.UIStyles[16]);
		
		// Size text is placed relative to the title label: 52 px down, 22 px right, in gray.
		lastRect = GUILayoutUtility.GetLastRect();
		
		lastRect.y += 52;
		lastRect.x += 22;
		GUI.color = Menu.c_gray;
		AppAssets.Skin.label.font = AppAssets.Fonts[3];
		AppAssets.Skin.label.alignment = TextAnchor.UpperLeft;
			GUI.Label(lastRect, level.DisplaySize);
		GUI.color = Menu.c_white_100;
		
		lastRect.y -= 52;
		lastRect.x -= 22;
		
		// The status column starts 220 px into the row.
		lastRect.x += 220;
		lastRect.width -= 220;
		
		
		// Four cases: played but never completed (red), never played, completed with trophies
		// (counts plus icons), and completed without trophies.
		if (level.completedCount <= 0 && level.playCount > 0)
		{
			GUI.color = Color.red;
			lastRect.y += 42;
			lastRect.x -= 10;
			GUI.Label(lastRect, "played: "+ level.playCount +"x  -  not yet completed", AppAssets.UIStyles[18]);
			GUI.color = Menu.c_white_100;
		}
		else if (level.playCount <= 0)
		{
			lastRect.y += 42;
			GUI.Label(lastRect, "not yet played", AppAssets.UIStyles[18]);
			GUI.color = Menu.c_white_100;
		}
		else if (level.trophyCount > 0)
		{
			lastRect.y += 20;
			
			GUI.color = (level.completedCount > 0) ? Color.green : Color.red; // completed
			GUI.Label(lastRect, "played: "+ level.playCount +"x  -  completed: "+ level.completedCount +"x", AppAssets.UIStyles[18]);
			GUI.color = Menu.c_white_100;
		
			customRect = lastRect;
			customRect.y += 22;
			GUI.Label(customRect, "achievements:", AppAssets.UIStyles[18]);
			
			// Trophy icons in the order time, moves, turns, combi, 24 px apart; earned ones are
			// bright and the rest dark gray.
			GUI.color = (level.trophies[(int)Trophy.Time] > 0) ?
				Menu.c_white_100 : Menu.c_darkGrey;
			GUI.Label(customRect, AppAssets.Textures[45], AppAssets.UIStyles[19]);
			customRect.x += 24;
			
			GUI.color = (level.trophies[(int)Trophy.Moves] > 0) ?
				Menu.c_white_100 : Menu.c_darkGrey;
			GUI.Label(customRect, AppAssets.Textures[46], AppAssets.UIStyles[19]);
			customRect.x += 24;
			
			GUI.color = (level.trophies[(int)Trophy.Turns] > 0) ?
				Menu.c_white_100 : Menu.c_darkGrey;
			GUI.Label(customRect, AppAssets.Textures[47], AppAssets.UIStyles[19]);
			customRect.x += 24;
			
			GUI.color = (level.trophies[(int)Trophy.Combi] > 0) ?
				Menu.c_white_100 : Menu.c_darkGrey;
			GUI.Label(customRect, AppAssets.Textures[48], AppAssets.UIStyles[19]);
			GUI.color = Menu.c_white_100;
		}
		else
		{
			lastRect.y += 30;
			
			GUI.color = (level.completedCount > 0) ? Color.green : Color.red; // completed
			GUI.Label(lastRect, "played: "+ level.playCount +"x  -  completed: "+ level.completedCount +"x", AppAssets.UIStyles[18]);
			GUI.color = Menu.c_white_100;
		
			customRect = lastRect;
			customRect.y += 26;
			GUI.Label(customRect, "achievements: none", AppAssets.UIStyles[18]);
		}
		
		GUILayout.EndHorizontal();
		// Rect of the whole row, used for an invisible button that makes the entire entry
		// clickable.
		lastRect = GUILayoutUtility.GetLastRect();
		
		// clickin thunk sound is played here
		if (GUIButton(lastRect, AppAssets.Textures[16], AppAssets.UIStyles[15])
			&& !Menu.LockedAction)
		{
			Menu.Sound_Click();
			Menu.Current.StartCoroutine( DrawElement_LevelEntry_Start(lvl) );
		}
	}
	
	/// <summary>
	/// Hides the window, locks input and waits until the window is within 1 px of the right screen
	/// edge before starting the 1-based level.
	/// </summary>
	IEnumerator DrawElement_LevelEntry_Start (int lvl)
	{
		Menu.ShowWindow = false;
		Menu.LockAction = true;
		
		while (Menu.WindowX < Menu.ScreenWidth - 1)
			yield return null;
		
		Menu.SelectedLevelID = (lvl + 1);
		Menu.StartGame( false, false );
	}
	
	
	public virtual void DrawElement_LevelEntry_Quickgame (ref LevelStage stage, int lvl)
	{	
		// lvl arrives 1-based from Draw_Quickgame.
		level = stage.levels[lvl-1];

		GUILayout.BeginHorizontal(AppAssets.UIStyles[14]);
		// Singular label for one colour, plural otherwise.
		GUILayout.Label( level.NumberOfColors + (level.NumberOfColors > 1 ? " colors" : " color"), AppAssets.UIStyles[16]);
		
		lastRect = GUILayoutUtility.GetLastRect();
		customRect = lastRect;
		
		lastRect.y += 28;
		// The achievements label sits 72 px down and 161 px in; the icons start 99 px further
		// right and 22 px higher.
		customRect.y += 72;
		customRect.x += 161;
		customRect.width -= 161;
		
		// ACHIEVEMENTS  =================
		AppAssets.UIStyles[16].alignment = TextAnchor.MiddleLeft;
		GUI.Label(customRect, "achievements:", AppAssets.UIStyles[18]);
		customRect.x+= 99;
		customRect.y -= 22;
		GUI.color = (level.trophies[(int)Trophy.Time] > 0) ?
			Menu.c_white_100 : Menu.c_darkGrey;
		GUI.Label(customRect, AppAssets.Textures[45], AppAssets.UIStyles[19]);
		customRect.x += 24;
		
		GUI.color =(level.trophies[(int)Trophy.Moves] > 0) ?
			Menu.c_white_100 : Menu.c_darkGrey;
		GUI.Label(customRect, AppAssets.Textures[46], AppAssets.UIStyles[19]);
		customRect.x += 24;
		
		GUI.color = (level.trophies[(int)Trophy.Turns] > 0) ?
			Menu.c_white_100 : Menu.c_darkGrey;
		GUI.Label(customRect, AppAssets.Textures[47], AppAssets.UIStyles[19]);
		customRect.x += 24;
		
		GUI.color = (level.trophies[(int)Trophy.Combi] > 0) ?
			Menu.c_white_100 : Menu.c_darkGrey;
		GUI.Label(customRect, AppAssets.Textures[48], AppAssets.UIStyles[19]);
		// ================================
		
		GUI.color = Menu.c_white_100;
		
		// One swatch per colour from colors[1] on, padded to five with colors[0]. For 3 colours:
		// colors[1], colors[2], colors[3], then two of colors[0].
		for (int a = 0; a < level.NumberOfColors; a++)
			GUILayout.Label(Menu.Current.colors[a+1], AppAssets.UIStyles[17]);
		
		for (int a = 0; a < 5 - level.NumberOfColors; a++)
			GUILayout.Label(Menu.Current.colors[0], AppAssets.UIStyles[17]);

		GUILayout.EndHorizontal();
		lastRect = GUILayoutUtility.GetLastRect();
		
		// clickin thunk sound is played here
		if (GUIButton(lastRect, AppAssets.Textures[16], AppAssets.UIStyles[15])
			&& !Menu.LockedAction)
		{
			Menu.Sound_Click();
			Menu.Current.StartCoroutine( DrawElement_LevelEntry_Quickgame_Start(lvl) );
		}
	}
	
	/// <summary>
	/// Same slide-out wait as the regular start, but the quickgame size becomes the selected stage.
	/// </summary>
	IEnumerator DrawElement_LevelEntry_Quickgame_Start (int lvl)
	{
		Menu.ShowWindow = false;
		Menu.LockAction = true;
		
		while (Menu.WindowX < Menu.ScreenWidth - 1)
			yield return null;
		
		// lvl is already 1-based, so it is stored unchanged.
		Menu.SelectedStageID = Menu.SelectedQuickgameStageID;
		Menu.SelectedLevelID = (lvl);
		Menu.StartGame( true, false );
	}
	
	// Stage rework
	// ************
	
	public virtual void DrawElement_Stage (ref LevelStage[] stages, int stageID)
	{
		// stageID is 0-based, while Menu.SelectedStageID is 1-based.
		stage = stages[stageID];
		
		// Once a stage is selected, the other stages are gray and their stage colour is halved.
		if (Menu.SelectedStageID > 0)
		{
			Stage_Color = (Menu.SelectedStageID == (stageID + 1)) ?
				Menu.c_white_100 : Menu.c_gray;
			Stage_ColorFac = (Menu.SelectedStageID == (stageID + 1)) ? 1 : 0.5f;
		}
		else
		{
			Stage_Color = Menu.c_white_100;
			Stage_ColorFac = 1;
		}
		
		AppAssets.Skin.label.alignment = TextAnchor.MiddleRight;
		GUI.color = Stage_Color;
		// A locked stage is a plain box at its style's size, tinted with half the stage colour,
		// with a lock title.
		if (stage.locked)
		{
			//HACKFIX: Container for clickable locked stages (size depends of size of styles)
			GUILayout.Box(string.Empty, AppAssets.UIStyles[11]);
			lastRect = GUILayoutUtility.GetLastRect();
			customRect = lastRect;
			
			GUI.color = stage.uiColor * 0.5f;
			customRect.x++;
			customRect.y++;
			customRect.width -= 2;
			customRect.height -= 2;
			GUI.DrawTexture(customRect, AppAssets.Textures[9]);
			GUI.color = Stage_Color;
			
			// The lock title is pulled 240 px to the left of the box rect.
			lastRect.x -= 240;
			lastRect.y += 7;
			GUI.Label(lastRect,
				new GUIContent(stage.lockedTitle + " - locked", AppAssets.Textures[28]));
		}
		else
		{
			// An unlocked stage shows its coloured background, title, animated progress bar and
			// percentage.
			GUILayout.BeginHorizontal(AppAssets.UIStyles[11]);
			GUILayout.Label(string.Empty, AppAssets.UIStyles[12]);
			
			// Stage BG
			lastRect = GUILayoutUtility.GetLastRect();
			customRect = lastRect;
			GUI.color = stage.uiColor * Stage_ColorFac;
			GUI.DrawTexture(customRect, AppAssets.Textures[9]);
			GUI.color = Stage_Color;
			GUI.Label(customRect, stage.title, AppAssets.UIStyles[12]);
			
			// Progress Bar
			customRect.x += 25;
			// Progress bar 25 px in and 64 px down, 320 px wide and 18 px tall.
			customRect.y += 64;
			customRect.width = 320;
			r_ProgressBar1 = customRect;
			r_ProgressBar1.width = 320;
			r_ProgressBar1.height = 18;
			GUI.Box(r_ProgressBar1, string.Empty, AppAssets.UIStyles[2]);
			r_ProgressBar1.x++;
			r_ProgressBar1.y++;
			r_ProgressBar1.width -= 2;
			r_ProgressBar1.height -= 2;
			
			// /////// PROGRESS
			r_ProgressBar2 = r_ProgressBar1;
			// CurrentProgress is stored on the stage and climbs 25 percent per second toward
			// Progress; from 0 to 60 takes about 2.4 s. Once it has caught up and passes 99, it
			// snaps to 100 and the completion highlight and sound play a single time.
			if (stage.CurrentProgress < stage.Progress)
				stage.CurrentProgress += Time.deltaTime * k_ProgressBarSpeed;
			else if (stage.CurrentProgress > 99)
			{
				stage.CurrentProgress = 100;
				if (!stage.HighlightCompleted)
				{
					// The highlight covers the stage background rect.
					stage.Highlight = new RectHighlight(lastRect.x, lastRect.y, lastRect.width, lastRect.height);
					AppAssets.PlaySound(Sound.Item, 0.75f);
					stage.HighlightCompleted = true;
				}
			}
			// The fill is scaled by the stage's display fraction.
			r_ProgressBar1.width*= stage.DisplayProgress;
			GUI.color = stage.uiColor * Stage_ColorFac;
			GUI.DrawTexture(r_ProgressBar1, AppAssets.Textures[4]);
			GUI.DrawTexture(r_ProgressBar1, AppAssets.Textures[4]);
			
			GUI.color = Stage_Color;
			// The percentage label is centred on the bar through a taller 32 px rect.
			r_ProgressBar1.y -= 12;
			r_ProgressBar1.height = 32;
			r_ProgressBar1.width = 320;
			AppAssets.Skin.label.font = AppAssets.Fonts[0];
			GUI.Label(r_ProgressBar1, stage.ProgressInPercent);
			
			// The highlight is dropped after it has peaked and faded below 0.05 alpha.
			if (stage.Highlight != null)
			{
				stage.Highlight.Draw(AppAssets.Textures[4]);
				if (stage.Highlight.peaked && stage.Highlight.alpha < 0.05f)
					stage.Highlight = null;
			}
			
			GUILayout.EndHorizontal();
			
			
			// /////// BUTTON
			if (Menu.SelectedStageID != stageID + 1)
			{
				// Only stages that are not already selected get a click button.
				lastRect = GUILayoutUtility.GetLastRect();
				if (GUIButton(lastRect, AppAssets.Textures[16], AppAssets.UIStyles[15]))
					Do_SelectStage(stageID);
			}
		}
		
		AppAssets.Skin.label.alignment = TextAnchor.UpperCenter;
	}
	
	
	// CHALLENGE ELEMENT
	
	public virtual void DrawElement_Challenge (ref Rect r, int id)
	{
		// Challenge.All is indexed by the same id as the tile textures.
		Challenge current = Challenge.All[id];
		
		r_Challanges_Box = new Rect(158, 0, 290, 0);
		// Once a challenge is chosen, the other tiles are grayed.
		if (Challenge.CurrentID < 0)
		 	GUI.color = Menu.c_white_100;
		else
			GUI.color = (Challenge.CurrentID == id) ? Menu.c_white_100 : Menu.c_gray;
		
		GUI.DrawTexture(r, AppAssets.ChallangeTextures[id]);
		
		// Locked tiles get an overlay instead of a button; clicking the current challenge again
		// does nothing.
		if (current.Unlocked)
		{
			if (Challenge.CurrentID != id && GUIButton(r, string.Empty))
				Do_SelectChallange(id);
			
			// Progress is shown only for ids below the quickgame id.
			if (id < Challenge.k_QuickgameID)
			{
				// Before any level has been played, a start prompt replaces the progress bars.
				if (current.LevelsPlayed > 0)
				{
					// box
					r_Challanges_Box = new Rect(188, r.y +150, 250, 18);
					
					r_ProgressBar1 = r_Challanges_Box;
					r_ProgressBar1.y -= 24;
					GUI.Box(r_ProgressBar1, string.Empty, AppAssets.UIStyles[2]);
					r_ProgressBar1.x++;
					r_ProgressBar1.y++;
					r_ProgressBar1.width -= 2;
					r_ProgressBar1.height -= 2;
					
					r_ProgressBar2 = r_ProgressBar1;
					// Same climb as the stage bars, capped at 100.
					if (current.CurrentProgress < current.Progress)
						current.CurrentProgress = Mathf.Min(100, current.CurrentProgress + Time.deltaTime * k_ProgressBarSpeed);
						
					r_ProgressBar1.width *= current.DisplayProgress;
					GUI.DrawTexture(r_ProgressBar1, AppAssets.Textures[4]);
					
					// The second fill over the same base shows UnlockProgress.
					r_ProgressBar2.width *= current.UnlockProgress;
					GUI.DrawTexture(r_ProgressBar2, AppAssets.Textures[4]);
		
					r_Challanges_Box.height = 36;
					r_Challanges_Box.y = r_ProgressBar1.y - 14;
					AppAssets.Skin.label.font = AppAssets.Fonts[0];
					AppAssets.Skin.label.alignment = TextAnchor.MiddleRight;
					GUI.Label(r_Challanges_Box, current.ProgressInPercent);
					
					AppAssets.Skin.label.alignment = TextAnchor.UpperCenter;
					r_Challanges_Box.y = r_ProgressBar1.y + 14;
					r_Challanges_Box.x -= 8;
					r_Challanges_Box.width+= 20;
					AppAssets.Skin.label.font = AppAssets.Fonts[2];
					AppAssets.Skin.label.alignment = TextAnchor.MiddleLeft;
					// Same argument order as the profile line: stages total, levels total, levels
					// done, stages done.
					GUI.Label(r_Challanges_Box,
						string.Format("{2}/{1} levels and {3}/{0} stages complete",
							current.StagesCount, current.LevelsCount,
							current.LevelsCompleted, current.StagesCompleted));
				}
				else
				{
					r_Challanges_Box = new Rect(188, r.y + 112, 300, 64);
					
					AppAssets.Skin.label.font = AppAssets.Fonts[3];
					AppAssets.Skin.label.alignment = TextAnchor.MiddleLeft;
					GUI.Label(r_Challanges_Box, App.Current.Localisation.k_BTN_Challenge_Start);
					AppAssets.Skin.label.alignment = TextAnchor.UpperCenter;
					GUI.Label(r_Challanges_Box, AppAssets.Textures[16], AppAssets.UIStyles[15]);
				}
			}
		}
		else
		{
			// Overlay drawn on top of a locked tile.
			GUI.DrawTexture(r, AppAssets.Textures[8]);
		}
	}
	
	
	
	
	// HACK
	public virtual void DrawElement_Trophy (ref Rect r, string text, Texture2D tex, Trophy t)
	{
		// Colour and text come from the trophy total: 0 none, 1-9 low, 10-19 bronze, 20-29 silver,
		// 30 and more gold. For example, 15 trophies give bronze.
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
		
		// keep values for later
		TrophyWidth = r.width;
		// x and width are kept so they can be restored after the lines below have shifted the
		// rect.
		TrophyX = r.x;
		
		// The icon cell is 116 px wide; the text box starts 126 px in, leaving a 10 px gap.
		r.width = 116;
		GUI.Label(r, tex, AppAssets.UIStyles[22]);
		
		r.x += 126;
		r.width = TrophyWidth - 126;
		GUI.Box(r, string.Empty, AppAssets.UIStyles[22]);
		
		
		// The first line shows the trophy name and its overall count.
		DrawElement_TwoRowText(text, Profile.Current.trophies_All[(int)t] +"x",
			ref r, ref AppAssets.UIStyles[23]);
		TrophyY = r.y;
		
		// other lines
		r.x += 42;
		// The detail lines are indented 42 px: the tier 2 px up, then challenge counts 24 px
		// lower, then the quickgame count 18 px lower.
		r.y -= 2;
		GUI.Label(r, TrophyLevel, AppAssets.UIStyles[24]);
		
		// The challenge figure is the standard and special counts added together.
		r.y += 24;
		DrawElement_TwoRowText("in challenges",
			(Challenge.cStandard.stats_Trophies[(int)t] + Challenge.cSpecial.stats_Trophies[(int)t]) +"x",
			ref r, ref AppAssets.UIStyles[24]);
		
		r.y += 18;
		DrawElement_TwoRowText("in quickgame", Challenge.cQuickgame.stats_Trophies[(int)t] +"x",
			ref r, ref AppAssets.UIStyles[24]);
		
		// Restores x and width and moves y 128 px below the first line, so the next trophy starts
		// there.
		r.y = TrophyY + 128;
		r.width = TrophyWidth;
		r.x = TrophyX;
		
		GUI.color = Menu.c_white_100;
	}
	
	/// <summary>
	/// Saves the outgoing challenge's scroll, switches challenge, loads the new one's scroll and
	/// enables physics at once, then shows stages or quickgame at indent 2.
	/// </summary>
	protected static void Do_SelectChallange (int id)
	{
		Menu.Sound_Click();
		
		if (id < Challenge.k_QuickgameID)
		{
			// standard or special
			if (Challenge.Current)
			{
				// Saved before CurrentID changes so the offset is stored on the challenge being
				// left.
				Challenge.Current.scroll = scrollVector;
				Challenge.Current.scrollMin = scrollMin;
			}
				
			Challenge.CurrentID = id;
			ResetScrolling();
			
			scrollVector = Challenge.Current.scroll;
			savedScrollVector = scrollVector;
			scrollMin = Challenge.Current.scrollMin;
			HasSkrolling = true;
			
			// Sets the title shown in the stages panel header.
			Challenges_Title = Challenge.Current.Title;
			
			// No stage is selected in the newly opened list.
			Menu.SelectedStageID = -1;
			ChallengeIndent = 2;
			Menu.State = MenuState.Stages;
		}
		else
		{
			// quickgame
			if (Challenge.Current)
			{
				Challenge.Current.scroll = scrollVector;
				Challenge.Current.scrollMin = scrollMin;
			}
				
			Challenge.CurrentID = Challenge.k_QuickgameID;
			ResetScrolling();
			
			
			scrollVector = Challenge.Current.scroll;
			savedScrollVector = scrollVector;
			scrollMin = Challenge.Current.scrollMin;
			HasSkrolling = true;
				
			ChallengeIndent = 2;
			// In quickgame the selected stage id follows the chosen quickgame size.
			Menu.SelectedStageID = Menu.SelectedQuickgameStageID;
			Menu.State = MenuState.Quickgame;
		}
	}
	
	/// <summary>
	/// Switches quickgame size while keeping each size's own scroll position.
	/// </summary>
	public static void Do_SwitchQuickgameChallange (int id)
	{
		// Saved before the id changes, so the values go to the size being left.
		Menu.SelectedQuickgameStage.scrollMin = scrollMin;
		Menu.SelectedQuickgameStage.scroll = scrollVector;
		ResetScrolling();
		
		Menu.Sound_Click();
		Menu.SelectedQuickgameStageID = id;
		
		scrollMin = Menu.SelectedQuickgameStage.scrollMin;
		scrollVector = Menu.SelectedQuickgameStage.scroll;
		savedScrollVector = scrollVector;
		HasSkrolling = true;
	}
	
	/// <summary>
	/// Saves the previously selected stage's scroll and selects the new stage (1-based).
	/// </summary>
	protected static void Do_SelectStage (int stageID)
	{
		Menu.Sound_Click();
		if (Menu.SelectedStage != null)
		{
			Menu.SelectedStage.scrollMin = scrollMin;
			Menu.SelectedStage.scroll = scrollVector;
		}
		
		Menu.SelectedStageID = (stageID+1);
		
		// Transition id 3 is above the current factor, so the state switches at once while the
		// level panel slides in.
		Menu.Current.StartCoroutine( LeaveChallengeWithTransition(MenuState.Levels, 3) );
	}
	
	
	// GUI --------------------------------------------------------------------

	
	public static bool GUILayoutButton (GUIContent c, GUIStyle style)
	{	
		// The tap path needs a release this frame, an enabled control and AllowTap, with the
		// pointer inside the rect in GUI coordinates.
		HasTap = Input.GetMouseButtonUp(0)
			&& GUI.enabled && AllowTap;
		
		// Fires for a normal GUI click or a tap, but only while AllowButtonTap holds, so a drag
		// never clicks.
		if ( GUILayout.Button(c, style) || (HasTap && GUILayoutUtility.GetLastRect().Contains( GUIUtility.ScreenToGUIPoint(Menu.MousePosition) )) )
		{
			// Both flags are cleared on success, so only one button per press can fire.
			if (AllowButtonTap)
			{
				AllowTap = false;
				AllowButtonTap = false;
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Same gating as GUILayoutButton for a fixed rect with text.
	/// </summary>
	public static bool GUIButton (Rect r, string text)
	{	
		HasTap = Input.GetMouseButtonUp(0)
			&& GUI.enabled && AllowTap;
		
		if ( GUI.Button(r, text) || (HasTap && r.Contains( GUIUtility.ScreenToGUIPoint(Menu.MousePosition) )) )
		{
			if (AllowButtonTap)
			{
				AllowTap = false;
				AllowButtonTap = false;
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Text with a custom style; same tap and drag gating.
	/// </summary>
	public static bool GUIButton (Rect r, string text, GUIStyle style)
	{	
		HasTap = Input.GetMouseButtonUp(0)
			&& GUI.enabled && AllowTap;
		
		if ( GUI.Button(r, text, style)  || (HasTap && r.Contains( GUIUtility.ScreenToGUIPoint(Menu.MousePosition) )) )
		{
			if (AllowButtonTap)
			{
				AllowTap = false;
				AllowButtonTap = false;
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Texture content; same tap and drag gating.
	/// </summary>
	public static bool GUIButton (Rect r, Texture2D tex)
	{	
		HasTap = Input.GetMouseButtonUp(0)
			&& GUI.enabled && AllowTap;
		
		if ( GUI.Button(r, tex) || (HasTap && r.Contains( GUIUtility.ScreenToGUIPoint(Menu.MousePosition) )) )
		{
			if (AllowButtonTap)
			{
				AllowTap = false;
				AllowButtonTap = false;
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Texture with a custom style; same tap and drag gating.
	/// </summary>
	public static bool GUIButton (Rect r, Texture2D tex, GUIStyle style)
	{	
		HasTap = Input.GetMouseButtonUp(0)
			&& GUI.enabled && AllowTap;
		
		if ( GUI.Button(r, tex, style) || (HasTap && r.Contains( GUIUtility.ScreenToGUIPoint(Menu.MousePosition) )) )
		{
			if (AllowButtonTap)
			{
				AllowTap = false;
				AllowButtonTap = false;
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// GUIContent with a custom style; same tap and drag gating.
	/// </summary>
	public static bool GUIButton (Rect r, GUIContent c, GUIStyle style)
	{	
		HasTap = Input.GetMouseButtonUp(0)
			&& GUI.enabled && AllowTap;
		
		if ( GUI.Button(r, c, style) || (HasTap && r.Contains( GUIUtility.ScreenToGUIPoint(Menu.MousePosition) )) )
		{
			if (AllowButtonTap)
			{
				AllowTap = false;
				AllowButtonTap = false;
				return true;
			}
		}
		return false;
	}
}
