/*
 * Tests the jobs that fetch data over HTTP: satellite orbital elements with their cache file,
 * gallery folders and pictures, and server notices. xUnit makes a new instance for each test, so
 * each test gets a fresh Start, a reset Player and its own Served, whose routes map a host and
 * path to the body sent back. Requests finish while start.Frames runs, which is why each request
 * is followed by a few frames. Disposing Served takes the server down, which lets a test check
 * what happens on failure or what the cache answers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using Evrerel;
using Evrerel.Astronomy;
using Evrerel.MathLib;
using Evrerel.Service;
using UnityEngine;
using Xunit;

namespace AppTests
{
	/// <summary>
	/// The jobs that download, each against its own replacement server on 127.0.0.1, named by the
	/// setting DOWNLOAD_SERVER.
	/// </summary>
	public class DownloadTests : IDisposable
	{
		readonly Start start = new Start();
		readonly Served served;

		/// <summary>
		/// The start field initializer has already run at this point, so Start exists before
		/// Player.Reset and before the server starts.
		/// </summary>
		public DownloadTests()
		{
			Player.Reset();
			served = new Served();
		}

		/// <summary>
		/// Served is stopped before Start, the reverse of the order they were made in.
		/// </summary>
		public void Dispose()
		{
			served.Dispose();
			start.Dispose();
		}

		/// <summary>
		/// The orbital elements that ship with the app, and also the body each test serves or
		/// edits.
		/// </summary>
		static string Bundled
		{
			get { return ((TextAsset)Resources.Load("Satellites")).text; }
		}

		/// <summary>
		/// Builds an inactive satellite whose trajectory comes from the bundled elements under the
		/// key "sat" plus the number. For example, "25544" reads the entry "sat25544".
		/// </summary>
		static Planet Satellite(string number)
		{
			GameObject go = new GameObject(number);
			go.SetActive(false);
			Planet planet = go.AddComponent<Planet>();
			planet.IsArtificialSatellite = true;
			planet.Trajectory = new PlanetTrajectory(number, new ArtificialSatelliteObjectMath(TleOrbits.OrbitsFromJson(Bundled)["sat" + number]), true);
			return planet;
		}

		/// <summary>
		/// The body's position at a Julian date, taken from the trajectory's orbit math.
		/// </summary>
		static Vector3D Position(PlanetTrajectory trajectory, double jd)
		{
			return trajectory.ObjectMath.GetPosition(jd);
		}

		// Satellite orbits

		[Fact]
		public void AnOldCacheIsRefreshedAndTheNewElementsReachTheirSatellite()
		{
			string cache = Path.Combine(Application.temporaryCachePath, "TLE.json");
			File.WriteAllText(cache, Bundled);
			// The cache is dated five days back so that loading treats it as old and asks the
			// server for new elements.
			File.SetLastWriteTimeUtc(cache, DateTime.UtcNow.AddDays(-5));
			// The ISS's elements ten days later.
			string newer = Bundled.Replace("26342.55026157", "26352.55026157");
			// This guards the Replace call: if the bundled text ever loses that string, newer
			// would equal Bundled and the test would pass without anything changing.
			Assert.NotEqual(Bundled, newer);
			using (MemoryStream gz = new MemoryStream())
			{
				// The GZipStream has to be disposed before ToArray, because disposing writes the
				// last compressed block and the gzip trailer.
				using (GZipStream zip = new GZipStream(gz, CompressionMode.Compress))
					zip.Write(System.Text.Encoding.UTF8.GetBytes(newer));
				served.Serve("static.tle-mirror.example/images/satellites/SolarWalk.gz", gz.ToArray());
			}
			Planet iss = Satellite("25544"), iridium = Satellite("10967");
			// The Iridium position is taken before loading, so the test can show that the download
			// leaves that satellite's orbit as it was.
			Vector3D iridiumBefore = Position(iridium.Trajectory, 2461400);

			TleOrbits.LoadAllSatellites(new List<Planet> { iss, iridium });
			start.Frames(2);

			// The downloaded text replaces the cache file, and the temporary .gz file is gone
			// afterwards.
			Assert.Equal(newer, File.ReadAllText(cache));
			Assert.False(File.Exists(cache + ".gz"));
			var expected = new ArtificialSatelliteObjectMath(TleOrbits.OrbitsFromJson(newer)["sat25544"]);
			// A distance of exactly 0 means the ISS now uses the new elements exactly as parsed
			// from the downloaded text.
			Assert.Equal(0, Vector3D.Distance(expected.GetPosition(2461400), Position(iss.Trajectory, 2461400)));
			Assert.Equal(0, Vector3D.Distance(iridiumBefore, Position(iridium.Trajectory, 2461400)));
		}

		[Fact]
		public void WithTheServerDownTheBundledElementsStay()
		{
			// The server is stopped before the load, so the download fails.
			served.Dispose();
			Planet iss = Satellite("25544");
			PlanetTrajectory bundled = iss.Trajectory;

			TleOrbits.LoadAllSatellites(new List<Planet> { iss });
			start.Frames(2);

			// Assert.Same shows the trajectory object was never replaced, not just that an equal
			// one was built.
			Assert.Same(bundled, iss.Trajectory);
			Assert.False(File.Exists(Path.Combine(Application.temporaryCachePath, "TLE.json")));
			Assert.Contains("Download failed: http://static.tle-mirror.example/", start.Log);
		}

		// Gallery

		[Fact]
		public void TheGalleryListsAFolderAndKeepsItsPicturesInTheCache()
		{
			// The tag row gives the folder, the folder lists two picture ids, pic1 has metadata
			// with two sizes, and only its 98x98 attachment is served, from the CDN host.
			served.Serve("gallery.example/-/tags/index", "{\"rows\":[{\"key\":\"Earth\",\"value\":\"Earth\",\"id\":\"folder_2_earth\"}]}");
			served.Serve("gallery.example/-/folders/earth", "{\"rows\":[{\"id\":\"pic1\"},{\"id\":\"pic2\"}]}");
			served.Serve("gallery.example/-/pic1", "{\"_id\":\"pic1\",\"data\":{\"name\":\"Blue marble\"},"
				+ "\"_attachments\":{\"98x98\":{\"content_type\":\"image/png\"},\"1024x768\":{\"content_type\":\"image/png\"}}}");
			byte[] png = { 0x89, (byte)'P', (byte)'N', (byte)'G' };
			served.Serve("gallery-cdn.example/gallery-v2/pic1/98x98", png);
			GalleryProvider gallery = new GalleryProvider();
			List<string> pictures = null;
			string image = null;

			// The folder request is made inside the tags callback, because getFolderId can only
			// find "Earth" after the tags have arrived.
			gallery.RequestGalleryTags(tags => gallery.RequestGalleryFolderMedia(gallery.getFolderId("Earth"), list => pictures = list));
			start.Frames(3);
			gallery.RequestMediaData("pic1", data => gallery.RequestMediaAttachment("pic1", "98x98", path => image = path));
			start.Frames(3);

			Assert.Equal(new[] { "pic1", "pic2" }, pictures);
			GalleryPictureData picture = gallery.getMedia("pic1");
			Assert.Equal("Blue marble", picture.name);
			Assert.Equal(2, picture.sizes.Length);
			// Attachments are stored under the cache's Gallery folder, named id_size.png.
			Assert.Equal(Path.Combine(Application.temporaryCachePath, "Gallery", "pic1_98x98.png"), image);
			Assert.Equal(png, File.ReadAllBytes(image));

			// With the server down and no frames run, the callback still gets the same path at
			// once, so a cached attachment is answered from the file.
			served.Dispose();
			string cached = null;
			gallery.RequestMediaAttachment("pic1", "98x98", path => cached = path);
			Assert.Equal(image, cached);
		}

		[Fact]
		public void GalleryIdsThatLeaveTheCacheAreRefused()
		{
			served.Serve("gallery.example/-/folders/earth", "{\"rows\":[{\"id\":\"../../files/evil\"}]}");
			GalleryProvider gallery = new GalleryProvider();
			List<string> pictures = null;

			gallery.RequestGalleryFolderMedia("earth", list => pictures = list);
			start.Frames(2);

			// The folder list passes the id on as it came; the refusal only comes when the id is
			// used to make a path.
			Assert.Equal(new[] { "../../files/evil" }, pictures);
			Assert.Throws<ArgumentException>(() => gallery.RequestMediaData(pictures[0], data => { }));
			// Both the media request and FolderPath throw ArgumentException straight away, for ids
			// or folders that would lead out of the cache.
			Assert.Throws<ArgumentException>(() => gallery.FolderPath(".."));
		}

		// Server notices

		[Fact]
		public void ALaunchNoticeShowsOnceAndNotOnTheNextStart()
		{
			// Only n1 carries the launch tag. n2, tagged info, must never be shown for a launch
			// request.
			served.Serve("couchdb.notifications.example/app-notifications/solarwalk-google-free", "{\"notifications\":["
				+ "{\"id\":\"n1\",\"tag\":\"launch\",\"title\":\"New pictures\",\"text\":\"Saturn's gallery grew.\"},"
				+ "{\"id\":\"n2\",\"tag\":\"info\",\"title\":\"Info\",\"text\":\"\"}]}");
			List<string> shown = new List<string>();

			// The second pass stands for the next start of the app. PlayerPrefs is saved and
			// reloaded in between, so whatever records a notice as seen has to survive that.
			for (int run = 0; run < 2; run++)
			{
				new ServerNotificationCenter("solarwalk-google-free", "http://couchdb.notifications.example/app-notifications")
					.TryShowAlert("launch", (title, text, onAlert) => shown.Add(title + ": " + text));
				start.Frames(2);
				PlayerPrefs.Save();
				PlayerPrefs.Reload();
			}

			// Exactly one entry means n1 was shown on the first run and held back on the second.
			Assert.Equal(new[] { "New pictures: Saturn's gallery grew." }, shown);
		}
	}
}
