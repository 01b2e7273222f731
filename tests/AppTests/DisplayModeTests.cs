/*
 * Each test boots, runs 150 frames so the main scene and its cameras exist, and then sets the
 * static display mode. It reads the rig back through the solar system singleton's camera manager
 * or by object name. The checks cover each eye's culling mask, which cameras are enabled, the
 * shader variant each eye draws with, and that no switch logs an exception.
 */
using Evrerel.SolarWalk;
using UnityEngine;
using Xunit;

namespace AppTests
{
	/// <summary>
	/// The display mode saved in settings: each mode builds its camera rig on the next frame and removes the one before.
	/// </summary>
	public class DisplayModeTests
	{
		/// <summary>
		/// Looked up on every use, because each test builds a new scene and with it a new camera
		/// manager.
		/// </summary>
		static CameraManager Cameras
		{
			get { return SolarSystem.Instance.SolarCameraManager; }
		}

		/// <summary>
		/// Two frames cover the frame on which the new rig is built, so the asserts after a switch
		/// see the finished rig.
		/// </summary>
		static void Switch(Start start, States.DisplayMode mode)
		{
			States.displayMode = mode;
			start.Frames(2);
		}

		[Fact]
		public void AnaglyphBuildsTheTwoEyeCamerasWithTheirShadersAndPlainRemovesThem()
		{
			using (Start start = new Start())
			{
				start.Boot();
				start.Frames(150);
				Planet earth = SolarSystem.Instance.earth;
				// The shader name is taken before any switch, so the test can check that Plain
				// gives Earth back the material it started with.
				string shader = earth.MainMaterial.shader.name;
				Switch(start, States.DisplayMode.Anaglyph);
				// Each eye camera draws only its own layer, 20 for the left eye and 21 for the
				// right.
				Assert.Equal(1 << 20, GameObject.Find("MainCameraAnaglyphLeft").GetComponent<Camera>().cullingMask);
				Assert.Equal(1 << 21, GameObject.Find("MainCameraAnaglyphRight").GetComponent<Camera>().cullingMask);
				Assert.False(Cameras.MainCamera.enabled);
				Assert.EndsWith("_L", earth.MainMaterial.shader.name);
				Assert.EndsWith("_R", earth.MainMaterialRight.shader.name);
				Switch(start, States.DisplayMode.Plain);
				Assert.Null(GameObject.Find("MainCameraAnaglyphLeft"));
				Assert.Null(GameObject.Find("MainCameraAnaglyphRight"));
				Assert.True(Cameras.MainCamera.enabled);
				Assert.Equal(shader, earth.MainMaterial.shader.name);
				// Any exception logged during the switches fails the test, even when the asserts
				// above pass.
				Assert.Equal(0, start.Count("Exception"));
			}
		}

		[Fact]
		public void WithoutBlurTheAnaglyphEyeCamerasDrawThemselves()
		{
			// UseBlur is static and outlives this test, so the old value is restored in finally
			// even when an assert throws.
			int blur = FeaturesAvailability.UseBlur;
			FeaturesAvailability.UseBlur = 0;
			try
			{
				using (Start start = new Start())
				{
					start.Boot();
					start.Frames(150);
					Switch(start, States.DisplayMode.Anaglyph);
					Assert.True(GameObject.Find("MainCameraAnaglyphLeft").GetComponent<Camera>().enabled);
					Assert.True(GameObject.Find("MainCameraAnaglyphRight").GetComponent<Camera>().enabled);
				}
			}
			finally
			{
				FeaturesAvailability.UseBlur = blur;
			}
		}

		[Fact]
		public void EachModeReplacesTheRigBeforeIt()
		{
			using (Start start = new Start())
			{
				start.Boot();
				start.Frames(150);
				Switch(start, States.DisplayMode.StereoTV);
				Assert.True(Cameras.IsStereoTV);
				Assert.Equal(1 << LayerMask.NameToLayer("HudL"), Cameras.Hud.Left.cullingMask);
				Assert.Equal(1 << LayerMask.NameToLayer("HudR"), Cameras.Hud.Right.cullingMask);
				Assert.NotNull(Cameras.Main.Left.GetComponent<SunSurfaceEffect>());
				Switch(start, States.DisplayMode.Anaglyph);
				Assert.False(Cameras.IsStereoTV);
				Assert.Null(Cameras.Main.Left);
				Assert.NotNull(GameObject.Find("MainCameraAnaglyphLeft"));
				Switch(start, States.DisplayMode.StereoTV);
				Assert.Null(GameObject.Find("MainCameraAnaglyphLeft"));
				Assert.NotNull(Cameras.Main.Left);
				Switch(start, States.DisplayMode.Plain);
				Assert.Equal(0, start.Count("Exception"));
			}
		}

		/// <summary>
		/// UpdateDisplayMode is called directly instead of running frames, so the projection
		/// matrices are read right after the eye cameras are made, before any later frame could set
		/// them again.
		/// </summary>
		[Fact]
		public void StereoTvGivesItsNewEyeCamerasTheSmallFrustumAsItTurnsOn()
		{
			using (Start start = new Start())
			{
				start.Boot();
				start.Frames(150);
				States.displayMode = States.DisplayMode.StereoTV;
				SolarSystem.Instance.UpdateDisplayMode();
				// The new left and right eye cameras must take the star camera's projection
				// matrix.
				Assert.Equal(Cameras.StarCamera.projectionMatrix, Cameras.Main.Left.projectionMatrix);
				Assert.Equal(Cameras.StarCamera.projectionMatrix, Cameras.Main.Right.projectionMatrix);
			}
		}

		[Fact]
		public void AFisheyeRigOnAnObjectWithoutACameraRunsItsFrames()
		{
			using (Start start = new Start())
			{
				start.Boot();
				// The rig is put on a bare GameObject that has no Camera, and two frames of its
				// updates must run without an exception.
				new GameObject("Fisheye").AddComponent<FisheyeCameras>();
				start.Frames(2);
				Assert.Equal(0, start.Count("Exception"));
			}
		}

		/// <summary>
		/// No ExternalDisplay.Connect happens here, so StereoTV is turned on and off with no
		/// display ever attached.
		/// </summary>
		[Fact]
		public void StereoTvTurnsOffWithNoExternalScreenEverConnected()
		{
			using (Start start = new Start())
			{
				start.Boot();
				start.Frames(150);
				Switch(start, States.DisplayMode.StereoTV);
				Switch(start, States.DisplayMode.Plain);
				Assert.Equal(0, start.Count("Exception"));
				Assert.False(Cameras.IsStereoTV);
				Assert.Null(Cameras.Main.Left);
				// Turning StereoTV off must also destroy the left eye object by name, not just
				// drop the manager's reference.
				Assert.Null(GameObject.Find("MainCameraLeft"));
				Assert.True(Cameras.MainCamera.enabled);
				Assert.True(Cameras.SkyCamera.enabled);
			}
		}
	}
}
