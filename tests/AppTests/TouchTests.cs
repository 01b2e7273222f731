/*
 * Plays touch gestures through Player from an input file and checks how SolarSystem and its
 * CameraManager respond. Play shifts each line's leading frame offset onto the next frame. Tap
 * turns a body's world position, or an interface object's position, into screen coordinates. Boot
 * and BootOn give each test a fresh scene with a chosen selection. The later tests drive the view
 * mode, the info screen, the interior and the atlas, both by direct calls and by taps.
 */
using System.IO;
using System.Linq;
using Evrerel.Interface;
using Evrerel.SolarWalk;
using Evrerel.Space.Planets;
using UnityEngine;
using Xunit;

namespace AppTests
{
	/// <summary>
	/// Touch on the solar system, played as input-file commands: tap, drag, fling and pinch; then the view modes and
	/// the info screen with its interior and atlas.
	/// </summary>
	public class TouchTests
	{
		/// Runs input-file lines whose frames count from the next frame, and stops after `frames` frames.
		static void Play(int frames, params string[] lines)
		{
			int at = Time.frameCount + 1;
			string path = Path.Combine(Application.DataRoot, "input.txt");
			// Each line must start with a frame offset and a space. With Time.frameCount at 300,
			// at is 301 and "5 drag ..." is written as "306 drag ...". The same file is
			// overwritten on each call.
			File.WriteAllLines(path, lines.Select(l => (at + int.Parse(l.Split(' ')[0])) + l.Substring(l.IndexOf(' '))));
			// Stops at at plus frames, so Play(2, ...) called at frame 300 ends at frame 303.
			Player.Run(new[] { "--frames", (at + frames).ToString(), "--input", path });
		}

		static string Tap(Planet body)
		{
			// Unity puts the screen point's origin at the bottom left; the depth in z is dropped.
			Vector3 p = SolarSystem.Instance.SolarCameraManager.MainCamera.WorldToScreenPoint(body.LastPosition);
			return "0 tap " + p.x + " " + p.y;
		}

		/// A tap at the place that dump shows for an interface object.
		static string Tap(GameObject control)
		{
			Vector3 p = control.transform.position;
			// Positions here count from the screen's centre, so half the screen is added: a
			// control at (0, 0) on a 1024 by 768 screen is tapped at 512 384.
			return "0 tap " + (p.x + Screen.width / 2) + " " + (p.y + Screen.height / 2);
		}

		/// The row of the info screen's list of the atlas's places with that title.
		static GameObject Place(string title)
		{
			// First throws when no row bears that title.
			return GameObject.Find("/PanelManager/InfoView/AtlasList").GetComponentsInChildren<SpriteText>().First(t => t.Text == title).gameObject;
		}

		/// MouseManager's registry is static and outlives a test's scene, as a process would not; each test starts it empty.
		static SolarSystem Boot(Start start)
		{
			MouseManager.UnregisterAll();
			start.Boot();
			start.Frames(150);
			return SolarSystem.Instance;
		}

		static SolarSystem BootOn(Start start, string body)
		{
			SolarSystem solarSystem = Boot(start);
			solarSystem.SetSelectedPlanet(solarSystem.GetPlanetByName(body), false, false);
			start.Frames(10);
			return solarSystem;
		}

		[Fact]
		public void ATapOnABodySelectsItAndTheCameraFliesThere()
		{
			using (Start start = new Start())
			{
				SolarSystem solarSystem = Boot(start);
				Play(2, Tap(solarSystem.mars));
				Assert.Equal("Mars", solarSystem.SelectedPlanet.name);
				// The tap starts a camera animation. 90 frames later Mars sits at the centre, at
				// 512 by 384 within a pixel, at OptimalDistance.
				Assert.True(SolarSystem.CameraAnimatorPending);
				start.Frames(90);
				Vector3 seen = solarSystem.SolarCameraManager.MainCamera.WorldToScreenPoint(solarSystem.mars.LastPosition);
				Assert.InRange(seen.x, 511, 513);
				Assert.InRange(seen.y, 383, 385);
				Assert.Equal(solarSystem.SolarCameraManager.OptimalDistance, solarSystem.SolarCameraManager.Distance, 3);
			}
		}

		[Fact]
		public void EmptySpaceOrALockedBodyKeepsTheSelection()
		{
			using (Start start = new Start())
			{
				SolarSystem solarSystem = BootOn(start, "Earth");
				Play(2, "0 tap 900 700");
				// The tap in empty space still reaches SolarSystem.OnClick but keeps Earth
				// selected; the locked body 25544 below does the same.
				Assert.Equal(1, start.Count("SolarSystem.OnClick"));
				Assert.Equal("Earth", solarSystem.SelectedPlanet.name);
				Play(2, Tap(solarSystem.GetPlanetByName("25544")));
				Assert.Equal(2, start.Count("SolarSystem.OnClick"));
				Assert.Equal("Earth", solarSystem.SelectedPlanet.name);
			}
		}

