/*
 * Drives the main screen the way a user would. Each action writes one line to an input file and
 * runs the player until a given frame. A tap is computed from where the target object is drawn,
 * lists are read from their title sprites, and the panel manager reports which panels are open.
 * The constructor clears earlier touch targets and boots, so every test starts with the scene
 * loaded and Saturn selected. The tests cover search and its tabs, selecting bodies, stars and
 * paid satellites, the info panel, the back key and list scrolling.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Evrerel.Interface;
using Evrerel.SolarWalk;
using UnityEngine;
using Xunit;

namespace AppTests
{
	/// <summary>
	/// The main screen and its panels, as a user drives them: taps at the controls' places, typing on the
	/// on-screen keyboard (the input file's `type`) and the back key.
	/// </summary>
	public class InterfaceTests : IDisposable
	{
		readonly Start start = new Start();

		/// The touch targets of an earlier test's scene stay registered with MouseManager; they go first.
		public InterfaceTests()
		{
			MouseManager.UnregisterAll();
			start.Boot();
			start.Frames(150);
		}

		public void Dispose()
		{
			start.Dispose();
		}

		/// Plays one line of the input file on the next frame, then runs the frames after it.
		void Play(string command, int frames = 20)
		{
			string file = Path.Combine(Application.DataRoot, "input.txt");
			// The line is set to play on the next frame, and --frames takes an absolute frame
			// number. Example: at frame 150, Play("back") writes "151 back" and runs to frame 170.
			File.WriteAllText(file, (Time.frameCount + 1) + " " + command);
			Player.Run(new[] { "--input", file, "--frames", (Time.frameCount + frames).ToString() });
		}

		/// A tap at the place that dump shows for the object.
		void Tap(GameObject target, int frames = 20)
		{
			Vector3 position = target.transform.position;
			// Positions are measured from the centre of the screen, so half the screen size is
			// added to get a tap from the corner. On a 1024 by 768 screen, (-100, 50) becomes "tap
			// 412 434".
			Play("tap " + (int)Math.Round(position.x + Screen.width / 2) + " " + (int)Math.Round(position.y + Screen.height / 2), frames);
		}

		void Tap(string path, int frames = 20)
		{
			Tap(GameObject.Find(path), frames);
		}

		void Back()
		{
			Play("back");
		}

		void Type(string text)
		{
			// Typing needs only 5 frames. The text follows the word after one space, so Type("")
			// sends "type " with no text after it.
			Play("type " + text, 5);
		}

		/// <summary>
		/// Rows are sorted from the highest y down, so index 0 is the top row on screen.
		/// </summary>
		static IEnumerable<SpriteText> Titles(string list)
		{
			return GameObject.Find("/PanelManager/SearchView/" + list).GetComponentsInChildren<SpriteText>()
				.Where(t => t.name == "title").OrderByDescending(t => t.transform.position.y);
		}

		static List<string> Rows(string list = "CommonList")
		{
			return Titles(list).Select(t => t.Text).ToList();
		}

		static GameObject Row(string title, string list = "CommonList")
		{
			// The title's parent is the whole row, which is what a tap or a child lookup has to
			// target.
			return Titles(list).First(t => t.Text == title).transform.parent.gameObject;
		}

		static bool IsOpen(PanelType panel)
		{
			return SolarWalkUI.Instance.panelManager.IsOpen(panel);
		}

		static Planet Selected
		{
			get { return SolarSystem.Instance.SelectedPlanet; }
		}

		// Search

		[Fact]
		public void TheSearchButtonOpensTheSearchOnTheSolarSystemTab()
		{
			Tap("/SolarWalkUI/SearchButton");
			Assert.True(IsOpen(PanelType.Search));
			Assert.Equal(new[] { "Sun", "Mercury", "Venus", "Earth", "Mars" }, Rows().Take(5));
			// The button is hidden only a few frames after the panel opens, so ten more frames run
			// before the check.
			start.Frames(10);
			Assert.False(SolarWalkUI.Instance.transform.Find("SearchButton").gameObject.activeSelf);
		}

		[Fact]
		public void TypingFindsTheStartOfAWordAndAnEmptyFieldShowsTheTabAgain()
		{
			Tap("/SolarWalkUI/SearchButton");
			Type("Mar");
			Assert.Contains("Mars", Rows());
			Assert.DoesNotContain("Saturn", Rows());
			Type("ars");
			Assert.DoesNotContain("Mars", Rows());
			// Clearing the field must bring the tab's full list back, with Sun first.
			Type("");
			Assert.Equal("Sun", Rows()[0]);
			Assert.NotNull(GameObject.Find("/PanelManager/SearchView/SearchTab"));
		}

		[Fact]
		public void ARowReusedForABodyWithAnIconShowsTheIcon()
		{
			// The 48 by 48 texture is registered under the Venus icon's resource path before the
			// scene is loaded again, so rows built by that load can find the icon.
			Player.RegisterView("Textures/Interface/Search/Planets/Venussmall", () => new Texture2D(48, 48));
			UnityEngine.SceneManagement.SceneManager.LoadScene("Solar Walk");
			start.Frames(150);
			Tap("/SolarWalkUI/SearchButton");
			Type("Venus");
			Assert.True(Row("Venus").transform.Find("icon").gameObject.activeSelf);
		}

		[Fact]
		public void ABodyChosenInTheSearchIsSelectedAndThePanelCloses()
		{
			Tap("/SolarWalkUI/SearchButton");
			Type("Mar");
			Tap(Row("Mars"));
			Assert.False(IsOpen(PanelType.Search));
			Assert.Equal("Mars", Selected.name);
		}

		[Theory]
		[InlineData("Mars", new[] { "Phobos", "Deimos" })]
		[InlineData("Pluto", new[] { "Charon" })]
		public void AGroupOpensItsChildrenAndAChildIsSelected(string group, string[] children)
		{
			Tap("/SolarWalkUI/SearchButton");
			// A group's SatellitesButton opens the child list, and the navigation bar shows the
			// group's name.
			Tap(Row(group).transform.Find("SatellitesButton").gameObject);
			Assert.Equal(children, Rows("ChildList"));
			Assert.Equal(group, GameObject.Find("/PanelManager/SearchView/NavigationBar/Title").GetComponent<SpriteText>().Text);
			Tap(Row(children.Last(), "ChildList"));
			Assert.Equal(children.Last(), Selected.name);
		}

		[Fact]
		public void AStarFromTheStarsTabIsSelected()
		{
			Tap("/SolarWalkUI/SearchButton");
			Tap("/PanelManager/SearchView/SearchTab/StarButton");
			Assert.Equal("Sirius", Rows()[0]);
			Tap(Row("Vega"));
			Assert.True(Selected.IsStar);
			// A star chosen from the list is selected under a numbered object name, not its
			// display title.
			Assert.Equal("star5", Selected.name);
		}

		[Fact]
		public void ALockedSatelliteOpensTheUpgradeScreenWhereBuyingAnswersNotBought()
		{
			Tap("/SolarWalkUI/SearchButton");
			Tap("/PanelManager/SearchView/SearchTab/MissionButton");
			Tap(Row("International Space Station"));
			Assert.True(IsOpen(PanelType.NagScreen));
			Assert.Equal("$1.99", GameObject.Find("/PanelManager/NagScreen/NagListItemWithButtons/Button1/label").GetComponent<SpriteText>().Text);
			// Tapping the buy button with no approval given leaves the upgrade screen open, the
			// item not installed and the selection still on Saturn.
			Tap("/PanelManager/NagScreen/NagListItemWithButtons/Button1");
			Assert.True(IsOpen(PanelType.NagScreen));
			Assert.False(StoreProvider.Instance.ItemInstalled("Satellites"));
			Assert.Equal("Saturn", Selected.name);
		}

		[Fact]
		public void ABoughtSatelliteIsSelectedFromTheMissionsTab()
		{
			Tap("/SolarWalkUI/SearchButton");
			Tap("/PanelManager/SearchView/SearchTab/MissionButton");
			Tap(Row("International Space Station"));
			// The purchase is approved before the buy tap, so this time buying closes the upgrade
			// screen.
			Billing.ApprovePurchase(StoreProvider.FullProduct);
			Tap("/PanelManager/NagScreen/NagListItemWithButtons/Button1");
			Assert.False(IsOpen(PanelType.NagScreen));
			Tap(Row("International Space Station"));
			Assert.False(IsOpen(PanelType.Search));
			// Once bought, the satellite is selected under its catalogue number.
			Assert.Equal("25544", Selected.name);
		}

		// Info

		[Fact]
		public void TheInfoButtonShowsTheSelectedBodysTitleAndFacts()
		{
			// This tap runs 70 frames instead of the default 20 before the panel is checked.
			Tap("/SolarWalkUI/DynamicLabel/RightButton", 70);
			Assert.True(IsOpen(PanelType.Info));
			Assert.Equal("Saturn", GameObject.Find("/PanelManager/InfoView/Title").GetComponent<SpriteText>().Text);
			Assert.Contains("rings", GameObject.Find("/PanelManager/InfoView/Text").GetComponent<SpriteText>().Text);
			Back();
			Assert.False(IsOpen(PanelType.Info));
			// Closing the panel must also move the solar system out of its info state.
			Assert.NotEqual(SolarSystem.State.InfoScreen, SolarSystem.Instance.CurrentState);
		}

		// Back key and lists

		[Theory]
		[InlineData(null)]
		[InlineData("/PanelManager/NagScreen/NavigationBar/BackButton")]
		public void TheBackKeyOrBackButtonClosesTheTopPanelOnly(string backButton)
		{
			// The back key with no panel open must leave the selection as it was.
			Back();
			Assert.Equal("Saturn", Selected.name);
			Tap("/SolarWalkUI/SearchButton");
			Tap("/PanelManager/SearchView/SearchTab/MissionButton");
			Tap(Row("International Space Station"));
			// The null case uses the hardware back key, and the other case taps the upgrade
			// screen's own back button.
			if (backButton == null)
				Back();
			else
				Tap(backButton);
			Assert.False(IsOpen(PanelType.NagScreen));
			Assert.True(IsOpen(PanelType.Search));
			Back();
			Assert.False(IsOpen(PanelType.Search));
		}

		[Fact]
		public void AScrolledListReusesItsRows()
		{
			Tap("/SolarWalkUI/SearchButton");
			Tap("/PanelManager/SearchView/SearchTab/StarButton");
			// Each row object is mapped to the title it shows before the scroll.
			Dictionary<GameObject, string> before = Titles("CommonList").ToDictionary(t => t.transform.parent.gameObject, t => t.Text);
			Play("drag 512 200 512 500 10");
			List<SpriteText> after = Titles("CommonList").ToList();
			Assert.NotEqual("Sirius", after[0].Text);
			// At least one row object that existed before now shows a different title, which shows
			// that rows are reused rather than created for new entries.
			Assert.Contains(after, t => before.ContainsKey(t.transform.parent.gameObject) && before[t.transform.parent.gameObject] != t.Text);
		}
	}
}
