/*
 * Holds global settings as static state. It resolves a per-platform save folder, loads and saves
 * audio, display and statistics flags plus each profile slot's enabled flag, name and progress
 * summary to "game.data" through the shared GamePrefs store, and applies changes to audio,
 * fullscreen and the cube's colour textures. Save does nothing until Load or Create has set
 * Loaded. Apply methods set UnsavedChanges so that SaveChanges writes only when something changed.
 * GetNews shows a greeting and may then download a line-based update file, turning its first
 * matching update or news line into NewsMessage with an optional click action.
 */
using System.Text;
using System.Collections;
using UnityEngine;

public static class Settings {
	/// <summary>
	/// Stays empty until GetPath runs, and stays empty on platforms outside GetPath's listed cases.
	/// </summary>
	public static string Path = string.Empty;
	public const float k_Volume_MoveTaps = 0.7f;
	public const float k_Volume_Music = 0.5f;
	
	public static int dataVersion = 0;
	public static bool Loaded = false;
	/// <summary>
	/// Set when legacy iPad data is found; Load then returns without setting Loaded.
	/// </summary>
	public static bool MigrationActive = false;
	public static bool UnsavedChanges = false;
	
	public static bool Fullscreen = false;
	public static bool ColorblindMode = false;
	public static bool Sound = false;
	public static bool Music = false;
	public static bool CameraZoom = false;
	
	public static int stats_OverallTimer =	0;
	public static int stats_AppLaunches	 =	1;
	
	public static bool PreferFullscreenBecauseOfLowRes = false;
	public static bool LowResolutionAbort = false;
	/// <summary>
	/// Holds the mode last applied to the materials; Apply_ColorblindMode compares it with
	/// ColorblindMode so work happens only on a change.
	/// </summary>
	private static bool _ColorblindMode = false;

	/// <summary>
	/// The iOS builds use the Personal folder. The Mac dashboard and the desktop and widget builds
	/// use a folder named after the app title, which is created first.
	/// </summary>
	private static void GetPath() {
		switch (App.Platform) {
			case Platform.iPad:
			case Platform.iPhone:
				Path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "/";
				break;
			case Platform.MacDashboard:
				Path = System.Environment.GetEnvironmentVariable("HOME") + "/Library/Application Support/"+ App.Current.AppInfo.Title + "/";
				System.IO.Directory.CreateDirectory(Path);
				break;
			case Platform.MacWidgets:
			case Platform.OSXDashboardPlayer:
			case Platform.PCDashboard:
			case Platform.PCWidgets:
				Path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + "/"+ App.Current.AppInfo.Title +"/";
				Debug.LogWarning(Path);
				System.IO.Directory.CreateDirectory(Path);
				break;
		}
		Debug.LogWarning(Path);
	}

	/// <summary>
	/// Also marks settings unsaved and refreshes the menu so it shows the new state.
	/// </summary>
	public static void Apply_Fullscreen() {
		DesktopApp.SetFullscreen();
		UnsavedChanges = true;
		Menu.UpdateSettings();
	}
	
	/// reports display capability
	public static bool SupportsWindowMode {
		get {
			return !PreferFullscreenBecauseOfLowRes;
		}
	}
	
	/// sets ColorblindMode
	public static void Apply_ColorblindMode() {
		// An early return leaves _ColorblindMode unchanged, so a later call after Game.Ready still
		// sees the difference.
		if (!Game.Ready)
			return;
		
		if (_ColorblindMode != ColorblindMode) {
			_ColorblindMode = ColorblindMode;
			SetColorblindMode();
			Menu.UpdateSettings();
			UnsavedChanges = true;
		}
	}
	
	/// <summary>
	/// Each of the five cell materials gets its own colorblind texture, while normal mode gives
	/// them all the single LevelTextures_Colors texture. Both arrays must hold at least five
	/// entries.
	/// </summary>
	public static void SetColorblindMode() {
		for (int c = 0; c < 5; c++) {
			AppAssets.Active.Cube_CellMats[c].mainTexture =	_ColorblindMode ? AppAssets.Active.LevelTextures_ColorBlind[c] :	AppAssets.Active.LevelTextures_Colors;
		}
	}
	
	public static void Apply_Sound() {
		// Muting sets the listener volume to 0 and also switches Music off, so turning sound back
		// on does not bring music back by itself.
		AudioListener.volume = Sound ? 1f : 0f;
		Game.Audio.volume = 	k_Volume_Music;
		if (!Sound) {
			Music = false;
			Apply_Music();
		} else {
			Apply_Music();
		}
		
		UnsavedChanges = true;
		Menu.UpdateSettings();
	}
	
	public static void Apply_Music() {
		if (Game.Audio == null)
			return;
		
		// Device music playback wins: the game track is stopped whatever Music says. Otherwise
		// Pause keeps the playback position for the next Play.
		if (hasiPodMusic) {
			Game.Audio.Stop();
		} else if (!Music)
			Game.Audio.Pause();
		else
			Game.Audio.Play();
		
		UnsavedChanges = true;
		Menu.UpdateSettings();
	}
	
