/*
 * Drives the menu UI through simulated input and checks the effects in the log, the States values
 * and the saved preferences. OpenMenu boots and taps the menu button. Tap turns a control's
 * centred position into screen pixels and plays a zero-length drag, and Shown and Find pick out
 * active controls by text or by object name. Links writes a frame-stamped input file and runs the
 * player up to the last of its frames, so each named link fires in its own frame. Most checks
 * search start.Log for the lines the handlers write.
 */
using System;
using System.IO;
using System.Linq;
using Evrerel.Interface;
using Evrerel.Interface.Menu;
using Evrerel.SolarWalk;
using UnityEngine;
using Xunit;

namespace AppTests
{
	public class MenuTests
	{
		/// <summary>
		/// Stands in for the menu's IMenu so item actions can be called directly; it keeps only the
		/// last item and market path it receives.
		/// </summary>
		class RecordingMenu : IMenu
		{
			public string Opened;
			public string Market;

			public void OpenItem(string item)
			{
				Opened = item;
			}

			public void OpenMarket(string path)
			{
				Market = path;
			}
		}

		/// Boots and taps the menu button of the main screen.
		static MenuView OpenMenu(Start start)
		{
			start.Boot();
			start.Frames(150);
			Tap(start, GameObject.Find("/SolarWalkUI/MenuButton").transform);
			return (MenuView)UnityEngine.Object.FindObjectOfType(typeof(MenuView));
		}

		/// A tap on the control's centre from between frames: the finger is down in the next frame and lifts in
		/// the one after; then the menu's slide runs out.
		static void Tap(Start start, Component control)
		{
			// UI positions are measured from the screen centre, so adding half the screen size
			// gives pixel coordinates from the corner: a control at (0, 0) on a 1024x768 screen is
			// tapped at (512, 384).
			Vector2 at = new Vector2(control.transform.position.x + Screen.width / 2, control.transform.position.y + Screen.height / 2);
			Input.Drag(at, at, 1);
			start.Frames(15);
		}

		static SpriteText Shown(string text)
		{
			// First throws InvalidOperationException if no active text matches; hidden controls
			// with the same text are skipped.
			return UnityEngine.Object.FindObjectsOfType(typeof(SpriteText)).Cast<SpriteText>().First(t => t.isActiveAndEnabled && t.Text == text);
		}

		static T Find<T>(string name) where T : Behaviour
		{
			// Like Shown but matches by the component's object name, so a type with several
			// instances needs a unique active name.
			return UnityEngine.Object.FindObjectsOfType(typeof(T)).Cast<T>().First(c => c.isActiveAndEnabled && c.name == name);
		}

		/// Names links of the shown page from an input file, one a frame.
		static void Links(params string[] texts)
		{
			string input = Path.Combine(Application.persistentDataPath, "input.txt");
			int frame = Time.frameCount;
			// Each text gets its own frame, starting one after the current frame: at frame 300,
			// two texts give lines "301 link …" and "302 link …".
			File.WriteAllLines(input, texts.Select((text, i) => frame + 1 + i + " link " + text));
			// The run stops at frame + texts.Length, the frame of the last link.
			Player.Run(new[] { "--frames", (frame + texts.Length).ToString(), "--input", input });
		}

		[Fact]
		public void TheMenuShowsTheSectionsAndItemsOfMenuJson()
		{
			using (Start start = new Start())
			{
				OpenMenu(start);
				// Dump writes the visible interface into the log, where each shown text appears in
				// quotes.
				Player.Dump();
				foreach (string text in new[] { "Menu", "Settings", "Share", "Help", "Feedback", "Credits", "More", "Rate the app", "© The developers" })
					Assert.Contains("\"" + text + "\"", start.Log);

				// The provider is given the menu file and a store name; items can depend on the
				// store, as the count of 5 for another store shows.
				MenuDefinition menu = new JsonMenuProvider("menu.json", "Google Play").GetMenu();
				Assert.Equal(3, menu.SectionsNumber);
				Assert.Equal(6, menu.TotalItemsNumber);
				Assert.Equal("MENU_HELP", menu.GetSection(1).Title);
				// Item 1 of section 2 has no action in this menu.
				Assert.Null(menu.GetItem(2, 1).Action);
				RecordingMenu recording = new RecordingMenu();
				menu.GetItem(1, 1).Action(recording);
				menu.GetItem(2, 0).Action(recording);
				Assert.Equal("credits", recording.Opened);
				// At the definition level the market path still holds the unreplaced bundle
				// placeholder.
				Assert.Equal("%BUNDLE_ID%", recording.Market);
				Assert.Equal(5, new JsonMenuProvider("menu.json", "Another Store").GetMenu().TotalItemsNumber);
			}
		}

