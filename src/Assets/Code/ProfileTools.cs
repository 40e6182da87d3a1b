/*
 * Manages the five player profile slots and the stats for the level being played. CountProfiles
 * recomputes the profile totals whenever slots change. The create, delete and first-profile flows
 * run as coroutines on Game.Current that show a UIDialog, wait while it is visible, and then
 * change the slot chosen by the 1-based profile id. LoadOrCreateProfile picks a profile at startup
 * or starts the first-profile flow, and SelectProfile switches to Profile.selectedID.
 * Event_StartGame records the last played challenge, stage and level and resets the per-level
 * counters that GetLevelScore packages.
 */
using UnityEngine;
using System.Collections;

public static class ProfileTools
{
    /// <summary>
    /// profilesCount is the number of enabled slots, and profileSlotCount is the highest enabled
    /// index plus one. For example, with slots 0 and 2 enabled the count is 2 and the slot count is
    /// 3. With no slot enabled, the slot count still comes out as 1.
    /// </summary>
    public static void CountProfiles()
    {
        Profile.profilesCount = 0;
        Profile.profileSlotCount = 0;
        int slotC = 0;

        for (int i = 0; i < 5; i++)
        {
            if (Profile.profiles[i].enabled)
            {
                slotC = i;
                Profile.profilesCount++;
            }
        }
        Profile.profileSlotCount = slotC + 1;
    }

    /// <summary>
    /// Per-level counters: zeroed by Event_StartGame and read by GetLevelScore in time, moves,
    /// turns order.
    /// </summary>
    public static int current_Level_Moves;
    public static int current_Level_Turns;
    public static int current_Level_Time;

    public static void Event_StartGame()
    {
        // Records the current ids as the last played ones before the level starts, so the profile
        // remembers where play resumes.
        Profile.Current.LastPlayedChallengeID = Challenge.CurrentID;
        Profile.Current.LastPlayedLevelID = Game.CurrentLevelID;
        Profile.Current.LastPlayedStageID = Game.CurrentStageID;

        Game.CurrentLevel.playCount++;
        Game.CurrentStage.Refresh();
        Challenge.Current.Refresh();

        if (Game.isQuickgameMode)
        {
            Profile.Current.stats_Quickgames_Played++;
        }
        else
        {
            Profile.Current.stats_Challenges_Played++;
        }

        current_Level_Moves = 0;
        current_Level_Turns = 0;
        current_Level_Time = 0;
    }

    public static ScoreEntry GetLevelScore()
    {
        return new ScoreEntry(current_Level_Time, current_Level_Moves, current_Level_Turns);
    }

    public static void LoadOrCreateProfile()
    {
        if (Profile.profilesCount > 0)
        {
            // currentID is 1-based, so a value below 1 means no profile was chosen. The loop keeps
            // overwriting, so it ends on the highest enabled slot when slot 1 is disabled.
            if (Profile.currentID < 1) // no profile selected
            {
                Profile.currentID = 1;
                if (!Profile.Current.enabled) // profile1 is disabled
                {
                    for (int i = 0; i < 5; i++)
                    {
                        if (Profile.profiles[i].enabled) Profile.currentID = i + 1;
                    }
                }
            }
            Profile.Load();
            Menu.UpdatePlayerName();
            Debug.LogWarning("LoadOrCreateFirstProfile() load profile: " + Profile.currentID);
            // Event handling is unlocked here on the load path. On the create path it is unlocked
            // only when _CreateFirstProfile finishes.
            Game.LockForEvents = false;
        }
        else
        {
            Profile.currentID = 1;
            Game.Current.StartCoroutine(_CreateFirstProfile());
            Debug.LogWarning("LoadOrCreateFirstProfile() create profile: " + Profile.currentID);
        }
    }

    private static IEnumerator _CreateFirstProfile()
    {
        // Blocks menu actions until the name is entered. The coroutine first waits for the overlay
        // to fade out and the main panel to be fully shown, then waits a further 0.75 seconds
        // before asking for a name.
        Menu.LockAction = true;

        while (Menu.overlayAlpha > 0) yield return null;
        while (Menu.State < 0 || !Menu.MainPanelFullyVisible) yield return null;

        yield return new WaitForSeconds(0.75f);
        UIDialog.ShowInputDialog("enter player name", "player 1");
        while (UIDialog.IsVisible) yield return null;

        Profile.profiles[0].name = UIDialog.inputString;
        Profile.profiles[0].enabled = true;
        CountProfiles();

        // The new profile is filled in as slot 0 and counted before Reset and Settings.Save run,
        // so the saved settings include it.
        Profile.Reset(true);
        Menu.UpdatePlayerName();
        Settings.Save();
        Menu.LockAction = false;
        Game.LockForEvents = false;
    }

    public static void CreateProfile(int id)
    {
        Game.Current.StartCoroutine(_CreateProfile(id));
    }

    private static IEnumerator _CreateProfile(int id)
    {
        UIDialog.ShowInputDialog("enter player name", "create profile", "player " + id);
        while (UIDialog.IsVisible) yield return null;

        // Any dialog result below 2 aborts and leaves the slot unchanged.
        if (UIDialog.Result < 2) yield break;

        Profile.profiles[id - 1].Reset();
        Profile.profiles[id - 1].name = UIDialog.inputString;
        Profile.profiles[id - 1].enabled = true;
        CountProfiles();
    }

    public static void SelectProfile()
    {
        Profile.currentID = Profile.selectedID;

        // load selected profile
        Profile.Reset(false);
        Profile.Load();
        Menu.UpdatePlayerName();

        Settings.Save(); // save last played profile for next game start
        Menu.LockAction = false;
        Menu.Current.StartCoroutine(Menu.LeaveMenuStateWithTransition(MenuState.Main));
    }

    public static void DeleteProfile(int id)
    {
        // The active profile cannot be deleted, so the confirmation dialog is never shown for it.
        if (Profile.currentID == id)
        {
            UIDialog.ShowDialog("this is the active profile, you cannot delete it!");
            return;
        }
        Game.Current.StartCoroutine(_DeleteProfile(id));
    }

    private static IEnumerator _DeleteProfile(int id)
    {
        UIDialog.ShowDialog("are you sure you want\nto delete profile '" + Profile.profiles[id - 1].name + "'?", "cancel", "delete profile");
        while (UIDialog.IsVisible) yield return null;

        if (UIDialog.Result < 2) yield break;

        Profile.profiles[id - 1].Delete();
        // Besides disabling the slot, this removes its data file, named from the 1-based id, for
        // example profile3.data for id 3.
        GamePrefs.Delete("profile" + id + ".data");
        CountProfiles();
        Menu.UpdatePlayerName();
        Settings.Save();
    }

    public static void CheckForCheat(Profile p)
    {
        // Has no effect in the lite edition. Otherwise the profile names #cube1, #cube2 and #cube3
        // trigger Game.DoCheatUnlock with 1, 2 or 3, but only while PercentageComplete is below 1.
        if (App.IsLiteEdition) return;
        if (p.name.Equals("#cube1"))
        {
            if (p.PercentageComplete < 1) Game.DoCheatUnlock(1);
        }
        else if (p.name.Equals("#cube2"))
        {
            if (p.PercentageComplete < 1)
            {
                Game.DoCheatUnlock(2);
            }
        }
        if (p.name.Equals("#cube3"))
        {
            if (p.PercentageComplete < 1)
            {
                Game.DoCheatUnlock(3);
            }
        }
    }
}
