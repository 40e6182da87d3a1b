/*
 * Holds one level's prefab, counters, scores and trophies; its lock state and display strings are
 * derived from its Stage and from its prefab's CubeLevel.
 */
using UnityEngine;

[System.Serializable]
public class LevelEntry
{
	public string title;
	public GameObject level;
	
	[HideInInspector]
	public LevelStage Stage;
	[HideInInspector]
	public int ID;
	[HideInInspector]
	public int[] trophies = new int[4];
	[HideInInspector]
	public bool lastLevelOfStage;
	[HideInInspector]
	public LevelEntry NextLevel;
	
	[HideInInspector]
	public int playCount;
	[HideInInspector]
	public int completedCount;
	
	public ScoreEntry bestScore = new ScoreEntry(0, 0, 0);
	public ScoreEntry lastScore = new ScoreEntry(0, 0, 0);
	
	public bool locked
	{
		// Levels 1 up to the stage's LevelsUnlocked are open: with 4, level 5 is locked.
		get { return Stage.locked || ID > Stage.LevelsUnlocked; }
	}
	
	public CubeLevel Cube
	{
		get { return (CubeLevel)level.GetComponent(typeof(CubeLevel)); }
	}
	
	public string DisplayNumber
	{
		get { return ID.ToString(); }
	}
	
	public string DisplayTitle
	{
		get { return title; }
	}
	
	public string DisplayNumberAndTitle
	{
		get { return DisplayNumber + ". " + DisplayTitle; }
	}
	
	public string DisplaySize
	{
		get { return Cube.Size + "x" + Cube.Size + "x" + Cube.Size; }
	}
	
	public int NumberOfColors
	{
		get { return Cube.Colors; }
	}
	
	/// kinds of trophy earned
	public int trophyCount
	{
		get
		{
			int n = 0;
			for (int i = 0; i < trophies.Length; i++) if (trophies[i] > 0) n++;
			return n;
		}
	}
	
	/// an earlier completion left a score to beat
	public bool allowTrophy
	{
		// A zero best time, as in the default score, means there is nothing to beat.
		get { return completedCount > 0 && bestScore.time > 0; }
	}
}
