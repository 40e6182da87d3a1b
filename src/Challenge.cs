/*
 * Represents one challenge as an ordered set of level stages, with aggregate progress and
 * statistics stored under a lowercase key prefix. Setup(id) numbers the stages and levels, links
 * each to the next one and counts all levels. Refresh then sums the per-stage counters, and
 * CurrentProgress is snapped to Progress. Static All is indexed by ID: Current and the cStandard,
 * cSpecial and cQuickgame accessors read it directly, so it must be filled before they or Setup
 * are used. Load, Load_iPad and Reset end the same way: restore or clear per-stage data, Refresh,
 * then snap CurrentProgress.
 */
using UnityEngine;



[AddComponentMenu("Cubetastic/Challenge")]
public class Challenge : MonoBehaviour {
	
	static public int k_StandardID = 0;
	
	public static Challenge[] All;
	
	public static Challenge Current
	{
		get
		{
			// A CurrentID of -1 means no challenge is selected and yields null; any other value
			// indexes All directly.
			return CurrentID < 0 ? null : All[CurrentID];
		}
	}
	
	public static int CurrentID = -1; // free for quick game/ special game selection
	public static int k_SpecialID = 1;
	public static int k_QuickgameID = 2; // = skillgames
	
	
	public static Challenge cStandard{
		get
		{
			return All[k_StandardID];
		}
	}
	public static Challenge cSpecial{
		get
		{
			return All[k_SpecialID];
		}
	}
	public static Challenge cQuickgame{
		get
		{
			return All[k_QuickgameID];
		}
	}
	
	public bool Unlocked
	{ 
		get
		{
			return StagesUnlocked > 0;
		}
	}
	public string Prefix // for PlayerPrefs
	{ 
		get
		{
			return identifier.ToLower();
		}
	}
	
	public int StagesCount
	{
		get 
		{
			return Stages.Length;
		}
	}

	public float UnlockProgress // for views
	{
		get
		{
			// The ratio is clamped to 0..1; for example, 12 of 48 unlocked levels gives 0.25.
			return Mathf.Clamp01( (float) LevelsUnlocked / (float) LevelsCount );
		}
	}
	
	// for map
	public float Progress 
	{ 
		get
		{
			// Unlike UnlockProgress, this is on a 0..100 scale; for example, 24 of 48 completed
			// gives 50.
			return ( (float) LevelsCompleted / (float) LevelsCount ) * 100f;
		}
	}
	
	public float DisplayProgress // 0..1 version, unlike current progess animates from old to new values
	{ 
		get
		{
			return CurrentProgress / 100f;
		}
	}
	
	public string ProgressInPercent
	{
		get
		{
			// The cast truncates, so a CurrentProgress of 66.7 shows as "66%".
			return ((int) CurrentProgress).ToString("d" ) + "%";
		}
	}
	
	public int LevelsLeftForNextChallenge
	{
		get
		{
			// LevelsCount / 2 is already integer division. With 49 levels the threshold is 24, so
			// 10 completed leaves 14; the result never goes below 0.
			return Mathf.Max(0, Mathf.FloorToInt(LevelsCount / 2) - LevelsCompleted);
		}
	}
	
	public int ID;
	public string identifier;	// caps with 2 letter, e,g. CU
	public string Title;
	public LevelStage[] Stages;
	public bool DummyInLiteEdition;
	
	[HideInInspector]
	public bool Completed = false;
	[HideInInspector]
	public Challenge next;
	
