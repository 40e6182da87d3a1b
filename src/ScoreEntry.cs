using UnityEngine;


/// score entry for moves/turns/time
public class ScoreEntry {
	public const int k_MaxScore =	25000;
	
	/// seconds spent to complete the game
	public int time;
	/// moves spent to complete the game
	public int moves;
	/// turns spent to complete the game
	public int turns;
	
	private string _score =	string.Empty;
	
	/// convenient initialization
	public ScoreEntry() {
		// Time -1 marks the entry as empty; see isEmpty.
		time =	-1;
	}
	
	/// initializes the scoreentry on moves, turns & time
	public ScoreEntry(int t, int m, int r) {
		time =	t;
		moves =	m;
		turns =	r;
	}
	public int score {
		get {
			// Example: 100 s, 40 moves and 10 turns give 25000 - (300 + 1000 + 125) = 23575. The
			// penalty is truncated to int.
			return k_MaxScore	-	(int)(time*3 + moves*25 + turns*12.5f);
		}
	}
	public bool isEmpty { get { return time < 0; } }
	
	/// returns the scoreentrys details on a single line
	public override string ToString () {
		return MenuTools.GetTime(time) +" - "+ moves +" - "+ turns;
	}
	
	/// returns the scoreenytrys detailed in a block, english
	public string ToBlock() {
		return "Time: "+ MenuTools.GetTime(time) +" min  -  Moves: "+ moves +"x  -  Turns: "+ turns +"x";
	}
	
	public string ToBlock_iPhone() {
		return "Time: "+ MenuTools.GetTime(time) +" min\nMoves: "+ moves +"x  -  Turns: "+ turns +"x";
	}
	
	public string ScoreString {
		get {
			if (_score == string.Empty)
				_score =	score.ToString("##,####").Replace(",", ".");
			return _score;
		}
	}
	
	/// score comparison, returns boolean, doesnt set score
	public bool BetterThan(ScoreEntry score) {
		// An unset entry (time -1) or one with zero time is beaten by any entry.
		if (score.time < 1)	return true;
		
		return time < score.time ||
				(turns < score.turns && moves < score.moves);
	}
	
	public bool BetterThanHighscore(ScoreEntry score) {
		return this.score > score.score;
	}

}
