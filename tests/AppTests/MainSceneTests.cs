/*
 * Boots the main scene through Start and checks what the launch leaves behind: the selected body,
 * the loaded bodies and stars, the time machine driving orbits, culture-independent star parsing,
 * texture blurring and the saved view. Each scene test boots and then runs 150 frames so the
 * launch sequence has finished before anything is asserted. The tests treat 30 frames as one
 * second: at JD speed 2 they expect the Julian date to gain about 2. The using block disposes each
 * Start, so no state carries from one test to the next.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Evrerel;
using Evrerel.Astronomy;
using UnityEngine;
using Xunit;

namespace AppTests
{
	public class MainSceneTests
	{
		/// <summary>
		/// Bodies expected among the loaded planets, with the numeric and underscored names exactly
		/// as the scene names them; only presence is checked, so order and any extra bodies do not
		/// matter.
		/// </summary>
		static readonly string[] Bodies = { "Sun", "Mercury", "Venus", "Earth", "Moon", "Mars", "Phobos", "Deimos", "Jupiter", "Io", "Europa",
			"Ganymede", "Callisto", "Saturn", "Mimas", "Enceladus", "Tethys", "Dione", "Rhea", "Titan", "Hyperion", "Iapetus", "Uranus",
			"Miranda", "Ariel", "Umbriel", "Titania", "Oberon", "Neptune", "Triton", "Larissa", "Proteus", "Nereid", "Pluto", "Charon",
			"25544", "33504", "Ceres", "Eris", "1P_Halley" };

		[Fact]
		public void BootEndsOnSaturnWithEveryBody()
		{
			using (Start start = new Start())
			{
				start.Boot();
				start.Frames(150);
				// Count is asked for the log text "instance.currentStep"; the boot must produce
				// exactly four of them.
				Assert.Equal(4, start.Count("instance.currentStep"));
				Assert.False(RunApplication.IsActive());
				// GameObject.Find returns null once the launch object is destroyed, so launching
				// must leave nothing behind.
				Assert.Null(GameObject.Find("/RunApplication"));
				Assert.Equal("Saturn", SolarSystem.Instance.SelectedPlanet.name);
				var names = SolarSystem.Instance.AllPlanets.Select(p => p.name).ToList();
				// Except yields the expected names that are missing from the scene, so an empty
				// result means every body loaded.
				Assert.Empty(Bodies.Except(names));
				// The star at index 1 stores its point colour as bytes; dividing each channel by
				// 255 maps it to Unity's 0..1 range (255 becomes 1.0), and the caption colour must
				// match exactly.
				ColorByte sirius = SolarSystem.Instance.pointsManager.starsPointsData.Colors[1];
				Assert.Equal(new Color(sirius.r / 255f, sirius.g / 255f, sirius.b / 255f), SolarSystem.Instance.AllStars[1].CaptionColor);
			}
		}

		[Fact]
		public void BodiesMoveAsTheirOrbitsAndTheTimeSpeedSay()
		{
			using (Start start = new Start())
			{
				start.Boot();
				start.Frames(150);
				// Now is switched off first so the time machine stops following the clock and
				// obeys the speed set next.
				TimeMachineManager.Now = false;
				TimeMachineManager.SetJDSpeedAndMode(2, 0);
				double jd = TimeMachineManager.JD;
				start.Frames(30);
				// The 0.1 tolerance absorbs frame granularity around the expected gain of 2.
				Assert.InRange(TimeMachineManager.JD - jd, 1.9, 2.1);
				Planet saturn = SolarSystem.Instance.saturn, sun = SolarSystem.Instance.sun;
				// Subtracting the Sun's position removes the scene's shifting origin, and
				// comparing only the angle (Vector3.Angle is in degrees) ignores any uniform scale
				// between scene units and the orbit model.
				Vector3 seen = saturn.LastPosition - sun.LastPosition;
				Vector3 expected = PrimaryPlanets.saturn.GetPosition(TimeMachineManager.JD);
				Assert.True(Vector3.Angle(seen, expected) < 0.1f);

				// Selecting Titan keeps Saturn's system at the origin, and the Sun where the frame put it.
				TimeMachineManager.SetJDSpeedAndMode(0, 0);
				// With speed 0 the two frames let positions settle without drifting before the
				// reference is taken.
				start.Frames(2);
				Vector3 sunAt = sun.LastPosition;
				SolarSystem.Instance.SetSelectedPlanet(SolarSystem.Instance.GetPlanetByName("Titan"), false, false);
				// The tolerance is relative: with the Sun 1000 units from the origin the allowed
				// movement is 0.1 units.
				Assert.True((sun.LastPosition - sunAt).magnitude < 1e-4f * sunAt.magnitude);
			}
		}

		[Fact]
		public void StarsReadTheSameOnACultureWithADecimalComma()
		{
			// _starInfos is the private static cache behind StarInfos; setting it to null forces
			// the next read to parse the star data again under the current culture.
			FieldInfo cache = typeof(PlanetLoader).GetField("_starInfos", BindingFlags.NonPublic | BindingFlags.Static);
			CultureInfo culture = CultureInfo.CurrentCulture;
			try
			{
				CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
				cache.SetValue(null, null);
				// The first read is made under the invariant culture, so it serves as the
				// reference for the comma-decimal read that follows.
				StarInfo vega = PlanetLoader.StarInfos[5];
				CultureInfo.CurrentCulture = new CultureInfo("de-DE");
				cache.SetValue(null, null);
				Assert.Equal(vega.Position, PlanetLoader.StarInfos[5].Position);
				Assert.Equal(vega.Radius, PlanetLoader.StarInfos[5].Radius);
			}
			finally
			{
				// Restoring the culture and clearing the cache again keeps later tests from seeing
				// stars parsed under the test's culture.
				CultureInfo.CurrentCulture = culture;
				cache.SetValue(null, null);
			}
		}

		[Fact]
		public void APlanetWiderThanTheSunLeavesNoLightButNotLessThanNone()
		{
			Vector3 flare = Vector3.zero;
			// The test name gives the expectation: when the occluder is wider than the Sun the
			// light is exactly 0, held there rather than going negative.
			float light = PlanetUtils.CalculateSunIntersection(0.5f, new Vector3(0.3f, 0, 10), new Vector3(0, 0, 100), Vector3.zero, 100, 1, ref flare);
			Assert.Equal(0f, light);
		}

		[Fact]
		public void ABlurredTextureFromTheResourcesLetsTheSharpOneGo()
		{
			using (Start start = new Start())
			{
				start.Boot();
				start.Frames(150);
				SolarSystem.Instance.SetSelectedPlanet(SolarSystem.Instance.mars, false, false);
				start.Frames(30);
				// The sharp texture's path under streaming assets; at least one of the four sizes
				// must be cached after Mars is shown.
				string sharp = Path.Combine(Application.streamingAssetsPath, "ETCTextures/Main/Mars00");
				int[] sizes = { 256, 512, 1024, 2048 };
				Assert.Contains(sizes, size => TextureManager.Instance.GetTextureSimple(sharp, size) != null);
				// RegisterView supplies a texture for the blurred resource path, so the blurred
				// version is available when time starts running.
				Player.RegisterView("PlanetTextures/Main/Mars01", () => new Texture2D(256, 256));
				TimeMachineManager.Now = false;
				TimeMachineManager.SetJDSpeedAndMode(2, 0);
				start.Frames(30);
				Assert.Equal(1, SolarSystem.Instance.mars.BlurIndex);
				// Once the blurred texture is in use, no size of the sharp one may remain cached.
				Assert.DoesNotContain(sizes, size => TextureManager.Instance.GetTextureSimple(sharp, size) != null);
			}
		}

		[Fact]
		public void QuitSavesTheViewAndTheNextStartRestoresIt()
		{
			using (Start start = new Start())
			{
				start.Boot();
				start.Frames(150);
				SolarSystem.Instance.SetSelectedPlanet(SolarSystem.Instance.mars, false, false);
				start.Frames(30);
				Application.Quit();
				// After the quit, an empty-argument Run of the player comes before the saved state
				// is read.
				Player.Run(new string[0]);
				// CurrentState is stored as newline-separated lines; the first holds the selected
				// body's name and at least 17 lines must follow the quit.
				string[] lines = PlayerPrefs.GetString("CurrentState").Split('\n');
				Assert.Equal("Mars", lines[0].Trim());
				Assert.True(lines.Length >= 17);
				// Reloading the scene must read the state back and select Mars again.
				UnityEngine.SceneManagement.SceneManager.LoadScene("Solar Walk");
				start.Frames(60);
				Assert.Equal("Mars", SolarSystem.Instance.SelectedPlanet.name);
			}
		}
	}
}
