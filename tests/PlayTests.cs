/*
 * Plays the challenge levels end to end through Run as a player would: a script presses on a top
 * cell, moves across cells and releases, and the game either walks the player or turns a row,
 * which the HUD counts as moves or turns. The tests read those counters, the completion text and
 * unlock messages from the screen dumps. Start, Plain and FirstStage are public so the other test
 * classes can reach later states, and progress that must survive is checked by a second start in
 * the same Run directory.
 */
using System.IO;
using Xunit;

/// Playing challenge levels through the example, as a player would.
public class PlayTests
{
	/// <summary>
	/// Start names a new profile Bob and opens the standard challenge's stage list.
	/// </summary>
	public const string Start = "wait 4; type Bob; click okay; wait 1; click play; wait 2; click tap to start challenge; wait 1; ";
	/// <summary>
	/// Level1 dumps twice while the first level opens, then closes its tutorial with Space.
	/// </summary>
	const string Level1 = "click first steps; wait 1; click walk to the goal; wait 3; screen; wait 2; screen; key Space; wait 1; ";
	/// <summary>
	/// Walk1 is the first level's four-move way, 1_1 to 1_3 and then down to 3_3.
	/// </summary>
	const string Walk1 = "press 1_1; move 1_2; move 1_3; move 2_3; move 3_3; release; wait 4; ";

	[Fact]
	public void PlayingALevelToTheGoalUnlocksTheNext()
	{
		using (Run run = new Run())
		{
			// The first release stops at 1_3 after two moves; pressing there again goes on, so the
			// level ends at 4 moves in piece 5.
			string output = run.Start("desktop", Start + Level1 + "screen; press 1_1; move 1_2; move 1_3; release; wait 1; screen; press 1_3; move 2_3; move 3_3; release; wait 4; screen; click next level; wait 3; screen");
			string[] s = output.Split("--- screen");
			Assert.Contains("stage 1: first steps", s[1]);
			Assert.Contains("1. walk to the goal", s[1]);
			Assert.Contains("<tutorial move>", s[2]);
			Assert.Contains("tap here to continue", s[2]);
			Assert.Contains("0 Moves - 0 Turns", s[3]);
			Assert.DoesNotContain("<tutorial move>", s[3]);
			Assert.Contains("2 Moves - 0 Turns", s[4]);
			Assert.Contains("level complete", s[5]);
			Assert.Contains("Time: 00:0", s[5]);
			Assert.Contains("Moves: 4x  -  Turns: 0x", s[5]);
			Assert.Contains("next level unlocked", s[5]);
			Assert.Contains("2. the first turn", s[6]);
		}
	}

	[Fact]
	public void TurningARowCountsFourTurnsRestoreItAndAPlaneHoldingThePlayerRefuses()
	{
		using (Run run = new Run())
		{
			// A drag from 3_1 to 3_2 turns a row instead of walking; four such turns bring it
			// back, giving 4 turns and cube 11G in piece 3.
			string turn = "press 3_1; move 3_2; release; wait 2; ";
			// In the second level the drag on 1_2 counts nothing (piece 4), while the drag from
			// 2_1 and the side-plane drag each count one turn, ending at 4 moves and 2 turns.
			string output = run.Start("desktop", Start + Level1 + turn + turn + turn + turn + "screen; " + Walk1 + "click next level; wait 4; key Space; wait 1; press 1_2; move 1_3; release; wait 1; screen; press 2_1; move 2_2; release; wait 2; screen; press side z- 2; move 2_1; release; wait 2; screen; press 1_1; move 2_1; move 3_1; move 3_2; move 3_3; release; wait 4; screen; click back to menu; wait 3; screen");
			string[] s = output.Split("--- screen");
			Assert.Contains("0 Moves - 4 Turns", s[3]);
			Assert.Contains("cube    11G", s[3]);
			Assert.Contains("0 Moves - 0 Turns", s[4]);
			Assert.Contains("0 Moves - 1 Turns", s[5]);
			Assert.Contains("0 Moves - 2 Turns", s[6]);
			Assert.Contains("level complete", s[7]);
			Assert.Contains("Moves: 4x  -  Turns: 2x", s[7]);
			Assert.Contains("stage 2 unlocked: switches", s[7]);
			Assert.Contains("change colours", s[8]);
			Assert.DoesNotContain("stage 2 - locked", s[8]);
		}
	}

