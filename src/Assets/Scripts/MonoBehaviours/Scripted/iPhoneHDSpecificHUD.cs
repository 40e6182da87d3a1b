/*
 * Drives the HD phone layout of the in-game HUD through static state shared on DeviceSpecificHUD.
 * Update runs each frame: it eases the top-bar factor toward shown or hidden and copies the
 * camera's interaction lock. While a tutorial or quick-help screen is up with no stage name and no
 * menu, it starts a tap coroutine on any mouse press and fades the red highlight. OnGUI then draws
 * in a fixed order: the dimming texture, the stage-name bar, the top bar with its buttons and
 * counters, and last the tutorial or quick-help overlay on top. DoTutorialTap waits for the tap to
 * end, then advances the tutorial, closes quick help, or flags a miss.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iPhoneHDSpecificHUD : DeviceSpecificHUD {

	public iPhoneHDSpecificHUD()
	{
	}

	public override void Update() {
		
		// Copied every frame so that OnGUI's GUI.enabled = !Lock follows the camera lock.
		DeviceSpecificHUD.Lock = CameraControl.LockInteraction;
		// MoveTowards at 5 units per second takes the bar from 0 to 1 in 0.2 s. OnGUI scales the
		// slide-in positions by this factor.
		DeviceSpecificHUD.TopBarFactor = Mathf.MoveTowards(DeviceSpecificHUD.TopBarFactor, DeviceSpecificHUD.ShowHUD ? 1f : 0f, Time.deltaTime * 5f);
		if (!DeviceSpecificHUD.ShowStageName && Menu.State == MenuState.hidden)
		{
			if (DeviceSpecificHUD.isShowingTutorial || DeviceSpecificHUD.isShowingQuickhelp)
			{
				// Re-pointed each frame, so DoTutorialTap tests the release position against the
				// continue button rect.
				DeviceSpecificHUD.r_Tutorial_TouchArea = DeviceSpecificHUD.r_Tutorial_ButtonArea;
				if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
				{
					// Runs as a coroutine on HUD.Current so the position check can wait until the
					// tap has ended.
					HUD.Current.StartCoroutine(DoTutorialTap());
				}
				// Keeps running after highlightTutorial is cleared, until the current value has
				// decayed to zero.
				if (DeviceSpecificHUD.highlightTutorial || DeviceSpecificHUD.highlightTutorial_current > 0f)
				{
					// With Time.deltaTime * 5 the value closes part of the remaining gap each
					// frame. At 60 fps that is about 8% per frame (5/60).
					DeviceSpecificHUD.highlightTutorial_current = MathS.Lerp(DeviceSpecificHUD.highlightTutorial_current, DeviceSpecificHUD.highlightTutorial ? 1f : 0f, Time.deltaTime * 5f);
					if (DeviceSpecificHUD.highlightTutorial_current > 0.99f)
					{
						// Once nearly full, the target flips to 0. A missed tap therefore gives
						// one rise-and-fade pulse rather than steady red.
						DeviceSpecificHUD.highlightTutorial = false;
					}
				}
				// 0 gives a white outline and 1 a red one. The overlay tint moves from c_white_0
				// to c_white_75 with the same value.
				DeviceSpecificHUD.tutorial_Color = MathS.ColorLerp(Color.white, Color.red, DeviceSpecificHUD.highlightTutorial_current);
				DeviceSpecificHUD.tutorial_OverlayColor = MathS.ColorLerp(Menu.c_white_0, Menu.c_white_75, DeviceSpecificHUD.highlightTutorial_current);
			}
		}
	}

	public override void OnGUI()
	{
		// Reset on every GUI pass because the shared skin's alignment is changed by
		// Draw_GoalSwitches.
		AppAssets.Skin.label.alignment = TextAnchor.UpperCenter;
		// Saved so each section can restore the original colour after tinting its alpha.
		DeviceSpecificHUD.GUIColorBak = GUI.color;
		GUI.enabled = true;
		if (DeviceSpecificHUD.NeedsDimming)
		{
			// At 4 per second, a full fade in or out takes 0.25 s.
			DeviceSpecificHUD.DimmingFactor = Mathf.MoveTowards(DeviceSpecificHUD.DimmingFactor, 1f, Time.deltaTime * 4f);
		}
		else
		{
			DeviceSpecificHUD.DimmingFactor = Mathf.MoveTowards(DeviceSpecificHUD.DimmingFactor, 0f, Time.deltaTime * 4f);
		}
		if (DeviceSpecificHUD.DimmingFactor > 0f)
		{
			DeviceSpecificHUD.GUIColor = GUI.color;
			DeviceSpecificHUD.GUIColor.a = Mathf.Clamp01(DeviceSpecificHUD.DimmingFactor);
			GUI.color = DeviceSpecificHUD.GUIColor;
			GUI.DrawTexture(DeviceSpecificHUD.r_Tutorial, AppAssets.Textures[50]);
		}
		if (DeviceSpecificHUD.ShowStageName)
		{
			// Fades in only once the menu overlay alpha drops below 0.25; until then the factor
			// holds its value.
			if (Menu.overlayAlpha < 0.25f)
			{
				// At 2 per second, a full fade takes 0.5 s.
				DeviceSpecificHUD.StageNameFactor = Mathf.MoveTowards(DeviceSpecificHUD.StageNameFactor, 1f, Time.deltaTime * 2f);
			}
		}
		else
		{
			DeviceSpecificHUD.StageNameFactor = Mathf.MoveTowards(DeviceSpecificHUD.StageNameFactor, 0f, Time.deltaTime * 2f);
		}
		if (DeviceSpecificHUD.StageNameFactor > 0f)
		{
			// Starts from the saved colour so the dimming alpha set above does not compound.
			DeviceSpecificHUD.GUIColor = DeviceSpecificHUD.GUIColorBak;
			DeviceSpecificHUD.GUIColor.a = Mathf.Clamp01(DeviceSpecificHUD.StageNameFactor);
			GUI.color = DeviceSpecificHUD.GUIColor;
			Draw_StageNameBar();
		}
		GUI.color = DeviceSpecificHUD.GUIColorBak;
		GUI.enabled = !DeviceSpecificHUD.Lock;
		DeviceSpecificHUD.TopBar = new Rect(0f, DeviceSpecificHUD.TopBarY, Menu.ScreenWidth, HUD.k_BarHeight);
		if (DeviceSpecificHUD.TopBarFactor > 0f)
		{
			// The switch panel appears only when the level has switches and the goal is not yet
			// active.
			if (Goal.SwitchCount > 0 && !Goal.Active)
			{
				Draw_GoalSwitches();
			}
			DeviceSpecificHUD.TopBar = new Rect(0f, DeviceSpecificHUD.TopBarFactor, Menu.ScreenWidth, HUD.k_BarHeight);
			// Before the game runs or the player has started, the bar shows a caption and the
			// quoted level title instead of controls.
			if (Game.State == GameState.PreGame || !ActorPlayer.isStarted)
			{
				DeviceSpecificHUD.TopBar.y = DeviceSpecificHUD.TopBarY + 8f;
				DeviceSpecificHUD.TopBar.height = 32f;
				AppAssets.Skin.label.font = AppAssets.Fonts[1];
				GUI.Label(DeviceSpecificHUD.TopBar, "Preparing Game");
				DeviceSpecificHUD.TopBar.y = DeviceSpecificHUD.TopBarY + 48f;
				AppAssets.Skin.label.font = AppAssets.Fonts[0];
				GUI.Label(DeviceSpecificHUD.TopBar, string.Concat("'", Game.CurrentLevel.DisplayTitle, "'"));
			}
			else if (Game.State == GameState.Running)
			{
				DeviceSpecificHUD.TopBar.x = 0f;
				// Slide-in position is y = -H + factor*H, where H is the bar height. At factor 0
				// the button sits one bar above the screen; at 1 it sits at y = 0. The later
				// buttons use multipliers 2, 3 and 4, so at factor 1 they stack at H, 2H and 3H.
				DeviceSpecificHUD.TopBar.y = -HUD.k_BarHeight + DeviceSpecificHUD.TopBarFactor * HUD.k_BarHeight;
				// The backing box is four bar heights tall, one square for each left-hand button.
				DeviceSpecificHUD.TopBar.height = HUD.k_BarHeight * 4;
				DeviceSpecificHUD.TopBar.width = HUD.k_BarHeight;
				MenuTools.Box(DeviceSpecificHUD.TopBar);
				DeviceSpecificHUD.TopBar.height = HUD.k_BarHeight;
				// This button is gated only by LockTopButtons. The three below are also disabled
				// while a tutorial shows.
				GUI.enabled = !DeviceSpecificHUD.LockTopButtons;
				// While paused, short-circuiting skips drawing this button. The quick-help check
				// comes after GUIButton, so the button is drawn but its click is ignored.
				if (Menu.State != MenuState.Game_Paused && DeviceSpecificMenu.GUIButton(DeviceSpecificHUD.TopBar, AppAssets.Textures[15]) && !DeviceSpecificHUD.isShowingQuickhelp)
				{
					Menu.Sound_Click();
					Menu.ShowIngame();
				}
				GUI.enabled = !DeviceSpecificHUD.Lock;
				// A 180-wide box anchored to the right edge holds the time and the move and turn
				// counters.
				DeviceSpecificHUD.TopBar.width = 180f;
				DeviceSpecificHUD.TopBar.x = Menu.ScreenWidth - DeviceSpecificHUD.TopBar.width;
				DeviceSpecificHUD.TopBar.height = HUD.k_BarHeight;
				MenuTools.Box(DeviceSpecificHUD.TopBar);
				// Label positions use TopBarY, not TopBarFactor, so this text does not slide with
				// the box.
				DeviceSpecificHUD.TopBar.y = DeviceSpecificHUD.TopBarY + 7f;
				DeviceSpecificHUD.TopBar.height = 36f;
				AppAssets.Skin.label.alignment = TextAnchor.UpperCenter;
				AppAssets.Skin.label.font = AppAssets.Fonts[1];
				GUI.Label(DeviceSpecificHUD.TopBar, MenuTools.GetTime(ProfileTools.current_Level_Time));
				DeviceSpecificHUD.TopBar.y = DeviceSpecificHUD.TopBarY + 47f;
				AppAssets.Skin.label.font = AppAssets.Fonts[2];
				GUI.Label(DeviceSpecificHUD.TopBar, string.Concat(ProfileTools.current_Level_Moves.ToString(), " Moves - ", ProfileTools.current_Level_Turns.ToString(), " Turns"));
				if (Game.CurrentLevel.allowTrophy)
				{
					Draw_Trophy();
				}
				DeviceSpecificHUD.TopBar.x = 0f;
				DeviceSpecificHUD.TopBar.y = -HUD.k_BarHeight + DeviceSpecificHUD.TopBarFactor * HUD.k_BarHeight * 2f;
				DeviceSpecificHUD.TopBar.height = HUD.k_BarHeight;
				DeviceSpecificHUD.TopBar.width = HUD.k_BarHeight;
				GUI.enabled = (DeviceSpecificHUD.LockTopButtons ? false : !DeviceSpecificHUD.isShowingTutorial);
				if (DeviceSpecificMenu.GUIButton(DeviceSpecificHUD.TopBar, AppAssets.Textures[19]) && !DeviceSpecificHUD.isShowingQuickhelp)
				{
					Menu.Sound_Click();
					Game.RestartGame();
				}
				DeviceSpecificHUD.TopBar.y = -HUD.k_BarHeight + DeviceSpecificHUD.TopBarFactor * HUD.k_BarHeight * 3f;
				if (DeviceSpecificMenu.GUIButton(DeviceSpecificHUD.TopBar, AppAssets.Textures[20]) && !DeviceSpecificHUD.isShowingQuickhelp)
				{
					Menu.Sound_Click();
					DeviceSpecificHUD.ShowQuickhelp();
				}
				DeviceSpecificHUD.TopBar.y = -HUD.k_BarHeight + DeviceSpecificHUD.TopBarFactor * HUD.k_BarHeight * 4f;
				// The icon follows the current zoom setting, and a click toggles that setting.
				if (DeviceSpecificMenu.GUIButton(DeviceSpecificHUD.TopBar, Settings.CameraZoom ? AppAssets.Textures[38] : AppAssets.Textures[37]) && !DeviceSpecificHUD.isShowingQuickhelp)
				{
					Menu.Sound_Click();
					Settings.CameraZoom = !Settings.CameraZoom;
				}
				GUI.enabled = true;
			}
		}
		GUI.enabled = true;
		// Drawn last so it covers the bar. It is skipped while the stage name shows, while the
		// camera is not fully visible, or while a menu window is open.
		if (!DeviceSpecificHUD.ShowStageName && CameraControl.FullyVisible && !Menu.ShowWindow)
		{
			Draw_Tutorial();
		}
		GUI.color = DeviceSpecificHUD.GUIColorBak;
	}

	/// <summary>
	/// The quick-help fade advances only while this is called, so it stalls whenever the conditions
	/// in OnGUI fail.
	/// </summary>
	private static void Draw_Tutorial()
	{
		DeviceSpecificHUD.QuickhelpFactor = Mathf.MoveTowards(DeviceSpecificHUD.QuickhelpFactor, DeviceSpecificHUD.isShowingQuickhelp ? 1f : 0f, Time.deltaTime * 2f);
		GUI.color = Menu.c_white_100;
		if (DeviceSpecificHUD.isShowingTutorial || DeviceSpecificHUD.QuickhelpVisible)
		{
			if (DeviceSpecificHUD.isShowingTutorial)
			{
				DeviceSpecificHUD.r_Tutorial.height = iPhoneApp.k_Screen_Height;
				GUI.color = Menu.c_white_40;
				// A 40% white backing texture is drawn under the tutorial image.
				GUI.DrawTexture(DeviceSpecificHUD.r_Tutorial, AppAssets.Textures[0]);
				GUI.color = Menu.c_white_100;
				GUI.DrawTexture(DeviceSpecificHUD.r_Tutorial, DeviceSpecificHUD.TutorialScreen);
			}
			if (DeviceSpecificHUD.QuickhelpVisible)
			{
				DeviceSpecificHUD.GUIColor = Menu.c_white_100;
				DeviceSpecificHUD.GUIColor.a = Mathf.Clamp01(DeviceSpecificHUD.QuickhelpFactor);
				GUI.color = DeviceSpecificHUD.GUIColor;
				DeviceSpecificHUD.r_Tutorial.height = iPhoneApp.k_Screen_Height;
				GUI.DrawTexture(Menu.ScreenRectFull, AppAssets.Textures[T.quickhelp]);
			}
			if (DeviceSpecificHUD.highlightTutorial_current > 0f)
			{
				GUI.color = DeviceSpecificHUD.tutorial_OverlayColor;
				MenuTools.Box(Menu.ScreenRectFull);
				GUI.DrawTexture(Menu.ScreenRectFull, AppAssets.Textures[49]);
			}
			GUI.color = DeviceSpecificHUD.tutorial_Color;
			MenuTools.BoxOutlined(DeviceSpecificHUD.r_Tutorial_ButtonArea);
			GUI.color = Menu.c_white_100;
			GUI.Label(DeviceSpecificHUD.r_Tutorial_ButtonArea, App.Loc.k_BTN_Tutorial_Continue, GUI.skin.box);
			// The button's return value is ignored; taps are resolved in DoTutorialTap instead.
			DeviceSpecificMenu.GUIButton(DeviceSpecificHUD.r_Tutorial_ButtonArea, string.Empty, AppAssets.UIStyles[15]);
		}
	}

	/// <summary>
	/// The 250x60 box slides up from the bottom edge with y = ScreenHeight - factor*60, so it is
	/// fully off-screen at 0 and flush with the bottom at 1. Its text depends on whether
	/// achievements are already unlocked.
	/// </summary>
	private static void Draw_Trophy()
	{
		GUI.color = Menu.c_white_90;
		DeviceSpecificHUD.TopBar.width = 250f;
		DeviceSpecificHUD.TopBar.x = Menu.ScreenWidth - DeviceSpecificHUD.TopBar.width;
		DeviceSpecificHUD.TopBar.height = 60f;
		DeviceSpecificHUD.TopBar.y = Menu.ScreenHeight - DeviceSpecificHUD.TopBarFactor * DeviceSpecificHUD.TopBar.height;
		AppAssets.Skin.label.font = AppAssets.Fonts[2];
		MenuTools.Box(DeviceSpecificHUD.TopBar);
		DeviceSpecificHUD.TopBar.y = DeviceSpecificHUD.TopBar.y + 1f;
		if (Profile.Current.Achievements_Unlocked)
		{
			GUI.Label(DeviceSpecificHUD.TopBar, string.Concat("beat to earn a trophy:\n", Game.CurrentLevel.bestScore.ToBlock_iPhone()));
		}
		else
		{
			GUI.Label(DeviceSpecificHUD.TopBar, string.Concat("beat to unlock achievements:\n", Game.CurrentLevel.bestScore.ToBlock_iPhone()));
		}
		GUI.color = Menu.c_white_100;
	}

	/// <summary>
	/// When a trophy panel also shows, the offset is 120 instead of 56, which keeps this 52-high
	/// box clear of the 60-high trophy box. The remaining count is SwitchCount - SwitchesActive;
	/// for example, 5 switches with 2 active reads "3 of 5".
	/// </summary>
	private static void Draw_GoalSwitches()
	{
		GUI.color = Menu.c_white_90;
		DeviceSpecificHUD.TopBar.width = 200f;
		DeviceSpecificHUD.TopBar.x = Menu.ScreenWidth - DeviceSpecificHUD.TopBar.width;
		if (Game.CurrentLevel.allowTrophy)
		{
			DeviceSpecificHUD.TopBar.y = Menu.ScreenHeight - DeviceSpecificHUD.TopBarFactor * 120f;
		}
		else
		{
			DeviceSpecificHUD.TopBar.y = Menu.ScreenHeight - DeviceSpecificHUD.TopBarFactor * 56f;
		}
		DeviceSpecificHUD.TopBar.height = 52f;
		AppAssets.Skin.label.font = AppAssets.Fonts[2];
		MenuTools.Box(DeviceSpecificHUD.TopBar);
		AppAssets.Skin.label.alignment = TextAnchor.MiddleRight;
		GUI.Label(DeviceSpecificHUD.TopBar, string.Format("goal not active\n{0} of {1} triggers left", Goal.SwitchCount - Goal.SwitchesActive, Goal.SwitchCount));
		GUI.Label(DeviceSpecificHUD.TopBar, AppAssets.Textures[52], AppAssets.UIStyles[30]);
		GUI.color = Menu.c_white_100;
		// Restored because the skin is shared and OnGUI expects UpperCenter.
		AppAssets.Skin.label.alignment = TextAnchor.UpperCenter;
	}

	private static void Draw_StageNameBar()
	{
		// Height eases from 144 at factor 0 to 128 at factor 1. Squaring slows the start: at 0.5
		// it is 128 + 16*0.75 = 140.
		DeviceSpecificHUD.StageNameHeight = 128f + 16f * (1f - DeviceSpecificHUD.StageNameFactor * DeviceSpecificHUD.StageNameFactor);
		// The opaque box is centred vertically. The text rect stays a fixed 128 high and centred,
		// with lines offset 24 and then 48 further down.
		DeviceSpecificHUD.rectBox = new Rect(0f, (Menu.ScreenHeight - DeviceSpecificHUD.StageNameHeight) / 2f, Menu.ScreenWidth, DeviceSpecificHUD.StageNameHeight);
		DeviceSpecificHUD.rectBar = new Rect(0f, (Menu.ScreenHeight - 128f) / 2f, Menu.ScreenWidth, 128f);
		MenuTools.BoxOpaque(DeviceSpecificHUD.rectBox);
		DeviceSpecificHUD.rectBar.y = DeviceSpecificHUD.rectBar.y + 24f;
		if (!Game.isQuickgameMode)
		{
			AppAssets.Skin.label.font = AppAssets.Fonts[0];
			GUI.Label(DeviceSpecificHUD.rectBar, string.Concat("stage ", Game.CurrentStage.ID.ToString(), ": ", Game.CurrentStage.title));
			DeviceSpecificHUD.rectBar.y = DeviceSpecificHUD.rectBar.y + 48f;
			AppAssets.Skin.label.font = AppAssets.Fonts[1];
			GUI.Label(DeviceSpecificHUD.rectBar, Game.CurrentLevel.DisplayNumberAndTitle);
		}
		else
		{
			DeviceSpecificHUD.rectBar.y = DeviceSpecificHUD.rectBar.y + 4f;
			AppAssets.Skin.label.font = AppAssets.Fonts[1];
			GUI.Label(DeviceSpecificHUD.rectBar, "quickgame");
			DeviceSpecificHUD.rectBar.y = DeviceSpecificHUD.rectBar.y + 48f;
			AppAssets.Skin.label.font = AppAssets.Fonts[0];
			GUI.Label(DeviceSpecificHUD.rectBar, string.Concat(Game.CurrentStage.title, " - ", Game.CurrentLevel.NumberOfColors.ToString(), " colors"));
		}
	}

	/// <summary>
	/// Resets the menu area to the top-left square and yields each frame while HasTap is true. It
	/// then classifies the position where the tap ended.
	/// </summary>
	public static IEnumerator DoTutorialTap()
	{
		DeviceSpecificHUD.r_Tutorial_MenuArea = new Rect(0f, 0f, HUD.k_BarHeight, HUD.k_BarHeight);
		while (DeviceSpecificMenu.HasTap)
		{
			yield return null;
		}
		if (DeviceSpecificHUD.r_Tutorial_TouchArea.Contains(Menu.MousePosition))
		{
			// Quick help takes precedence, so a tap on the button closes it before any tutorial
			// advance.
			if (DeviceSpecificHUD.isShowingQuickhelp)
			{
				DeviceSpecificHUD.HideQuickhelp();
			}
			else if (DeviceSpecificHUD.isShowingTutorial)
			{
				DeviceSpecificHUD.NextTutorial();
			}
		}
		else if (!DeviceSpecificHUD.isShowingQuickhelp && !DeviceSpecificHUD.r_Tutorial_MenuArea.Contains(Menu.MousePosition))
		{
			// A miss outside both the button and the top-left menu square plays the error sound
			// and starts the highlight pulse that Update animates.
			AppAssets.PlaySound(Sound.Error, 0.7f);
			DeviceSpecificHUD.highlightTutorial = true;
		}
	}
}
