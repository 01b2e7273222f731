/*
 * Tests the film player: Open boots, registers the film views, instantiates a film prefab from
 * Resources/Movies and runs one frame before reading FormMovie.Instance. Hold pauses the film,
 * sets its active clip's time and renders one frame so the activity, alpha, colour and text curves
 * apply at that moment. Shown, Alpha and Texts read that result from the film's hierarchy and HUD
 * camera. Film lengths are given in frames at 24 per second, so Movie02's 2800 frames last 116.67
 * seconds, and 30 player frames advance the film by one second.
 */
using Liba;
using UnityEngine;
using Xunit;

namespace AppTests
{
	public class MovieTests
	{
		/// Boots to the solar system and opens the film as a choice in search does.
		static FormMovie Open(Start start, string film)
		{
			start.Boot();
			MovieViews.Register();
			start.Frames(150);
			Object.Instantiate(Resources.Load("Movies/" + film));
			start.Frames(1);
			return FormMovie.Instance;
		}

		/// Holds the film at that time and lets the timeline show it.
		static void Hold(Start start, FormMovie movie, float seconds)
		{
			movie.Pause();
			// The film is paused first so the frame that follows does not move the time just set.
			movie.ActiveAnimation[movie.ActiveState].time = seconds;
			start.Frames(1);
		}

		static bool Shown(FormMovie movie, string path)
		{
			// Transform.Find returns null for a missing path, so a wrong path throws here instead
			// of reading false.
			return movie.transform.Find(path).gameObject.activeSelf;
		}

		static float Alpha(FormMovie movie, string path)
		{
			return movie.transform.Find(path).GetComponent<Renderer>().material.color.a;
		}

		static string Texts(FormMovie movie)
		{
			// The HUD texts are joined with "|": two texts "A" and "B" read "A|B", and no texts
			// read "".
			return string.Join("|", System.Array.ConvertAll(movie.hudCamera.GetComponentsInChildren<Evrerel.Interface.SpriteText>(), t => t.Text));
		}

		[Fact]
		public void AFilmPlaysOverTheHiddenSolarSystemWithItsVoice()
		{
			using (Start start = new Start())
			{
				FormMovie movie = Open(start, "Movie02");
				SolarSystem solarSystem = SolarSystem.Instance;
				double time = movie.time;
				start.Frames(30);
				// 30 frames must advance the film time by 1 second, to three decimals.
				Assert.Equal(1, movie.time - time, 3);
				// The solar system is deactivated while the film plays.
				Assert.False(solarSystem.gameObject.activeSelf);
				Assert.NotNull(GameObject.Find("/MovieInterface"));
				AudioSource voice = movie.GetComponent<AudioSource>();
				Assert.True(voice.isPlaying);
				Assert.Equal("audio02", voice.clip.name);
				Assert.Equal("The seasons", Texts(movie));
			}
		}

		[Fact]
		public void ActivityAlphaClearColourAndTextsFollowTheirCurves()
		{
			using (Start start = new Start())
			{
				FormMovie movie = Open(start, "Movie03");
				Hold(start, movie, 20);
				Assert.False(Shown(movie, "movie/shad_earth"));
				Assert.Equal(0, Alpha(movie, "movie/shad_earth"));
				Assert.True(movie.starsCamera.backgroundColor == new Color(32 / 255f, 40 / 255f, 50 / 255f));
				Assert.Equal("The Moon casts a dark umbra and a pale penumbra.", Texts(movie));
				Hold(start, movie, 38);
				Assert.True(Shown(movie, "movie/shad_earth"));
				Assert.Equal(1, Alpha(movie, "movie/shad_earth"), 3);
				Hold(start, movie, 50);
				Assert.Equal("", Texts(movie));
			}
		}

		[Fact]
		public void TheNewerCurvesAndGenericChannelsFollowTheirCurves()
		{
			using (Start start = new Start())
			{
				FormMovie movie = Open(start, "Cassini");
				// 5400 / 24 is 225 seconds into the Cassini film; 6000 / 24 below is 250 seconds.
				Hold(start, movie, 5400 / 24f);
				Assert.True(Shown(movie, "movie/all_ways/way_3"));
				Assert.False(Shown(movie, "movie/___Earth"));
				Assert.Equal(0.15f, Alpha(movie, "movie/planets_sphere/plan_Earth_trans2/Surface"), 3);
				Assert.Equal("MainCamera1", movie.MainCameraCurrent.name);
				Hold(start, movie, 6000 / 24f);
				Assert.True(Shown(movie, "movie/___Earth"));
				Assert.Equal("MainCamera2", movie.MainCameraCurrent.name);
				Assert.True(movie.transform.Find("pip/PiPstill/PiPblink").gameObject.activeInHierarchy);
				// A second film is opened in the same Start, after the first.
				movie = Open(start, "Movie04");
				Hold(start, movie, 30);
				Assert.Equal(movie.GetComponent<Movie04Helper>().cameras[1], movie.MainCameraCurrent);
				Assert.False(movie.GetComponent<Movie04Helper>().cameras[0].gameObject.activeSelf);
			}
		}

