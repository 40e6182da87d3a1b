/*
 * Checks the desktop app's start flow end to end through Run: scripted input goes in, and
 * assertions read the printed screens and the files left in the run directory. Output is split on
 * "--- screen" markers, so index 1 is the first screen command and index 0 is the text before it.
 */
using System.IO;
using Xunit;

/// The start of the desktop game: the logo, the main menu, the first profile, quitting.
public class StartTests
{
	[Fact]
	public void FirstStartAsksForTheNameAndSavesIt()
	{
		using (Run run = new Run())
		{
			// The eight Backspace presses empty the name field, so screens[3] can show okay
			// disabled.
			string first = run.Start("desktop", "wait 1; screen; wait 3; screen; key Backspace; key Backspace; key Backspace; key Backspace; key Backspace; key Backspace; key Backspace; key Backspace; screen; click okay; screen; type Bob; click okay; wait 1; screen");
			string[] screens = first.Split("--- screen");
			Assert.Contains("<logo>", screens[1]);
			Assert.DoesNotContain("v1.02.00", screens[1]);
			Assert.Contains("v1.02.00", screens[2]);
			Assert.Contains("enter player name", screens[2]);
			Assert.Contains("(disabled) okay", screens[3]);
			Assert.Contains("enter player name", screens[4]);
			Assert.Contains("3d text [player name] Bob", screens[5]);
			Assert.DoesNotContain("enter player name", screens[5]);
			Assert.True(File.Exists(run.File("game.data")));
			Assert.True(File.Exists(run.File("profile1.data")));

			// A second start in the same directory loads the saved files, so no name prompt
			// appears.
			string second = run.Start("desktop", "wait 4; screen");
			Assert.DoesNotContain("enter player name", second);
			Assert.Contains("3d text [player name] Bob", second);
		}
	}

	[Fact]
	public void EscapeOnTheMainMenuAsksThenQuitsAndSaves()
	{
		using (Run run = new Run())
		{
			// The first Escape is answered no and the second yes, so the quit must follow only the
			// yes.
			string output = run.Start("desktop", "wait 4; type Bob; click okay; wait 1; key Escape; wait 1; screen; click no; wait 1; key Escape; wait 1; click yes; wait 3");
			Assert.Contains("really quit game?", output);
			Assert.Contains("application quit", output);
			Assert.True(output.IndexOf("application quit") > output.IndexOf("> click yes"));
			Assert.Contains("Screenmanager Is Fullscreen mode", File.ReadAllText(run.File("PlayerPrefs.txt")));
		}
	}

	[Fact]
	public void ClosingTheWindowSavesThenQuits()
	{
		using (Run run = new Run())
		{
			string output = run.Start("desktop", "wait 4; type Bob; click okay; wait 1; quit");
			Assert.Contains("application quit", output);
			// Closing the window must still have written the preferences and the profile.
			Assert.Contains("locked=1", File.ReadAllText(run.File("PlayerPrefs.txt")));
			Assert.True(File.Exists(run.File("profile1.data")));
		}
	}
}
