/*
 * Drives whole game starts through Run, one per edition, with a script of waits, clicks, key
 * presses and drags, and checks the text log each start returns. Most tests split that log on "---
 * screen", so piece 0 is what comes before the first dump and piece n is the nth screen dump the
 * script asked for. The starts covered are the lite edition, the iPad with a saved version-one
 * progress file to import, the two iPhone screen sizes, an expired beta, a store build with a
 * refused receipt and the generation selector. Level1 builds on PlayTests.Start to bring a new
 * profile into the first level.
 */
using System.IO;
using Xunit;

/// The other starts: the lite edition, iPad with the 1.0 migration, iPhone HD and SD, and the three bootstraps.
public class EditionTests
{
	/// <summary>
	/// Unlike the Level1 of PlayTests, this does not close the tutorial with Space, so each edition
	/// test dismisses it its own way: a tap on the iPad, the continue button on the iPhones.
	/// </summary>
	const string Level1 = PlayTests.Start + "click first steps; wait 1; click walk to the goal; wait 5; ";

	[Fact]
	public void TheLiteEditionCountsDownTheLevelsLeftAndStops()
	{
		using (Run run = new Run())
		{
			// The only "release; wait 4" that is directly followed by "click next level" ends the
			// first level's walk, so the inserted dump comes right after the first goal and
			// becomes piece 1 of the second start.
			string w = PlayTests.FirstStage.Replace("release; wait 4; click next level", "release; wait 4; screen; click next level")
				+ "click next stage; wait 5; press 1_1; move 1_2; move 1_3; move 2_3; release; wait 2; press 2_3; move 3_3; release; wait 5; "
				+ "click next level; wait 5; " + PlayTests.Plain(3) + "click next level; wait 5; " + PlayTests.Plain(4) + "click next level; wait 5; " + PlayTests.Plain(5);
			// Nine more 3x3 levels: i = 0, 4 and 8 move on with next stage, the others with next
			// level, so the walk crosses stage ends as well as level ends.
			for (int i = 0; i < 9; i++) w += (i % 4 == 0 ? "click next stage" : "click next level") + "; wait 5; " + PlayTests.Plain(3);
			// This first start only creates the profile Bob and quits; its dump must show the
			// 48x48 label reading 16, which piece 3 of the second start expects to read 0.
			string output = run.Start("lite", "wait 4; type Bob; click okay; wait 1; screen; click quit; wait 3");
			Assert.Contains("label   [0 0 48x48] 16", output);
			// The same Run directory is reused, so the saved profile is found and the name steps
			// are cut from the script; three Escapes back out of the menus before the dump, and
			// clickat 400 48 presses the spot that must open the store link.
			output = run.Start("lite", w.Replace("type Bob; click okay; ", "") + "screen; click back to menu; wait 3; key Escape; wait 2; key Escape; wait 2; key Escape; wait 2; screen; clickat 400 48; wait 1");
			string[] s = output.Split("--- screen");
			Assert.Contains("levels left to unlock: 15", s[1]);
			// Piece 2 is the dump after the last level: nothing is left to unlock and the
			// next-level button is disabled.
			Assert.Contains("no more free levels to unlock", s[2]);
			Assert.Contains("(disabled) next level", s[2]);
			Assert.Contains("label   [0 0 48x48] 0", s[3]);
			Assert.Contains("open url: http://itunes.apple.com/app/cubetastic/id413716467", output);
		}
	}

	[Fact]
	public void TheFullVersionButtonLeavesFullscreenFirst()
	{
		// One start per desktop platform, chosen by CUBETASTIC_PLATFORM at a 1280x1024 screen; for
		// each, the log must show both the link opening and fullscreen being turned off.
		foreach (string platform in new[] { "windows", "mac" })
			using (Run run = new Run())
			{
				string output = run.Start("lite", "wait 4; type Bob; click okay; wait 1; clickat 400 48; wait 1; click <settings>; wait 1; screen",
					"CUBETASTIC_PLATFORM", platform, "CUBETASTIC_SCREEN", "1280x1024");
				Assert.Contains("open url: http://itunes.apple.com/app/cubetastic/id413716467", output);
				Assert.Contains("fullscreen off", output);
			}
	}

	[Fact]
	public void TheIPadPlaysAndHandlesItsEvents()
	{
		using (Run run = new Run())
		{
			// clickat 512 700 closes the tutorial by a tap; the two send commands pass custom
			// events to App, one that has a handler and one that does not.
			string output = run.Start("ipad", Level1 + "screen; clickat 512 700; wait 1; press 1_1; move 1_2; move 1_3; move 2_3; move 3_3; release; wait 5; screen; "
				+ "send App ProcessCustomEvent reviewDialogDismissed; send App ProcessCustomEvent somethingElse");
			string[] s = output.Split("--- screen");
			Assert.Contains("<tutorial move>", s[1]);
			Assert.Contains("level complete", s[2]);
			Assert.Contains("error: Custom Event has no Handler: somethingElse", output);
			// Removing the echoed command leaves every other mention of the handled event, so this
			// proves it is handled without being logged.
			Assert.DoesNotContain("reviewDialogDismissed", output.Replace("> send App ProcessCustomEvent reviewDialogDismissed", ""));
			// On this platform the profile is saved under Documents/.
			Assert.True(File.Exists(run.File("Documents/profile1.data")));
		}
	}

