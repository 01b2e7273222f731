/*
 * Opens a 3D scene the way a search choice does and checks its overlay, info panel and closing.
 * OpenScene boots, selects Mars, picks the days unit in the time controls, chooses "Scene4",
 * writes the given input lines ("frame command args") to a file and runs the player to frame 400.
 * Scene tests split the log on "[dump frame ", so dumps[1] is the first dump and dumps[0] is
 * everything before it. Closing must bring back the view and time unit saved before the scene
 * opened.
 */
using System.IO;
using UnityEngine;
using Xunit;

namespace AppTests
{
	public class SceneTests
	{
		/// Boots, leaves Mars selected and days chosen in the time controls, chooses the scene as search does, then
		/// plays the input lines (frames from 180).
		static void OpenScene(Start start, params string[] input)
		{
			start.Boot();
			start.Frames(150);
			SolarSystem.Instance.SetSelectedPlanet(SolarSystem.Instance.mars, false, false);
			// The Days check box is clicked directly, and the close test later expects time unit
			// 2.
			SolarWalkUI.Instance.timeManager.timePicker.GetChild<Evrerel.Interface.CheckBox>("Days").OnClick(Vector2.zero);
			start.Frames(30);
			SolarSystem.Instance.SatelliteSelectedFromSearch("Scene4");
			string file = Path.Combine(Application.DataRoot, "input.txt");
			File.WriteAllLines(file, input);
			Player.Run(new[] { "--frames", "400", "--input", file });
		}

		[Fact]
		public void ChoosingTheSceneSavesTheViewAndOpensItWithItsTitleAndInfo()
		{
			using (Start start = new Start())
			{
				// The tap at 650, 32 opens the info panel after the first dump, and the back at
				// 220 closes it before the third.
				OpenScene(start, "190 dump", "195 tap 650 32", "215 dump", "220 back", "245 dump", "399 quit");
				Assert.StartsWith("Mars", PlayerPrefs.GetString("CurrentState"));
				string log = start.Log;
				// The blank scene must load before Scene4.
				Assert.True(log.IndexOf("Loading scene \"SceneBlank\"") < log.IndexOf("Loading scene \"Scene4\""));
				string[] dumps = log.Split("[dump frame ");
				Assert.Contains("/SceneInterface/DynamicLabel(Clone)/Caption (0.000, -352.000, 0.000) \"Lunar Roving Vehicle\"", dumps[1]);
				Assert.Contains("/InfoView/Title (0.000, 362.000, 0.000) \"Lunar Roving Vehicle\"", dumps[2]);
				Assert.Contains("\"The Lunar Roving Vehicle was", dumps[2]);
				// The close button is hidden while the info panel is open and returns after back.
				Assert.DoesNotContain("/SceneInterface/CloseButton", dumps[2]);
				Assert.DoesNotContain("/InfoView", dumps[3]);
				Assert.Contains("/SceneInterface/CloseButton", dumps[3]);
			}
		}

		[Fact]
		public void ATapHidesTheOverlayAndTheNextTouchBringsItBack()
		{
			using (Start start = new Start())
			{
				// Both taps are at the centre of a 1024x768 screen: the first hides the overlay,
				// the second brings it back.
				OpenScene(start, "195 tap 512 384", "220 dump", "225 tap 512 384", "250 dump", "399 quit");
				string[] dumps = start.Log.Split("[dump frame ");
				Assert.DoesNotContain("/SceneInterface/CloseButton", dumps[1]);
				Assert.DoesNotContain("/SceneInterface/DynamicLabel", dumps[1]);
				Assert.Contains("/SceneInterface/CloseButton", dumps[2]);
				Assert.Contains("\"Lunar Roving Vehicle\"", dumps[2]);
			}
		}

		[Fact]
		public void CloseFadesOutAndBringsBackTheSavedView()
		{
			using (Start start = new Start())
			{
				// The tap at 22, 736 hits the close button; the dump at 210 catches the fade in
				// progress.
				OpenScene(start, "195 tap 22 736", "210 dump", "399 quit");
				Assert.Contains("/iTween Camera Fade", start.Log.Split("[dump frame ")[1]);
				// Solar Walk must load again after Scene4, with Mars and the days unit restored
				// from the saved view.
				Assert.True(start.Log.LastIndexOf("Loading scene \"Solar Walk\"") > start.Log.IndexOf("Loading scene \"Scene4\""));
				Assert.Null(GameObject.Find("/SceneInterface"));
				Assert.Equal("Mars", SolarSystem.Instance.SelectedPlanet.name);
				Assert.Equal(2, TimeMachineManager.SelectedTimeUnit);
			}
		}

		[Fact]
		public void AnUnknownSceneNameLogsAnErrorAndOpensNothing()
		{
			using (Start start = new Start())
			{
				start.Boot();
				start.Frames(150);
				// An unknown name must only log an error; three frames give the load attempt time
				// to fail.
				SolarSystem.Instance.Show3dScene("Scene9");
				start.Frames(3);
				SolarSystem.currentSceneName = "Scene4";
				Assert.Contains("Scene 'Scene9' couldn't be loaded", start.Log);
				Assert.Null(GameObject.Find("/SceneInterface"));
			}
		}
	}
}