	public void Setup(int id){
		
		ID = id;
		
		// Only IDs 0 and 1 get a next link, to All[1] and All[2] respectively, so All needs an
		// entry at ID+1 here.
		if(ID < 2){ 
			next = All[ID+1]; 
		}
		
		LevelsCount = 0;
		LevelStage iLevelStage;
		
		for(int i = 0; i < Stages.Length; i++){
			iLevelStage = Stages[i];
			
			iLevelStage.ID = i+1;
			// Only the first stage of the standard challenge is the tutorial stage.
			iLevelStage.isTutorialStage = ID == k_StandardID && iLevelStage.ID == 1;
			iLevelStage.lockedTitle = "stage " + (i+1);
			iLevelStage.isLastStage = i == Stages.Length -1;
			iLevelStage.isQuickgame = id == k_QuickgameID;
			iLevelStage.challenge = this;

			if(i < Stages.Length-1){
				iLevelStage.NextStage = Stages[i+1];
			}
			
			LevelsCount += iLevelStage.levels.Length;
			
			int EndLevels;
			
			// new: limit unlocked levels ( if tutorialstage ignore )
			for(int j =0; j < iLevelStage.levels.Length; j++){
				iLevelStage.levels[j].Stage = iLevelStage;
				iLevelStage.levels[j].ID = j+1;
				// Setup replaces every level's trophy array with four zeros.
				iLevelStage.levels[j].trophies = new int[]{0,0,0,0}; // 0,1,2,3

				iLevelStage.levels[j].lastLevelOfStage = false;
				
				// In the lite edition, non-tutorial stages stop linking after index 3. With 8
				// levels, 0→1, 1→2 and 2→3 link within the stage, while levels 3 to 7 all point to
				// the next stage's first level.
				if( App.IsLiteEdition && !iLevelStage.isTutorialStage){
					EndLevels = 3;
				}
				else{
					EndLevels = iLevelStage.levels.Length -1;
				}
				
				// get last level of the stage
				if(j < EndLevels ){
					iLevelStage.levels[j].NextLevel = iLevelStage.levels[j+1];
				}
				// if not, last level of that stage -> next level is first level of next stage
				else if(iLevelStage.NextStage != null){
					iLevelStage.levels[j].NextLevel = iLevelStage.NextStage.levels[0];
				}
			}
			
			// The last-of-stage flag goes on the final level, or on the fourth level (index 3) for
			// lite non-tutorial stages, which must therefore hold at least four levels.
			if( !App.IsLiteEdition || iLevelStage.isTutorialStage ){
				iLevelStage.levels[iLevelStage.levels.Length -1].lastLevelOfStage = true;
			}
			else{
				iLevelStage.levels[3].lastLevelOfStage = true;
			}
			
			// local progress
			iLevelStage.CurrentProgress = iLevelStage.Progress;
			// HighlightCompleted becomes true once stage progress reaches 100.
			iLevelStage.HighlightCompleted = !(iLevelStage.CurrentProgress < 100f);
		}
		
		Refresh();
		CurrentProgress = Progress;
	}
	
	
	[HideInInspector]
	public int StagesUnlocked = 0;
	
	
	[HideInInspector]
	public float scroll;
	[HideInInspector]
	public float scrollMin;
	

	// keep old data separate from progress ( could be reset without loosing ) 
	[HideInInspector]
	public int stats_Played = 0;
	[HideInInspector]
	public int stats_Completed = 0;
	[HideInInspector]
	public int[] stats_Trophies = new int[]{0, 0, 0, 0};
	
	
	[HideInInspector]
	public float CurrentProgress = 0f;

	
	// progress / overall progress
	[HideInInspector]
	public int LevelsUnlocked = 0;
	[HideInInspector]
	public int LevelsCount = 0;
	[HideInInspector]
	public int LevelsCompleted = 0;
	[HideInInspector]
	public int LevelsPlayed = 0;
	[HideInInspector]
	public int StagesCompleted = 0;
	
	
	public void Refresh(){
		
		LevelsUnlocked = 0;
		LevelsCompleted = 0;
		StagesCompleted = 0;
		LevelsPlayed = 0;
		
		for(int i = 0; i < Stages.Length; i++){
			if( Stages[i].Completed ){
				StagesCompleted ++;
			}
			
			LevelsCompleted += Stages[i].LevelsComplete;
			LevelsPlayed += Stages[i].LevelsPlayed;
			
			LevelsUnlocked += Stages[i].LevelsUnlocked;
		}
		
		// LevelsCount comes from Setup, so this comparison relies on Setup having run first.
		Completed = LevelsCompleted >= LevelsCount;
		
		// Also refreshes the current profile, so its totals follow these recomputed counts.
		Profile.Current.Refresh();
	}
	

	
	
	
	public void Save(){
		
		// Keys are the prefix plus a suffix; identifier "CU" gives "cu_unlocked".
		GamePrefs.SetInt(Prefix + "_unlocked", StagesUnlocked);
		
		GamePrefs.SetInt (Prefix + "_stats_played", stats_Played);
		GamePrefs.SetInt (Prefix + "_stats_completed", stats_Completed);
		GamePrefs.SetInt (Prefix + "_stats_trophies1", stats_Trophies[0]);
		GamePrefs.SetInt (Prefix + "_stats_trophies2", stats_Trophies[1]);
		GamePrefs.SetInt (Prefix + "_stats_trophies3", stats_Trophies[2]);
		GamePrefs.SetInt (Prefix + "_stats_trophies4", stats_Trophies[3]);
		
		for (int i = 0; i < Stages.Length; i++){
			Stages[i].Save();
		}
	}
	
