/*
 * Holds five fixed player-profile slots in a static array, each with its progress, statistics and
 * trophy counts, and exposes Current and Selected as views into that array by 1-based id. Save and
 * Save_Async write the current profile's fields to the shared GamePrefs store under fixed keys.
 * Each Challenge then adds its own entries to the same store, and the result goes to a per-profile
 * file. Load reads those keys back, loads every Challenge, and makes sure the first challenge and
 * its first stage are playable. Save and Save_Async do nothing while Loaded is false; Load and
 * Reset(bool) set it.
 */
using UnityEngine;

/// player profiles
[System.Serializable]
public class Profile {
	/// <summary>
	/// Caps MaxProfiles only; the profiles array gets its size from its own literal list, so
	/// changing this value alone adds no slots.
	/// </summary>
	public const int k_MaximumProfiles = 5;
	
	public bool   enabled =	false;
	public string name =	string.Empty;
	/// <summary>
	/// Matches the slot's position plus one and is the number used in the "profile&lt;id&gt;.data"
	/// file name.
	/// </summary>
	public int    id = 		-1;
	
	/// <summary>
	/// Kept on a 0 to 100 scale by Refresh; DisplayProgress turns it into 0 to 1.
	/// </summary>
	public float	PercentageComplete;
	
	public int stats_All_Moves;
	public int stats_All_Turns;
	public int stats_All_Time;
	public int stats_Challenges_Played;
	public int stats_Challenges_Completed;
	public int stats_Quickgames_Played;
	public int stats_Quickgames_Completed;
	public bool Statistics_Unlocked =	false;
	public bool Achievements_Unlocked =	false;
	
	/// <summary>
	/// Four counters saved as "trophies_all_0" to "trophies_all_3"; Reset replaces the array, so
	/// existing references to the old array stop tracking the profile.
	/// </summary>
	public int[] trophies_All =		new int[4];
	public int LastPlayedLevelID =	-1;
	public int LastPlayedStageID =	-1;
	public int LastPlayedChallengeID =	-1;
	
	public int AllLevelsCompleted;
	public int AllStagesCompleted;
	
	public Profile(int _id) {
		id = _id;
	}
	
	/// <summary>
	/// Slot for id n is at index n-1.
	/// </summary>
	public static Profile[] profiles = {
		new Profile(1),
		new Profile(2),
		new Profile(3),
		new Profile(4),
		new Profile(5),
	};
	
	public static bool Loaded =	false;
	/// <summary>
	/// Both ids are 1-based; Current and Selected subtract one, so an id of 0 or above 5 throws
	/// IndexOutOfRangeException.
	/// </summary>
	public static int currentID =	1;
	public static int selectedID =	1;
	public static int profilesCount =		0;
	public static int profileSlotCount =	0;
	
	public static Profile Current {		get { return profiles[currentID-1]; }	}
	public static Profile Selected {	get { return profiles[selectedID-1]; }	}
	public static string CurrentName {	get { return Current.name; }	}
	/// <summary>
	/// One more than the slot count, capped at five: a profileSlotCount of 2 gives 3, and 7 gives
	/// 5.
	/// </summary>
	public static int MaxProfiles { get { return Mathf.Min(Profile.profileSlotCount + 1, k_MaximumProfiles); } }
	
	/// <summary>
	/// Builds new Profile objects, so code still holding the old ones keeps their old data.
	/// </summary>
	public static void ResetProfiles() {
		profiles = new Profile[] {
			new Profile(1),
			new Profile(2),
			new Profile(3),
			new Profile(4),
			new Profile(5),
		};
		profilesCount =		0;
		currentID =			1;
		selectedID =		1;
	}
	
	public static int AllStagesCount {
		get { return Challenge.cStandard.StagesCount + Challenge.cSpecial.StagesCount; }
	}
	
	public static int AllLevelsCount {
		get { return Challenge.cStandard.LevelsCount + Challenge.cSpecial.LevelsCount; }
	}
	
	public float DisplayProgress {
		get { return PercentageComplete / 100f; }
	}
	
	public float DisplayStageProgress {
		// Uses float division, so a zero AllStagesCount gives NaN or Infinity rather than an
		// exception.
		get { return (float)AllStagesCompleted / (float)AllStagesCount; }
	}
	
	public string ProgressInPercent {
		// The int cast truncates, so 99.7 becomes "99%".
		get { return ( (int)PercentageComplete).ToString("d") + "%"; }
	}
	
	/// <summary>
	/// This value lives on the quickgame challenge and not on the profile. Setting true unlocks 3
	/// stages and false unlocks 0, and any positive count reads back as true.
	/// </summary>
	public bool Quickgame_Unlocked {
		get { return Challenge.cQuickgame.StagesUnlocked > 0; }
		set { Challenge.cQuickgame.StagesUnlocked = value ? 3 : 0;	}
	}
	
	public int stats_Overall_Played {
		get { return	stats_Challenges_Played + stats_Quickgames_Played; }
	}
	
	public int stats_Overall_Completed {
		get { return	stats_Challenges_Completed + stats_Quickgames_Completed; }
	}
	