	/// the way of a plain level: along the first row, then down the last column
	public static string Plain(int size)
	{
		string w = "press 1_1; ";
		// For size 3 this adds 1_2 and 1_3, then 2_3 and 3_3: 2*(size-1) = 4 moves, the same way
		// as Walk1.
		for (int y = 2; y <= size; y++) w += "move 1_" + y + "; ";
		for (int x = 2; x <= size; x++) w += "move " + x + "_" + size + "; ";
		return w + "release; wait 5; ";
	}

	/// <summary>
	/// #cube1 is the profile name that leaves every level open, so tests jump straight into later
	/// stages.
	/// </summary>
	const string Cheat = "wait 4; type #cube1; click okay; wait 1; click play; wait 2; ";

	/// the four levels of the first stage, each to its goal
	public static readonly string FirstStage = Start + "click first steps; wait 1; click walk to the goal; wait 5; key Space; wait 1; " + Walk1
		+ "click next level; wait 5; key Space; wait 1; press 2_1; move 2_2; release; wait 2; press 1_1; move 2_1; move 3_1; move 3_2; move 3_3; release; wait 5; "
		+ "click next level; wait 5; press 1_1; move 1_2; release; wait 1; press 1_2; move 1_3; move 2_3; move 3_3; release; wait 5; "
		+ "click next level; wait 5; " + Plain(3);

	[Fact]
	public void ItemsChangeTheColourActivateTheGoalAndFreeLockedPlanes()
	{
		using (Run run = new Run())
		{
			// Piece 1 counts one move for the three-cell drag and the level still ends at 4 moves;
			// in switch and lock the drag on 2_2 counts nothing at first (piece 4), but once the
			// walk has passed the trigger the goal is active and the same drag counts a turn
			// (piece 6).
			string output = run.Start("desktop", Cheat + "click <challenge0>; wait 1; click first steps; wait 1; click change colours; wait 5; "
				+ "press 1_1; move 1_2; move 1_3; release; wait 1; screen; press 1_2; move 1_3; move 2_3; move 3_3; release; wait 4; screen; "
				+ "key Escape; wait 2; click switches; wait 1; click switch and lock; wait 5; screen; press 2_2; move 3_2; release; wait 1; screen; "
				+ "press 1_1; move 1_2; move 1_3; move 2_3; release; wait 2; screen; press 2_2; move 3_2; release; wait 2; screen; "
				+ "press 2_3; move 3_3; release; wait 4; screen");
			string[] s = output.Split("--- screen");
			Assert.Contains("1 Moves - 0 Turns", s[1]);
			Assert.Contains("Moves: 4x", s[2]);
			Assert.Contains("goal not active\n1 of 1 triggers left", s[3]);
			Assert.Contains("0 Moves - 0 Turns", s[4]);
			Assert.Contains("3 Moves - 0 Turns", s[5]);
			Assert.DoesNotContain("goal not active", s[5]);
			Assert.Contains("3 Moves - 1 Turns", s[6]);
			Assert.Contains("level complete", s[7]);
		}
	}

	[Fact]
	public void TheHoverPlayerTurnsItsOwnPlaneAfterTheScriptedRotation()
	{
		using (Run run = new Run())
		{
			// The hover level opens with a scripted rotation under a dim overlay and no tutorial;
			// afterwards the player's drag on its own plane counts as a turn.
			string output = run.Start("desktop", Cheat + "click <challenge1>; wait 1; click hover; wait 1; click hovering; wait 2; screen; wait 3; screen; press 1_2; move 1_3; release; wait 2; screen");
			string[] s = output.Split("--- screen");
			Assert.Contains("<dim>", s[1]);
			Assert.DoesNotContain("<tutorial", s[1]);
			Assert.DoesNotContain("<dim>", s[2]);
			Assert.Contains("0 Moves - 1 Turns", s[3]);
		}
	}

	[Fact]
	public void HalfAChallengeUnlocksTheNextAndProgressStays()
	{
		using (Run run = new Run())
		{
			// Ten standard levels, four in each of the first two stages and two in the third,
			// before quitting; the second start's list shows them as 10/20.
			string script = FirstStage + "click next stage; wait 5; press 1_1; move 1_2; move 1_3; move 2_3; release; wait 2; press 2_3; move 3_3; release; wait 5; "
				+ "click next level; wait 5; " + Plain(3) + "screen; click next level; wait 5; " + Plain(4) + "click next level; wait 5; " + Plain(5)
				+ "click next stage; wait 5; " + Plain(3) + "click next level; wait 5; " + Plain(3) + "screen; quit";
			string output = run.Start("desktop", script);
			Assert.Contains("special challenge unlocked", output);
			Assert.Contains("stage 3 unlocked: more cubes 3", output);

			// The second start has no name step: the saved profile is loaded, and two hover levels
			// then unlock the quickgame.
			output = run.Start("desktop", "wait 4; click play; wait 2; click <challenge1>; wait 1; click hover; wait 1; click hovering; wait 5; press 1_1; move 1_2; move 1_3; move 2_3; move 3_3; release; wait 5; "
				+ "click next level; wait 5; " + Plain(3) + "screen; click back to menu; wait 3; key Escape; wait 2; key Escape; wait 2; screen");
			string[] s = output.Split("--- screen");
			Assert.Contains("quickgame unlocked", s[1]);
			Assert.Contains("10/20 levels", s[2]);
		}
	}