		[Fact]
		public void AnUnknownPageOrMenuActionIsRefused()
		{
			using (Start start = new Start())
			{
				MenuView menu = OpenMenu(start);
				Assert.Throws<ArgumentException>(() => menu.OpenItem("gallery"));
				string file = Path.Combine(Application.persistentDataPath, "menu.json");
				// The menu file names the action "launch", which the provider must reject with a
				// FormatException when it builds the menu.
				File.WriteAllText(file, "{\"sections\": [{\"title\": \"\", \"items\": [{\"text\": \"X\", \"action\": \"launch\"}]}]}");
				Assert.Throws<FormatException>(() => new JsonMenuProvider(file, "Google Play").GetMenu());
			}
		}

		[Fact]
		public void EachSettingsSwitchIsSavedAndReadBack()
		{
			using (Start start = new Start())
			{
				OpenMenu(start);
				Tap(start, Shown("Settings"));
				// The first active control named "switcher" on the settings page is the sound
				// switch, as the next assertion shows.
				Tap(start, Find<Switcher>("switcher"));
				Assert.False(States.isSounds);
				// Only the log after the last sound-off event is searched, so turning sound off
				// must not play its own click; if the event is missing, Substring(-1) throws.
				Assert.DoesNotContain("Audio: click", start.Log.Substring(start.Log.LastIndexOf("Flurry event Settings changed name=sound, value=off")));
				// The music switch is found as the sibling named "switcher" under the same parent
				// as the "Music" label.
				Tap(start, Shown("Music").transform.parent.Find("switcher"));
				Tap(start, Find<CheckBox>("Orrery"));
				start.Frames(60);
				Tap(start, Find<CheckBox>("Anaglyph"));
				Assert.True(States.isOrreryMode);
				Assert.Equal(States.DisplayMode.Anaglyph, States.displayMode);

				// Reload re-reads the stored preferences, so the values below prove the switches
				// were saved and not only changed in memory.
				PlayerPrefs.Reload();
				Assert.False(States.isSounds);
				Assert.False(States.isMusic);
				Assert.True(States.isOrreryMode);
				Assert.Equal(States.DisplayMode.Anaglyph, States.displayMode);
				Assert.Contains("Flurry event View mode changed mode=Orrery", start.Log);
			}
		}

		[Fact]
		public void TheMusicSwitchStopsAndStartsTheMusicThatLaunchStarted()
		{
			using (Start start = new Start())
			{
				OpenMenu(start);
				// Launch starts the music, so the switch has something to stop.
				Audio.Launch();
				AudioSource music = GameObject.Find("/Audio").GetComponent<AudioSource>();
				Assert.True(music.isPlaying);
				Tap(start, Shown("Settings"));
				Tap(start, Shown("Music").transform.parent.Find("switcher"));
				Assert.False(music.isPlaying);
				// A second Launch while the music is switched off must leave it silent.
				Audio.Launch();
				Assert.False(music.isPlaying);
				Tap(start, Shown("Music").transform.parent.Find("switcher"));
				Assert.True(music.isPlaying);
				Assert.Contains("Audio: music stops", start.Log);
			}
		}

		[Fact]
		public void ShareByMailWritesTheScreenshotAndHandsItToTheMail()
		{
			using (Start start = new Start())
			{
				OpenMenu(start);
				Tap(start, Shown("Share"));
				Tap(start, Shown("Mail"));
				string path = Path.Combine(Application.persistentDataPath, "screenshot.png");
				byte[] png = File.ReadAllBytes(path);
				// Bytes 1–3 of a PNG signature spell "PNG", which confirms the file's format.
				Assert.Equal("PNG", System.Text.Encoding.ASCII.GetString(png, 1, 3));
				// Bytes 18–19 are the low two bytes of the big-endian width in the PNG header, so
				// the screenshot must be as wide as the screen.
				Assert.Equal(Screen.width, png[18] << 8 | png[19]);
				Assert.Contains("Share e-mail to= subject= attachment=" + path + " body=Exploring the solar system in 3D:", start.Log);
			}
		}

