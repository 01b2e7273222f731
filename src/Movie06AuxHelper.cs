/*
 * Builds the timeline for one scene when the component starts. It finds the FormMovie on the same
 * GameObject, gives it the voice folder, then creates keyed tracks and hands each to FormMovie
 * under a path beginning with "movie/". Two kinds of track are used: EnvelopeBoolean lists of
 * SimpleKey<bool> go to AddObjectActivityCurve, and Unity AnimationCurve fades go to
 * AddAnimationCurve<AnimateMaterial> on the Alpha channel. Every key time is written as a frame
 * number divided by 24, so the code reads in frames while FormMovie receives seconds. All the data
 * is built once, in Start, and nothing in this class runs per frame.
 */
using UnityEngine;
using Liba;

/// <summary>
/// Its only job is to fill the FormMovie found beside it; after Start returns, the class keeps just
/// that reference and does nothing more.
/// </summary>
public class Movie06AuxHelper : MonoBehaviour
{
	/// <summary>
	/// Set once in Start from GetComponent and used by every registration call after it; it is null
	/// until Start has run.
	/// </summary>
	private FormMovie formMovie;
	
	/// <summary>
	/// Does no setup; all work waits for Start, where the component is attached to its GameObject
	/// and GetComponent can be called.
	/// </summary>
	public Movie06AuxHelper()
	{
	}