		[Fact]
		public void DragOrbitsTheSelectionAndAFlingKeepsTurningThenSlows()
		{
			using (Start start = new Start())
			{
				SolarSystem solarSystem = BootOn(start, "Mars");
				CameraManager camera = solarSystem.SolarCameraManager;
				float alpha = camera.Alpha, distance = camera.Distance;
				// This drag turns Alpha, keeps the distance to Mars' surface and leaves
				// _slideAngle at 0, so it makes no fling.
				Play(30, "0 drag 600 400 700 400 20");
				Assert.NotEqual(alpha, camera.Alpha, 2);
				Assert.Equal(distance, camera.Distance, 3);
				Assert.Equal(distance, (camera.MainPosition - solarSystem.mars.SurfaceTransform.position).magnitude, 3);
				Assert.Equal(0f, solarSystem._slideAngle);

				// This fling leaves a slide above 1. 30 frames later the camera is still turning,
				// and the slide has decayed to between 0.1 and half its first size.
				Play(5, "0 drag 600 400 760 400 3");
				float slide = Mathf.Abs(solarSystem._slideAngle);
				Assert.True(slide > 1);
				alpha = camera.Alpha;
				start.Frames(30);
				Assert.NotEqual(alpha, camera.Alpha, 2);
				Assert.InRange(Mathf.Abs(solarSystem._slideAngle), 0.1f, slide / 2);
			}
		}

		[Fact]
		public void APinchZoomsAndSpringsBackFromBeyondTheLimits()
		{
			using (Start start = new Start())
			{
				SolarSystem solarSystem = BootOn(start, "Mars");
				CameraManager camera = solarSystem.SolarCameraManager;
				float distance = camera.Distance;
				Play(20, "0 pinch 512 384 100 300 10");
				// The distance must be at least 10% closer but not below MinDistance.
				Assert.InRange(camera.Distance, camera.MinDistance, distance * 0.9f);

				Play(12, "0 pinch 512 384 100 900 12");
				float closest = camera.Distance;
				// Distance is sampled on every frame for 90 frames to catch the lowest point of
				// the overshoot. It must reach 97% to 99.9% of MinDistance and then settle back on
				// it.
				for (int i = 0; i < 90; i++)
				{
					start.Frames(1);
					closest = Mathf.Min(closest, camera.Distance);
				}
				Assert.InRange(closest, camera.MinDistance * 0.97f, camera.MinDistance * 0.999f);
				Assert.Equal(camera.MinDistance, camera.Distance, 3);
			}
		}

		[Fact]
		public void TheViewModeToggleAnimatesToOrreryAndBackAndIsSaved()
		{
			using (Start start = new Start())
			{
				SolarSystem solarSystem = BootOn(start, "Mars");
				Planet mars = solarSystem.mars, moon = solarSystem.moon;
				float screenSize = mars.PlanetScreenSize;
				solarSystem.ToggleViewMode();
				start.Frames(30);
				// Midway, after 30 of the 70 frames, the radius lies between 1.5 times the real
				// radius and 90% of its orrery size.
				Assert.Equal(SolarSystem.State.TurnOrreryOn, solarSystem.CurrentState);
				Assert.InRange(mars.Radius, mars.RealRadius * 1.5f, mars.RealRadius * mars.MultRadius * 0.9f);
				start.Frames(40);
				Assert.Equal(SolarSystem.State.OrreryMode, solarSystem.CurrentState);
				Assert.Equal(mars.MultRadius * mars.RealRadius, mars.Radius);
				Assert.Equal(mars.MultOrbit, mars.LocalMultiplier);
				Assert.Equal(mars.BaseGlobalMultiplier, mars.GlobalMultiplier);
				Assert.Equal(0f, moon.GlobalMultiplier);
				// Mars keeps its screen size to three decimals through the change, while the
				// Moon's GlobalMultiplier goes to 0.
				Assert.Equal(screenSize, mars.PlanetScreenSize, 3);
				Assert.True(States.isOrreryMode);
				// The mode is kept both in States and in PlayerPrefs as isOrreryMode.
				Assert.Equal(1, PlayerPrefs.GetInt("isOrreryMode"));

				solarSystem.ToggleViewMode();
				start.Frames(70);
				Assert.Equal(SolarSystem.State.ProportionalMode, solarSystem.CurrentState);
				Assert.Equal(mars.RealRadius, mars.Radius);
				Assert.Equal(mars.BaseMultOrbit, mars.LocalMultiplier);
				Assert.Equal(1f, moon.GlobalMultiplier);
				Assert.Equal(screenSize, mars.PlanetScreenSize, 3);
				Assert.Equal(0, PlayerPrefs.GetInt("isOrreryMode"));
			}
		}

