/*
 * Sets up timed playback data for one movie scene: when Start runs, it takes the FormMovie
 * component on the same GameObject, gives it a voice path, and registers a series of keyframed
 * curves against child object paths. Two kinds of curve are built: Unity AnimationCurves on the
 * Alpha channel of AnimateMaterial, and Liba.EnvelopeBoolean lists of true/false keys passed to
 * AddObjectActivityCurve. Every key time is a frame number divided by a 24 fps rate, so timings
 * are written in frames and stored in seconds. All target paths hang off one shared root string.
 */
using UnityEngine;

/// <summary>
/// Must sit on a GameObject that also carries a FormMovie, because Start fetches it with
/// GetComponent and uses it at once.
/// </summary>
public class Movie05AuxHelper : MonoBehaviour
{
		/// <summary>
		/// Null until Start has run; after that it receives every registration call below.
		/// </summary>
		private FormMovie formMovie;

		/// <summary>
		/// Left empty; all setup happens in Start.
		/// </summary>
		public Movie05AuxHelper ()
		{

		}
		
		void Start ()
		{
				// Declared as float so each frame/framRate division is done in floating point;
				// with an int, 950 / 24 would truncate to 39 instead of about 39.58 seconds.
				float framRate = 24;
				// Root prefix joined to child names with '/'. For example, "movie" +
				// "/moon_orbita" gives "movie/moon_orbita", so changing this value moves every
				// registered target.
				string path = "movie";

				// If the GameObject has no FormMovie, GetComponent returns null and the next line
				// throws a NullReferenceException, so none of the curves below are registered.
				formMovie = GetComponent<FormMovie> ();
				formMovie.VoicePath = "Voice/audio05";

				#region setAnimCurve

				// Alpha rises from 0 to 1 over frames 950–1000 (about 39.6 s to 41.7 s), stays at
				// 1 until 1549, then falls back to 0 by 1599. Every AnimationCurve below uses this
				// same fade-in, hold and fade-out shape.
				var curve_moon_orbita = new AnimationCurve ();
				curve_moon_orbita.AddKey (950 / framRate, 0);
				curve_moon_orbita.AddKey (1000 / framRate, 1);
				curve_moon_orbita.AddKey (1549 / framRate, 1);
				curve_moon_orbita.AddKey (1599 / framRate, 0);
				formMovie.AddAnimationCurve<AnimateMaterial> (path + "/moon_orbita", AnimateChannel.Alpha, curve_moon_orbita);

				// All three keys are true, at frames 1060, 2560 and 2800, and no false key is
				// added.
				var curve_pot_all = new Liba.EnvelopeBoolean ();
				curve_pot_all.Keys.Add (new Liba.SimpleKey<bool> (1060 / framRate, true));
				curve_pot_all.Keys.Add (new Liba.SimpleKey<bool> (2560 / framRate, true));
				curve_pot_all.Keys.Add (new Liba.SimpleKey<bool> (2800 / framRate, true));
				formMovie.AddObjectActivityCurve (path + "/pot_all", curve_pot_all);

				// The extra keys at 1500 and 1600 also have the value 1, so every key from 860 to
				// 2579 is 1 before the 50-frame fade-out (about 2.08 s).
				var curve_pot_all_blue = new AnimationCurve ();
				curve_pot_all_blue.AddKey (810 / framRate, 0);
				curve_pot_all_blue.AddKey (860 / framRate, 1);
				curve_pot_all_blue.AddKey (1500 / framRate, 1);
				curve_pot_all_blue.AddKey (1600 / framRate, 1);
				curve_pot_all_blue.AddKey (2579 / framRate, 1);
				curve_pot_all_blue.AddKey (2629 / framRate, 0);
				formMovie.AddAnimationCurve<AnimateMaterial> (path + "/pot_all/blue", AnimateChannel.Alpha, curve_pot_all_blue);

				// True at frame 1599 and false one frame later, about 0.042 s apart. Frame 1599 is
				// also the last key of the moon_orbita fade.
				var curve_pot_all_moon = new Liba.EnvelopeBoolean ();
				curve_pot_all_moon.Keys.Add (new Liba.SimpleKey<bool> (1599 / framRate, true));
				curve_pot_all_moon.Keys.Add (new Liba.SimpleKey<bool> (1600 / framRate, false));
				formMovie.AddObjectActivityCurve (path + "/pot_all/moon", curve_pot_all_moon);

				// Same three true keys as pot_all, registered here on the all_earth child.
				var curve_pot_all_earth = new Liba.EnvelopeBoolean ();
				curve_pot_all_earth.Keys.Add (new Liba.SimpleKey<bool> (1060 / framRate, true));
				curve_pot_all_earth.Keys.Add (new Liba.SimpleKey<bool> (2560 / framRate, true));
				curve_pot_all_earth.Keys.Add (new Liba.SimpleKey<bool> (2800 / framRate, true));
				formMovie.AddObjectActivityCurve (path + "/pot_all/all_earth", curve_pot_all_earth);

				// Uses a shorter 20-frame fade (about 0.83 s), in over 1480–1500 and out over
				// 2578–2598.
				var curve_all_earth_os = new AnimationCurve ();
				curve_all_earth_os.AddKey (1480 / framRate, 0);
				curve_all_earth_os.AddKey (1500 / framRate, 1);
				curve_all_earth_os.AddKey (2578 / framRate, 1);
				curve_all_earth_os.AddKey (2598 / framRate, 0);
				formMovie.AddAnimationCurve<AnimateMaterial> (path + "/pot_all/all_earth/earth_os", AnimateChannel.Alpha, curve_all_earth_os);

				// The first key is at frame 1, so its time is 1/24 ≈ 0.042 s rather than 0.
				var curve_all_earth_potate = new Liba.EnvelopeBoolean ();
				curve_all_earth_potate.Keys.Add (new Liba.SimpleKey<bool> (1 / framRate, true));
				curve_all_earth_potate.Keys.Add (new Liba.SimpleKey<bool> (2800 / framRate, true));
				formMovie.AddObjectActivityCurve (path + "/pot_all/all_earth/potate", curve_all_earth_potate);

				// name1 fades in over frames 440–460 and out over 744–764, the same fade-out
				// window that name2 uses.
				var curve_name1 = new AnimationCurve ();
				curve_name1.AddKey (440 / framRate, 0);
				curve_name1.AddKey (460 / framRate, 1);
				curve_name1.AddKey (744 / framRate, 1);
				curve_name1.AddKey (764 / framRate, 0);
				formMovie.AddAnimationCurve<AnimateMaterial> (path + "/all_arrows/name1", AnimateChannel.Alpha, curve_name1);

				// Each arrow gets a false key one frame before its true key, so the switch happens
				// within a single frame. Arrows 1 to 4 turn true at 500, 540, 640 and 680, and all
				// of them turn false at 760.
				var ani_arrow1 = new Liba.EnvelopeBoolean ();
				ani_arrow1.Keys.Add (new Liba.SimpleKey<bool> (499 / framRate, false));
				ani_arrow1.Keys.Add (new Liba.SimpleKey<bool> (500 / framRate, true));
				ani_arrow1.Keys.Add (new Liba.SimpleKey<bool> (759 / framRate, true));
				ani_arrow1.Keys.Add (new Liba.SimpleKey<bool> (760 / framRate, false));
				formMovie.AddObjectActivityCurve (path + "/all_arrows/arrow1", ani_arrow1);

				var ani_arrow2 = new Liba.EnvelopeBoolean ();
				ani_arrow2.Keys.Add (new Liba.SimpleKey<bool> (539 / framRate, false));
				ani_arrow2.Keys.Add (new Liba.SimpleKey<bool> (540 / framRate, true));
				ani_arrow2.Keys.Add (new Liba.SimpleKey<bool> (759 / framRate, true));
				ani_arrow2.Keys.Add (new Liba.SimpleKey<bool> (760 / framRate, false));
				formMovie.AddObjectActivityCurve (path + "/all_arrows/arrow2", ani_arrow2);

				var curve_name2 = new AnimationCurve ();
				curve_name2.AddKey (580 / framRate, 0);
				curve_name2.AddKey (600 / framRate, 1);
				curve_name2.AddKey (744 / framRate, 1);
				curve_name2.AddKey (764 / framRate, 0);
				formMovie.AddAnimationCurve<AnimateMaterial> (path + "/all_arrows/name2", AnimateChannel.Alpha, curve_name2);

				var ani_arrow3 = new Liba.EnvelopeBoolean ();
				ani_arrow3.Keys.Add (new Liba.SimpleKey<bool> (639 / framRate, false));
				ani_arrow3.Keys.Add (new Liba.SimpleKey<bool> (640 / framRate, true));
				ani_arrow3.Keys.Add (new Liba.SimpleKey<bool> (759 / framRate, true));
				ani_arrow3.Keys.Add (new Liba.SimpleKey<bool> (760 / framRate, false));
				formMovie.AddObjectActivityCurve (path + "/all_arrows/arrow3", ani_arrow3);

				var ani_arrow4 = new Liba.EnvelopeBoolean ();
				ani_arrow4.Keys.Add (new Liba.SimpleKey<bool> (679 / framRate, false));
				ani_arrow4.Keys.Add (new Liba.SimpleKey<bool> (680 / framRate, true));
				ani_arrow4.Keys.Add (new Liba.SimpleKey<bool> (759 / framRate, true));
				ani_arrow4.Keys.Add (new Liba.SimpleKey<bool> (760 / framRate, false));
				formMovie.AddObjectActivityCurve (path + "/all_arrows/arrow4", ani_arrow4);

				// name3 is visible over 785–949, and arrows 5 and 6 hold true keys inside that
				// window, from 795 to 939.
				var curve_name3 = new AnimationCurve ();
				curve_name3.AddKey (785 / framRate, 0);
				curve_name3.AddKey (805 / framRate, 1);
				curve_name3.AddKey (929 / framRate, 1);
				curve_name3.AddKey (949 / framRate, 0);
				formMovie.AddAnimationCurve<AnimateMaterial> (path + "/all_arrows/name3", AnimateChannel.Alpha, curve_name3);

				// arrow5 and arrow6 carry identical keys, so they change together.
				var ani_arrow5 = new Liba.EnvelopeBoolean ();
				ani_arrow5.Keys.Add (new Liba.SimpleKey<bool> (794 / framRate, false));
				ani_arrow5.Keys.Add (new Liba.SimpleKey<bool> (795 / framRate, true));
				ani_arrow5.Keys.Add (new Liba.SimpleKey<bool> (939 / framRate, true));
				ani_arrow5.Keys.Add (new Liba.SimpleKey<bool> (940 / framRate, false));
				formMovie.AddObjectActivityCurve (path + "/all_arrows/arrow5", ani_arrow5);

				var ani_arrow6 = new Liba.EnvelopeBoolean ();
				ani_arrow6.Keys.Add (new Liba.SimpleKey<bool> (794 / framRate, false));
				ani_arrow6.Keys.Add (new Liba.SimpleKey<bool> (795 / framRate, true));
				ani_arrow6.Keys.Add (new Liba.SimpleKey<bool> (939 / framRate, true));
				ani_arrow6.Keys.Add (new Liba.SimpleKey<bool> (940 / framRate, false));
				formMovie.AddObjectActivityCurve (path + "/all_arrows/arrow6", ani_arrow6);

				// name_ari and baricentre share the 970–1020 fade-in, but baricentre holds until
				// 1496 and is at 0 by 1546.
				var curve_name_ari = new AnimationCurve ();
				curve_name_ari.AddKey (970 / framRate, 0);
				curve_name_ari.AddKey (1020 / framRate, 1);
				curve_name_ari.AddKey (1199 / framRate, 1);
				curve_name_ari.AddKey (1249 / framRate, 0);
				formMovie.AddAnimationCurve<AnimateMaterial> (path + "/all_arrows/name_ari", AnimateChannel.Alpha, curve_name_ari);

				var curve_baricentre = new AnimationCurve ();
				curve_baricentre.AddKey (970 / framRate, 0);
				curve_baricentre.AddKey (1020 / framRate, 1);
				curve_baricentre.AddKey (1496 / framRate, 1);
				curve_baricentre.AddKey (1546 / framRate, 0);
				formMovie.AddAnimationCurve<AnimateMaterial> (path + "/all_arrows/baricentre", AnimateChannel.Alpha, curve_baricentre);

				// False at 1919, true at 1920, and false again at 2340. The true keys at 1940,
				// 2120, 2140, 2320 and 2339 repeat the same value.
				var curve_all_pictures = new Liba.EnvelopeBoolean ();
				curve_all_pictures.Keys.Add (new Liba.SimpleKey<bool> (1919 / framRate, false));
				curve_all_pictures.Keys.Add (new Liba.SimpleKey<bool> (1920 / framRate, true));
				curve_all_pictures.Keys.Add (new Liba.SimpleKey<bool> (1940 / framRate, true));
				curve_all_pictures.Keys.Add (new Liba.SimpleKey<bool> (2120 / framRate, true));
				curve_all_pictures.Keys.Add (new Liba.SimpleKey<bool> (2140 / framRate, true));
				curve_all_pictures.Keys.Add (new Liba.SimpleKey<bool> (2320 / framRate, true));
				curve_all_pictures.Keys.Add (new Liba.SimpleKey<bool> (2339 / framRate, true));
				curve_all_pictures.Keys.Add (new Liba.SimpleKey<bool> (2340 / framRate, false));
				formMovie.AddObjectActivityCurve (path + "/all_pictures", curve_all_pictures);

				var curve_not = new Liba.EnvelopeBoolean ();
                                // Only two keys, ending true at 2080 with no later key.
                                curve_not.Keys.Add(new Liba.SimpleKey<bool>(2079 / framRate, false));
                                curve_not.Keys.Add(new Liba.SimpleKey<bool>(2080 / framRate, true));
				formMovie.AddObjectActivityCurve (path + "/all_pictures/not", curve_not);

				// wave_arr and wave01 share the same two true keys, at 1990 and 2053.
				var curve_wave_arr = new Liba.EnvelopeBoolean ();
				curve_wave_arr.Keys.Add (new Liba.SimpleKey<bool> (1990 / framRate, true));
				curve_wave_arr.Keys.Add (new Liba.SimpleKey<bool> (2053 / framRate, true));
				formMovie.AddObjectActivityCurve (path + "/all_pictures/wave_arr", curve_wave_arr);

				var curve_wave01 = new Liba.EnvelopeBoolean ();
				curve_wave01.Keys.Add (new Liba.SimpleKey<bool> (1990 / framRate, true));
				curve_wave01.Keys.Add (new Liba.SimpleKey<bool> (2053 / framRate, true));
				formMovie.AddObjectActivityCurve (path + "/all_pictures/wave01", curve_wave01);

				// Turns true at 2180, with two more true keys at 2190 and 2230. Those two times
				// match rock02's keys.
				var curve_rock_arr = new Liba.EnvelopeBoolean ();
				curve_rock_arr.Keys.Add (new Liba.SimpleKey<bool> (2179 / framRate, false));
				curve_rock_arr.Keys.Add (new Liba.SimpleKey<bool> (2180 / framRate, true));
                curve_rock_arr.Keys.Add(new Liba.SimpleKey<bool>(2190 / framRate, true));
                curve_rock_arr.Keys.Add(new Liba.SimpleKey<bool>(2230 / framRate, true));
				formMovie.AddObjectActivityCurve (path + "/all_pictures/rock_arr", curve_rock_arr);

				// Ends true at 2260 with no later key.
				var curve_ye = new Liba.EnvelopeBoolean ();
				curve_ye.Keys.Add (new Liba.SimpleKey<bool> (2259 / framRate, false));
				curve_ye.Keys.Add (new Liba.SimpleKey<bool> (2260 / framRate, true));
				formMovie.AddObjectActivityCurve (path + "/all_pictures/ye", curve_ye);

				var curve_rock02 = new Liba.EnvelopeBoolean ();
				curve_rock02.Keys.Add (new Liba.SimpleKey<bool> (2190 / framRate, true));
				curve_rock02.Keys.Add (new Liba.SimpleKey<bool> (2230 / framRate, true));
				formMovie.AddObjectActivityCurve (path + "/all_pictures/rock02", curve_rock02);

				#endregion
		}
}