		[Fact]
		public void ATextShowsFromItsStartUntilItsEndAndSubtitlesSwitchOff()
		{
			using (Start start = new Start())
			{
				FormMovie movie = Open(start, "Movie01");
				Hold(start, movie, 11);
				// At 11 seconds the caption shows; the subtitle switch is turned off only after
				// this.
				Assert.Equal("Moon - R 1,737 km", Texts(movie));
				movie.SubtitlesActive = false;
				Hold(start, movie, 4.9f);
				// At 4.9 seconds this title still shows with subtitles off; at 5 seconds, its end,
				// it is gone.
				Assert.Equal("How big are they?", Texts(movie));
				Hold(start, movie, 5);
				Assert.Equal("", Texts(movie));
			}
		}

		[Fact]
		public void TheSwitchesComeFromThePreferences()
		{
			using (Start start = new Start())
			{
				// Preferences set before Open must decide the subtitle and voice switches the film
				// starts with.
				PlayerPrefs.SetInt("subtitles", 0);
				PlayerPrefs.SetInt("voiceOver", 0);
				FormMovie movie = Open(start, "Movie01");
				Assert.False(movie.SubtitlesActive);
				Assert.True(movie.GetComponent<AudioSource>().mute);
				Assert.True(movie.VoiceOverAvailible);
				// A voice path with nothing behind it makes the voice unavailable, and nothing
				// plays.
				movie.VoicePath = "Voice/none";
				Assert.False(movie.VoiceOverAvailible);
				Assert.False(movie.GetComponent<AudioSource>().isPlaying);
			}
		}

		[Fact]
		public void ASeekShowsTheNewTimeAtOnceAndAPauseHoldsIt()
		{
			using (Start start = new Start())
			{
				FormMovie movie = Open(start, "Movie02");
				movie.Progress = 0.4f;
				// Setting Progress updates the time at once, with no frame: 0.4 × 2800 / 24 ≈
				// 46.667 seconds.
				Assert.Equal(0.4 * 2800 / 24, movie.time, 3);
				Assert.True(Shown(movie, "movie/earth_orbita"));
				Assert.False(Shown(movie, "movie/name_clock"));
				Assert.Equal(1, Alpha(movie, "movie/clock/pPlane10"), 3);
				movie.Pause();
				start.Frames(30);
				Assert.Equal(0.4 * 2800 / 24, movie.time, 3);
				Assert.False(movie.isPlaying);
				Assert.False(movie.GetComponent<AudioSource>().isPlaying);
				// Playing from Progress 1 runs two frames and then holds at the end, 116.667
				// seconds, rather than wrapping around.
				movie.Progress = 1;
				movie.Play();
				start.Frames(2);
				Assert.False(movie.isPlaying);
				Assert.Equal(2800 / 24f, movie.time, 3);
			}
		}

		[Fact]
		public void ClosingReturnsToTheSolarSystemAndItsTime()
		{
			using (Start start = new Start())
			{
				FormMovie movie = Open(start, "Movie05");
				TimeMachineManager.Now = false;
				TimeMachineManager.SetJDSpeedAndMode(2, 0);
				SolarSystem solarSystem = SolarSystem.Instance;
				double jd = TimeMachineManager.JD;
				start.Frames(30);
				// The time machine stands still while the film plays, despite speed 2.
				Assert.Equal(jd, TimeMachineManager.JD);
				movie.CloseForm();
				start.Frames(30);
				Assert.True(solarSystem.gameObject.activeSelf);
				// The solar system is reactivated, not recreated.
				Assert.Same(solarSystem, SolarSystem.Instance);
				Assert.Null(GameObject.Find("/Movie05(Clone)"));
				Assert.Null(GameObject.Find("/MovieInterface"));
				// The range is slightly wider than in the scene tests because the first frames
				// after closing may not advance time fully.
				Assert.InRange(TimeMachineManager.JD - jd, 1.8, 2.1);
			}
		}

		[Fact]
		public void EnvelopeKeysInAnyOrderHoldFromTheirTime()
		{
			EnvelopeBoolean envelope = new EnvelopeBoolean();
			// An envelope with no keys evaluates to false.
			Assert.False(envelope.Evaluate(0));
			envelope.Keys.Add(new SimpleKey<bool>(5, true));
			envelope.Keys.Add(new SimpleKey<bool>(2, false));
			envelope.Keys.Add(new SimpleKey<bool>(5, false));
			envelope.Keys.Add(new SimpleKey<bool>(8, true));
			Assert.False(envelope.Evaluate(0));
			// With two keys at time 5, the later-added one (false) decides; a key holds until the
			// next key's time, so the value stays false until 8.
			Assert.False(envelope.Evaluate(5));
			Assert.False(envelope.Evaluate(7.9f));
			Assert.True(envelope.Evaluate(8));
		}

		[Fact]
		public void APathThatNamesNothingIsReportedAndTheRestPlays()
		{
			using (Start start = new Start())
			{
				FormMovie movie = Open(start, "Movie02");
				EnvelopeBoolean envelope = new EnvelopeBoolean();
				envelope.Keys.Add(new SimpleKey<bool>(0, true));
				movie.AddObjectActivityCurve("movie/nothing", envelope);
				movie.AddMaterialAlphaCurve("movie/nothing", AnimationCurve.EaseInOut(0, 0, 1, 1));
				movie.Progress = 0.4f;
				// Each of the two curves added for the missing path logs it once, and the film's
				// own curves still apply.
				Assert.Equal(2, start.Count("FormMovie: Movie02(Clone) has no movie/nothing"));
				Assert.True(Shown(movie, "movie/earth_orbita"));
			}
		}
	}
}
