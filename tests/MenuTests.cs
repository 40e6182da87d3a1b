/*
 * Exercises the menus and outside services end to end through Run: settings that persist between
 * two starts in one directory, profile slots, statistics, news and update checks, link buttons,
 * fullscreen keys and quitting. Serve answers one HTTP request on the loopback interface with a
 * fixed body; the game reaches it through the HTTP_PROXY variable, so its update check gets that
 * body. Some tests read files from the Run directory afterwards, either PlayerPrefs.txt directly
 * or a profile through GamePrefs after pointing Settings.Path there.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xunit;

/// The menus and services: settings, profiles, statistics, news, links, review, fullscreen and quitting.
public class MenuTests
{
	/// <summary>
	/// Named creates the profile Bob and leaves the game on the menu that follows naming.
	/// </summary>
	const string Named = "wait 4; type Bob; click okay; wait 1; ";

	[Fact]
	public void SettingsChangeAndAreReadAtTheNextStart()
	{
		using (Run run = new Run())
		{
			// Turning sound off also disables the music toggle in piece 2.
			string output = run.Start("desktop", Named + "click <settings>; wait 1; screen; click sound on; wait 1; click colorblind mode off; wait 1; screen; click back to menu; wait 1",
				"CUBETASTIC_SCREEN", "1280x1024");
			string[] s = output.Split("--- screen");
			Assert.Contains("sound on", s[1]);
			Assert.Contains("music on", s[1]);
			Assert.Contains("sound off", s[2]);
			Assert.Contains("(disabled) music off", s[2]);
			Assert.Contains("colorblind mode on", s[2]);

			// The second start in the same directory has no name step: the profile and the
			// settings of the first start are read back.
			output = run.Start("desktop", "wait 4; click <settings>; wait 1; click fullscreen off; wait 1; screen", "CUBETASTIC_SCREEN", "1280x1024");
			Assert.Contains("sound off", output);
			Assert.Contains("colorblind mode on", output);
			Assert.Contains("fullscreen on", output);
		}
	}

	[Fact]
	public void ProfilesAreCreatedUsedAndDeleted()
	{
		using (Run run = new Run())
		{
			// Pieces: 1 the active profile without delete, 2 the next slot empty, 3 the name form,
			// 4 back to the empty slot after cancel, 5 Ann created, 6 Ann in use, 7 the question
			// before deleting Bob, 8 Bob's slot empty; only Bob's file must be gone.
			string output = run.Start("desktop", Named + "click profiles; wait 2; screen; click <next profile>; wait 1; screen; click create new profile; wait 1; screen; click cancel; wait 1; screen; "
				+ "click create new profile; wait 1; type Ann; click create profile; wait 1; screen; click use this profile; wait 2; screen; "
				+ "click profiles; wait 2; click <previous profile>; wait 1; click delete; wait 1; screen; click delete profile; wait 1; screen");
			string[] s = output.Split("--- screen");
			Assert.Contains("profile is active", s[1]);
			Assert.DoesNotContain("delete", s[1]);
			Assert.Contains("empty slot", s[2]);
			Assert.Contains("create new profile", s[2]);
			Assert.Contains("enter player name", s[3]);
			Assert.Contains("empty slot", s[4]);
			Assert.Contains("Ann", s[5]);
			Assert.Contains("use this profile", s[5]);
			Assert.Contains("3d text [player name] Ann", s[6]);
			Assert.Contains("are you sure you want\nto delete profile 'Bob'?", s[7]);
			Assert.Contains("empty slot", s[8]);
			Assert.False(File.Exists(run.File("profile1.data")));
			Assert.True(File.Exists(run.File("profile2.data")));
		}
	}

	[Fact]
	public void StatisticsCountTheLevelsOfTheProfile()
	{
		using (Run run = new Run())
		{
			// Three Escapes back out from the level list before statistics is opened.
			string output = run.Start("desktop", PlayTests.FirstStage + "screen; click back to menu; wait 3; key Escape; wait 2; key Escape; wait 2; key Escape; wait 2; click statistics; wait 2; screen");
			string[] s = output.Split("--- screen");
			Assert.Contains("statistics unlocked", s[1]);
			Assert.Contains("App launches", s[2]);
			// The four first-stage levels take 4 + 4 + 4 + 4 = 16 moves and one turn, the drag in
			// the second level.
			Assert.Matches("Challenges Completed\n.* 4\n", s[2]);
			Assert.Matches("Overall Moves\n.* 16\n", s[2]);
			Assert.Matches("Overall Turns\n.* 1\n", s[2]);
		}
		using (Run run = new Run())
		{
			// The iPhone has no Space key, so the tutorial is closed by its continue button and
			// the menus are left with the back button.
			string walk = PlayTests.FirstStage.Replace("key Space", "click tap here to continue");
			string output = run.Start("iphone", walk + "click back to menu; wait 3; click <back>; wait 2; click <back>; wait 2; click <back>; wait 2; click statistics; wait 2; screen; click <back>; wait 2; screen");
			string[] s = output.Split("--- screen");
			Assert.Matches("Overall Moves\n.* 16\n", s[1]);
			Assert.Contains("button  [480 575 65x65] <back>", s[1]);
			Assert.DoesNotContain("Overall Moves", s[2]);
		}
	}

	/// a proxy on this machine that answers the update check once
	static int Serve(string body)
	{
		// Port 0 lets the system pick a free port, which is returned for the proxy address.
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		// The answer runs on a pool thread so Serve returns the port at once; exactly one
		// connection is accepted.
		Task.Run(() =>
		{
			using (TcpClient c = listener.AcceptTcpClient())
			using (NetworkStream n = c.GetStream())
			{
				StreamReader r = new StreamReader(n);
				// Reads the request line and headers up to the blank line that ends them; a closed
				// stream gives null and also ends the loop.
				while (!string.IsNullOrEmpty(r.ReadLine())) { }
				byte[] b = Encoding.UTF8.GetBytes(body);
				// Content-Length counts the UTF-8 bytes of the body, not its characters, and
				// Connection: close marks the end of the response as the end of the stream.
				byte[] h = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: " + b.Length + "\r\nConnection: close\r\n\r\n");
				n.Write(h, 0, h.Length);
				n.Write(b, 0, b.Length);
			}
			// The listener stops after its one answer, so a later request finds no server.
			listener.Stop();
		});
		return ((IPEndPoint)listener.LocalEndpoint).Port;
	}

	[Fact]
	public void TheUpdateCheckShowsNewsForThisPlatformAndOpensIt()
	{
		using (Run run = new Run())
		{
			// The body mixes an update and news entries carrying platform and affiliate
			// attributes; only the entry without either is expected in piece 2.
			int port = Serve("<update id=\"10100\" platform=\"Mac_OSX\">old one</update>\n<news platform=\"iPad\" click=\"url\" url=\"http://ipad.example\">ipad only</news>\n"
				+ "<news affiliate=\"other\" click=\"url\" url=\"http://other.example\">other shop</news>\n<news click=\"url\" url=\"http://news.example\">big news today</news>\n");
			// Piece 1 comes before the check has answered and still shows the welcome text; the
			// news is on screen after the twelve-second wait.
			string output = run.Start("desktop", Named + "wait 1; screen; wait 12; screen; click big news today; wait 1; screen; click yes; wait 1", "HTTP_PROXY", "http://127.0.0.1:" + port);
			string[] s = output.Split("--- screen");
			Assert.Contains("welcome to cubetastic!", s[1]);
			Assert.Contains("Latest News:\nbig news today", s[2]);
			Assert.Contains("] quit the app and goto http://news.example?\n", s[3]);
			Assert.Contains("open url: http://news.example", output);
		}
		using (Run run = new Run())
		{
			// An update with a higher id and no platform attribute is shown as available.
			int port = Serve("<update id=\"10300\">version 1.3 is out</update>\n");
			string output = run.Start("desktop", Named + "wait 13; screen", "HTTP_PROXY", "http://127.0.0.1:" + port);
			Assert.Contains("Update available:\nversion 1.3 is out", output);
		}
		using (Run run = new Run())
		{
			// No Serve listens on port 9 here, and the failed check must leave the welcome text
			// and no error line.
			string output = run.Start("desktop", Named + "wait 13; screen", "HTTP_PROXY", "http://127.0.0.1:9");
			Assert.Contains("welcome to cubetastic!", output);
			Assert.DoesNotContain("error:", output);
		}
	}

	[Fact]
	public void TheSocialButtonsAskBeforeOpening()
	{
		using (Run run = new Run())
		{
			// No declines the first link and yes accepts the second, so only the second is opened.
			string output = run.Start("desktop", Named + "click <facebook>; wait 1; screen; click no; wait 1; click <twitter>; wait 1; click yes; wait 1", "CUBETASTIC_SCREEN", "1280x1024");
			Assert.Contains("quit the app and goto Facebook.com?", output);
			Assert.DoesNotContain("open url: http://facebook.game.example", output);
			Assert.Contains("open url: http://twitter.game.example", output);
		}
	}

	[Fact]
	public void TheFullscreenKeysToggleAndASmallScreenWarnsFirst()
	{
		using (Run run = new Run())
		{
			// Each cmd+Return toggles fullscreen, so the settings label in piece 2 is the opposite
			// of piece 1.
			string output = run.Start("desktop", Named + "key cmd+Return; wait 1; click <settings>; wait 1; screen; key Escape; wait 1; key cmd+Return; wait 1; click <settings>; wait 1; screen", "CUBETASTIC_SCREEN", "1280x1024");
			string[] s = output.Split("--- screen");
			Assert.Contains("fullscreen on", s[1]);
			Assert.Contains("fullscreen off", s[2]);
		}
		using (Run run = new Run())
		{
			// On Windows at the default screen size, shift+Return warns instead of switching to a
			// window.
			string output = run.Start("desktop", Named + "key shift+Return; wait 1; screen", "CUBETASTIC_PLATFORM", "windows");
			Assert.Contains("your screen is too small for windowed mode!", output);
		}
	}

	[Fact]
	public void QuittingFromThePauseMenuOrTheMainMenuSaves()
	{
		using (Run run = new Run())
		{
			// Quitting through the pause menu with yes ends the app, writes locked=1 to
			// PlayerPrefs and saves the profile with one play of the first level.
			string output = run.Start("desktop", PlayTests.Start + "click first steps; wait 1; click walk to the goal; wait 5; key Space; wait 1; press 1_1; move 1_2; release; wait 2; key Escape; wait 2; click quit game; wait 1; click yes; wait 3");
			Assert.Contains("application quit", output);
			Assert.Contains("locked=1", File.ReadAllText(run.File("PlayerPrefs.txt")));
			Settings.Path = run.Dir + "/";
			Assert.True(GamePrefs.Read("profile1.data"));
			Assert.Equal(1, GamePrefs.GetInt("st_s1_l1_played"));
		}
		using (Run run = new Run())
		{
			string output = run.Start("desktop", Named + "click quit; wait 3");
			Assert.Contains("application quit", output);
			Assert.Contains("locked=1", File.ReadAllText(run.File("PlayerPrefs.txt")));
		}
	}
}
