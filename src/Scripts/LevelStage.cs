/*
 * Holds a stage's levels and counters and persists them. Save writes each level's counts, scores
 * and four trophy counts through GamePrefs under keys built from the challenge's Prefix, the stage
 * ID and the level ID. Load reads the same keys back, then calls Refresh and copies Progress into
 * CurrentProgress. Load_iPad does the same from PlayerPrefs with a different key spelling.
 * challenge must be set before any of these run, since both the keys and locked read it.
 */
using UnityEngine;

[System.Serializable]
public class LevelStage
{
	public string title;
	public Color uiColor;
	public LevelEntry[] levels;
	/// <summary>
	/// Compared with LevelsComplete, so it is a count of completed levels rather than a level ID.
	/// </summary>
	public int UnlockNextStageAfterLevel;
	
	[HideInInspector]
	public int ID;
	[HideInInspector]
	public bool isTutorialStage;
	[HideInInspector]
	public string lockedTitle;
	[HideInInspector]
	public bool isLastStage;
	[HideInInspector]
	public bool isQuickgame;
	[HideInInspector]
	public Challenge challenge;
	[HideInInspector]
	public LevelStage NextStage;
	[HideInInspector]
	public float CurrentProgress;
	[HideInInspector]
	public bool HighlightCompleted;
	[HideInInspector]
	public RectHighlight Highlight;
	[HideInInspector]
	public float scroll;
	[HideInInspector]
	public float scrollMin;
	
	[HideInInspector]
	public int LevelsUnlocked;
	[HideInInspector]
	public int LevelsComplete;
	[HideInInspector]
	public int LevelsPlayed;
	[HideInInspector]
	public bool Completed;
	
	public float Progress
	{
		// Percent of levels completed: 3 of 12 gives 25, and an empty stage divides 0 by 0 and
		// gives NaN.
		get { return (float)LevelsComplete / (float)levels.Length * 100f; }
	}
	
	public float DisplayProgress
	{
		get { return CurrentProgress / 100f; }
	}
	
	public string ProgressInPercent
	{
		// Truncates, so 66.7 shows as 66%.
		get { return ((int)CurrentProgress).ToString("d") + "%"; }
	}
	
	public bool locked
	{
		get { return ID > challenge.StagesUnlocked; }
	}
	
	public void Refresh()
	{
		// Counts levels with at least one play or completion, not totals; Completed also holds for
		// an empty stage, since 0 is not below 0.
		LevelsComplete = 0;
		LevelsPlayed = 0;
		for (int i = 0; i < levels.Length; i++)
		{
			if (levels[i].completedCount > 0) LevelsComplete++;
			if (levels[i].playCount > 0) LevelsPlayed++;
		}
		Completed = LevelsComplete >= levels.Length;
	}
	
	string Key
	{
		get { return challenge.Prefix + "_s" + ID; }
	}
	
	public void Save()
	{
		GamePrefs.SetInt(Key + "_unlocked", LevelsUnlocked);
		for (int i = 0; i < levels.Length; i++)
		{
			LevelEntry l = levels[i];
			// For stage 2, level 5 this gives Prefix + "_s2_l5", so the best time is stored under
			// Prefix + "_s2_l5_best_time".
			string k = Key + "_l" + l.ID;
			GamePrefs.SetInt(k + "_played", l.playCount);
			GamePrefs.SetInt(k + "_completed", l.completedCount);
			GamePrefs.SetInt(k + "_best_time", l.bestScore.time);
			GamePrefs.SetInt(k + "_best_moves", l.bestScore.moves);
			GamePrefs.SetInt(k + "_best_turns", l.bestScore.turns);
			GamePrefs.SetInt(k + "_last_time", l.lastScore.time);
			GamePrefs.SetInt(k + "_last_moves", l.lastScore.moves);
			GamePrefs.SetInt(k + "_last_turns", l.lastScore.turns);
			// Keys _trophies1 to _trophies4 follow the Trophy order, so _trophies1 holds the Moves
			// count.
			for (int t = 0; t < 4; t++) GamePrefs.SetInt(k + "_trophies" + (t + 1), l.trophies[t]);
		}
	}
	
	public void Load()
	{
		LevelsUnlocked = GamePrefs.GetInt(Key + "_unlocked");
		for (int i = 0; i < levels.Length; i++)
		{
			LevelEntry l = levels[i];
			string k = Key + "_l" + l.ID;
			l.playCount = GamePrefs.GetInt(k + "_played");
			l.completedCount = GamePrefs.GetInt(k + "_completed");
			l.bestScore = new ScoreEntry(GamePrefs.GetInt(k + "_best_time"), GamePrefs.GetInt(k + "_best_moves"), GamePrefs.GetInt(k + "_best_turns"));
			l.lastScore = new ScoreEntry(GamePrefs.GetInt(k + "_last_time"), GamePrefs.GetInt(k + "_last_moves"), GamePrefs.GetInt(k + "_last_turns"));
			for (int t = 0; t < 4; t++) l.trophies[t] = GamePrefs.GetInt(k + "_trophies" + (t + 1));
		}
		Refresh();
		// CurrentProgress starts at the loaded value; Refresh alone leaves it unchanged.
		CurrentProgress = Progress;
	}
	
	/// the same from the PlayerPrefs of the iPad 1.0 edition
	public void Load_iPad()
	{
		string key = challenge.Prefix + "_Stage" + ID;
		LevelsUnlocked = PlayerPrefs.GetInt(key + "_Unlocked");
		for (int i = 0; i < levels.Length; i++)
		{
			LevelEntry l = levels[i];
			string k = key + "_Level" + l.ID;
			l.playCount = PlayerPrefs.GetInt(k + "_Played");
			l.completedCount = PlayerPrefs.GetInt(k + "_Completed");
			l.bestScore = new ScoreEntry(PlayerPrefs.GetInt(k + "_Best_Time"), PlayerPrefs.GetInt(k + "_Best_Moves"), PlayerPrefs.GetInt(k + "_Best_Turns"));
			l.lastScore = new ScoreEntry(PlayerPrefs.GetInt(k + "_Last_Time"), PlayerPrefs.GetInt(k + "_Last_Moves"), PlayerPrefs.GetInt(k + "_Last_Turns"));
			for (int t = 0; t < 4; t++) l.trophies[t] = PlayerPrefs.GetInt(k + "_Trophies" + (t + 1));
		}
		Refresh();
		CurrentProgress = Progress;
	}
}
