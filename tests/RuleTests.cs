/*
 * Calls the game's classes directly in the test process instead of through Run: Engine.Building is
 * raised while scenes and components are built, and Engine.Frame steps frames by hand. Challenges
 * builds the desktop app scene, stores its Challenge components in Challenge.All, resets the
 * profiles and sets each challenge up with its index. Wake and Playing build on that to get a
 * level or a game in progress, and Complete feeds a score into Game.CompleteLevel. State such as
 * App.IsLiteEdition, Settings.Path and Profile.Current is static and shared by the tests, so
 * Dispose restores the lite flag and tests that write files use their own temp directory.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// The rules the jobs rest on, through the game's classes in this process.
public class RuleTests : System.IDisposable
{
	/// <summary>
	/// xUnit creates and disposes an instance per test, so the lite flag is reset after each one.
	/// </summary>
	public void Dispose() { App.IsLiteEdition = false; }

	static Challenge[] Challenges(bool lite)
	{
		// The flag is set before Setup runs, and the first test shows Setup linking levels
		// differently in lite.
		App.IsLiteEdition = lite;
		Engine.Building = true;
		GameObject app = Scene.App("desktop");
		Engine.Building = false;
		AppAssets.Active = (AppAssets)app.GetComponent(typeof(AppAssets));
		Component[] c = AppAssets.Active.GameController.GetComponents(typeof(Challenge));
		Challenge.All = new Challenge[c.Length];
		for (int i = 0; i < c.Length; i++) Challenge.All[i] = (Challenge)c[i];
		Profile.ResetProfiles();
		for (int i = 0; i < c.Length; i++) Challenge.All[i].Setup(i);
		return Challenge.All;
	}

	[Fact]
	public void SetupLinksTheLevelsAndTheLiteEditionStopsAtFourAStage()
	{
		Challenge standard = Challenges(false)[0];
		LevelStage first = standard.Stages[0], second = standard.Stages[1];
		Assert.True(first.isTutorialStage && !second.isTutorialStage);
		// NextLevel chains the levels of a stage and crosses from stage 1's fourth level to stage
		// 2's first; next is the following entry of Challenge.All.
		Assert.Same(first.levels[1], first.levels[0].NextLevel);
		Assert.Same(second.levels[0], first.levels[3].NextLevel);
		Assert.True(first.levels[3].lastLevelOfStage);
		Assert.Same(Challenge.All[1], standard.next);

		// In lite, stage 2 also ends at its fourth level, which leads straight into stage 3.
		standard = Challenges(true)[0];
		Assert.True(standard.Stages[1].levels[3].lastLevelOfStage);
		Assert.Same(standard.Stages[2].levels[0], standard.Stages[1].levels[3].NextLevel);
		Assert.True(standard.Stages[0].levels[3].lastLevelOfStage);
	}

	[Fact]
	public void LocksFollowTheUnlockedCountsAndRefreshRecounts()
	{
		Challenge standard = Challenges(false)[0];
		// A fresh profile opens only the first stage and its first level, and nothing of the
		// second challenge.
		Profile.Reset(false);
		Assert.False(standard.Stages[0].locked);
		Assert.True(standard.Stages[1].locked);
		Assert.False(standard.Stages[0].levels[0].locked);
		Assert.True(standard.Stages[0].levels[1].locked);
		Assert.True(Challenge.All[1].Stages[0].levels[0].locked);

		standard.Stages[0].levels[0].completedCount = 1;
		standard.Stages[0].levels[0].playCount = 2;
		standard.Stages[0].levels[1].playCount = 1;
		// The counts change only on Refresh, stage first and then challenge: one of four levels
		// complete gives Progress 25 and 9 levels left for the next challenge; two levels have a
		// play count.
		standard.Stages[0].Refresh();
		standard.Refresh();
		Assert.Equal(1, standard.Stages[0].LevelsComplete);
		Assert.Equal(2, standard.Stages[0].LevelsPlayed);
		Assert.Equal(25f, standard.Stages[0].Progress, 3);
		Assert.Equal(9, standard.LevelsLeftForNextChallenge);
		Assert.Equal(1, Profile.Current.AllLevelsCompleted);

		// UnlockTest(true) marks the challenge complete, leaving nothing to unlock.
		standard.UnlockTest(true);
		Assert.True(standard.Completed);
		Assert.Equal(0, standard.LevelsLeftForNextChallenge);

		// Rebuilt as lite with every standard level unlocked, no free level remains and CanUnlock
		// refuses; clearing the lite flag alone makes it true again.
		Challenges(true);
		Challenge.cStandard.UnlockAll();
		Challenge.cStandard.Refresh();
		Assert.True(LiteAppController.NoLevelsLeft);
		Assert.False(LiteAppController.CanUnlock());
		App.IsLiteEdition = false;
		Assert.True(LiteAppController.CanUnlock());
	}

	[Fact]
	public void AProfileIsSavedAndReadBack()
	{
		// A fresh temp directory keeps this test's saved files apart.
		string dir = Path.Combine(Path.GetTempPath(), "cubetastic-rules-" + System.Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		Settings.Path = dir + "/";
		Challenge standard = Challenges(false)[0];
		Profile.Reset(false);
		Profile.Current.name = "Ann";
		Profile.Current.stats_All_Moves = 42;
		Profile.Current.trophies_All[(int)Trophy.Time] = 3;
		LevelEntry level = standard.Stages[0].levels[1];
		level.completedCount = 2;
		level.bestScore = new ScoreEntry(30, 12, 4);
		level.trophies[(int)Trophy.Combi] = 1;
		// The saved state spans profile fields, trophies, one level's counts, score and trophies,
		// and a stage's unlock count.
		standard.Stages[0].LevelsUnlocked = 3;
		Profile.Current.Quickgame_Unlocked = true;
		Profile.Save();
		Assert.True(File.Exists(dir + "/profile1.data"));

		// Reset clears the same LevelEntry object in place, so level shows both the cleared and
		// the loaded values.
		Profile.Reset(false);
		Assert.Equal(0, standard.Stages[0].levels[1].completedCount);
		Profile.Load();
		Assert.Equal(42, Profile.Current.stats_All_Moves);
		Assert.Equal(3, Profile.Current.trophies_All[(int)Trophy.Time]);
		Assert.Equal(2, level.completedCount);
		Assert.Equal(12, level.bestScore.moves);
		Assert.Equal(1, level.trophies[(int)Trophy.Combi]);
		Assert.Equal(3, standard.Stages[0].LevelsUnlocked);
		Assert.True(Profile.Current.Quickgame_Unlocked);

		// another save while the async profile save waits for the next frame
		Engine.Building = true;
		Game.Current = new GameObject("rules").AddComponent<Game>();
		Engine.Building = false;
		Profile.Current.stats_All_Moves = 43;
		// The synchronous save comes while the async one still waits; after five frames the loaded
		// value must be 43 and the level data intact.
		Profile.Save_Async();
		Profile.Save();
		for (int i = 0; i < 5; i++) Engine.Frame();
		Profile.Reset(false);
		Profile.Load();
		Assert.Equal(43, Profile.Current.stats_All_Moves);
		Assert.Equal(2, level.completedCount);

		// a setting without a value is left out, the others read back
		GamePrefs.Clear();
		GamePrefs.SetString("profile2_name", null);
		GamePrefs.SetInt("music", 1);
		GamePrefs.Write("game.data");
		Assert.True(GamePrefs.Read("game.data"));
		Assert.Equal(1, GamePrefs.GetInt("music"));
		Directory.Delete(dir, true);
	}

	/// a level woken in this process: its blocks sorted to the top and the player on its start cell
	static CubeLevel Wake(string[] top)
	{
		// Scene.Level builds a 3x3 level prefab from three top rows; AppAssets.Active must exist
		// first, so Challenges runs once if needed.
		Engine.Building = true;
		if (AppAssets.Active == null) Challenges(false);
		GameObject prefab = Scene.Level("rules", 3, top);
		Engine.Building = false;
		CubeLevel cube = (CubeLevel)((GameObject)Object.Instantiate(prefab)).GetComponent(typeof(CubeLevel));
		Game.Cube = cube;
		cube.GetBlocks();
		// Nine slots, one per top cell, for the top and down layers alike, set before StartBlocks.
		cube.TopBlocks = new CubeBlock[9];
		cube.TopBlockSides = new CubeBlockSide[9];
		cube.DownBlocks = new CubeBlock[9];
		cube.DownBlockSides = new CubeBlockSide[9];
		cube.StartBlocks();
		// Twelve frames pass after StartBlocks before the player is placed.
		for (int i = 0; i < 12; i++) Engine.Frame();
		ActorPlayer.X = cube.PlayerStartX;
		ActorPlayer.Y = cube.PlayerStartY;
		ActorPlayer.ColorID = 0;
		Object.Instantiate(AppAssets.Active.Player);
		// The switch counters are static, so each woken level starts them at zero.
		Goal.SwitchCount = 0;
		Goal.SwitchesActive = 0;
		return cube;
	}

	/// <summary>
	/// Cells are stored column by column: (x, y) is index (x - 1) * 3 + (y - 1), so (2, 3) is 5 and
	/// (3, 3) is 8.
	/// </summary>
	static CellMarker At(CubeLevel cube, int x, int y) { return cube.topCells[(x - 1) * 3 + (y - 1)]; }

	[Fact]
	public void PathsStayInsideTheMovementGridOfThePlayersColour()
	{
		CubeLevel cube = Wake(new[] { "S01", "101", "00G" });
		// In this layout 1_2 and 3_3 are in the grid from 1_1, while 1_3 and 2_1 are not.
		CellMarker.GetMovementGrid(At(cube, 1, 1));
		Assert.True(CellMarker.MovementGrid.Contains(At(cube, 1, 2)));
		Assert.True(CellMarker.MovementGrid.Contains(At(cube, 3, 3)));
		Assert.False(CellMarker.MovementGrid.Contains(At(cube, 1, 3)));
		Assert.False(CellMarker.MovementGrid.Contains(At(cube, 2, 1)));

		// The path from 1_1 to 3_3 has five nodes with 2_2 in the middle, and finding it sets
		// LockByMovement.
		CellMarker.GetPath(At(cube, 1, 1), At(cube, 3, 3));
		Assert.Equal(5, CellMarker.Pathfinder.Solution.Count);
		Assert.Same(At(cube, 2, 2), ((AStarNode2D)CellMarker.Pathfinder.Solution[2]).cell);
		Assert.True(ActorPlayer.LockByMovement);

		CellMarker.GetPath(At(cube, 1, 1), At(cube, 1, 3));
		// A target outside the grid gives an empty solution.
		Assert.Equal(0, CellMarker.Pathfinder.Solution.Count);

		// In this layout the grid from 1_1 holds only 1_2.
		cube = Wake(new[] { "Sb1", "111", "11G" });
		CellMarker.GetMovementGrid(At(cube, 1, 1));
		Assert.True(CellMarker.MovementGrid.Contains(At(cube, 1, 2)));
		Assert.Equal(1, CellMarker.MovementGrid.Count);
	}

	/// a Game, Menu and DesktopApp with a new profile playing the first level of the challenge
	static Game Playing(Challenge standard, bool appStore)
	{
		// Game, Menu and DesktopApp share one GameObject, and the statics App.Current,
		// Game.Current and Menu.Current point at them before the profile is reset and level 1 of
		// stage 1 is made current outside quickgame mode.
		Engine.Building = true;
		GameObject g = new GameObject("rules");
		Game game = g.AddComponent<Game>();
		Menu.Current = g.AddComponent<Menu>();
		DesktopApp app = g.AddComponent<DesktopApp>();
		Engine.Building = false;
		app.isAppStoreVersion = appStore;
		App.Current = app;
		Game.Current = game;
		Profile.Reset(false);
		Game.isQuickgameMode = false;
		Game.CurrentStage = standard.Stages[0];
		Game.CurrentLevel = standard.Stages[0].levels[0];
		return game;
	}

	/// completes the current level with this score, as Game does after the player reached the goal
	static void Complete(Game game, int time, int moves, int turns)
	{
		// The three values CompleteLevel reads as the finished level's score.
		ProfileTools.current_Level_Time = time;
		ProfileTools.current_Level_Moves = moves;
		ProfileTools.current_Level_Turns = turns;
		game.CompleteLevel();
	}

	[Fact]
	public void ACompletedLevelScoresEarnsTrophiesAndUnlocks()
	{
		string dir = Path.Combine(Path.GetTempPath(), "cubetastic-rules-" + System.Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		Settings.Path = dir + "/";
		Challenge standard = Challenges(false)[0];
		Game game = Playing(standard, false);

		// 30 s, 10 moves, 2 turns on a fresh level: a new best that unlocks level 2 and adds 10 to
		// the overall moves.
		Complete(game, 30, 10, 2);
		Assert.True(Game.Result_NewBestScore);
		Assert.Equal(new[] { "next level unlocked" }, Menu.LevelCompleteMessages.ToArray());
		Assert.Equal(2, standard.Stages[0].LevelsUnlocked);
		Assert.Equal(10, Profile.Current.stats_All_Moves);

		// 40/12/3 is worse in every count: best stays at 10 moves, last becomes 12, and no message
		// is shown.
		Complete(game, 40, 12, 3);
		Assert.False(Game.Result_NewBestScore);
		Assert.Empty(Menu.LevelCompleteMessages);
		Assert.Equal(10, Game.CurrentLevel.bestScore.moves);
		Assert.Equal(12, Game.CurrentLevel.lastScore.moves);

		// 20/8/1 beats every count and earns all four trophies, each counted once on the level and
		// on the challenge.
		Complete(game, 20, 8, 1);
		Assert.True(Game.Result_NewBestScore);
		Assert.Equal(new object[] { "trophy earned: beat-the-clock trophy", "achievements unlocked", "trophy earned: movement trophy",
			"trophy earned: combination trophy", "trophy earned: triple trophy" }, Menu.LevelCompleteMessages.ToArray());
		Assert.Equal(new[] { 1, 1, 1, 1 }, Game.CurrentLevel.trophies);
		Assert.Equal(new[] { 1, 1, 1, 1 }, standard.stats_Trophies);
		// Three completions of the same level.
		Assert.Equal(3, Game.CurrentLevel.completedCount);

		Game.CurrentLevel = standard.Stages[0].levels[1];
		// Completing the second level unlocks stage 2 with its first level.
		Complete(game, 30, 10, 2);
		Assert.Contains("stage 2 unlocked: switches", Menu.LevelCompleteMessages.ToArray());
		Assert.Equal(2, standard.StagesUnlocked);
		Assert.Equal(1, standard.Stages[1].LevelsUnlocked);

		// In lite, with stage 2's count pushed to 17 and refreshed, completing level 3 leaves
		// stage 1 at 3 unlocked and shows no next-level message.
		App.IsLiteEdition = true;
		standard.Stages[1].LevelsUnlocked = 17;
		standard.Refresh();
		Game.CurrentLevel = standard.Stages[0].levels[2];
		Complete(game, 30, 10, 2);
		Assert.DoesNotContain("next level unlocked", Menu.LevelCompleteMessages.ToArray());
		Assert.Equal(3, standard.Stages[0].LevelsUnlocked);
		Directory.Delete(dir, true);
	}

	[Fact]
	public void TheAppStoreEditionAsksForAReviewAfterALevelAndRemembersTheAnswer()
	{
		string dir = Path.Combine(Path.GetTempPath(), "cubetastic-rules-" + System.Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		Settings.Path = dir + "/";
		// PlayerPrefs is pointed at the temp file and emptied so the review answer starts unset.
		PlayerPrefs.File = dir + "/PlayerPrefs.txt";
		PlayerPrefs.DeleteAll();
		Challenge standard = Challenges(false)[0];
		// the dialog of the game, as App._Initialize creates the GameController, and the camera's sound
		GameObject dialog = (GameObject)Object.Instantiate(AppAssets.Active.GameController.GetComponentInChildren(typeof(UIDialog)).gameObject);
		CameraControl.Audio = dialog.AddComponent<AudioSource>();
		Engine.Frame();
		foreach (bool appStore in new[] { true, false })
		{
			Game game = Playing(standard, appStore);
			// a profile loaded and the menu's overlay gone, as in a game
			Game.LockForEvents = false;
			Menu.ShowOverlay = false;
			Complete(game, 30, 10, 2);
			// Up to 150 frames wait for the review dialog's button; the loop ends once it is
			// drawn.
			for (int i = 0; i < 150 && !GUI.Drawn.Exists(c => c.Text == "don't ask\nagain"); i++) Engine.Frame();
			DrawnControl button = GUI.Drawn.Find(c => c.Text == "don't ask\nagain");
			// Only the store build asks; the other build skips the rest of the pass.
			Assert.Equal(appStore, button != null);
			if (button == null) continue;
			Assert.Contains(GUI.Drawn, c => c.Text == "do you want to review Cubetastic on the Mac App Store?");
			// GUI rects count y from the top and Input.mousePosition from the bottom, hence
			// Screen.height minus the center's y.
			Input.mousePosition = new Vector3(button.Rect.center.x, Screen.height - button.Rect.center.y, 0);
			Engine.Frame();
			// Hovering, pressing and releasing each get their own frame.
			Input.SetMouseButton(0, true);
			Engine.Frame();
			Input.SetMouseButton(0, false);
			for (int i = 0; i < 30; i++) Engine.Frame();
			// Don't ask again stores -1 under mayAskForReview.
			Assert.Equal(-1, PlayerPrefs.GetInt("mayAskForReview"));
		}
		Engine.DestroyNow(dialog);
		// PlayerPrefs goes back to its default relative file for later tests.
		PlayerPrefs.File = "PlayerPrefs.txt";
		Directory.Delete(dir, true);
	}
}