	[Fact]
	public void CheatNamesUnlockAsTheCheatDoes()
	{
		using (Run run = new Run())
		{
			// #cube1 leaves nothing locked, down to the last level of the last stage.
			string all = run.Start("desktop", Cheat + "click <challenge0>; wait 1; click more cubes 5; wait 1; screen");
			Assert.DoesNotContain("locked", all);
			Assert.Contains("level 5.4", all);
		}
		using (Run run = new Run())
		{
			// #cube3 starts with every level and stage complete.
			string finished = run.Start("desktop", "wait 4; type #cube3; click okay; wait 1; click play; wait 2; screen");
			Assert.Contains("20/20 levels and 5/5 stages complete", finished);
		}
	}

	[Fact]
	public void CompletingTheLastLevelsOfAllChallengesReturnsToTheChallengeList()
	{
		using (Run run = new Run())
		{
			// Each loop pass plays one stage's last level and goes back to the stage list.
			string w = "wait 4; type #cube2; click okay; wait 1; click play; wait 2; click <challenge0>; wait 1; ";
			// Each row holds a stage, its last level and the size passed to Plain.
			foreach (string[] l in new[] { new[] { "first steps", "a short way", "3" }, new[] { "switches", "a longer way", "5" },
				new[] { "more cubes 3", "level 3.4", "3" }, new[] { "more cubes 4", "level 4.4", "3" }, new[] { "more cubes 5", "level 5.4", "3" } })
				w += "click " + l[0] + "; wait 1; click " + l[1] + "; wait 5; " + Plain(int.Parse(l[2])) + "screen; click back to menu; wait 3; click <back>; wait 1; ";
			string output = run.Start("desktop", w + "click <back>; wait 1; click <challenge1>; wait 1; click hover; wait 1; click special 4; wait 5; " + Plain(3)
				+ "click continue to menu; wait 4; screen");
			string[] s = output.Split("--- screen");
			Assert.DoesNotContain("Exception", output);
			// The fifth dump follows the last standard stage and offers no next stage; the last
			// special level then returns to the challenge list with the all-completed message.
			Assert.Contains("level complete", s[5]);
			Assert.DoesNotContain("next stage", s[5]);
			Assert.Contains("You have completed all the standard and the special challenges!", s[6]);
			Assert.Contains("label   [512 0 512x68] Pick a Game Mode", s[6]);
			Assert.Contains("button  [512 700 68x68] <back>", s[6]);
		}
	}

	[Fact]
	public void ABetterRunEarnsTrophiesAndUnlocksAchievements()
	{
		using (Run run = new Run())
		{
			// The first try takes 6 moves (the step back to 1_1 and forward again adds two to
			// Walk1's four) and earns nothing; the second, faster and with 4 moves, earns the
			// clock and movement trophies.
			string output = run.Start("desktop", Start + "click first steps; wait 1; click walk to the goal; wait 5; key Space; wait 3; press 1_1; move 1_2; move 1_1; move 1_2; move 1_3; move 2_3; move 3_3; release; wait 6; screen; "
				+ "click back to menu; wait 3; click walk to the goal; wait 5; key Space; wait 1; screen; " + Walk1 + "screen; click back to menu; wait 3; key Escape; wait 2; key Escape; wait 2; key Escape; wait 2; click achievements; wait 2; screen");
			string[] s = output.Split("--- screen");
			Assert.Contains("Moves: 6x", s[1]);
			Assert.DoesNotContain("trophy earned", s[1]);
			Assert.Contains("beat this score to unlock achievements", s[2]);
			Assert.Contains("trophy earned: beat-the-clock trophy", s[3]);
			Assert.Contains("trophy earned: movement trophy", s[3]);
			Assert.Contains("achievements unlocked", s[3]);
			Assert.Contains("movement trophy", s[4]);
		}
	}
}
