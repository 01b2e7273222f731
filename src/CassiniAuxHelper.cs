/*
 * Schedules the movie's timeline when the scene starts: boolean envelopes switch planets and route
 * objects on and off, and float curves fade material alpha on route lines and planet transition
 * surfaces. Every key is written as a frame number and converted to seconds. Each curve goes to
 * the FormMovie singleton with a path under the "movie" root. FormMovie then drives these objects
 * as the movie plays.
 */
using UnityEngine;
using Liba;


public class CassiniAuxHelper : MonoBehaviour {

	FormMovie formMovie;

	void Start()
	{
		// Every key time below is a frame number divided by this 24 fps rate. For example, frame
		// 2390 becomes 2390 / 24 ≈ 99.58 s. Because fps is a float, the division keeps the
		// fractional second.
		float fps = 24;
		string rootName = "movie";
		// FormMovie.Instance must already exist when Start runs, because every registration below
		// goes through this cached reference.
		formMovie = FormMovie.Instance;

		// Each envelope sets its keys one frame apart, false at 2390 and true at 2391, so the
		// state changes within 1/24 s (about 0.042 s). Venus stays on from frame 2391 through
		// 5108.
		EnvelopeBoolean venusEnvelope = new EnvelopeBoolean();
		venusEnvelope.Keys.Add(new SimpleKey<bool>(2390 / fps, false));
		venusEnvelope.Keys.Add(new SimpleKey<bool>(2391 / fps, true));
		venusEnvelope.Keys.Add(new SimpleKey<bool>(5108 / fps, true));
		venusEnvelope.Keys.Add(new SimpleKey<bool>(5109 / fps, false));
		formMovie.AddObjectActivityCurve(rootName + "/___Venus", venusEnvelope);

		EnvelopeBoolean earthEnvelope = new EnvelopeBoolean();
		// Earth gets two visible windows, frames 780–1810 and 5681–7219, each bracketed by its own
		// off/on key pair.
		earthEnvelope.Keys.Add(new SimpleKey<bool>(779 / fps, false));
		earthEnvelope.Keys.Add(new SimpleKey<bool>(780 / fps, true));
		earthEnvelope.Keys.Add(new SimpleKey<bool>(1810 / fps, true));
		earthEnvelope.Keys.Add(new SimpleKey<bool>(1811 / fps, false));
		earthEnvelope.Keys.Add(new SimpleKey<bool>(5680 / fps, false));
		earthEnvelope.Keys.Add(new SimpleKey<bool>(5681 / fps, true));
		earthEnvelope.Keys.Add(new SimpleKey<bool>(7219 / fps, true));
		earthEnvelope.Keys.Add(new SimpleKey<bool>(7220 / fps, false));
		formMovie.AddObjectActivityCurve(rootName + "/___Earth", earthEnvelope);

		EnvelopeBoolean jupiterEnvelope = new EnvelopeBoolean();
		jupiterEnvelope.Keys.Add(new SimpleKey<bool>(7685 / fps, false));
		jupiterEnvelope.Keys.Add(new SimpleKey<bool>(7686 / fps, true));
		jupiterEnvelope.Keys.Add(new SimpleKey<bool>(9213 / fps, true));
		jupiterEnvelope.Keys.Add(new SimpleKey<bool>(9214 / fps, false));
		formMovie.AddObjectActivityCurve(rootName + "/___Jupiter", jupiterEnvelope);

		// Unlike the Venus, Earth and Jupiter envelopes, Saturn gets no closing false key, so its
		// last key is on at frame 11500.
		EnvelopeBoolean saturnEnvelope = new EnvelopeBoolean();
		saturnEnvelope.Keys.Add(new SimpleKey<bool>(10077 / fps, false));
		saturnEnvelope.Keys.Add(new SimpleKey<bool>(10078 / fps, true));
		saturnEnvelope.Keys.Add(new SimpleKey<bool>(11500 / fps, true));
		formMovie.AddObjectActivityCurve(rootName + "/___Saturn", saturnEnvelope);

		// This route has only an off-to-on pair at frames 5299/5300 and no later off key.
		EnvelopeBoolean routeActivity = new EnvelopeBoolean();
		routeActivity.Keys.Add(new SimpleKey<bool>(5299 / fps, false));
		routeActivity.Keys.Add(new SimpleKey<bool>(5300 / fps, true));
		formMovie.AddObjectActivityCurve(rootName + "/all_ways/way_3", routeActivity);

		// Each alpha curve ramps over 20 frames, for example 3480→3500 takes 20 / 24 ≈ 0.83 s. All
		// tangents are zero, so each ramp eases in and out instead of moving linearly.
		AnimationCurve route2Alpha = new AnimationCurve();
		route2Alpha.AddKey(new Keyframe(3480 / fps, 0, 0, 0));
		route2Alpha.AddKey(new Keyframe(3500 / fps, 1, 0, 0));
		route2Alpha.AddKey(new Keyframe(4110 / fps, 1, 0, 0));
		route2Alpha.AddKey(new Keyframe(4130 / fps, 0, 0, 0));
		formMovie.AddAnimationCurve<AnimateMaterial>(rootName + "/all_ways/way_2", AnimateChannel.Alpha, route2Alpha);
		
		AnimationCurve route1Alpha = new AnimationCurve();
		route1Alpha.AddKey(new Keyframe(580 / fps, 0, 0, 0));
		route1Alpha.AddKey(new Keyframe(600 / fps, 1, 0, 0));
		route1Alpha.AddKey(new Keyframe(2410 / fps, 1, 0, 0));
		route1Alpha.AddKey(new Keyframe(2430 / fps, 0, 0, 0));
		formMovie.AddAnimationCurve<AnimateMaterial>(rootName + "/all_ways/way_1", AnimateChannel.Alpha, route1Alpha);


		// Transition surfaces peak at 0.15 alpha instead of 1, so they stay mostly transparent
		// even while shown.
		AnimationCurve transifionVenus = new AnimationCurve();
		transifionVenus.AddKey(new Keyframe(580 / fps, 0, 0, 0));
		transifionVenus.AddKey(new Keyframe(600 / fps, 0.15f, 0, 0));
		transifionVenus.AddKey(new Keyframe(2282 / fps, 0.15f, 0, 0));
		transifionVenus.AddKey(new Keyframe(2302 / fps, 0, 0, 0));
		formMovie.AddAnimationCurve<AnimateMaterial>(rootName + "/planets_sphere/plan_Venus_trans1/Surface", AnimateChannel.Alpha, transifionVenus);

		AnimationCurve transifionVenusSafirr1 = new AnimationCurve();
		transifionVenusSafirr1.AddKey(new Keyframe(3480 / fps, 0, 0, 0));
		transifionVenusSafirr1.AddKey(new Keyframe(3500 / fps, 0.15f, 0, 0));
		transifionVenusSafirr1.AddKey(new Keyframe(3993 / fps, 0.15f, 0, 0));
		transifionVenusSafirr1.AddKey(new Keyframe(4013 / fps, 0, 0, 0));
		formMovie.AddAnimationCurve<AnimateMaterial>(rootName + "/planets_sphere/plan_Venus_trans2/pl_Ven_pot 1/plan_Venus 1/Surface", AnimateChannel.Alpha, transifionVenusSafirr1);


		AnimationCurve transifionVenussafirr2 = new AnimationCurve();
		transifionVenussafirr2.AddKey(new Keyframe(3586 / fps, 0, 0, 0));
		transifionVenussafirr2.AddKey(new Keyframe(3606 / fps, 0.15f, 0, 0));
		transifionVenussafirr2.AddKey(new Keyframe(4110 / fps, 0.15f, 0, 0));
		transifionVenussafirr2.AddKey(new Keyframe(4130 / fps, 0, 0, 0));
		formMovie.AddAnimationCurve<AnimateMaterial>(rootName + "/planets_sphere/plan_Venus_trans3/Surface", AnimateChannel.Alpha, transifionVenussafirr2);

		// This curve ends on its 0.15 key at frame 5413 and has no fade-out keys.
		AnimationCurve transifionVenusSafirr3 = new AnimationCurve();
		transifionVenusSafirr3.AddKey(new Keyframe(5393 / fps, 0, 0, 0));
		transifionVenusSafirr3.AddKey(new Keyframe(5413 / fps, 0.15f, 0, 0));
		formMovie.AddAnimationCurve<AnimateMaterial>(rootName + "/planets_sphere/plan_Venus_trans4/Surface", AnimateChannel.Alpha, transifionVenusSafirr3);

		AnimationCurve transifionEarth = new AnimationCurve();
		transifionEarth.AddKey(new Keyframe(1886 / fps, 0, 0, 0));
		transifionEarth.AddKey(new Keyframe(1906 / fps, 0.15f, 0, 0));
		transifionEarth.AddKey(new Keyframe(2406 / fps, 0.15f, 0, 0));
		transifionEarth.AddKey(new Keyframe(2426 / fps, 0, 0, 0));
		formMovie.AddAnimationCurve<AnimateMaterial>(rootName + "/planets_sphere/plan_Earth_trans/Surface", AnimateChannel.Alpha, transifionEarth);

		AnimationCurve transifionEarth2 = new AnimationCurve();
		transifionEarth2.AddKey(new Keyframe(5280 / fps, 0, 0, 0));
		transifionEarth2.AddKey(new Keyframe(5300 / fps, 0.15f, 0, 0));
		transifionEarth2.AddKey(new Keyframe(5590 / fps, 0.15f, 0, 0));
		transifionEarth2.AddKey(new Keyframe(5610 / fps, 0, 0, 0));
		formMovie.AddAnimationCurve<AnimateMaterial>(rootName + "/planets_sphere/plan_Earth_trans2/Surface", AnimateChannel.Alpha, transifionEarth2);

		AnimationCurve transifionJup = new AnimationCurve();
		transifionJup.AddKey(new Keyframe(5280 / fps, 0, 0, 0));
		transifionJup.AddKey(new Keyframe(5300 / fps, 0.15f, 0, 0));
		transifionJup.AddKey(new Keyframe(7579 / fps, 0.15f, 0, 0));
		transifionJup.AddKey(new Keyframe(7599 / fps, 0, 0, 0));
		formMovie.AddAnimationCurve<AnimateMaterial>(rootName + "/planets_sphere/plan_Jupiter_trans/Surface", AnimateChannel.Alpha, transifionJup);

		// This Saturn ramp starts at frame 5279, one frame before the Earth and Jupiter transition
		// ramps, which start at 5280.
		AnimationCurve transifionSat = new AnimationCurve();
		transifionSat.AddKey(new Keyframe(5279 / fps, 0, 0, 0));
		transifionSat.AddKey(new Keyframe(5299 / fps, 0.15f, 0, 0));
		transifionSat.AddKey(new Keyframe(9979 / fps, 0.15f, 0, 0));
		transifionSat.AddKey(new Keyframe(9999 / fps, 0, 0, 0));
		formMovie.AddAnimationCurve<AnimateMaterial>(rootName + "/planets_sphere/plan_Saturn_trans/Surface", AnimateChannel.Alpha, transifionSat);

	}

}