	/// <summary>
	/// Clears the slot's own fields only; challenge state and any saved file are left as they are.
	/// </summary>
	public void Delete() {
		enabled = false;
		name = "empty";
		Reset();
	}
	
	/// <summary>
	/// Keeps enabled, name and id. The static Reset(bool) calls this and also resets every
	/// challenge.
	/// </summary>
	public void Reset() {
		PercentageComplete = 0;
		
		stats_All_Moves = 0;
		stats_All_Turns = 0;
		stats_All_Time = 0;
		stats_Challenges_Played = 0;
		stats_Challenges_Completed = 0;
		stats_Quickgames_Played = 0;
		stats_Quickgames_Completed = 0;
		Statistics_Unlocked = false;
		Achievements_Unlocked = false;
		
		trophies_All = new int[4];
		LastPlayedLevelID = -1;
		LastPlayedStageID = -1;
		LastPlayedChallengeID = -1;
		
		AllLevelsCompleted = 0;
		AllStagesCompleted = 0;
	}
	
	/// <summary>
	/// GamePrefs is one store shared with Settings, so it is cleared first to keep keys from an
	/// earlier write out of the profile file. Challenge entries are written between the profile
	/// fields and the trophies, and the file is named after currentID.
	/// </summary>
	public static void Save() {
		if (!Loaded)
			return;
		
		GamePrefs.Clear();
    	
		GamePrefs.SetInt("stats_all_moves",				Current.stats_All_Moves);
		GamePrefs.SetInt("stats_all_turns",				Current.stats_All_Turns);
		GamePrefs.SetInt("stats_all_time",				Current.stats_All_Time);
		GamePrefs.SetInt("stats_challenges_played",		Current.stats_Challenges_Played);
		GamePrefs.SetInt("stats_challenges_completed",	Current.stats_Challenges_Completed);
		GamePrefs.SetInt("stats_quickgames_played",		Current.stats_Quickgames_Played);
		GamePrefs.SetInt("stats_quickgames_completed",	Current.stats_Quickgames_Completed);
		
		// process the unlocked states
		GamePrefs.SetInt("quickgame_unlocked",			Current.Quickgame_Unlocked ? 1 : 0);
		GamePrefs.SetInt("statistics_unlocked",			Current.Statistics_Unlocked ? 1 : 0);
		GamePrefs.SetInt("achievements_unlocked",		Current.Achievements_Unlocked ? 1 : 0);
		GamePrefs.SetInt("lastplayed_level_id",			Current.LastPlayedLevelID);
		GamePrefs.SetInt("lastplayed_stage_id",			Current.LastPlayedStageID);
		GamePrefs.SetInt("lastplayed_challenge_id",		Current.LastPlayedChallengeID);
		
		for (int c = 0; c < Challenge.All.Length; c++) {
			Challenge.All[c].Save();
		}
		
		for (int t = 0; t < Current.trophies_All.Length; t++) {
			GamePrefs.SetInt("trophies_all_"+t, Current.trophies_All[t]);
		}
		
		GamePrefs.Write("profile"+ currentID +".data");
		Debug.Log("Profile.Save() done");
	}
	
	/// <summary>
	/// Returns at once; the write runs on a coroutine hosted by Game.Current.
	/// </summary>
	public static void Save_Async() {
		if (!Loaded)
			return;
	
		Game.Current.StartCoroutine(_Save_Async());
	}
	private static System.Collections.IEnumerator _Save_Async() {
		// A fresh table takes the place of Clear, and the local reference lets the loop restore
		// this profile's table after each yield.
		System.Collections.Hashtable prefs = GamePrefs.prefs = new System.Collections.Hashtable(256);
    	
		GamePrefs.SetInt("stats_all_moves",				Current.stats_All_Moves);
		GamePrefs.SetInt("stats_all_turns",				Current.stats_All_Turns);
		GamePrefs.SetInt("stats_all_time",				Current.stats_All_Time);
		GamePrefs.SetInt("stats_challenges_played",		Current.stats_Challenges_Played);
		GamePrefs.SetInt("stats_challenges_completed",	Current.stats_Challenges_Completed);
		GamePrefs.SetInt("stats_quickgames_played",		Current.stats_Quickgames_Played);
		GamePrefs.SetInt("stats_quickgames_completed",	Current.stats_Quickgames_Completed);
		
		// process the unlocked states
		GamePrefs.SetInt("quickgame_unlocked",			Current.Quickgame_Unlocked ? 1 : 0);
		GamePrefs.SetInt("statistics_unlocked",			Current.Statistics_Unlocked ? 1 : 0);
		GamePrefs.SetInt("achievements_unlocked",		Current.Achievements_Unlocked ? 1 : 0);
		GamePrefs.SetInt("lastplayed_level_id",			Current.LastPlayedLevelID);
		GamePrefs.SetInt("lastplayed_stage_id",			Current.LastPlayedStageID);
		GamePrefs.SetInt("lastplayed_challenge_id",		Current.LastPlayedChallengeID);
		
		for (int c = 0; c < Challenge.All.Length; c++) {
			// During each one-frame pause, other code using GamePrefs writes into a throwaway
			// table. This profile's table is restored before Challenge.Save, and the steps after
			// the loop run with no further yield.
			GamePrefs.prefs = new System.Collections.Hashtable(256);	// others save and load meanwhile
			yield return null;
			GamePrefs.prefs = prefs;
			Challenge.All[c].Save();
		}
		for (int t = 0; t < Current.trophies_All.Length; t++) {
			GamePrefs.SetInt("trophies_all_"+t, Current.trophies_All[t]);
		}

		GamePrefs.Write("profile"+ currentID +".data");
		Debug.Log("Profile.Save_Async() done");
	}
	