    /// <summary>
    /// Unity calls Start once, after the object is enabled and before its first Update, so each
    /// track below is added once per instance. A FormMovie must sit on the same GameObject:
    /// GetComponent returns null otherwise, and the VoicePath assignment then throws.
    /// </summary>
    void Start()
    {
        // Frame rate the key times were authored at; each key is a frame number divided by this,
        // e.g. frame 100 becomes 100 / 24 ≈ 4.17 seconds. Changing it rescales every key time in
        // the method at once, stretching or shrinking the whole timeline.
        float fps = 24;
        // Root prefix of every object path passed to FormMovie, so each path below reads as
        // "movie/<child>", e.g. "movie/camera1_aim"; renaming that root in the scene needs only
        // this value changed.
        string MoviePath = "movie";

        // Сохраняем ссылку на управляемый класс
        formMovie = GetComponent<FormMovie>();

        // Задаем путь к каталогу с голосом
        formMovie.VoicePath = "Voice/audio06";

        // Key times for the camera aim object, in ascending order from frame 100 (≈4.17 s) to
        // frame 3150 (131.25 s). Every key here carries true, unlike the sun line tracks further
        // down that pair false and true keys; what a run of all-true keys does is decided by
        // EnvelopeBoolean itself.
        EnvelopeBoolean camAim = new EnvelopeBoolean();
        // Keys go straight into the Keys list with no sorting in this method, so new keys should
        // keep the ascending time order the list already has.
        camAim.Keys.Add(new SimpleKey<bool>(100f / fps, true));
        camAim.Keys.Add(new SimpleKey<bool>(200f / fps, true));
        camAim.Keys.Add(new SimpleKey<bool>(280f / fps, true));
        camAim.Keys.Add(new SimpleKey<bool>(750f / fps, true));
        camAim.Keys.Add(new SimpleKey<bool>(900f / fps, true));
        camAim.Keys.Add(new SimpleKey<bool>(1000f / fps, true));
        camAim.Keys.Add(new SimpleKey<bool>(1100f / fps, true));
        camAim.Keys.Add(new SimpleKey<bool>(1600f / fps, true));
        camAim.Keys.Add(new SimpleKey<bool>(1660f / fps, true));
        camAim.Keys.Add(new SimpleKey<bool>(1750f / fps, true));
        camAim.Keys.Add(new SimpleKey<bool>(2000f / fps, true));
        camAim.Keys.Add(new SimpleKey<bool>(2090f / fps, true));
        camAim.Keys.Add(new SimpleKey<bool>(2150f / fps, true));
        camAim.Keys.Add(new SimpleKey<bool>(2400f / fps, true));
        camAim.Keys.Add(new SimpleKey<bool>(2450f / fps, true));
        camAim.Keys.Add(new SimpleKey<bool>(2500f / fps, true));
        camAim.Keys.Add(new SimpleKey<bool>(2750f / fps, true));
        camAim.Keys.Add(new SimpleKey<bool>(2850f / fps, true));
        camAim.Keys.Add(new SimpleKey<bool>(2950f / fps, true));
        camAim.Keys.Add(new SimpleKey<bool>(3150f / fps, true));
        // The path is built by string concatenation, so a misspelled child name is not caught at
        // compile time.
        formMovie.AddObjectActivityCurve(MoviePath + "/camera1_aim", camAim);

        // Земля на орбите
        AnimationCurve earthOrbita = new AnimationCurve();
        // Fade-in of the orbit over 50 frames: alpha goes from 0 at frame 780 (32.5 s) to 1 at
        // frame 830 (≈34.58 s).
        earthOrbita.AddKey(780f / fps, 0f);
        earthOrbita.AddKey(830f / fps, 1f);
        // Held at 1 from frame 830 to 3029, then faded back to 0 by frame 3079 (≈128.29 s), again
        // over 50 frames.
        earthOrbita.AddKey(3029f / fps, 1f);
        earthOrbita.AddKey(3079f / fps, 0f);
        // The curve value feeds the Alpha channel through AnimateMaterial; every key in this
        // method's curves lies between 0 and 1.
        formMovie.AddAnimationCurve<AnimateMaterial>(MoviePath + "/earth_orbita", AnimateChannel.Alpha, earthOrbita);

        // Название земли
        AnimationCurve earthName = new AnimationCurve();
        // The label fades in over 20 frames (580 to 600, ≈24.17 s to 25 s), holds, and fades out
        // over 20 frames ending at frame 759; 20-frame fades recur in most curves below.
        earthName.AddKey(580f / fps, 0f);
        earthName.AddKey(600f / fps, 1f);
        earthName.AddKey(739f / fps, 1f);
        earthName.AddKey(759f / fps, 0f);
        formMovie.AddAnimationCurve<AnimateMaterial>(MoviePath + "/axis/name", AnimateChannel.Alpha, earthName);
        // Название угла
        AnimationCurve earthAngle = new AnimationCurve();
        // Same fade-out as the name label, ending at frame 759, but the fade-in starts 40 frames
        // later (620), so the angle label appears after the name.
        earthAngle.AddKey(620f / fps, 0f);
        earthAngle.AddKey(640f / fps, 1f);
        earthAngle.AddKey(739f / fps, 1f);
        earthAngle.AddKey(759f / fps, 0f);
        formMovie.AddAnimationCurve<AnimateMaterial>(MoviePath + "/axis/angle", AnimateChannel.Alpha, earthAngle);

        // Название зимы Северного полушария
        AnimationCurve namesWin = new AnimationCurve();
        // The four season name curves all start with the same fade-in from frame 910 to 930
        // (≈37.92 s to 38.75 s), then each has its own later windows.
        namesWin.AddKey(910f / fps, 0f);
        namesWin.AddKey(930f / fps, 1f);
        namesWin.AddKey(1076f / fps, 1f);
        // Keys at 1 from 930 through 1699 keep this label up across the span where the other three
        // labels fade out near frame 1075 and back in near 1610.
        namesWin.AddKey(1101f / fps, 1f);
        namesWin.AddKey(1600f / fps, 1f);
        namesWin.AddKey(1650f / fps, 1f);
        namesWin.AddKey(1699f / fps, 1f);
        namesWin.AddKey(1719f / fps, 0f);
        // Second window: hidden from 1719 to 2030, visible from 2050 to 2129, and back to 0 by
        // 2149.
        namesWin.AddKey(2030f / fps, 0f);
        namesWin.AddKey(2050f / fps, 1f);
        namesWin.AddKey(2129f / fps, 1f);
        namesWin.AddKey(2149f / fps, 0f);
        namesWin.AddKey(2414f / fps, 0f);
        namesWin.AddKey(2434f / fps, 1f);
        namesWin.AddKey(2468f / fps, 1f);
        namesWin.AddKey(2488f / fps, 0f);
        namesWin.AddKey(2779f / fps, 0f);
        namesWin.AddKey(2799f / fps, 1f);
        namesWin.AddKey(2948f / fps, 1f);
        namesWin.AddKey(2968f / fps, 0f);
        // The other three season curves that follow use the same component type and channel,
        // differing only in their keys and paths.
        formMovie.AddAnimationCurve<AnimateMaterial>(MoviePath + "/names/win", AnimateChannel.Alpha, namesWin);
        // Spring label: after the shared fade-in it drops out at 1075 to 1095, returns at 1611 to
        // 1631, then stays at 1 through a run of keys up to 2119 before fading out by 2139.
        AnimationCurve namesSpr = new AnimationCurve();
        namesSpr.AddKey(910f / fps, 0f);
        namesSpr.AddKey(930f / fps, 1f);
        namesSpr.AddKey(1075f / fps, 1f);
        namesSpr.AddKey(1095f / fps, 0f);
        namesSpr.AddKey(1611f / fps, 0f);
        namesSpr.AddKey(1631f / fps, 1f);
        namesSpr.AddKey(1701f / fps, 1f);
        namesSpr.AddKey(1751f / fps, 1f);
        namesSpr.AddKey(2001f / fps, 1f);
        namesSpr.AddKey(2051f / fps, 1f);
        namesSpr.AddKey(2101f / fps, 1f);
        namesSpr.AddKey(2119f / fps, 1f);
        namesSpr.AddKey(2139f / fps, 0f);
        namesSpr.AddKey(2415f / fps, 0f);
        namesSpr.AddKey(2435f / fps, 1f);
        namesSpr.AddKey(2469f / fps, 1f);
        namesSpr.AddKey(2489f / fps, 0f);
        namesSpr.AddKey(2781f / fps, 0f);
        namesSpr.AddKey(2801f / fps, 1f);
        namesSpr.AddKey(2949f / fps, 1f);
        namesSpr.AddKey(2969f / fps, 0f);
        formMovie.AddAnimationCurve<AnimateMaterial>(MoviePath + "/names/spr", AnimateChannel.Alpha, namesSpr);
        // Summer label: off by 1094, back by 1630, off by 1719, back by 2050, then held at 1
        // through 2469, so it stays visible across the 2150 to 2400 stretch before fading out by
        // 2489.
        AnimationCurve namesSum = new AnimationCurve();
        namesSum.AddKey(910f / fps, 0f);
        namesSum.AddKey(930f / fps, 1f);
        namesSum.AddKey(1074f / fps, 1f);
        namesSum.AddKey(1094f / fps, 0f);
        namesSum.AddKey(1610f / fps, 0f);
        namesSum.AddKey(1630f / fps, 1f);
        namesSum.AddKey(1699f / fps, 1f);
        namesSum.AddKey(1719f / fps, 0f);
        namesSum.AddKey(2030f / fps, 0f);
        namesSum.AddKey(2050f / fps, 1f);
        namesSum.AddKey(2100f / fps, 1f);
        namesSum.AddKey(2150f / fps, 1f);
        namesSum.AddKey(2400f / fps, 1f);
        namesSum.AddKey(2450f / fps, 1f);
        namesSum.AddKey(2469f / fps, 1f);
        namesSum.AddKey(2489f / fps, 0f);
        namesSum.AddKey(2780f / fps, 0f);
        namesSum.AddKey(2800f / fps, 1f);
        namesSum.AddKey(2949f / fps, 1f);
        namesSum.AddKey(2969f / fps, 0f);
        formMovie.AddAnimationCurve<AnimateMaterial>(MoviePath + "/names/sum", AnimateChannel.Alpha, namesSum);
        // Autumn label follows the others until frame 2416, then stays at 1 from 2436 all the way
        // to 2950, the longest hold of the four, before fading out by 2970.
        AnimationCurve namesAut = new AnimationCurve();
        namesAut.AddKey(910f / fps, 0f);
        namesAut.AddKey(930f / fps, 1f);
        namesAut.AddKey(1074f / fps, 1f);
        namesAut.AddKey(1094f / fps, 0f);
        namesAut.AddKey(1611f / fps, 0f);
        namesAut.AddKey(1631f / fps, 1f);
        namesAut.AddKey(1700f / fps, 1f);
        namesAut.AddKey(1720f / fps, 0f);
        namesAut.AddKey(2031f / fps, 0f);
        namesAut.AddKey(2051f / fps, 1f);
        namesAut.AddKey(2130f / fps, 1f);
        namesAut.AddKey(2150f / fps, 0f);
        namesAut.AddKey(2416f / fps, 0f);
        namesAut.AddKey(2436f / fps, 1f);
        namesAut.AddKey(2451f / fps, 1f);
        namesAut.AddKey(2501f / fps, 1f);
        namesAut.AddKey(2751f / fps, 1f);
        namesAut.AddKey(2801f / fps, 1f);
        namesAut.AddKey(2851f / fps, 1f);
        namesAut.AddKey(2950f / fps, 1f);
        namesAut.AddKey(2970f / fps, 0f);
        formMovie.AddAnimationCurve<AnimateMaterial>(MoviePath + "/names/aut", AnimateChannel.Alpha, namesAut);

        // Названия линий
        AnimationCurve namesArcCircle = new AnimationCurve();
        // 20 frames in at 320 to 340 (≈13.33 s to ≈14.17 s) and 20 frames out at 549 to 569
        // (≈22.88 s to ≈23.71 s). The next four name curves and the lines curve under box1 use
        // these same four key times, so they appear and vanish together.
        namesArcCircle.AddKey(320f / fps, 0f);
        namesArcCircle.AddKey(340f / fps, 1f);
        namesArcCircle.AddKey(549f / fps, 1f);
        namesArcCircle.AddKey(569f / fps, 0f);
        formMovie.AddAnimationCurve<AnimateMaterial>(MoviePath + "/names/arc_circle", AnimateChannel.Alpha, namesArcCircle);
        AnimationCurve namesTropCancer = new AnimationCurve();
        namesTropCancer.AddKey(320f / fps, 0f);
        namesTropCancer.AddKey(340f / fps, 1f);
        namesTropCancer.AddKey(549f / fps, 1f);
        namesTropCancer.AddKey(569f / fps, 0f);
        formMovie.AddAnimationCurve<AnimateMaterial>(MoviePath + "/names/trop_cancer", AnimateChannel.Alpha, namesTropCancer);
        AnimationCurve namesEquator = new AnimationCurve();
        namesEquator.AddKey(320f / fps, 0f);
        namesEquator.AddKey(340f / fps, 1f);
        namesEquator.AddKey(549f / fps, 1f);
        namesEquator.AddKey(569f / fps, 0f);
        formMovie.AddAnimationCurve<AnimateMaterial>(MoviePath + "/names/equator", AnimateChannel.Alpha, namesEquator);
        AnimationCurve namesTropCapricorn = new AnimationCurve();
        namesTropCapricorn.AddKey(320f / fps, 0f);
        namesTropCapricorn.AddKey(340f / fps, 1f);
        namesTropCapricorn.AddKey(549f / fps, 1f);
        namesTropCapricorn.AddKey(569f / fps, 0f);
        formMovie.AddAnimationCurve<AnimateMaterial>(MoviePath + "/names/trop_capricorn", AnimateChannel.Alpha, namesTropCapricorn);
        AnimationCurve namesAntCircle = new AnimationCurve();
        namesAntCircle.AddKey(320f / fps, 0f);
        namesAntCircle.AddKey(340f / fps, 1f);
        namesAntCircle.AddKey(549f / fps, 1f);
        namesAntCircle.AddKey(569f / fps, 0f);
        formMovie.AddAnimationCurve<AnimateMaterial>(MoviePath + "/names/ant_circle", AnimateChannel.Alpha, namesAntCircle);

        // Планета/картинка, в зависимости от ситуации
        EnvelopeBoolean boxEarth = new EnvelopeBoolean();
        // Key times for box1; the first key sits at frame -1000 (≈-41.67 s), before any time at or
        // above zero, and the last at 3150, the same end as camAim.
        boxEarth.Keys.Add(new SimpleKey<bool>(-1000f / fps, true));
        boxEarth.Keys.Add(new SimpleKey<bool>(1600f / fps, true));
        boxEarth.Keys.Add(new SimpleKey<bool>(1750f / fps, true));
        boxEarth.Keys.Add(new SimpleKey<bool>(2000f / fps, true));
        boxEarth.Keys.Add(new SimpleKey<bool>(2150f / fps, true));
        boxEarth.Keys.Add(new SimpleKey<bool>(2400f / fps, true));
        boxEarth.Keys.Add(new SimpleKey<bool>(2500f / fps, true));
        boxEarth.Keys.Add(new SimpleKey<bool>(2750f / fps, true));
        boxEarth.Keys.Add(new SimpleKey<bool>(2850f / fps, true));
        boxEarth.Keys.Add(new SimpleKey<bool>(3150f / fps, true));
        // Registering box1 before its child all_earth keeps the path order parent first.
        formMovie.AddObjectActivityCurve(MoviePath + "/box1", boxEarth);
        // Same key list as boxEarth except for three times: 2399 and 2499 here against 2400 and
        // 2500, and 2900 here against 2850.
        EnvelopeBoolean allEarth = new EnvelopeBoolean();
        allEarth.Keys.Add(new SimpleKey<bool>(-1000f / fps, true));
        allEarth.Keys.Add(new SimpleKey<bool>(1600f / fps, true));
        allEarth.Keys.Add(new SimpleKey<bool>(1750f / fps, true));
        allEarth.Keys.Add(new SimpleKey<bool>(2000f / fps, true));
        allEarth.Keys.Add(new SimpleKey<bool>(2150f / fps, true));
        allEarth.Keys.Add(new SimpleKey<bool>(2399f / fps, true));
        allEarth.Keys.Add(new SimpleKey<bool>(2499f / fps, true));
        allEarth.Keys.Add(new SimpleKey<bool>(2750f / fps, true));
        allEarth.Keys.Add(new SimpleKey<bool>(2900f / fps, true));
        allEarth.Keys.Add(new SimpleKey<bool>(3150f / fps, true));
        formMovie.AddObjectActivityCurve(MoviePath + "/box1/all_earth", allEarth);
        // Fades in over frames 260 to 280 (≈10.83 s to ≈11.67 s) and out over 3028 to 3048,
        // starting one frame before the orbit's fade-out at 3029.
        AnimationCurve earthOsAlpha = new AnimationCurve();
        earthOsAlpha.AddKey(260f / fps, 0f);
        earthOsAlpha.AddKey(280f / fps, 1f);
        earthOsAlpha.AddKey(3028f / fps, 1f);
        earthOsAlpha.AddKey(3048f / fps, 0f);
        formMovie.AddAnimationCurve<AnimateMaterial>(MoviePath + "/box1/all_earth/earth_os", AnimateChannel.Alpha, earthOsAlpha);
        // Only three keys: -1000, 500 (≈20.83 s) and 3150 (131.25 s), the same end time as camAim,
        // boxEarth and allEarth.
        EnvelopeBoolean earthModel = new EnvelopeBoolean();
        earthModel.Keys.Add(new SimpleKey<bool>(-1000f / fps, true));
        earthModel.Keys.Add(new SimpleKey<bool>(500f / fps, true));
        earthModel.Keys.Add(new SimpleKey<bool>(3150f / fps, true));
        formMovie.AddObjectActivityCurve(MoviePath + "/box1/all_earth/earth", earthModel);
        // Its keys match the line-name curves above exactly, so the lines under all_earth and
        // their labels fade together.
        AnimationCurve earthLinesAlpha = new AnimationCurve();
        earthLinesAlpha.AddKey(320f / fps, 0f);
        earthLinesAlpha.AddKey(340f / fps, 1f);
        earthLinesAlpha.AddKey(549f / fps, 1f);
        earthLinesAlpha.AddKey(569f / fps, 0f);
        formMovie.AddAnimationCurve<AnimateMaterial>(MoviePath + "/box1/all_earth/lines", AnimateChannel.Alpha, earthLinesAlpha);

        // пусть будет один аниматор, который включает/показывает все линии (в т.ч. названия) зимы северного полушария
        AnimationCurve sunLinesWin1 = new AnimationCurve();
        // Goes from 0 at frame 1100 (≈45.83 s) to 1 at 1120, holds to 1589, and returns to 0 at
        // 1609 (≈67.04 s). The line objects below switch back at frame 1600, nine frames before
        // this fade ends.
        sunLinesWin1.AddKey(1100f / fps, 0f);
        sunLinesWin1.AddKey(1120f / fps, 1f);
        sunLinesWin1.AddKey(1589f / fps, 1f);
        sunLinesWin1.AddKey(1609f / fps, 0f);
        formMovie.AddAnimationCurve<AnimateMaterial>(MoviePath + "/sun_lines/win1", AnimateChannel.Alpha, sunLinesWin1);
        // Сами линии
        EnvelopeBoolean wLine01 = new EnvelopeBoolean();
        // A false key one frame before a true key puts the change into a single-frame gap: the
        // keyed value goes from false to true between frames 1169 and 1170 (48.75 s) and back to
        // false between 1599 and 1600 (≈66.67 s).
        wLine01.Keys.Add(new SimpleKey<bool>(1169f / fps, false));
        wLine01.Keys.Add(new SimpleKey<bool>(1170f / fps, true));
        wLine01.Keys.Add(new SimpleKey<bool>(1599f / fps, true));
        wLine01.Keys.Add(new SimpleKey<bool>(1600f / fps, false));
        formMovie.AddObjectActivityCurve(MoviePath + "/sun_lines/w_line01", wLine01);
        // The label uses the same four key times as w_line01, so line and label change together.
        EnvelopeBoolean wName01 = new EnvelopeBoolean();
        wName01.Keys.Add(new SimpleKey<bool>(1169f / fps, false));
        wName01.Keys.Add(new SimpleKey<bool>(1170f / fps, true));
        wName01.Keys.Add(new SimpleKey<bool>(1599f / fps, true));
        wName01.Keys.Add(new SimpleKey<bool>(1600f / fps, false));
        formMovie.AddObjectActivityCurve(MoviePath + "/sun_lines/w_name01", wName01);
        // Second line switches at frame 1320 (55 s), 150 frames after the first, and ends at the
        // same frame 1600.
        EnvelopeBoolean wLine02 = new EnvelopeBoolean();
        wLine02.Keys.Add(new SimpleKey<bool>(1319f / fps, false));
        wLine02.Keys.Add(new SimpleKey<bool>(1320f / fps, true));
        wLine02.Keys.Add(new SimpleKey<bool>(1599f / fps, true));
        wLine02.Keys.Add(new SimpleKey<bool>(1600f / fps, false));
        formMovie.AddObjectActivityCurve(MoviePath + "/sun_lines/w_line02", wLine02);
        EnvelopeBoolean wName02 = new EnvelopeBoolean();
        wName02.Keys.Add(new SimpleKey<bool>(1319f / fps, false));
        wName02.Keys.Add(new SimpleKey<bool>(1320f / fps, true));
        wName02.Keys.Add(new SimpleKey<bool>(1599f / fps, true));
        wName02.Keys.Add(new SimpleKey<bool>(1600f / fps, false));
        formMovie.AddObjectActivityCurve(MoviePath + "/sun_lines/w_name02", wName02);
        // Only a name object is registered with this third timing; its times copy w_line02's.
        EnvelopeBoolean wName03 = new EnvelopeBoolean();
        wName03.Keys.Add(new SimpleKey<bool>(1319f / fps, false));
        wName03.Keys.Add(new SimpleKey<bool>(1320f / fps, true));
        wName03.Keys.Add(new SimpleKey<bool>(1599f / fps, true));
        wName03.Keys.Add(new SimpleKey<bool>(1600f / fps, false));
        formMovie.AddObjectActivityCurve(MoviePath + "/sun_lines/w_name03", wName03);

        // пусть будет один аниматор, который включает/показывает все линии (в т.ч. названия) весна северного полушария
        AnimationCurve sunLinesSpr1 = new AnimationCurve();
        // Spring group fade, in at 1750 to 1770 (≈72.92 s to ≈73.75 s) and out at 1989 to 2009.
        // Its lines switch at 1820 and 1900 and all end at 2000, a frame that boxEarth and
        // allEarth also key.
        sunLinesSpr1.AddKey(1750f / fps, 0f);
        sunLinesSpr1.AddKey(1770f / fps, 1f);
        sunLinesSpr1.AddKey(1989f / fps, 1f);
        sunLinesSpr1.AddKey(2009f / fps, 0f);
        formMovie.AddAnimationCurve<AnimateMaterial>(MoviePath + "/sun_lines/spr1", AnimateChannel.Alpha, sunLinesSpr1);
        // Сами линии
        EnvelopeBoolean sLine01 = new EnvelopeBoolean();
        // Same one-frame false/true pattern as the winter lines, shifted to the 1819/1820 pair and
        // ending with the 1999/2000 pair.
        sLine01.Keys.Add(new SimpleKey<bool>(1819f / fps, false));
        sLine01.Keys.Add(new SimpleKey<bool>(1820f / fps, true));
        sLine01.Keys.Add(new SimpleKey<bool>(1999f / fps, true));
        sLine01.Keys.Add(new SimpleKey<bool>(2000f / fps, false));
        formMovie.AddObjectActivityCurve(MoviePath + "/sun_lines/s_line01", sLine01);
        EnvelopeBoolean sName01 = new EnvelopeBoolean();
        sName01.Keys.Add(new SimpleKey<bool>(1819f / fps, false));
        sName01.Keys.Add(new SimpleKey<bool>(1820f / fps, true));
        sName01.Keys.Add(new SimpleKey<bool>(1999f / fps, true));
        sName01.Keys.Add(new SimpleKey<bool>(2000f / fps, false));
        formMovie.AddObjectActivityCurve(MoviePath + "/sun_lines/s_name01", sName01);
        EnvelopeBoolean sLine02 = new EnvelopeBoolean();
        // Second spring line switches at 1900 (≈79.17 s), 80 frames after the first.
        sLine02.Keys.Add(new SimpleKey<bool>(1899f / fps, false));
        sLine02.Keys.Add(new SimpleKey<bool>(1900f / fps, true));
        sLine02.Keys.Add(new SimpleKey<bool>(1999f / fps, true));
        sLine02.Keys.Add(new SimpleKey<bool>(2000f / fps, false));
        formMovie.AddObjectActivityCurve(MoviePath + "/sun_lines/s_line02", sLine02);
        EnvelopeBoolean sName02 = new EnvelopeBoolean();
        sName02.Keys.Add(new SimpleKey<bool>(1899f / fps, false));
        sName02.Keys.Add(new SimpleKey<bool>(1900f / fps, true));
        sName02.Keys.Add(new SimpleKey<bool>(1999f / fps, true));
        sName02.Keys.Add(new SimpleKey<bool>(2000f / fps, false));
        formMovie.AddObjectActivityCurve(MoviePath + "/sun_lines/s_name02", sName02);
        EnvelopeBoolean sName03 = new EnvelopeBoolean();
        sName03.Keys.Add(new SimpleKey<bool>(1899f / fps, false));
        sName03.Keys.Add(new SimpleKey<bool>(1900f / fps, true));
        sName03.Keys.Add(new SimpleKey<bool>(1999f / fps, true));
        sName03.Keys.Add(new SimpleKey<bool>(2000f / fps, false));
        formMovie.AddObjectActivityCurve(MoviePath + "/sun_lines/s_name03", sName03);

        // пусть будет один аниматор, который включает/показывает все линии (в т.ч. названия) лето северного полушария
        AnimationCurve sunLinesSum1 = new AnimationCurve();
        // In at 2150 to 2170, out at 2389 to 2409 (≈100.38 s). The lines below end at 2400, which
        // matches boxEarth's key at 2400 but not allEarth's at 2399.
        sunLinesSum1.AddKey(2150f / fps, 0f);
        sunLinesSum1.AddKey(2170f / fps, 1f);
        sunLinesSum1.AddKey(2389f / fps, 1f);
        sunLinesSum1.AddKey(2409f / fps, 0f);
        formMovie.AddAnimationCurve<AnimateMaterial>(MoviePath + "/sun_lines/sum1", AnimateChannel.Alpha, sunLinesSum1);
        // Сами линии
        EnvelopeBoolean sumLine01 = new EnvelopeBoolean();
        // First summer line: false at 2219, true at 2220 (92.5 s), true at 2399, false at 2400
        // (100 s).
        sumLine01.Keys.Add(new SimpleKey<bool>(2219f / fps, false));
        sumLine01.Keys.Add(new SimpleKey<bool>(2220f / fps, true));
        sumLine01.Keys.Add(new SimpleKey<bool>(2399f / fps, true));
        sumLine01.Keys.Add(new SimpleKey<bool>(2400f / fps, false));
        formMovie.AddObjectActivityCurve(MoviePath + "/sun_lines/sum_line01", sumLine01);
        EnvelopeBoolean sumName01 = new EnvelopeBoolean();
        sumName01.Keys.Add(new SimpleKey<bool>(2219f / fps, false));
        sumName01.Keys.Add(new SimpleKey<bool>(2220f / fps, true));
        sumName01.Keys.Add(new SimpleKey<bool>(2399f / fps, true));
        sumName01.Keys.Add(new SimpleKey<bool>(2400f / fps, false));
        formMovie.AddObjectActivityCurve(MoviePath + "/sun_lines/sum_name01", sumName01);
        EnvelopeBoolean sumLine02 = new EnvelopeBoolean();
        // Second summer line and the two labels after it switch at 2300 (≈95.83 s), 80 frames
        // after the first, as in spring.
        sumLine02.Keys.Add(new SimpleKey<bool>(2299f / fps, false));
        sumLine02.Keys.Add(new SimpleKey<bool>(2300f / fps, true));
        sumLine02.Keys.Add(new SimpleKey<bool>(2399f / fps, true));
        sumLine02.Keys.Add(new SimpleKey<bool>(2400f / fps, false));
        formMovie.AddObjectActivityCurve(MoviePath + "/sun_lines/sum_line02", sumLine02);
        EnvelopeBoolean sumName02 = new EnvelopeBoolean();
        sumName02.Keys.Add(new SimpleKey<bool>(2299f / fps, false));
        sumName02.Keys.Add(new SimpleKey<bool>(2300f / fps, true));
        sumName02.Keys.Add(new SimpleKey<bool>(2399f / fps, true));
        sumName02.Keys.Add(new SimpleKey<bool>(2400f / fps, false));
        formMovie.AddObjectActivityCurve(MoviePath + "/sun_lines/sum_name02", sumName02);
        // Third summer label shares sum_line02's times, matching the winter and spring groups.
        EnvelopeBoolean sumName03 = new EnvelopeBoolean();
        sumName03.Keys.Add(new SimpleKey<bool>(2299f / fps, false));
        sumName03.Keys.Add(new SimpleKey<bool>(2300f / fps, true));
        sumName03.Keys.Add(new SimpleKey<bool>(2399f / fps, true));
        sumName03.Keys.Add(new SimpleKey<bool>(2400f / fps, false));
        formMovie.AddObjectActivityCurve(MoviePath + "/sun_lines/sum_name03", sumName03);

        // Аниматор всех линий осени
        AnimationCurve sunLinesAut1 = new AnimationCurve();
        // In at 2500 to 2520 (≈104.17 s to 105 s), out at 2739 to 2759. Each autumn line and label
        // ends at 2750, which is also a key in both boxEarth and allEarth.
        sunLinesAut1.AddKey(2500f / fps, 0f);
        sunLinesAut1.AddKey(2520f / fps, 1f);
        sunLinesAut1.AddKey(2739f / fps, 1f);
        sunLinesAut1.AddKey(2759f / fps, 0f);
        formMovie.AddAnimationCurve<AnimateMaterial>(MoviePath + "/sun_lines/aut1", AnimateChannel.Alpha, sunLinesAut1);
        // Сами линии
        EnvelopeBoolean aLine01 = new EnvelopeBoolean();
        // First autumn line: the keyed value changes to true at 2570 (≈107.08 s) and back to false
        // at 2750 (≈114.58 s).
        aLine01.Keys.Add(new SimpleKey<bool>(2569f / fps, false));
        aLine01.Keys.Add(new SimpleKey<bool>(2570f / fps, true));
        aLine01.Keys.Add(new SimpleKey<bool>(2749f / fps, true));
        aLine01.Keys.Add(new SimpleKey<bool>(2750f / fps, false));
        formMovie.AddObjectActivityCurve(MoviePath + "/sun_lines/a_line01", aLine01);
        EnvelopeBoolean aName01 = new EnvelopeBoolean();
        aName01.Keys.Add(new SimpleKey<bool>(2569f / fps, false));
        aName01.Keys.Add(new SimpleKey<bool>(2570f / fps, true));
        aName01.Keys.Add(new SimpleKey<bool>(2749f / fps, true));
        aName01.Keys.Add(new SimpleKey<bool>(2750f / fps, false));
        formMovie.AddObjectActivityCurve(MoviePath + "/sun_lines/a_name01", aName01);
        EnvelopeBoolean aLine02 = new EnvelopeBoolean();
        // Second autumn line switches at 2650 (≈110.42 s), again 80 frames after the first.
        aLine02.Keys.Add(new SimpleKey<bool>(2649f / fps, false));
        aLine02.Keys.Add(new SimpleKey<bool>(2650f / fps, true));
        aLine02.Keys.Add(new SimpleKey<bool>(2749f / fps, true));
        aLine02.Keys.Add(new SimpleKey<bool>(2750f / fps, false));
        formMovie.AddObjectActivityCurve(MoviePath + "/sun_lines/a_line02", aLine02);
        EnvelopeBoolean aName02 = new EnvelopeBoolean();
        aName02.Keys.Add(new SimpleKey<bool>(2649f / fps, false));
        aName02.Keys.Add(new SimpleKey<bool>(2650f / fps, true));
        aName02.Keys.Add(new SimpleKey<bool>(2749f / fps, true));
        aName02.Keys.Add(new SimpleKey<bool>(2750f / fps, false));
        formMovie.AddObjectActivityCurve(MoviePath + "/sun_lines/a_name02", aName02);
        // As in the other three groups, the third label takes the second line's times; it is the
        // last track registered, and Start ends after it.
        EnvelopeBoolean aName03 = new EnvelopeBoolean();
        aName03.Keys.Add(new SimpleKey<bool>(2649f / fps, false));
        aName03.Keys.Add(new SimpleKey<bool>(2650f / fps, true));
        aName03.Keys.Add(new SimpleKey<bool>(2749f / fps, true));
        aName03.Keys.Add(new SimpleKey<bool>(2750f / fps, false));
        formMovie.AddObjectActivityCurve(MoviePath + "/sun_lines/a_name03", aName03);
    }
}
