/*
 * Moves progress kept in PlayerPrefs by an older iPad build into the profile and settings system,
 * as a coroutine run on Game.Current. It waits for Game.Ready, resets all profiles into a single
 * enabled slot named by the player, copies stats, unlocks, trophies and challenge data, saves, and
 * only then deletes all PlayerPrefs and clears Settings.MigrationActive.
 */
using UnityEngine;
using System.Collections;

public static class SettingsMigration
{
	public static void MigrateFrom_iPad_100()
	{
		Game.Current.StartCoroutine(_MigrateFrom_iPad_100());
	}

	public static IEnumerator _MigrateFrom_iPad_100()
	{
		Debug.LogWarning("SettingsMigration.MigrateFrom_iPad_100()");
		while (!Game.Ready) yield return null;

		// Profiles are reset before slot 0 is filled, so the migrated data ends up in the only
		// enabled profile, with currentID 1 pointing at it.
		Profile.ResetProfiles();
		Profile.currentID = 1;
		Profile.profiles[0].enabled = true;
		Profile.profiles[0].name = "ipad player";

		UIDialog.ShowInputDialog("enter your name\n(your progress will be put into a new profile)", "ipad player");
		while (UIDialog.IsVisible) yield return null;
		
		Profile.profiles[0].name = UIDialog.inputString;
		ProfileTools.CountProfiles();

		// player settings
		Settings.stats_OverallTimer = PlayerPrefs.GetInt("stats_OverallTimer");
		Settings.stats_AppLaunches = PlayerPrefs.GetInt("stats_AppLaunches");
		Settings.stats_AppLaunches++;

		// profile
		Profile.Current.stats_All_Moves = PlayerPrefs.GetInt("stats_All_Moves");
		// The old key name stats_All_Rotations maps to the turns counter.
		Profile.Current.stats_All_Turns = PlayerPrefs.GetInt("stats_All_Rotations");
		Profile.Current.stats_All_Time = PlayerPrefs.GetInt("stats_All_Time");
		Profile.Current.stats_Challenges_Played = PlayerPrefs.GetInt("stats_Challenges_Played");
		Profile.Current.stats_Challenges_Completed = PlayerPrefs.GetInt("stats_Challenges_Completed");
		Profile.Current.stats_Quickgames_Played = PlayerPrefs.GetInt("stats_Quickgames_Played");
		Profile.Current.stats_Quickgames_Completed = PlayerPrefs.GetInt("stats_Quickgames_Completed");
		Profile.Current.Quickgame_Unlocked = PlayerPrefs.GetInt("Quickgame_Unlocked") > 0;
		Profile.Current.Statistics_Unlocked = PlayerPrefs.GetInt("Statistics_Unlocked") > 0;
		Profile.Current.Achievements_Unlocked = PlayerPrefs.GetInt("Achievements_Unlocked") > 0;
		Profile.Current.LastPlayedLevelID = PlayerPrefs.GetInt("LastPlayedLevelID");
		Profile.Current.LastPlayedStageID = PlayerPrefs.GetInt("LastPlayedStageID");
		Profile.Current.LastPlayedChallengeID = PlayerPrefs.GetInt("LastPlayedChallengeID");
		// One PlayerPrefs key per trophy index, for example trophies_All_0 for index 0.
		for (int i = 0; i < Profile.Current.trophies_All.Length; i++)
		{
			Profile.Current.trophies_All[i] = PlayerPrefs.GetInt("trophies_All_" + i);
		}

		for (int i = 0; i < Challenge.All.Length; i++)
		{
			Challenge.All[i].Load_iPad();
		}

		// The old sound flag sets both new flags. On, it keeps sound and turns music on. Off, it
		// turns sound back on and music off.
		if (Settings.Sound)
		{
			Settings.Music = true;
		}
		else
		{
			Settings.Sound = true;
			Settings.Music = false;
		}

		Profile.Loaded = true;
		Settings.Loaded = true;
		Settings.Save();
		Profile.Save();
		Menu.UpdatePlayerName();
		
		UIDialog.ShowDialog("your saved progress has been imported and a new profile has been created!", "okay");
		// PlayerPrefs are wiped only after the new settings and profile are saved, so an
		// interruption before this point leaves the old data in place.
		PlayerPrefs.DeleteAll();
		Settings.MigrationActive = false;
	}
}