	public static void Load() {
		Debug.Log("Profile.Load() profile "+ Current.id);
		
		// If the file for this slot cannot be read, the profile and all challenges are reset to
		// defaults and a new file is saved straight away.
		if (!GamePrefs.Read("profile"+ Current.id +".data") ) {
			Reset(true);
			return;
		}
    	
		Current.stats_All_Moves =				GamePrefs.GetInt("stats_all_moves");
		Current.stats_All_Turns =				GamePrefs.GetInt("stats_all_turns");
		Current.stats_All_Time =				GamePrefs.GetInt("stats_all_time");
		Current.stats_Challenges_Played =		GamePrefs.GetInt("stats_challenges_played");
		Current.stats_Challenges_Completed =	GamePrefs.GetInt("stats_challenges_completed");
		Current.stats_Quickgames_Played =		GamePrefs.GetInt("stats_quickgames_played");
		Current.stats_Quickgames_Completed =	GamePrefs.GetInt("stats_quickgames_completed");
		
		// process the unlocked states
		Current.Quickgame_Unlocked =		GamePrefs.GetInt("quickgame_unlocked") > 0 ? true : false;
		Current.Statistics_Unlocked =		GamePrefs.GetInt("statistics_unlocked") > 0 ? true : false;
		Current.Achievements_Unlocked =		GamePrefs.GetInt("achievements_unlocked") > 0 ? true : false;
		Current.LastPlayedLevelID =			GamePrefs.GetInt("lastplayed_level_id");
		Current.LastPlayedStageID =			GamePrefs.GetInt("lastplayed_stage_id");
		Current.LastPlayedChallengeID =		GamePrefs.GetInt("lastplayed_challenge_id");
		
		// These three keys are read only when present; otherwise the values filled from game.data
		// by Settings.Load stay in place.
		if (GamePrefs.HasKey("all_stages_completed"))
			Current.AllStagesCompleted = 	GamePrefs.GetInt("all_stages_completed");
		if (GamePrefs.HasKey("all_levels_completed"))
			Current.AllLevelsCompleted =	GamePrefs.GetInt("all_levels_completed");
		if (GamePrefs.HasKey("percentage_complete"))
			Current.PercentageComplete =	GamePrefs.GetFloat("percentage_complete");
		
		for (int t = 0; t < Current.trophies_All.Length; t++) {
			Current.trophies_All[t] = 		GamePrefs.GetInt("trophies_all_"+t);
		}
		
		// Challenges read from the same table that Read filled, after the profile fields.
		for (int c = 0; c < Challenge.All.Length; c++) {
			Challenge.All[c].Load();
		}
		
		// check integrity again
		if (Challenge.All[0].StagesUnlocked < 1) {
			Challenge.All[0].StagesUnlocked = 1;
			Challenge.All[0].Refresh();
		}
		if (Challenge.All[0].Stages[0].LevelsUnlocked < 1) {
			Challenge.All[0].Stages[0].LevelsUnlocked = 1;
			Challenge.All[0].Stages[0].Refresh();
		}
		
		// Runs before Loaded is set, so it sees the fully loaded profile and challenges.
		ProfileTools.CheckForCheat(Current);
		
		Loaded = true;
	}
	
	/// <summary>
	/// Sets Loaded before saving because Save does nothing without it. doSave adds the cheat check
	/// and writes the file for currentID.
	/// </summary>
	public static void Reset(bool doSave) {
		Current.Reset();
		for (int c = 0; c < Challenge.All.Length; c++) {
			Challenge.All[c].Reset();
		}
		Challenge.All[0].Unlock();
		Loaded = true;
		
		if (doSave) {
			ProfileTools.CheckForCheat(Current);
			Save();
			Debug.Log("Profile.Reset() profile: "+ Profile.currentID);
		}
	}
	
	/// <summary>
	/// Counts only the standard and special challenges, not the quickgame. For example, 30 of 120
	/// levels gives AllLevelsCompleted 30 and PercentageComplete 25.
	/// </summary>
	public void Refresh() {
		AllLevelsCompleted =	Challenge.cStandard.LevelsCompleted +	Challenge.cSpecial.LevelsCompleted;
		AllStagesCompleted =	Challenge.cStandard.StagesCompleted +	Challenge.cSpecial.StagesCompleted;
		PercentageComplete =	(float)AllLevelsCompleted / (float)AllLevelsCount * 100f;
	}
}