	/// check for iPod Playback
	public static bool hasiPodMusic = false;
	public static void UpdateMusicSetting() {
		Debug.LogWarning("Settings.UpdateMusicSetting()");
	}
	
	public static void SaveChanges() {
		if (UnsavedChanges)			Save();
	}
	
	/// <summary>
	/// Clears the shared GamePrefs first because Profile.Save uses the same store. Each slot's
	/// enabled flag and name are always written, but its progress summary only when enabled, the
	/// same condition Load uses.
	/// </summary>
	public static void Save() {
		if (!Loaded)	return;
		
		UnsavedChanges = false;
		GamePrefs.Clear();
		// Stores the running app version, which Load reads back as dataVersion.
		GamePrefs.SetInt("data_version",		AppInfo.AppVersion);
		
#region stats
		GamePrefs.SetInt("stats_overalltimer",	stats_OverallTimer);
		GamePrefs.SetInt("stats_applaunches",	stats_AppLaunches);
#endregion
		
#region settings
		GamePrefs.SetInt("music",			Music ? 1 : 0);
		GamePrefs.SetInt("sound",			Sound ? 1 : 0);
		GamePrefs.SetInt("fullscreen",		Fullscreen ? 1 : 0);
		GamePrefs.SetInt("colorblind",		ColorblindMode ? 1 : 0);
		GamePrefs.SetInt("camerazoom",		CameraZoom ? 1 : 0);
#endregion
		
#region profile / all profiles state - enabled, name
		
		for (int p = 0; p < Profile.profiles.Length; p++) {
			string key = "profile"+ (p+1);
			GamePrefs.SetInt(key +"_enabled",				Profile.profiles[p].enabled ? 1 : 0);
			GamePrefs.SetString(key +"_name",				Profile.profiles[p].name);
			if (Profile.profiles[p].enabled) {
				GamePrefs.SetInt(key +"_stages_completed",	Profile.profiles[p].AllStagesCompleted);
				GamePrefs.SetInt(key +"_levels_completed",	Profile.profiles[p].AllLevelsCompleted);
				GamePrefs.SetFloat(key +"_percentage_complete",	Profile.profiles[p].PercentageComplete);
			}
		}
		GamePrefs.SetInt("current_profile",	Profile.currentID);
#endregion

		GamePrefs.Write("game.data");
		Debug.Log("Settings.Save()");
	}
	
#region savefile parser_A
	/// reads the complete profile states for game settings, current profile id
	public static void Load() {
		// Runs only once; later calls do nothing until Loaded is cleared.
		if (Loaded) return;
		if (Path == string.Empty) GetPath();
		
		// migrate deprecated settings
		if (App.Platform == Platform.iPad && PlayerPrefs.HasKey("dataVersion")) {
			MigrationActive = true;
			SettingsMigration.MigrateFrom_iPad_100();
			return;
		}
		
		GamePrefs.Clear();
		if (GamePrefs.Read("game.data")) {
			// A file without "data_version" counts as version 0.
			dataVersion =					GamePrefs.HasKey("data_version") ? GamePrefs.GetInt("data_version") : 0;
			Debug.Log("GAME VERSION: "+		AppInfo.AppVersion);
			Debug.Log("DATA VERSION: "+		dataVersion);
		} else {
			// With no readable file, defaults are set in memory only; Create sets Loaded, so a
			// later Save writes the file.
			dataVersion = 0;
			Create();
			return;
		}
		
		
		stats_OverallTimer =	GamePrefs.GetInt("stats_overalltimer");
		stats_AppLaunches =		GamePrefs.GetInt("stats_applaunches");
		// Counts this launch, so the first launch after Create stays at 1 and later ones greet the
		// user as returning.
		stats_AppLaunches++;
		
		Music =				GamePrefs.GetInt("music") > 0 ? true : false;
		Sound =				GamePrefs.GetInt("sound") > 0 ? true : false;
		Fullscreen =		GamePrefs.GetInt("fullscreen") > 0 ? true : false;
		ColorblindMode =	GamePrefs.GetInt("colorblind") > 0 ? true : false;
		CameraZoom =		GamePrefs.GetInt("camerazoom") > 0 ? true : false;
		
		// Raises a stored 0 or negative id to 1, because Profile.Current indexes
		// profiles[currentID-1].
		Profile.currentID =		Mathf.Max(1, GamePrefs.GetInt("current_profile"));
		Profile.profilesCount =	0;
		for (int i = 0; i < Profile.profiles.Length; i++) {
			string key =						"profile"+ (i+1);
			Profile.profiles[i].enabled =		GamePrefs.GetInt(key +"_enabled") > 0 ? true : false;
			Profile.profiles[i].name =			GamePrefs.GetString(key +"_name");
			if (Profile.profiles[i].enabled) {
				Profile.profiles[i].AllStagesCompleted =	GamePrefs.GetInt(key +"_stages_completed");
				Profile.profiles[i].AllLevelsCompleted =	GamePrefs.GetInt(key +"_levels_completed");
				Profile.profiles[i].PercentageComplete =	GamePrefs.GetFloat(key +"_percentage_complete");
			}
		}
		ProfileTools.CountProfiles();
		
		Loaded = true;
		
		Debug.Log("Settings.Load()");
	}
	