		[Fact]
		public void TheInfoScreenOpensTheCutAwayAndClosesBackToTheView()
		{
			using (Start start = new Start())
			{
				SolarSystem solarSystem = BootOn(start, "Moon");
				CameraManager camera = solarSystem.SolarCameraManager;
				float distance = camera.Distance;
				solarSystem.InfoAppear(true);
				start.Frames(50);
				Assert.Equal(SolarSystem.State.InfoScreen, solarSystem.CurrentState);
				// The camera comes to the distance that GetDistanceToObjectByScreenSize gives for
				// 0.8 and the Moon's radius.
				Assert.Equal(camera.GetDistanceToObjectByScreenSize(0.8f, solarSystem.moon.Radius), camera.Distance, 4);

				Play(90, Tap(GameObject.Find("/PanelManager/InfoView/Interior")));
				// The Interior control toggles a dissection(Clone) child under the Moon's
				// TiltTransform; each change is given 90 frames.
				Assert.NotNull(solarSystem.moon.TiltTransform.Find("dissection(Clone)"));
				Play(90, Tap(GameObject.Find("/PanelManager/InfoView/Interior")));
				Assert.Null(solarSystem.moon.TiltTransform.Find("dissection(Clone)"));

				solarSystem.InfoAppear(false);
				start.Frames(60);
				Assert.Equal(SolarSystem.State.ProportionalMode, solarSystem.CurrentState);
				// Closing the info screen returns to ProportionalMode at the distance held before
				// it opened.
				Assert.Equal(distance, camera.Distance, 4);
			}
		}

		[Fact]
		public void TheAtlasShowsNamedPlacesOnTheMoonInTheInfoScreen()
		{
			using (Start start = new Start())
			{
				SolarSystem solarSystem = BootOn(start, "Moon");
				Planet moon = solarSystem.moon;
				solarSystem.InfoAppear(true);
				start.Frames(50);
				Play(60, Tap(GameObject.Find("/PanelManager/InfoView/Atlas")));
				POIItem[] shown = moon.POIs.GetComponentsInChildren<POIItem>().Where(p => p.gameObject.activeInHierarchy).ToArray();
				// Atlas shows the Moon's POIItems, each named and labelled with its place.
				Assert.Contains(shown, p => p.name == "Mare Crisium" && p.spriteText.Text == "Mare Crisium");
				Play(2, Tap(Place("Craters")));
				// Picking the Craters category and then Tycho turns the view until Tycho's
				// direction is within 3.5 degrees of the camera after 120 frames.
				Play(120, Tap(Place("Tycho")));
				PlanetAtlas atlas = moon.atlas;
				FeatureData tycho = atlas.GetFeatureDataByName("Tycho");
				Vector3 toCamera = solarSystem.SolarCameraManager.MainPosition - moon.SurfaceTransform.position;
				Assert.InRange(Vector3.Angle(moon.SurfaceTransform.TransformDirection(tycho.loc), toCamera), 0, 3.5f);
				Play(2, Tap(GameObject.Find("/PanelManager/InfoView/Atlas")));
				// A second tap on Atlas hides every POIItem.
				Assert.DoesNotContain(moon.POIs.GetComponentsInChildren<POIItem>(), p => p.gameObject.activeInHierarchy);

				Assert.Equal(20, atlas.FeatureDataCount);
				Assert.Equal(-43.3f, tycho.lat, 3);
				Assert.Equal(-11.2f, tycho.lon, 3);
				Assert.Equal(85f / (moon.Radius * 6371), tycho.drawSize, 5);
				Assert.Equal("Craters", atlas.GetCategoryByIndex(tycho.kind).name);
				// An unknown name returns a value whose name is null rather than throwing.
				Assert.Null(atlas.GetFeatureDataByName("Nowhere").name);
				foreach (string body in new[] { "Mars", "Venus", "Earth" })
					Assert.True(solarSystem.GetPlanetByName(body).atlas.FeatureDataCount > 10);

				// A body with no atlas file gets an empty atlas.
				PlanetAtlas none = new PlanetAtlas();
				none.LoadAtlas(solarSystem.GetPlanetByName("Jupiter"));
				Assert.Equal(0, none.FeatureDataCount);
				// UpdatePOIItems must also run when there are no features.
				none.UpdatePOIItems();
			}
		}
	}
}
