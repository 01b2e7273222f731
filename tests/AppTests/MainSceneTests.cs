using System.Linq;
using Evrerel.Astronomy;
using UnityEngine;
using Xunit;

namespace AppTests
{
	public class MainSceneTests
	{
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
				Assert.Equal(4, start.Count("instance.currentStep"));
				Assert.False(RunApplication.IsActive());
				Assert.Null(GameObject.Find("/RunApplication"));
				Assert.Equal("Saturn", SolarSystem.Instance.SelectedPlanet.name);
				var names = SolarSystem.Instance.AllPlanets.Select(p => p.name).ToList();
				Assert.Empty(Bodies.Except(names));
			}
		}

		[Fact]
		public void BodiesMoveAsTheirOrbitsAndTheTimeSpeedSay()
		{
			using (Start start = new Start())
			{
				start.Boot();
				start.Frames(150);
				TimeMachineManager.Now = false;
				TimeMachineManager.SetJDSpeedAndMode(2, 0);
				double jd = TimeMachineManager.JD;
				start.Frames(30);
				Assert.InRange(TimeMachineManager.JD - jd, 1.9, 2.1);
				Planet saturn = SolarSystem.Instance.saturn, sun = SolarSystem.Instance.sun;
				Vector3 seen = saturn.LastPosition - sun.LastPosition;
				Vector3 expected = PrimaryPlanets.saturn.GetPosition(TimeMachineManager.JD);
				Assert.True(Vector3.Angle(seen, expected) < 0.1f);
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
				Player.Run(new string[0]);
				string[] lines = PlayerPrefs.GetString("CurrentState").Split('\n');
				Assert.Equal("Mars", lines[0].Trim());
				Assert.True(lines.Length >= 17);
				UnityEngine.SceneManagement.SceneManager.LoadScene("Solar Walk");
				start.Frames(60);
				Assert.Equal("Mars", SolarSystem.Instance.SelectedPlanet.name);
			}
		}
	}
}