	public void Load(){
		
		StagesUnlocked = GamePrefs.GetInt(Prefix + "_unlocked");

		stats_Played = GamePrefs.GetInt (Prefix + "_stats_played");
		stats_Completed = GamePrefs.GetInt (Prefix + "_stats_completed");
		
		stats_Trophies = new int[]{0,0,0,0};
		stats_Trophies[0] = GamePrefs.GetInt (Prefix + "_stats_trophies1");
		stats_Trophies[1] = GamePrefs.GetInt (Prefix + "_stats_trophies2");
		stats_Trophies[2] = GamePrefs.GetInt (Prefix + "_stats_trophies3");
		stats_Trophies[3] = GamePrefs.GetInt (Prefix + "_stats_trophies4");
		
		for (int i = 0; i < Stages.Length; i++){
			Stages[i].Load();
		}
		
		Refresh();
		// Snapping CurrentProgress keeps the display from animating from the previous value.
		CurrentProgress = Progress;
	}
	
	
	
	public void Load_iPad(){
		
		// Reads the same values from PlayerPrefs, using capitalised suffixes such as "_Unlocked",
		// whereas Save writes the GamePrefs key names.
		StagesUnlocked = PlayerPrefs.GetInt(Prefix + "_Unlocked");
		
		stats_Played = PlayerPrefs.GetInt (Prefix + "_stats_Played");
		stats_Completed = PlayerPrefs.GetInt (Prefix + "_stats_Completed");
		
		stats_Trophies = new int[]{0,0,0,0};
		stats_Trophies[0] = PlayerPrefs.GetInt (Prefix + "_stats_Trophies1");
		stats_Trophies[1] = PlayerPrefs.GetInt (Prefix + "_stats_Trophies2");
		stats_Trophies[2] = PlayerPrefs.GetInt (Prefix + "_stats_Trophies3");
		stats_Trophies[3] = PlayerPrefs.GetInt (Prefix + "_stats_Trophies4");
		
		for (int i = 0; i < Stages.Length; i++){
			Stages[i].Load_iPad();
		}
		
		Refresh();
		CurrentProgress = Progress;
	}
	
	
	
	/// <summary>
	/// Completely reset all challeneg data with this challenge ID, includes stats, unlocked stages,.. 
	/// </summary>
	public void Reset(){
		
		StagesUnlocked = 0;
		
		LevelsCompleted = 0;
		LevelsPlayed = 0;
		LevelsUnlocked = 0;
		
		for( int i = 0; i < Stages.Length; i++){
			Stages[i].LevelsUnlocked = 0;
			// Per-level counters are cleared first, so that Stages[i].Refresh recomputes the stage
			// totals before the challenge-wide Refresh.
			Stages[i].CurrentProgress = 0f; // *
			
			for( int j = 0; j < Stages[i].levels.Length; j++){
				LevelEntry lvl = Stages[i].levels[j];
				
				lvl.completedCount = 0;
				lvl.playCount = 0;
				
				lvl.bestScore.time = 0;
				lvl.bestScore.moves = 0;
				lvl.bestScore.turns = 0;
				
				lvl.lastScore.time = 0;
				lvl.lastScore.moves = 0;
				lvl.lastScore.turns = 0;
				
				lvl.trophies = new int[4];
			}
			
			Stages[i].Refresh();
		}
		
		stats_Played = 0;
		stats_Completed = 0;
		
		stats_Trophies = new int[]{0,0,0,0};
		
		Refresh();
		CurrentProgress = Progress;
	}
	
	
	public void Unlock(){
		// Opens only the first stage and its first level.
		StagesUnlocked = 1;
		
		Stages[0].LevelsUnlocked = 1;
		Refresh();
	}
	
	/// <summary>
	/// DEBUG ONLY, NEVER USE IN GAME
	/// </summary>
	public void UnlockAll(){
		// Refresh is not called here, so the aggregate counts stay as they were until the next
		// Refresh.
		StagesUnlocked = Stages.Length;
		
		for(int i = 0; i < Stages.Length; i ++){
			Stages[i].LevelsUnlocked = Stages[i].levels.Length;
		}
	}
	
	public void UnlockTest(bool finish){
		StagesUnlocked = Stages.Length;
		int e;
		
		for(int i = 0; i < Stages.Length; i ++){
			// Random.Range with int arguments excludes its upper bound, so 10 levels give between
			// 3 and 8 completed; with finish set, all levels are completed.
			e = finish ? Stages[i].levels.Length : Random.Range(3, Stages[i].levels.Length-1);
			
			for(int j = 0; j < e; j++){
				Stages[i].levels[j].playCount = 1;
				Stages[i].levels[j].completedCount = 1;
			}
			
			Stages[i].Refresh();
			Stages[i].HighlightCompleted = false;
			
			// Unlocks one level beyond those completed.
			Stages[i].LevelsUnlocked = Stages[i].LevelsComplete+1;
		}
		
		
		
		Refresh();
	}
	
	
}