	/// <summary>
	/// Sets defaults for a first run; CameraZoom keeps its current value. Fullscreen is forced on
	/// when the display prefers it because of low resolution.
	/// </summary>
	public static void Create() {
		Debug.Log("Settings.Create()");
		
		stats_AppLaunches = 1;
		stats_OverallTimer = 0;
		
		Sound = true;
		Music = true;
		ColorblindMode = false;
		Fullscreen = PreferFullscreenBecauseOfLowRes || AppInfo.StartInFullscreen;
		if (AppInfo.StartInFullscreen) Debug.Log("Settings.Create() AppInfo.StartInFullscreen");
		
		Profile.ResetProfiles();
		Loaded =	true;
	}
#endregion
	
	public static string NewsMessage =			string.Empty;
	public static bool NewsHasClickAction =		false;
	public static string NewsClickAction =		string.Empty;
	public static string NewsHasUrl =			string.Empty;
	
	/// <summary>
	/// Does nothing unless App.k_Use_News is set.
	/// </summary>
	public static void GetNews() {
		if (App.k_Use_News)
			Game.Current.StartCoroutine( _GetNews() );
	}
	
	private static IEnumerator _GetNews() {
        // give screen some seconds for flashbar animation
        yield return new WaitForSeconds(1f);

        // Shows the greeting for 5 seconds, or the first-launch message for 10, before the update
        // check can replace NewsMessage.
        if (stats_AppLaunches > 1) {
            NewsMessage = "welcome back, have fun!";
            yield return new WaitForSeconds(5f);
        } else {
            NewsMessage = App.Current.Localisation.k_MSG_FirstLaunch;
            yield return new WaitForSeconds(10f);
        }
		
		if (App.Current.HasInternetAccess())
			CheckForUpdates();
    }
	
	private static void CheckForUpdates() {
		Game.Current.StartCoroutine( _CheckForUpdates() );
	}
	
	/// <summary>
	/// Polls every frame until the download finishes, trims tabs and spaces from both ends, and
	/// treats each line as one element. Lines for another platform or affiliate are skipped. An
	/// update line wins only if its id is above AppInfo.AppVersion, and a news line wins at once;
	/// the first winner sets the message and click action, then the loop stops. int.Parse throws if
	/// an update id is not numeric.
	/// </summary>
	private static IEnumerator _CheckForUpdates() {
		// request the update file
        WWW w = new WWW(App.Current.GetUpdateID());
        // wait for request to be done
        while (!w.isDone) yield return null;
        // parse file in lines
        string[] xml = w.text.Trim(new char[] { '\t', ' ' }).Split(new char[] { '\n' });
        w.Dispose();

        if (xml.Length < 1) {
            Debug.LogError("CheckForUpdates() no valid update file");
            yield break;
        }

        // iterate all lines
        for (int i = 0; i < xml.Length; i++) {
            string current = xml[i];

            // skip line if other platform or affiliate
            if (XMLParser.StringContains(current, "platform="))
                if (XMLParser.GetAttribute(current, "platform") != App.Platform.ToString())
                    continue;
            if (XMLParser.StringContains(current, "affiliate="))
                if (XMLParser.GetAttribute(current, "affiliate") != AppInfo.AffiliateID)
                    continue;

            if (XMLParser.StringContains(current, "<update ")) {
                // if id higher than current version update message
                int version = int.Parse(XMLParser.GetAttribute(current, "id"));
                if (version > AppInfo.AppVersion) {
					GetNewsInteraction(current);
                    NewsMessage = "Update available:"+ Menu.k_News_SeperationChar + XMLParser.GetContent(current);
                    break;
                }
            } else if (XMLParser.StringContains(current, "<news ")) {
                // add the news as defined in the xml
                GetNewsInteraction(current);
                NewsMessage = "Latest News:"+ Menu.k_News_SeperationChar + XMLParser.GetContent(current);
                break;
            }

            // Processes one line per frame.
            yield return null;
        }
	}
	
	/// <summary>
	/// The url attribute is read only when the line also has a click attribute.
	/// </summary>
	private static void GetNewsInteraction(string current) {
		if (XMLParser.StringContains(current, "click=")) {
			NewsHasClickAction = true;
			NewsClickAction = XMLParser.GetAttribute(current, "click");
			if (XMLParser.StringContains(current, "url="))
				NewsHasUrl = XMLParser.GetAttribute(current, "url");
		}
	}
	
	public static void ProcessNewsClick() {
		if (NewsClickAction == "url") {
			App.Current.VisitWebsite(NewsHasUrl, NewsHasUrl);
		} else if (NewsClickAction == "run_appstore") {
			if (Fullscreen)
				Fullscreen = false;
			
			Application.OpenURL("itms://"+ NewsHasUrl);
		} else if (NewsClickAction == "run_macappstore") {
			if (Fullscreen)
				Fullscreen = false;
			
			Application.OpenURL("macappstore://"+ NewsHasUrl);
		}
	}
}
