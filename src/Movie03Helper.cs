/*
 * Configures a movie on the sibling FormMovie at scene start. It sets the text sets and voice path
 * first, then the clear color of the camera named StarsCamera, then alpha fades and boolean
 * envelopes keyed to object paths under movie/. Times are frame numbers divided by 24, and the
 * keys run to about frame 3400. Alpha curves and envelopes are often paired on the same path, so
 * that an object turns true when its fade-in starts and false when its fade-out ends. Several
 * curve and envelope objects are passed for more than one path.
 */
using UnityEngine;
using Evrerel.Builders;
using Evrerel.Model.Nodes;
using Dalmetec;

public class Movie03Helper : MonoBehaviour
{
	private FormMovie formMovie;

	private void Start()
	{
        // As a float, fps makes every frame / fps below a floating-point division.
        float fps = 24;
        formMovie = GetComponent<FormMovie>();
		if (formMovie.TitlePrefab != null) {
			formMovie.LoadTexts(formMovie.TitlePrefab, "Movie03Titles");
		}
		if (formMovie.SubtitlePrefab != null) {
			formMovie.LoadTexts(formMovie.SubtitlePrefab, "Movie03Subtitles");
		}
		formMovie.VoicePath = "Voice/audio03";
        //// camera clear color
        Keyframe[] rColor = new Keyframe[] {
            new Keyframe(0 / fps, 0.0f / 255.0f, 0, 0),
            new Keyframe(150 / fps, 16.0f / 255.0f, 0, 0),
            new Keyframe(250 / fps, 32.0f / 255.0f, 0, 0),
            new Keyframe(3050 / fps, 32.0f / 255.0f, 0, 0),
            new Keyframe(3150 / fps, 16.0f / 255.0f, 0, 0),
            new Keyframe(3300 / fps, 16.0f / 255.0f, 0, 0)
        };
        Keyframe[] gColor = new Keyframe[] {
            new Keyframe(0 / fps, 0.0f / 255.0f, 0, 0),
            new Keyframe(150 / fps, 16.0f / 255.0f, 0, 0),
            new Keyframe(250 / fps, 40.0f / 255.0f, 0, 0),
            new Keyframe(3050 / fps, 40.0f / 255.0f, 0, 0),
            new Keyframe(3150 / fps, 16.0f / 255.0f, 0, 0),
            new Keyframe(3300 / fps, 16.0f / 255.0f, 0, 0)
        };
        Keyframe[] bColor = new Keyframe[] {
            new Keyframe(0 / fps, 0.0f / 255.0f, 0, 0),
            new Keyframe(150 / fps, 16.0f / 255.0f, 0, 0),
            new Keyframe(250 / fps, 50.0f / 255.0f, 0, 0),
            new Keyframe(3050 / fps, 50.0f / 255.0f, 0, 0),
            new Keyframe(3150 / fps, 16.0f / 255.0f, 0, 0),
            new Keyframe(3300 / fps, 16.0f / 255.0f, 0, 0)
        };
        // The camera is found by name, and the three curves are passed in red, green, blue order.
        formMovie.AddCameraClearColorCurve("StarsCamera", 
            new AnimationCurve(rColor),
            new AnimationCurve(gColor),
            new AnimationCurve(bColor));

        // earth orbit
        EnvelopeBoolean env01OrbitActivity = new EnvelopeBoolean();
        // shad_earth is true from 810 to 1050, the same span over which its alpha curve below
        // fades in (810 to 860) and out (1000 to 1050).
        env01OrbitActivity.Keys.Add(new SimpleKey<bool>(0 / fps, false));
        env01OrbitActivity.Keys.Add(new SimpleKey<bool>(810 / fps, true)); 
        env01OrbitActivity.Keys.Add(new SimpleKey<bool>(1050 / fps, false));
        formMovie.AddObjectActivityCurve("movie/shad_earth", env01OrbitActivity);

        AnimationCurve envShadowStep01Alpha = new AnimationCurve();
        envShadowStep01Alpha.AddKey(new Keyframe(810 / fps, 0));
        envShadowStep01Alpha.AddKey(new Keyframe(860 / fps, 1));
        envShadowStep01Alpha.AddKey(new Keyframe(1000 / fps, 1));
        envShadowStep01Alpha.AddKey(new Keyframe(1050 / fps, 0));
        formMovie.AddMaterialAlphaCurve("movie/shad_earth", envShadowStep01Alpha);

        // step 2
        AnimationCurve envShadowStep02Alpha = new AnimationCurve();
        // Penumbra and umbra share this fade, in over 400 to 450 and out over 1000 to 1120; the
        // same curve object goes to both paths.
        envShadowStep02Alpha.AddKey(new Keyframe(400 / fps, 0));
        envShadowStep02Alpha.AddKey(new Keyframe(450 / fps, 1));
        envShadowStep02Alpha.AddKey(new Keyframe(1000 / fps, 1));
        envShadowStep02Alpha.AddKey(new Keyframe(1120 / fps, 0));
        formMovie.AddMaterialAlphaCurve("movie/shad_penumbra/penumbra", envShadowStep02Alpha);
        formMovie.AddMaterialAlphaCurve("movie/shad_umbra/umbra", envShadowStep02Alpha);

        AnimationCurve envShadowStep02Step1UmbraAlpha = new AnimationCurve();
        // This second alpha curve for the umbra path differs only in fading in earlier, over 300
        // to 350. The umbra path therefore has two curves registered on it.
        envShadowStep02Step1UmbraAlpha.AddKey(new Keyframe(300 / fps, 0));
        envShadowStep02Step1UmbraAlpha.AddKey(new Keyframe(350 / fps, 1));
        envShadowStep02Step1UmbraAlpha.AddKey(new Keyframe(1000 / fps, 1));
        envShadowStep02Step1UmbraAlpha.AddKey(new Keyframe(1120 / fps, 0));
        formMovie.AddMaterialAlphaCurve("movie/shad_umbra/umbra", envShadowStep02Step1UmbraAlpha);

        // step 3
        AnimationCurve envShadowStep03Alpha = new AnimationCurve();
        // Two spheres under the shadow node share one curve, in over 1540 to 1600 and out over
        // 3100 to 3180. The parent shadow envelope further down is true over exactly 1540 to 3180.
        envShadowStep03Alpha.AddKey(new Keyframe(1540 / fps, 0));
        envShadowStep03Alpha.AddKey(new Keyframe(1600 / fps, 1));
        envShadowStep03Alpha.AddKey(new Keyframe(3100 / fps, 1));
        envShadowStep03Alpha.AddKey(new Keyframe(3180 / fps, 0));
        formMovie.AddMaterialAlphaCurve("movie/Potate_round360/pot_360/potate_global10/pot_rounde360/pot_360 1/moon/pot_25/pot/shadow/pSphere7", envShadowStep03Alpha);
        formMovie.AddMaterialAlphaCurve("movie/Potate_round360/pot_360/potate_global10/pot_rounde360/pot_360 1/moon/pot_25/pot/shadow/pSphere8", envShadowStep03Alpha);

        AnimationCurve env04Alpha = new AnimationCurve();
        // orb_earth fades in over 1480 to 1530 and out over 3000 to 3080. Its envelope further
        // down stays true until 3180, 100 frames after the fade ends.
        env04Alpha.AddKey(new Keyframe(1480 / fps, 0));
        env04Alpha.AddKey(new Keyframe(1530 / fps, 1));
        env04Alpha.AddKey(new Keyframe(3000 / fps, 1));
        env04Alpha.AddKey(new Keyframe(3080 / fps, 0));
        formMovie.AddMaterialAlphaCurve("movie/orb_earth", env04Alpha);

        AnimationCurve env05Alpha = new AnimationCurve();
        // Both orb_moon paths take this curve. It fades in 30 frames after orb_earth (1510 to
        // 1560) and ends together with the shadow spheres at 3180.
        env05Alpha.AddKey(new Keyframe(1510 / fps, 0));
        env05Alpha.AddKey(new Keyframe(1560 / fps, 1));
        env05Alpha.AddKey(new Keyframe(3100 / fps, 1));
        env05Alpha.AddKey(new Keyframe(3180 / fps, 0));
        
        formMovie.AddMaterialAlphaCurve("movie/Potate_round360/pot_360/potate_global10/orb_moon01", env05Alpha);
        formMovie.AddMaterialAlphaCurve("movie/Potate_round360/pot_360/potate_global10/orb_moon02", env05Alpha);

        // all stages vectors
        EnvelopeBoolean env08LinesActivity = new EnvelopeBoolean();
        env08LinesActivity.Keys.Add(new SimpleKey<bool>(0 / fps, false));
        env08LinesActivity.Keys.Add(new SimpleKey<bool>(1540 / fps, true));
        env08LinesActivity.Keys.Add(new SimpleKey<bool>(3180 / fps, false));
        env08LinesActivity.Keys.Add(new SimpleKey<bool>(3400 / fps, false));
        formMovie.AddObjectActivityCurve("movie/Potate_round360/pot_360/potate_global10/pot_rounde360/pot_360 1/moon/pot_25/pot/shadow", env08LinesActivity);
        
        EnvelopeBoolean envShadowActivity = new EnvelopeBoolean();
        // The shadow label is true from 880 to 990, inside the shad_earth window of 810 to 1050.
        envShadowActivity.Keys.Add(new SimpleKey<bool>(0 / fps, false));
        envShadowActivity.Keys.Add(new SimpleKey<bool>(880 / fps, true));
        envShadowActivity.Keys.Add(new SimpleKey<bool>(990 / fps, false));
        formMovie.AddObjectActivityCurve("movie/name_shad", envShadowActivity);
        
        EnvelopeBoolean envMoonActivity = new EnvelopeBoolean();
        envMoonActivity.Keys.Add(new SimpleKey<bool>(0 / fps, false));
        envMoonActivity.Keys.Add(new SimpleKey<bool>(1480 / fps, true));
        envMoonActivity.Keys.Add(new SimpleKey<bool>(3180 / fps, false));
        formMovie.AddObjectActivityCurve("movie/orb_earth", envMoonActivity);

        EnvelopeBoolean envEarthActivity = new EnvelopeBoolean();
        // Unlike the others, this envelope starts true. The earth object turns false only between
        // 1220 and 1300, an 80-frame gap of about 3.3, and is true again through the final key at
        // 3300.
        envEarthActivity.Keys.Add(new SimpleKey<bool>(0 / fps, true));
        envEarthActivity.Keys.Add(new SimpleKey<bool>(1220 / fps, false));
        envEarthActivity.Keys.Add(new SimpleKey<bool>(1300 / fps, true));
        envEarthActivity.Keys.Add(new SimpleKey<bool>(3300 / fps, true));
        formMovie.AddObjectActivityCurve("movie/Potate_round360/pot_360/earth", envEarthActivity);

        EnvelopeBoolean envOrbActivity = new EnvelopeBoolean();
        // One envelope object serves both orb_moon paths and is true from 1510 to 3180, matching
        // their fade curve above.
        envOrbActivity.Keys.Add(new SimpleKey<bool>(0 / fps, false));
        envOrbActivity.Keys.Add(new SimpleKey<bool>(1510 / fps, true));
        envOrbActivity.Keys.Add(new SimpleKey<bool>(3180 / fps, false));
        formMovie.AddObjectActivityCurve("movie/Potate_round360/pot_360/potate_global10/orb_moon01", envOrbActivity);
        formMovie.AddObjectActivityCurve("movie/Potate_round360/pot_360/potate_global10/orb_moon02", envOrbActivity);
        



        EnvelopeBoolean envSunLinesActivity = new EnvelopeBoolean();
        // The sun lines, the umbra label and its two lines further down all share the window 350
        // to 630.
        envSunLinesActivity.Keys.Add(new SimpleKey<bool>(0 / fps, false));
        envSunLinesActivity.Keys.Add(new SimpleKey<bool>(350 / fps, true))
            ;
        envSunLinesActivity.Keys.Add(new SimpleKey<bool>(630 / fps, false));
        formMovie.AddObjectActivityCurve("movie/sun_lines", envSunLinesActivity);

        // umbra shadow
        EnvelopeBoolean envUmbraActivity = new EnvelopeBoolean();
        // The umbra node is true from 350 to 1120, ending with its fade-out. The next envelope
        // holds the same keys and is registered on the same path.
        envUmbraActivity.Keys.Add(new SimpleKey<bool>(0 / fps, false));
        envUmbraActivity.Keys.Add(new SimpleKey<bool>(350 / fps, true));
        envUmbraActivity.Keys.Add(new SimpleKey<bool>(1120 / fps, false));
        formMovie.AddObjectActivityCurve("movie/shad_umbra", envUmbraActivity);

        EnvelopeBoolean envUmbraSecondActivity = new EnvelopeBoolean();
        envUmbraSecondActivity.Keys.Add(new SimpleKey<bool>(0 / fps, false));
        envUmbraSecondActivity.Keys.Add(new SimpleKey<bool>(350 / fps, true));
        envUmbraSecondActivity.Keys.Add(new SimpleKey<bool>(1120 / fps, false));
        formMovie.AddObjectActivityCurve("movie/shad_umbra", envUmbraSecondActivity);

        EnvelopeBoolean envUmbraNameActivity = new EnvelopeBoolean();
        envUmbraNameActivity.Keys.Add(new SimpleKey<bool>(0 / fps, false));
        envUmbraNameActivity.Keys.Add(new SimpleKey<bool>(350 / fps, true));
        envUmbraNameActivity.Keys.Add(new SimpleKey<bool>(630 / fps, false));
        formMovie.AddObjectActivityCurve("movie/shad_umbra/name_um", envUmbraNameActivity);
        formMovie.AddObjectActivityCurve("movie/shad_umbra/line03", envUmbraNameActivity);
        formMovie.AddObjectActivityCurve("movie/shad_umbra/line04", envUmbraNameActivity);

        // penumbra shadow
        EnvelopeBoolean envPenumbraActivity = new EnvelopeBoolean();
        envPenumbraActivity.Keys.Add(new SimpleKey<bool>(0 / fps, false));
        // Shown from 400, where its alpha curve starts to fade it in.
        envPenumbraActivity.Keys.Add(new SimpleKey<bool>(400 / fps, true));
        envPenumbraActivity.Keys.Add(new SimpleKey<bool>(1120 / fps, false));
        formMovie.AddObjectActivityCurve("movie/shad_penumbra", envPenumbraActivity);

        EnvelopeBoolean envPenumbraNameActivity = new EnvelopeBoolean();
        // The penumbra lines and label use one envelope. It is true from 450, where the penumbra
        // fade-in finishes, to 630, the same end as the umbra labels.
        envPenumbraNameActivity.Keys.Add(new SimpleKey<bool>(0 / fps, false));
        envPenumbraNameActivity.Keys.Add(new SimpleKey<bool>(450 / fps, true));
        envPenumbraNameActivity.Keys.Add(new SimpleKey<bool>(630 / fps, false));
        formMovie.AddObjectActivityCurve("movie/shad_penumbra/line01", envPenumbraNameActivity);
        formMovie.AddObjectActivityCurve("movie/shad_penumbra/line02", envPenumbraNameActivity);
        formMovie.AddObjectActivityCurve("movie/shad_penumbra/name_pen", envPenumbraNameActivity);

        // Phases
       
        EnvelopeBoolean envPunkWinterActivity = new EnvelopeBoolean();
        // Of the phase markers, winter (from 1740) and summer (from 2440) stay true until 3180.
        // Spring (2090 to 2150) and autumn (2740 to 2800) are 60-frame flashes.
        envPunkWinterActivity.Keys.Add(new SimpleKey<bool>(0 / fps, false));
        envPunkWinterActivity.Keys.Add(new SimpleKey<bool>(1740 / fps, true));
        envPunkWinterActivity.Keys.Add(new SimpleKey<bool>(3180 / fps, false));
        formMovie.AddObjectActivityCurve("movie/punk_win", envPunkWinterActivity);

        EnvelopeBoolean envPunkSpringActivity = new EnvelopeBoolean();
        envPunkSpringActivity.Keys.Add(new SimpleKey<bool>(0 / fps, false));
        envPunkSpringActivity.Keys.Add(new SimpleKey<bool>(2090 / fps, true));
        envPunkSpringActivity.Keys.Add(new SimpleKey<bool>(2150 / fps, false));
        formMovie.AddObjectActivityCurve("movie/punk_spr", envPunkSpringActivity);

        EnvelopeBoolean envPunkSummerActivity = new EnvelopeBoolean();
        envPunkSummerActivity.Keys.Add(new SimpleKey<bool>(0 / fps, false));
        envPunkSummerActivity.Keys.Add(new SimpleKey<bool>(2440 / fps, true));
        envPunkSummerActivity.Keys.Add(new SimpleKey<bool>(3180 / fps, false));
        formMovie.AddObjectActivityCurve("movie/punk_sum", envPunkSummerActivity);

        EnvelopeBoolean envPunkAutumnActivity = new EnvelopeBoolean();
        envPunkAutumnActivity.Keys.Add(new SimpleKey<bool>(0 / fps, false));
        envPunkAutumnActivity.Keys.Add(new SimpleKey<bool>(2740 / fps, true));
        envPunkAutumnActivity.Keys.Add(new SimpleKey<bool>(2800 / fps, false));
        formMovie.AddObjectActivityCurve("movie/punk_aut", envPunkAutumnActivity);

        // blue
        EnvelopeBoolean envBlueWinterActivity = new EnvelopeBoolean();
        // Only winter and summer get blue markers here: winter from 1802 to 2998, summer from 2503
        // to 3180.
        envBlueWinterActivity.Keys.Add(new SimpleKey<bool>(0 / fps, false));
        envBlueWinterActivity.Keys.Add(new SimpleKey<bool>(1802 / fps, true));
        envBlueWinterActivity.Keys.Add(new SimpleKey<bool>(2998 / fps, false));
        formMovie.AddObjectActivityCurve("movie/blue_win", envBlueWinterActivity);

        EnvelopeBoolean envBlueSummerActivity = new EnvelopeBoolean();
        envBlueSummerActivity.Keys.Add(new SimpleKey<bool>(0 / fps, false));
        envBlueSummerActivity.Keys.Add(new SimpleKey<bool>(2503 / fps, true));
        envBlueSummerActivity.Keys.Add(new SimpleKey<bool>(3180 / fps, false));
        formMovie.AddObjectActivityCurve("movie/blue_sum", envBlueSummerActivity);
	}
}
