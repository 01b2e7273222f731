/*
 * Builds a movie's schedule on the sibling FormMovie when the scene starts. It loads the title and
 * subtitle text sets, sets the voice path, then registers one alpha curve and a series of boolean
 * envelopes, each tied to a scene object path. Every key time is a frame number divided by a 24
 * fps rate, so frame 360 becomes 360 / 24 = 15. Each envelope is built in place and handed over
 * before the next one is made. Many share a common end at frame 2600 (about 108.3).
 */
using UnityEngine;
using Evrerel.Builders;
using Evrerel.Model.Nodes;
using Dalmetec;

public class Movie02Helper : MonoBehaviour
{
	private FormMovie formMovie;

	private void Start()
	{
        // fps is a float, so expressions like 790 / fps divide in floating point and give about
        // 32.92; with an int, 790 / 24 would truncate to 32.
        float fps = 24;
        // GetComponent returns null when no FormMovie is on this GameObject, and the first member
        // access below would then throw, so the component must be present.
        formMovie = GetComponent<FormMovie>();
		if (formMovie.TitlePrefab != null) {
			formMovie.LoadTexts(formMovie.TitlePrefab, "Movie02Titles");
		}
		if (formMovie.SubtitlePrefab != null) {
			formMovie.LoadTexts(formMovie.SubtitlePrefab, "Movie02Subtitles");
		}
		formMovie.VoicePath = "Voice/audio02";
        // Alpha for the clock plane is 1 until frame 790, fades to 0 by 840, stays at 0 until 960
        // and is back to 1 by 1010. Keyframe(time, value) leaves zero tangents, so each ramp eases
        // in and out instead of running straight.
        AnimationCurve clockRings = new AnimationCurve();
        clockRings.AddKey(new Keyframe(0 / fps, 1));
        clockRings.AddKey(new Keyframe(790 / fps, 1));
        clockRings.AddKey(new Keyframe(840 / fps, 0));
        clockRings.AddKey(new Keyframe(960 / fps, 0));
        clockRings.AddKey(new Keyframe(1010 / fps, 1));
        formMovie.AddMaterialAlphaCurve("movie/clock/pPlane10", clockRings);
        // earth orbit
        EnvelopeBoolean envOrbitActivity = new EnvelopeBoolean();
        // Keys are added in rising time: false at 0, true at frame 360 (15.0), false again at 1335
        // (about 55.6).
        envOrbitActivity.Keys.Add(new SimpleKey<bool>(0 / fps, false));
        envOrbitActivity.Keys.Add(new SimpleKey<bool>(360 / fps, true)); 
        envOrbitActivity.Keys.Add(new SimpleKey<bool>(1335 / fps, false));
        formMovie.AddObjectActivityCurve("movie/earth_orbita", envOrbitActivity);

        EnvelopeBoolean envHoursActivity = new EnvelopeBoolean();
        envHoursActivity.Keys.Add(new SimpleKey<bool>(0 / fps, false));
        // The clock group is true from 580 to 1160, while the name_clock label in the next
        // envelope uses the narrower window 700 to 1100.
        envHoursActivity.Keys.Add(new SimpleKey<bool>(580 / fps, true));
        envHoursActivity.Keys.Add(new SimpleKey<bool>(1160 / fps, false));
        formMovie.AddObjectActivityCurve("movie/clock", envHoursActivity);
        // meridians on the clock
        EnvelopeBoolean envClockActivity = new EnvelopeBoolean();
        envClockActivity.Keys.Add(new SimpleKey<bool>(0 / fps, false));
        envClockActivity.Keys.Add(new SimpleKey<bool>(700 / fps, true));
        envClockActivity.Keys.Add(new SimpleKey<bool>(1100 / fps, false));
        formMovie.AddObjectActivityCurve("movie/name_clock", envClockActivity);
        // label meridian; name - activity
        EnvelopeBoolean envMeridiansActivity = new EnvelopeBoolean();
        envMeridiansActivity.Keys.Add(new SimpleKey<bool>(0 / fps, false));
        // The meridian lines and their name label both turn true at frame 480. The label's
        // envelope drops back to false at 550, about 2.9 later, while the lines stay true until
        // 1100.
        envMeridiansActivity.Keys.Add(new SimpleKey<bool>(480 / fps, true));
        envMeridiansActivity.Keys.Add(new SimpleKey<bool>(1100 / fps, false));
        formMovie.AddObjectActivityCurve("movie/merid1", envMeridiansActivity);

        EnvelopeBoolean envMeridiansNameActivity = new EnvelopeBoolean();
        envMeridiansNameActivity.Keys.Add(new SimpleKey<bool>(0 / fps, false));
        envMeridiansNameActivity.Keys.Add(new SimpleKey<bool>(480 / fps, true));
        envMeridiansNameActivity.Keys.Add(new SimpleKey<bool>(550 / fps, false));
        formMovie.AddObjectActivityCurve("movie/name_merid", envMeridiansNameActivity);
        // name - axis
        EnvelopeBoolean envHeightNameActivity = new EnvelopeBoolean();
        envHeightNameActivity.Keys.Add(new SimpleKey<bool>(0 / fps, false));
        // The axis name is true from 1160 to 1280, and the angle label in the next envelope joins
        // it at 1220 and ends at the same 1280.
        envHeightNameActivity.Keys.Add(new SimpleKey<bool>(1160 / fps, true));
        envHeightNameActivity.Keys.Add(new SimpleKey<bool>(1280 / fps, false));
        formMovie.AddObjectActivityCurve("movie/name_axis", envHeightNameActivity);
        // name angle
        EnvelopeBoolean envHeightNameAngleActivity = new EnvelopeBoolean();
        envHeightNameAngleActivity.Keys.Add(new SimpleKey<bool>(0 / fps, false));
        envHeightNameAngleActivity.Keys.Add(new SimpleKey<bool>(1220 / fps, true));
        envHeightNameAngleActivity.Keys.Add(new SimpleKey<bool>(1280 / fps, false));
        formMovie.AddObjectActivityCurve("movie/name_ax_angle", envHeightNameAngleActivity);
        // earth inclination common
        
        EnvelopeBoolean envEarthInclActivity = new EnvelopeBoolean();
        envEarthInclActivity.Keys.Add(new SimpleKey<bool>(0 / fps, false));
        // The whole earth_os group is true from frame 360 to 2600. The ecvator child below turns
        // true later, at 1580, and shares the same 2600 end.
        envEarthInclActivity.Keys.Add(new SimpleKey<bool>(360 / fps, true));
        envEarthInclActivity.Keys.Add(new SimpleKey<bool>(2600 / fps, false));
        envEarthInclActivity.Keys.Add(new SimpleKey<bool>(2800 / fps, false));
        formMovie.AddObjectActivityCurve("movie/box1/all_earth/earth_os", envEarthInclActivity);

        EnvelopeBoolean envEarthRotationActivity = new EnvelopeBoolean();
        envEarthRotationActivity.Keys.Add(new SimpleKey<bool>(0 / fps, false));
        envEarthRotationActivity.Keys.Add(new SimpleKey<bool>(1580 / fps, true));
        envEarthRotationActivity.Keys.Add(new SimpleKey<bool>(2600 / fps, false));
        formMovie.AddObjectActivityCurve("movie/box1/all_earth/ecvator", envEarthRotationActivity);

        // earth vectors
        EnvelopeBoolean envSunDistanceActivity = new EnvelopeBoolean();
        envSunDistanceActivity.Keys.Add(new SimpleKey<bool>(0 / fps, false));
        // The sun line envelope is true from 1560 to 2600, starting 20 frames before the ecvator
        // child.
        envSunDistanceActivity.Keys.Add(new SimpleKey<bool>(1560 / fps, true));
        envSunDistanceActivity.Keys.Add(new SimpleKey<bool>(2600 / fps, false));
        formMovie.AddObjectActivityCurve("movie/box1/sun_lines", envSunDistanceActivity);
        // The same envelope object is passed for both sun_lines paths, so both follow one set of
        // keys.
        formMovie.AddObjectActivityCurve("movie/box1/sun_lines3", envSunDistanceActivity);
        // timeline
        EnvelopeBoolean envTimelineActivity = new EnvelopeBoolean();
        envTimelineActivity.Keys.Add(new SimpleKey<bool>(0 / fps, false));
        // The timeline turns true at 1340. The names group below follows at 1344 but drops back at
        // 1565, just before the first season label turns true at 1580.
        envTimelineActivity.Keys.Add(new SimpleKey<bool>(1340 / fps, true));
        envTimelineActivity.Keys.Add(new SimpleKey<bool>(2600 / fps, false));
        formMovie.AddObjectActivityCurve("movie/seasons", envTimelineActivity);
        // some names; seasons common
        EnvelopeBoolean envSeasonNamesActivity = new EnvelopeBoolean();
        envSeasonNamesActivity.Keys.Add(new SimpleKey<bool>(0 / fps, false));
        envSeasonNamesActivity.Keys.Add(new SimpleKey<bool>(1344 / fps, true));
        envSeasonNamesActivity.Keys.Add(new SimpleKey<bool>(1565 / fps, false));
        formMovie.AddObjectActivityCurve("movie/names", envSeasonNamesActivity);
        // names 4 seasons
        EnvelopeBoolean envSeasonNameWinterActivity = new EnvelopeBoolean();
        envSeasonNameWinterActivity.Keys.Add(new SimpleKey<bool>(0 / fps, false));
        // Each of the four season labels gets a 100-frame window (about 4.17), starting at 1580,
        // 1840, 2080 and 2320. Each envelope holds its own absolute frame numbers, so moving one
        // window shifts no other.
        envSeasonNameWinterActivity.Keys.Add(new SimpleKey<bool>(1580 / fps, true));
        envSeasonNameWinterActivity.Keys.Add(new SimpleKey<bool>(1680 / fps, false));
        formMovie.AddObjectActivityCurve("movie/all_names/names_win", envSeasonNameWinterActivity);
        
        EnvelopeBoolean envSeasonNameSpringActivity = new EnvelopeBoolean();
        envSeasonNameSpringActivity.Keys.Add(new SimpleKey<bool>(0 / fps, false));
        envSeasonNameSpringActivity.Keys.Add(new SimpleKey<bool>(1840 / fps, true));
        envSeasonNameSpringActivity.Keys.Add(new SimpleKey<bool>(1940 / fps, false));
        formMovie.AddObjectActivityCurve("movie/all_names/names_spr", envSeasonNameSpringActivity);

        EnvelopeBoolean envSeasonNameSumActivity = new EnvelopeBoolean();
        envSeasonNameSumActivity.Keys.Add(new SimpleKey<bool>(0 / fps, false));
        envSeasonNameSumActivity.Keys.Add(new SimpleKey<bool>(2080 / fps, true));
        envSeasonNameSumActivity.Keys.Add(new SimpleKey<bool>(2180 / fps, false));
        formMovie.AddObjectActivityCurve("movie/all_names/names_sum", envSeasonNameSumActivity);

        EnvelopeBoolean envSeasonNameAutActivity = new EnvelopeBoolean();
        envSeasonNameAutActivity.Keys.Add(new SimpleKey<bool>(0 / fps, false));
        envSeasonNameAutActivity.Keys.Add(new SimpleKey<bool>(2320 / fps, true));
        envSeasonNameAutActivity.Keys.Add(new SimpleKey<bool>(2420 / fps, false));
        formMovie.AddObjectActivityCurve("movie/all_names/names_aut", envSeasonNameAutActivity);
        
        // blue arrows
        EnvelopeBoolean envBlueWinterActivity = new EnvelopeBoolean();
        envBlueWinterActivity.Keys.Add(new SimpleKey<bool>(0 / fps, false));
        // Each blue arrow turns true 5 frames after its season label's window closes (1680→1685,
        // 1940→1945, 2180→2185, 2420→2425). It then stays true until the shared 2600 end, so from
        // 2425 all four are true together.
        envBlueWinterActivity.Keys.Add(new SimpleKey<bool>(1685 / fps, true));
        envBlueWinterActivity.Keys.Add(new SimpleKey<bool>(2600 / fps, false));
        formMovie.AddObjectActivityCurve("movie/blue_win", envBlueWinterActivity);
        
        EnvelopeBoolean envBlueSpringActivity = new EnvelopeBoolean();
        envBlueSpringActivity.Keys.Add(new SimpleKey<bool>(0 / fps, false));
        envBlueSpringActivity.Keys.Add(new SimpleKey<bool>(1945 / fps, true));
        envBlueSpringActivity.Keys.Add(new SimpleKey<bool>(2600 / fps, false));
        formMovie.AddObjectActivityCurve("movie/blue_spring", envBlueSpringActivity);

        EnvelopeBoolean envBlueSummerActivity = new EnvelopeBoolean();
        envBlueSummerActivity.Keys.Add(new SimpleKey<bool>(0 / fps, false));
        envBlueSummerActivity.Keys.Add(new SimpleKey<bool>(2185 / fps, true));
        envBlueSummerActivity.Keys.Add(new SimpleKey<bool>(2600 / fps, false));
        formMovie.AddObjectActivityCurve("movie/blue_sum", envBlueSummerActivity);

        EnvelopeBoolean envBlueAutumnActivity = new EnvelopeBoolean();
        envBlueAutumnActivity.Keys.Add(new SimpleKey<bool>(0 / fps, false));
        envBlueAutumnActivity.Keys.Add(new SimpleKey<bool>(2425 / fps, true));
        envBlueAutumnActivity.Keys.Add(new SimpleKey<bool>(2600 / fps, false));
        formMovie.AddObjectActivityCurve("movie/blue_aut", envBlueAutumnActivity);
	}
}
