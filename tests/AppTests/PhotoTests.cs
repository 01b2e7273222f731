/*
 * Checks pictures in the interface: the info panel's gallery, fed by a local replacement server,
 * and the photo carousel of the Cassini film. xUnit creates a new instance for each test, so the
 * constructor boots a fresh Start with its own Served, and Dispose shuts the server down before
 * the Start. OpenEarthsGallery clears the gallery singletons, serves the index, folder, documents
 * and thumbnails, then selects Earth and opens its info panel. Tap and ReopenInfo play
 * frame-stamped input files through Player.Run.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Evrerel.Interface;
using Evrerel.SolarWalk;
using UnityEngine;
using Xunit;

namespace AppTests
{
	/// <summary>
	/// Pictures in the interface: the info panel's gallery from a replacement server on 127.0.0.1, and the Cassini
	/// film's photo carousel.
	/// </summary>
	public class PhotoTests : IDisposable
	{
		readonly Start start = new Start();
		readonly Served served;

		public PhotoTests()
		{
			served = new Served();
			start.Boot();
			start.Frames(150);
		}

		public void Dispose()
		{
			served.Dispose();
			start.Dispose();
		}

		/// The header of a PNG image of that size.
		static byte[] Png(int width, int height)
		{
			// The buffer is 33 bytes, enough for the 8-byte signature and the IHDR chunk, but only
			// the first four signature bytes and the size fields are filled in.
			byte[] png = new byte[33];
			new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }.CopyTo(png, 0);
			// Width and height are big-endian, with only their low 16 bits kept: 1024 is stored as
			// 0x04, 0x00.
			png[18] = (byte)(width >> 8);
			png[19] = (byte)width;
			png[22] = (byte)(height >> 8);
			png[23] = (byte)height;
			return png;
		}

		/// A tap at the place that dump shows for the object, played from an input file.
		void Tap(GameObject target)
		{
			string file = Path.Combine(Application.DataRoot, "input.txt");
			Vector3 p = target.transform.position;
			// The tap lands one frame ahead, at the object's centred position converted to pixels
			// as in the menu tests.
			File.WriteAllText(file, (Time.frameCount + 1) + " tap " + (p.x + Screen.width / 2) + " " + (p.y + Screen.height / 2));
			// The run covers ten frames so the tap and its response both finish.
			Player.Run(new[] { "--input", file, "--frames", (Time.frameCount + 10).ToString() });
		}

		/// Serves Earth's gallery of two pictures (the second's data as given) and opens Earth's info panel.
		void OpenEarthsGallery(string earth2 = null)
		{
			// The gallery's singletons would keep an earlier test's cache folder and downloads.
			typeof(Evrerel.GalleryProvider).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			// The info provider's cached instance is cleared for the same reason.
			typeof(InfoProvider).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			// The tag index maps Earth to a folder, which lists the two picture ids served below.
			served.Serve("gallery.example/-/tags/index", "{\"rows\":[{\"key\":\"Earth\",\"value\":\"Earth\",\"id\":\"folder_2_earth\"}]}");
			served.Serve("gallery.example/-/folders/earth", "{\"rows\":[{\"id\":\"earth-1\"},{\"id\":\"earth-2\"}]}");
			foreach (string id in new[] { "earth-1", "earth-2" })
			{
				// Each picture document lists two PNG sizes and a JPEG original; only the two PNG
				// sizes are served.
				served.Serve("gallery.example/-/" + id, "{\"_id\":\"" + id + "\",\"data\":{\"name\":\"" + id + "\"},"
					+ "\"_attachments\":{\"240x180\":{\"content_type\":\"image/png\"},\"1024x768\":{\"content_type\":\"image/png\"},\"original\":{\"content_type\":\"image/jpeg\"}}}");
				served.Serve("gallery-cdn.example/gallery-v2/" + id + "/240x180", Png(240, 180));
				served.Serve("gallery-cdn.example/gallery-v2/" + id + "/1024x768", Png(1024, 768));
			}
			if (earth2 != null)
				served.Serve("gallery.example/-/earth-2", earth2);
			SolarSystem solarSystem = SolarSystem.Instance;
			solarSystem.SetSelectedPlanet(solarSystem.GetPlanetByName("Earth"), false, false);
			start.Frames(10);
			Tap(GameObject.Find("/SolarWalkUI/DynamicLabel/RightButton"));
			start.Frames(60);
		}

		/// The back key closes the info panel, and a tap on the label's button opens it again.
		void ReopenInfo()
		{
			string file = Path.Combine(Application.DataRoot, "input.txt");
			File.WriteAllText(file, (Time.frameCount + 1) + " back");
			// The back key closes the panel, and 100 frames let it finish before the label's
			// button is tapped again.
			Player.Run(new[] { "--input", file, "--frames", (Time.frameCount + 100).ToString() });
			Tap(GameObject.Find("/SolarWalkUI/DynamicLabel/RightButton"));
			start.Frames(60);
		}

		[Fact]
		public void EarthsInfoPanelListsItsGalleryLoadsTheThumbnailsAndATapDownloadsThePicture()
		{
			OpenEarthsGallery();
			// The cached file name is the id plus the size, with an extension that follows the
			// attachment's type (original is JPEG).
			Assert.EndsWith("earth-1_original.jpg", Evrerel.GalleryProvider.Instance.ImagePath("earth-1", "original"));

			Sprite[] thumbs = GameObject.Find("/PanelManager/InfoView/Gallery").GetComponentsInChildren<Sprite>();
			Assert.Equal(new[] { "thumb0", "thumb1" }, thumbs.Select(t => t.name));
			// The thumbnails' textures take their width from the served headers, 240.
			Assert.All(thumbs, t => Assert.Equal(240, t.texture.width));
			Tap(GameObject.Find("button1"));
			// A tap on a thumbnail downloads the 1024x768 picture into the Gallery folder of the
			// temporary cache.
			Assert.True(File.Exists(Path.Combine(Application.temporaryCachePath, "Gallery", "earth-2_1024x768.png")));
			Assert.Equal(1024, GameObject.Find("/PanelManager/InfoView/Pic1/main").GetComponent<ConstSprite>().material.mainTexture.width);
		}

		[Fact]
		public void APictureWhoseDataDoesNotParseLeavesTheOtherThumbnailsAndTheirPictures()
		{
			// "{" cannot be parsed as earth-2's document.
			OpenEarthsGallery("{");
			ReopenInfo();
			Sprite[] thumbs = GameObject.Find("/PanelManager/InfoView/Gallery").GetComponentsInChildren<Sprite>();
			Assert.Equal(new[] { "thumb0", "thumb1" }, thumbs.Select(t => t.name));
			Tap(GameObject.Find("button1"));
			Assert.DoesNotContain("Exception", start.Log);
			Tap(GameObject.Find("button0"));
			Assert.Equal(1024, GameObject.Find("/PanelManager/InfoView/Pic0/main").GetComponent<ConstSprite>().material.mainTexture.width);
		}

		[Fact]
		public void APooledPictureDropsItsDrawnTextureAndASceneLoadLeavesThePoolUsable()
		{
			OpenEarthsGallery();
			Tap(GameObject.Find("button1"));
			PictureItem picture = GameObject.Find("/PanelManager/InfoView/Pic1").GetComponent<PictureItem>();
			// GetMainTexID is called first so the picture has a drawn texture to hand back.
			picture.GetMainTexID();
			Texture drawn = picture.main.material.mainTexture;
			Tap(GameObject.Find("button0"));
			// A destroyed Unity object compares as false, so the drawn texture must be destroyed
			// when picture 1 goes back to the pool.
			Assert.False(drawn);

			ReopenInfo();
			// After the scene reloads and boots again, the pool must still supply a working
			// picture.
			UnityEngine.SceneManagement.SceneManager.LoadScene("Solar Walk");
			start.Frames(150);
			OpenEarthsGallery();
			Tap(GameObject.Find("button0"));
			Assert.NotNull(GameObject.Find("/PanelManager/InfoView/Pic0/main"));
		}

		[Fact]
		public void ATapOnACarouselPhotoInTheCassiniFilmPausesItAndATapOnTheBigPictureResumesIt()
		{
			UnityEngine.Object.Instantiate(Resources.Load("Movies/Cassini"));
			start.Frames(2);
			FormMovie movie = FormMovie.Instance;

			// GameObject.Find returns only active objects, so the carousel photo must be showing
			// at this point.
			Tap(GameObject.Find("PhotoCarousel/Photo3"));
			double time = movie.time;
			start.Frames(30);
			Assert.True(GameObject.Find("PhotoCarousel/BigPicture").activeSelf);
			Assert.False(movie.isPlaying);
			// The paused film's time must not move during the 30 frames.
			Assert.Equal(time, movie.time);
			Tap(GameObject.Find("PhotoCarousel/BigPicture"));
			// Null here means the big picture is no longer active after the tap.
			Assert.Null(GameObject.Find("PhotoCarousel/BigPicture"));
			Assert.True(movie.isPlaying);
		}
	}
}
