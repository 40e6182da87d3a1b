/*
 * Runs one level at a time on shared static state. StartGame_Challenge or StartGame_Quickgame sets
 * the mode and calls StartLevel. StartLevel resets the switch counters, instantiates the level
 * prefab, hides the menu and starts _RunLevel on Current, the Game component registered in Awake.
 * _RunLevel moves State from PreGame to Running once the stage name has shown and the player
 * stands on ground, and Update counts level seconds only while Running and not paused.
 * CompleteLevel scores the finished level, awards trophies, updates statistics and unlocks, and
 * opens the completion window. RestartGame and RemoveLevel tear the instance down.
 */
using UnityEngine;
using System.Collections;

/// Starts the game, runs a level from its start to its completion and counts what the player achieved.
[AddComponentMenu("Cubetastic/Game")]
public class Game : MonoBehaviour
{
	/// <summary>
	/// Set in Awake; StartLevel resets levelTimer and runs _RunLevel through it.
	/// </summary>
	public static Game Current;
	public static GameState State = GameState.Menu;
	public static CubeLevel Cube;
	public static LevelEntry CurrentLevel;
	public static LevelStage CurrentStage;
	public static int CurrentLevelID;
	public static int CurrentStageID;
	public static bool isQuickgameMode;
	public static bool Ready;
	public static bool Pause;
	public static bool LockForEvents = true;
	/// <summary>
	/// Swings between -1 and 1; at the default speed of 3 a full cycle takes 2π/3, about 2.09
	/// seconds.
	/// </summary>
	public static float PulseValue;
	public static AudioSource Audio;
	
	public static bool Result_AllLevelsComplete;
	public static bool Result_NewBestScore;
	public static bool hasBeenReset;
	public static bool LastLevelHadTutorials;
	public static string DebugLog = string.Empty;
	
	public float k_PulseSpeed = 3f;
	public float k_StageNameTime = 2f;
	
	private static GameObject level;
	private static GameObject player;
	private float levelTimer;
	private float overallTimer;
	
	void Awake()
	{
		Current = this;
		Audio = audio;
	}
	
	void Start()
	{
		Component[] c = GetComponents(typeof(Challenge));
		Challenge.All = new Challenge[c.Length];
		for (int i = 0; i < c.Length; i++) Challenge.All[i] = (Challenge)c[i];
		for (int i = 0; i < Challenge.All.Length; i++) Challenge.All[i].Setup(i);
		
		Settings.Load();
		if (!Settings.MigrationActive) ProfileTools.LoadOrCreateProfile();
		Settings.Apply_Sound();
		Ready = true;
		Settings.Apply_ColorblindMode();
		
		Menu.State = MenuState.Main;
		Menu.ShowOverlay = false;
		Settings.GetNews();
	}
	
	void Update()
	{
		PulseValue = Mathf.Sin(Time.time * k_PulseSpeed);
		
		overallTimer += Time.deltaTime;
		// Only whole seconds are counted and the rest carries over: frames of 0.7 and 0.6 seconds
		// add 1 and keep 0.3.
		while (overallTimer >= 1)
		{
			overallTimer -= 1;
			Settings.stats_OverallTimer++;
		}
		
		// Level time stops during Pause and skips PreGame, since State turns Running only at the
		// end of _RunLevel.
		if (State == GameState.Running && !Pause)
		{
			levelTimer += Time.deltaTime;
			while (levelTimer >= 1)
			{
				levelTimer -= 1;
				ProfileTools.current_Level_Time++;
			}
		}
	}
	
	public static void StartGame_Challenge(int stageID, int levelID)
	{
		isQuickgameMode = false;
		StartLevel(Challenge.Current, stageID, levelID);
	}
	
	public static void StartGame_Quickgame(int stageID, int levelID)
	{
		isQuickgameMode = true;
		StartLevel(Challenge.cQuickgame, stageID, levelID);
	}
	
