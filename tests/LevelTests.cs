/*
 * Plays inside a level end to end through Run, dumping the screen at chosen moments and checking
 * the HUD clock and counters, the tutorial and quick help, the camera's yaw and pitch, the pause
 * menu and the quickgame. Level1 brings a new profile into the first level of the first stage.
 * Cheat names the profile #cube1, which PlayTests shows leaves no level locked, so these tests can
 * open any challenge or stage from the lists. The quickgame test also reads the saved profile back
 * in this process through GamePrefs to check its counters.
 */
using Xunit;

/// In a level: the HUD, the tutorials, the pause menu and the quickgame.
public class LevelTests
{
	const string Level1 = PlayTests.Start + "click first steps; wait 1; click walk to the goal; wait 5; ";
	const string Cheat = "wait 4; type #cube1; click okay; wait 1; click play; wait 2; ";

	[Fact]
	public void TheHudRunsTheTimeRestartsHelpsAndTurnsTheCamera()
	{
		using (Run run = new Run())
		{
			// Pieces 1 to 3 are the tutorial highlight (only three frames in) and the clock after
			// Space; 4 to 6 open quick help and close it by a tap and by Space; 7 to 9 turn the
			// camera by button, arrows and A/D; 10 and 11 follow a right drag and W; 12 to 14 a
			// move and a restart; 15 the level list.
			string output = run.Start("desktop", Level1 + "clickat 512 300; frames 3; screen; key Space; wait 1; screen; wait 2; screen; "
				+ "click <quickhelp>; wait 1; screen; clickat 512 700; wait 1; screen; click <quickhelp>; wait 1; key Space; wait 1; screen; "
				+ "click <rotate left>; wait 2; screen; key RightArrow; wait 1; key D; wait 2; screen; key A; wait 1; key LeftArrow; wait 2; screen; "
				+ "rdrag 300 0; wait 1; screen; key W 1; screen; wait 2; "
				+ "press 1_1; move 1_2; release; wait 5; screen; click <restart>; wait 1; screen; wait 2.5; screen; "
				+ "key Escape; wait 2; click back to menu; wait 3; screen");
			string[] s = output.Split("--- screen");
			Assert.Contains("<tutorial highlight>", s[1]);
			Assert.Contains("00:03", s[2]);
			Assert.Contains("00:05", s[3]);
			Assert.Contains("<quickhelp screen>", s[4]);
			Assert.DoesNotContain("<quickhelp screen>", s[5]);
			Assert.DoesNotContain("<quickhelp screen>", s[6]);
			Assert.Contains("camera  yaw 270", s[7]);
			Assert.Contains("camera  yaw 90", s[8]);
			Assert.Contains("camera  yaw 270", s[9]);
			// After the right drag the yaw lands on one of the four diagonals at pitch 50.
			Assert.Matches("camera  yaw (45|135|225|315) pitch 50", s[10]);
			Assert.Contains("pitch -", s[11]);
			Assert.Contains("1 Moves - 0 Turns", s[12]);
			Assert.Contains("stage 1: first steps", s[13]);
			// Restart puts the clock back to zero or one second and both counters to zero.
			Assert.Matches("00:0[0-1]", s[14]);
			Assert.Contains("0 Moves - 0 Turns", s[14]);
			// The list counts two plays, the first try and the restart, with no completion.
			Assert.Contains("played: 2x  -  not yet completed", s[15]);
		}
	}

	[Fact]
	public void ThePauseMenuContinuesSetsQuitsAndSkips()
	{
		using (Run run = new Run())
		{
			// Skip is disabled in the first level (piece 1) but enabled in change colours (piece
			// 7), and skipping loads a level whose cube shows P00 without the pause menu.
			string output = run.Start("desktop", Cheat + "click <challenge0>; wait 1; click first steps; wait 1; click walk to the goal; wait 5; key Space; wait 1; "
				+ "key Escape; wait 2; screen; click continue game; wait 2; screen; click <pause>; wait 2; click settings; wait 1; screen; key Escape; wait 1; "
				+ "click quit game; wait 1; screen; click no; wait 1; screen; click back to menu; wait 3; screen; "
				+ "click change colours; wait 5; key Escape; wait 2; screen; click skip this level; wait 5; screen");
			string[] s = output.Split("--- screen");
			Assert.Contains("game paused", s[1]);
			Assert.Contains("(disabled) skip this level", s[1]);
			Assert.DoesNotContain("game paused", s[2]);
			Assert.Contains("0 Moves - 0 Turns", s[2]);
			Assert.Contains("colorblind mode off", s[3]);
			Assert.Contains("really quit game?", s[4]);
			Assert.Contains("game paused", s[5]);
			// Answering no returns to the pause menu, and the app must never quit in this run.
			Assert.DoesNotContain("application quit", output);
			Assert.Contains("played: 1x  -  not yet completed", s[6]);
			Assert.Contains("3. change colours", s[7]);
			Assert.DoesNotContain("(disabled) skip this level", s[7]);
			Assert.Contains("cube    P00", s[8]);
			Assert.DoesNotContain("game paused", s[8]);
		}
	}

	[Fact]
	public void AShuffledQuickgameIsPlayedAndCounted()
	{
		using (Run run = new Run())
		{
			// --seed 7 fixes the shuffle, so the generated 3x3x3 one-colour level can be finished
			// by the same three-cell walk every time.
			string output = run.Start("desktop --seed 7", Cheat + "click <challenge2>; wait 1; screen; click 4x4x4; wait 1; screen; click 3x3x3; wait 1; click 1 color; wait 5; screen; "
				+ "press 1_1; move 2_1; move 3_1; release; wait 5; screen; click back to menu; wait 3; screen");
			string[] s = output.Split("--- screen");
			Assert.Contains("1 color", s[1]);
			Assert.Contains("4 colors", s[1]);
			Assert.Contains("<color 4>", s[2]);
			Assert.Contains("cube    G00", s[3]);
			Assert.Contains("level complete", s[4]);
			Assert.Contains("3x3x3 - 1 colors", s[4]);
			Assert.Contains("Quickgame", s[5]);

			// Settings.Path points GamePrefs at the Run directory so the profile the game wrote
			// can be read here.
			Settings.Path = run.Dir + "/";
			Assert.True(GamePrefs.Read("profile1.data"));
			Assert.Equal(1, GamePrefs.GetInt("stats_quickgames_completed"));
			Assert.Equal(1, GamePrefs.GetInt("qg_s1_l1_completed"));
		}
		using (Run run = new Run())
		{
			// A second seed with a 5x5x5 two-colour level: a dump after only ten frames, then one
			// move that must count once and raise no exception.
			string output = run.Start("desktop --seed 3", Cheat + "click <challenge2>; wait 1; click 5x5x5; wait 1; click 2 colors; frames 10; screen; wait 6; press 1_1; move 1_2; release; wait 2; screen");
			Assert.DoesNotContain("Exception", output);
			Assert.Contains("1 Moves - 0 Turns", output.Split("--- screen")[2]);
		}
	}
}