		[Fact]
		public void CreditsAndFeedbackShowTheirPagesAndTheirLinksGoToTheHandler()
		{
			using (Start start = new Start())
			{
				MenuView menu = OpenMenu(start);
				Tap(start, Shown("Credits"));
				WebView page = menu.GetChild<WebView>("WebView");
				// The page's version must be filled in, and no "%" placeholder may be left in the
				// text.
				Assert.Contains("Credits Version " + new HtmlProvider().GetVersionString(), page.Text);
				Assert.DoesNotContain("%", page.Text);
				Links("ESA");
				Assert.Contains("OpenURL http://www.esa.int", start.Log);

				// The item bar's back button returns to the menu list before Feedback is opened.
				Tap(start, menu.GetChild<NavigationBar>("ItemBar").GetChild<Button>("BackButton"));
				Tap(start, Shown("Feedback"));
				Assert.StartsWith("Feedback Tell us", page.Text);
				Links("Write to us", "ESA");
				Assert.Contains("Share e-mail to=support@vendor.example subject=Support attachment= body=OS: ", start.Log);
				// The first and last indexes are equal only if OpenURL appears once, so the "ESA"
				// link named on the feedback page must not open a second URL.
				Assert.Equal(start.Log.IndexOf("OpenURL"), start.Log.LastIndexOf("OpenURL"));
			}
		}

		[Fact]
		public void TheStoreLinkOpensTheMarketPageOfTheApp()
		{
			using (Start start = new Start())
			{
				OpenMenu(start);
				Tap(start, Shown("Rate the app"));
				// Unlike the definition-level action, the tapped link carries the real bundle id.
				Assert.Contains("OpenURL market://details?id=" + Versions.BundleId, start.Log);
			}
		}

		[Fact]
		public void TheBackKeyClosesThePageThenTheMenu()
		{
			using (Start start = new Start())
			{
				MenuView menu = OpenMenu(start);
				Tap(start, Shown("Credits"));
				string input = Path.Combine(Application.persistentDataPath, "input.txt");
				int frame = Time.frameCount;
				// Two back presses 20 frames apart: the first closes the page, the second the
				// menu.
				File.WriteAllLines(input, new[] { frame + 1 + " back", frame + 21 + " back" });
				// The first run stops at frame + 20, before the second back, so the state in
				// between can be checked.
				Player.Run(new[] { "--frames", (frame + 20).ToString(), "--input", input });
				Assert.False(menu.GetChild<WebView>("WebView").gameObject.activeSelf);
				Assert.True(menu.GetChild<MenuList>("MenuList").gameObject.activeSelf);
				// Running on to frame + 40 covers the second back, which must close the menu.
				Player.Run(new[] { "--frames", (frame + 40).ToString() });
				Assert.False(menu.gameObject.activeSelf);
			}
		}

		[Fact]
		public void TheMenuClosedDuringAPagesSlideBackOpensAgainOnItsList()
		{
			using (Start start = new Start())
			{
				MenuView menu = OpenMenu(start);
				Vector3 credits = Shown("Credits").transform.position;
				string input = Path.Combine(Application.persistentDataPath, "input.txt");
				int frame = Time.frameCount;
				// The main bar's back button is still in reach two frames into the page's slide; the back key
				// then slides the page back while the menu closes.
				File.WriteAllLines(input, new[] { frame + 1 + " tap " + (credits.x + 512) + " " + (credits.y + 384), frame + 3 + " tap 15 746", frame + 9 + " back" });
				// The run stops at frame + 40, after the slide and the back have both finished.
				Player.Run(new[] { "--frames", (frame + 40).ToString(), "--input", input });
				Assert.False(menu.gameObject.activeSelf);
				Tap(start, GameObject.Find("/SolarWalkUI/MenuButton").transform);
				// Reopening after the interrupted slide must not throw, and must show the list
				// rather than the item bar.
				Assert.DoesNotContain("Exception", start.Log);
				Assert.True(menu.GetChild<MenuList>("MenuList").gameObject.activeSelf);
				Assert.False(menu.GetChild<NavigationBar>("ItemBar").gameObject.activeSelf);
			}
		}
	}
}