	static void StartLevel(Challenge challenge, int stageID, int levelID)
	{
		State = GameState.Starting;
		hasBeenReset = false;
		Pause = false;
		CurrentStageID = stageID;
		CurrentLevelID = levelID;
		// IDs are 1-based: stage 1, level 1 reads index 0 of each array, and an ID of 0 or past
		// the end throws.
		CurrentStage = challenge.Stages[stageID - 1];
		CurrentLevel = CurrentStage.levels[levelID - 1];
		
		Goal.SwitchCount = 0;
		Goal.SwitchesActive = 0;
		
		// No earlier instance is destroyed here; RestartGame calls RemoveLevel first.
		level = (GameObject)Instantiate(CurrentLevel.level);
		Cube = (CubeLevel)level.GetComponent(typeof(CubeLevel));
		
		Menu.Hide();
		ProfileTools.Event_StartGame();
		Cube.StartGame();
		
		LastLevelHadTutorials = Cube.hasTutorials;
		DeviceSpecificHUD.TutorialID = 0;
		DeviceSpecificHUD.isShowingTutorial = Cube.hasTutorials;
		DeviceSpecificHUD.isShowingQuickhelp = false;
		DeviceSpecificHUD.ShowHUD = true;
		
		// Reset so a leftover fraction of a second from the previous level is not counted toward
		// this one.
		Current.levelTimer = 0;
		Current.StartCoroutine(Current._RunLevel());
	}
	
	IEnumerator _RunLevel()
	{
		// Captured so the last step can tell whether this level is still current; after a restart
		// or RemoveLevel, Cube differs and this stale coroutine leaves State alone.
		CubeLevel cube = Cube;
		State = GameState.PreGame;
		DeviceSpecificHUD.ShowStageName = true;
		
		if (isQuickgameMode) yield return cube.StartCoroutine(cube.RandomizePlanes());
		ActorPlayer.X = cube.PlayerStartX;
		ActorPlayer.Y = cube.PlayerStartY;
		player = (GameObject)Instantiate(AppAssets.Active.Player);
		
		while (Menu.ShowOverlay) yield return null;
		CameraControl.SetLevelCameraToVisible();
		
		yield return new WaitForSeconds(k_StageNameTime);
		DeviceSpecificHUD.ShowStageName = false;
		
		while (!ActorPlayer.isOnGround) yield return null;
		if (Cube == cube) State = GameState.Running;
	}
	
	/// after the player reached the goal: score, trophies, counts and unlocks, then the level complete window
	public void CompleteLevel()
	{
		LevelEntry lvl = CurrentLevel;
		LevelStage stage = CurrentStage;
		Challenge challenge = stage.challenge;
		Profile profile = Profile.Current;
		ScoreEntry score = ProfileTools.GetLevelScore();
		
		Menu.LevelCompleteMessages.Clear();
		Menu.LevelCompleteMessagesShown = 0;
		
		// The first completion is always a new best.
		Result_NewBestScore = lvl.completedCount < 1 || score.BetterThanHighscore(lvl.bestScore);
		
		// Each trophy needs a strictly lower value than the best, checked before bestScore is
		// replaced below. A best of 40 seconds, 12 moves and 5 turns against a score of 35, 12 and
		// 4 earns the time and combination trophies. It earns no movement trophy, since 12 is not
		// lower, and so no triple.
		if (lvl.allowTrophy)
		{
			bool time = score.time < lvl.bestScore.time;
			bool moves = score.moves < lvl.bestScore.moves;
			bool turns = score.turns < lvl.bestScore.turns;
			if (time) AwardTrophy(Trophy.Time, "beat-the-clock trophy");
			if (moves) AwardTrophy(Trophy.Moves, "movement trophy");
			if (turns) AwardTrophy(Trophy.Turns, "combination trophy");
			if (time && moves && turns) AwardTrophy(Trophy.Combi, "triple trophy");
		}
		
		lvl.lastScore = score;
		if (Result_NewBestScore) lvl.bestScore = score;
		lvl.completedCount++;
		
		profile.stats_All_Moves += score.moves;
		profile.stats_All_Turns += score.turns;
		profile.stats_All_Time += score.time;
		if (isQuickgameMode) profile.stats_Quickgames_Completed++;
		else profile.stats_Challenges_Completed++;
		challenge.stats_Completed++;
		
		// Read before anything is refreshed, so Result_AllLevelsComplete is true only on the
		// completion that finishes both challenges.
		bool wasAllComplete = Challenge.cStandard.Completed && Challenge.cSpecial.Completed;
		// Refreshed before Unlock so that LevelsComplete includes this level when the next stage's
		// threshold is checked.
		stage.Refresh();
		
		if (!isQuickgameMode) Unlock(lvl, stage, challenge);
		
		challenge.Refresh();
		
		if (!profile.Statistics_Unlocked && Challenge.cStandard.Stages[0].Completed)
		{
			profile.Statistics_Unlocked = true;
			Menu.LevelCompleteMessages.Add("statistics unlocked");
		}
		
		Result_AllLevelsComplete = !wasAllComplete && Challenge.cStandard.Completed && Challenge.cSpecial.Completed;
		
		DeviceSpecificHUD.ShowHUD = false;
		CameraControl.LockInteraction = true;
		CameraControl.SplitView = true;
		
		Menu.Current.gameObject.active = true;
		Menu.State = MenuState.Game_Complete;
		Menu.ShowWindow = true;
		Menu.LockAction = false;
		Menu.Current.StartCoroutine(Menu.ShowLevelCompleteMessages());
		
		Profile.Save_Async();
		App.Current.AskForReview();
	}
	
