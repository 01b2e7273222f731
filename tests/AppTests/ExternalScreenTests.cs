/*
 * Tests the app while a second display is plugged in and pulled out. Run subscribes a recorder to
 * ExternalScreenChanged, boots, and passes the start and the list of recorded changes to the test.
 * Connecting routes the main and HUD cameras into a render texture the size of the display, and
 * disconnecting puts them back to the screen. The device keeps the interface camera and shows a
 * crop of that texture. Run always unplugs the display and unsubscribes, so static state does not
 * carry over into the next test.
 */
using System;
using System.Collections.Generic;
using Evrerel.SolarWalk;
using UnityEngine;
using Xunit;

namespace AppTests
{
	/// <summary>
	/// The second display stand-in plugged in and pulled out while the program runs.
	/// </summary>
	public class ExternalScreenTests
	{
		static CameraManager Cameras
		{
			get { return SolarSystem.Instance.SolarCameraManager; }
		}

		static void Run(Action<Start, List<bool>> test)
		{
			List<bool> changes = new List<bool>();
			Action<bool> record = changes.Add;
			// The subscription comes before booting, so a display connected before the first
			// frames is recorded as well.
			ExternalScreenManager.ExternalScreenChanged += record;
			using (Start start = new Start())
			{
				try
				{
					start.Boot();
					test(start, changes);
				}
				finally
				{
					// Unsubscribing comes first, so the disconnect below is not recorded, and the
					// one extra frame lets the app handle the disconnect before Start is disposed.
					ExternalScreenManager.ExternalScreenChanged -= record;
					ExternalDisplay.Disconnect();
					start.Frames(1);
				}
			}
		}

		[Fact]
		public void PluggingInRoutesTheCamerasToItsTextureAndPullingOutRestoresThem()
		{
			Run((start, changes) =>
			{
				start.Frames(150);
				ExternalDisplay.Connect(1920, 1080);
				start.Frames(1);
				Assert.Equal(new[] { true }, changes);
				RenderTexture texture = ExternalScreenManager.externalTexture;
				Assert.Equal(1920, texture.width);
				Assert.Same(texture, Cameras.MainCamera.targetTexture);
				Assert.Same(texture, Cameras.HudCamera.targetTexture);
				// The interface camera is left out of the routing and keeps drawing on the device.
				Assert.Null(Cameras.InterfaceCamera.targetTexture);
				Assert.Same(texture, ExternalScreenManager.deviceTextureScript.activeTexture);
				Assert.NotNull(GameObject.Find("ExternalCamera"));
				Assert.True(ExternalScreenManager.HasMultipleDisplays);
				// The centre of a 1024 by 768 device maps to the centre of the 1920 by 1080
				// display: (512, 384) becomes (960, 540).
				Assert.Equal(new Vector2(960, 540), ExternalScreenManager.ConvertPosition(new Vector2(512, 384)));
				ExternalDisplay.Disconnect();
				start.Frames(1);
				Assert.Equal(new[] { true, false }, changes);
				Assert.False(ExternalScreenManager.HasExternalTexture);
				Assert.Null(Cameras.MainCamera.targetTexture);
				Assert.Null(Cameras.HudCamera.targetTexture);
				Assert.Null(GameObject.Find("ExternalCamera"));
				Assert.Equal(0, start.Count("Exception"));
			});
		}

		[Fact]
		public void ADisplayPluggedInAtTheStartGetsTheMainSceneAndItsSavedStereoTv()
		{
			Run((start, changes) =>
			{
				// The display is connected and StereoTV is saved as the mode before any frame
				// runs, so both are present while the scene loads.
				ExternalDisplay.Connect(1280, 720);
				States.displayMode = States.DisplayMode.StereoTV;
				start.Frames(150);
				Assert.Equal(new[] { true }, changes);
				Assert.Same(ExternalScreenManager.externalTexture, Cameras.StarLabelCamera.targetTexture);
				// Each eye gets half the display's width: 1280 / 2 = 640.
				Assert.Equal(640, Cameras.Main.Left.targetTexture.width);
				States.displayMode = States.DisplayMode.Plain;
				start.Frames(2);
				Assert.Same(ExternalScreenManager.externalTexture, Cameras.MainCamera.targetTexture);
				Assert.Same(ExternalScreenManager.externalTexture, ExternalScreenManager.deviceTextureScript.activeTexture);
				Assert.Equal(0, start.Count("Exception"));
			});
		}

		[Fact]
		public void ATapOnALabelSelectsItsBodyThroughTheCropTheDeviceShows()
		{
			Run((start, changes) =>
			{
				ExternalDisplay.Connect(1920, 1080);
				start.Frames(150);
				// The device shows the display's texture cropped to its own 4:3: 1080 texture pixels in 768.
				Vector2 tap = (Vector2)GameObject.Find("/Sun/target").transform.position / (1080f / 768) + new Vector2(512, 384);
				// A drag that starts and ends at the same point stands for the tap.
				Input.Drag(tap, tap, 1);
				start.Frames(2);
				Assert.Equal("Sun", SolarSystem.Instance.SelectedPlanet.name);
			});
		}

		[Fact]
		public void StereoTvSplitsTheEyesOnTheDisplayAndEndsWhenItIsPulledOut()
		{
			Run((start, changes) =>
			{
				start.Frames(150);
				ExternalDisplay.Connect(1920, 1080);
				start.Frames(1);
				States.displayMode = States.DisplayMode.StereoTV;
				start.Frames(2);
				// The 1920-pixel display is split into eyes 960 pixels wide, and the device shows
				// the left eye's texture.
				Assert.Equal(960, Cameras.Main.Left.targetTexture.width);
				Assert.Same(Cameras.Main.Left.targetTexture, ExternalScreenManager.deviceTextureScript.activeTexture);
				Assert.NotSame(Cameras.Main.Left.targetTexture, Cameras.Main.Right.targetTexture);
				ExternalDisplay.Disconnect();
				start.Frames(2);
				// Pulling the display out also sets the saved mode back to Plain.
				Assert.Equal(States.DisplayMode.Plain, States.displayMode);
				Assert.False(Cameras.IsStereoTV);
				Assert.Null(Cameras.MainCamera.targetTexture);
				Assert.Equal(0, start.Count("Exception"));
			});
		}
	}
}