	[Fact]
	public void TheIPadImportsTheSavedProgressOfVersionOne()
	{
		using (Run run = new Run())
		{
			// A version-one PlayerPrefs file written before the start is what the import reads; it
			// holds one completed level, which piece 3 shows as 1/20.
			File.WriteAllText(run.File("PlayerPrefs.txt"), "dataVersion=1\nstats_All_Moves=77\nstats_AppLaunches=4\nStatistics_Unlocked=1\nst_Unlocked=2\nst_Stage1_Unlocked=4\nst_Stage1_Level1_Completed=1\nst_Stage1_Level1_Played=2\n");
			string output = run.Start("ipad", "wait 2; screen; type Ann; click okay; wait 1; screen; click okay; wait 1; click play; wait 2; screen");
			string[] s = output.Split("--- screen");
			Assert.Contains("enter your name\n(your progress will be put into a new profile)", s[1]);
			Assert.Contains("your saved progress has been imported and a new profile has been created!", s[2]);
			Assert.Contains("3d text [player name] Ann", s[2]);
			Assert.Contains("1/20 levels", s[3]);
			// After the import the old prefs file is left empty.
			Assert.Equal("", File.ReadAllText(run.File("PlayerPrefs.txt")).Trim());
		}
	}

	[Fact]
	public void TheIPhonePlaysAndPauses()
	{
		using (Run run = new Run())
		{
			string output = run.Start("iphone", Level1 + "screen; click tap here to continue; wait 1; press 1_1; move 1_2; move 1_3; move 2_3; move 3_3; release; wait 5; screen; "
				+ "click next level; wait 5; click tap here to continue; wait 1; click <pause>; wait 2; screen");
			// Splitting on the header with the 960x640 size keeps the pieces aligned to this
			// screen's dumps.
			string[] s = output.Split("--- screen 960x640");
			Assert.Contains("<tutorial move>", s[1]);
			Assert.Contains("level complete", s[2]);
			Assert.Contains("game paused", s[3]);
			// The iPhone pause menu offers no quit entry.
			Assert.DoesNotContain("quit game", s[3]);
		}
	}

	[Fact]
	public void TheOlderIPhoneGoesBackAndTogglesTheZoom()
	{
		using (Run run = new Run())
		{
			// Replace inserts a trip back from the level list before entering the level, so piece
			// 1 is the list, with its back button at the bottom of the 480x320 screen.
			string output = run.Start("iphone-sd", Level1.Replace("click walk to the goal", "click <back>; wait 1; screen; click first steps; wait 1; click walk to the goal")
				+ "click tap here to continue; wait 1; screen; click <zoom off>; wait 1; screen; click <pause>; wait 2; screen");
			string[] s = output.Split("--- screen 480x320");
			Assert.Contains("label   [160 0 320x32] standard challenge", s[1]);
			Assert.Contains("button  [160 288 32x32] <back>", s[1]);
			// The zoom button toggles its own label: piece 2 offers zoom off, piece 3 after the
			// click offers zoom on.
			Assert.Contains("<zoom off>", s[2]);
			Assert.Contains("<zoom on>", s[3]);
			Assert.Contains("game paused", s[4]);
		}
	}

	[Fact]
	public void AnExpiredBetaNeverLoadsTheGame()
	{
		using (Run run = new Run())
		{
			// An expired beta shows its message and never reaches the screen that draws the
			// version label.
			string output = run.Start("beta", "wait 4; screen");
			Assert.Contains("Game Version is expired!", output);
			Assert.DoesNotContain("v1.02.00", output);
		}
	}

	[Fact]
	public void TheAppStoreBuildStopsWhenTheReceiptIsRefused()
	{
		using (Run run = new Run())
		{
			string output = run.Start("appstore", "wait 4; screen");
			// The store build ends with exit code 173 when its receipt is refused, before any
			// screen is dumped.
			Assert.Equal(173, run.ExitCode);
			Assert.Contains("CFBundleIdentifier=com.example.cubetastic, CFBundleVersion=1.2.0", output);
			Assert.Contains("refused", output);
			Assert.DoesNotContain("--- screen", output);
		}
	}

	[Fact]
	public void TheGenerationSelectorLoadsTheSceneOfTheScreen()
	{
		using (Run run = new Run())
		{
			// The selector picks the scene by screen size: the default size gets the newer-model
			// scene, 480x320 the older one, each with the version label placed for that screen.
			string output = run.Start("iphone-select", "wait 4; screen");
			Assert.Contains("iPhone4 or newer", output);
			Assert.Contains("label   [866 2 96x24] v1.02.00", output);
		}
		using (Run run = new Run())
		{
			string output = run.Start("iphone-select", "wait 5; screen", "CUBETASTIC_SCREEN", "480x320");
			Assert.Contains("iPhone 3GS or older", output);
			Assert.Contains("label   [420 -1 64x24] v1.02.00", output);
		}
	}
}