	static void AwardTrophy(Trophy t, string name)
	{
		CurrentLevel.trophies[(int)t]++;
		Profile.Current.trophies_All[(int)t]++;
		CurrentStage.challenge.stats_Trophies[(int)t]++;
		Menu.LevelCompleteMessages.Add("trophy earned: " + name);
		
		if (!Profile.Current.Achievements_Unlocked)
		{
			Profile.Current.Achievements_Unlocked = true;
			Menu.LevelCompleteMessages.Add("achievements unlocked");
		}
	}
	
	/// the next level, the next stage and the next challenge, each while the lite edition may unlock
	static void Unlock(LevelEntry lvl, LevelStage stage, Challenge challenge)
	{
		LevelEntry next = lvl.NextLevel;
		// LevelsUnlocked is the highest open level ID. With 3, completing level 3 opens level 4,
		// while replaying level 1 finds ID 2 and changes nothing.
		if (next != null && next.Stage == stage && next.ID > stage.LevelsUnlocked && LiteAppController.CanUnlock())
		{
			stage.LevelsUnlocked = next.ID;
			Menu.LevelCompleteMessages.Add("next level unlocked");
		}
		
		LevelStage nextStage = stage.NextStage;
		// Max opens at least level 1 of the new stage without lowering a larger saved count.
		if (nextStage != null && nextStage.locked && stage.LevelsComplete >= stage.UnlockNextStageAfterLevel && LiteAppController.CanUnlock())
		{
			challenge.StagesUnlocked = nextStage.ID;
			nextStage.LevelsUnlocked = Mathf.Max(1, nextStage.LevelsUnlocked);
			Menu.LevelCompleteMessages.Add("stage " + nextStage.ID + " unlocked: " + nextStage.title);
		}
		
		challenge.Refresh();
		
		Challenge nextChallenge = challenge.next;
		if (nextChallenge != null && !nextChallenge.Unlocked && challenge.LevelsLeftForNextChallenge == 0 && LiteAppController.CanUnlock())
		{
			if (nextChallenge.ID == Challenge.k_QuickgameID) Profile.Current.Quickgame_Unlocked = true;
			else nextChallenge.Unlock();
			Menu.LevelCompleteMessages.Add(nextChallenge.Title + " unlocked");
		}
	}
	
	public static void RestartGame()
	{
		RemoveLevel();
		if (isQuickgameMode) StartGame_Quickgame(CurrentStageID, CurrentLevelID);
		else StartGame_Challenge(CurrentStageID, CurrentLevelID);
		// Set after restarting because StartLevel clears it.
		hasBeenReset = true;
	}
	
	public static void RemoveLevel()
	{
		CameraControl.CancelInput();
		CellMarker.MovementGrid.Clear();
		if (level) Destroy(level);
		if (player) Destroy(player);
		ActorPlayer.Current = null;
		ActorPlayer.isOnGround = false;
		ActorPlayer.isStarted = false;
		// With Cube null the HUD stops, and a pending _RunLevel does not set Running.
		Cube = null;
	}
	
	/// the profile names #cube1, #cube2 and #cube3
	public static void DoCheatUnlock(int n)
	{
		// An n other than 1, 2 or 3 unlocks nothing but still refreshes every stage and challenge.
		for (int i = 0; i < Challenge.All.Length; i++)
		{
			if (n == 1) Challenge.All[i].UnlockAll();
			else if (n == 2) Challenge.All[i].UnlockTest(false);
			else if (n == 3) Challenge.All[i].UnlockTest(true);
		}
		for (int i = 0; i < Challenge.All.Length; i++)
		{
			for (int s = 0; s < Challenge.All[i].Stages.Length; s++) Challenge.All[i].Stages[s].Refresh();
			Challenge.All[i].Refresh();
		}
	}
}
