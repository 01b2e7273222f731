/*
 * Builds each film's object tree in code and registers the builders with Player. The same
 * registration covers the text views, the voice clips, the mission picture-in-picture parts and
 * the player interface. Film is the common path: it makes the root and its clip, wires FormMovie
 * to the title prefabs and two cameras, then creates the listed objects, gives the alpha ones
 * renderers, and adds the helpers last. Movie04View and CassiniView call Film and then add what
 * their own helpers need. At finds or makes nested objects by slash path, so paths with a common
 * prefix share parent objects.
 */
using System;
using Evrerel.Interface;
using UnityEngine;

/// <summary>
/// The films' views (what their prefabs held) and the player's interface, registered by Resources path. A film,
/// "Movies/&lt;name&gt;", is opened by instantiating it. Its root holds the animation whose clip is as long as the
/// film, FormMovie and the timeline helpers; under it are the HUD and stars cameras and the objects that the helpers
/// name, those whose alpha they set with a renderer. Art is blank.
/// </summary>
public static class MovieViews
{
	/// <summary>
	/// Paths relative to the film's movie child, since Film adds that prefix; At creates each one
	/// bare.
	/// </summary>
	static readonly string[] Movie02Objects =
	{
		"all_names/names_aut", "all_names/names_spr", "all_names/names_sum", "all_names/names_win", "blue_aut", "blue_spring",
		"blue_sum", "blue_win", "box1/all_earth/earth_os", "box1/all_earth/ecvator", "box1/sun_lines", "box1/sun_lines3", "clock",
		"earth_orbita", "merid1", "name_ax_angle", "name_axis", "name_clock", "name_merid", "names", "seasons"
	};
	/// <summary>
	/// The alpha lists name objects that Film gives a MeshRenderer with a material of their own.
	/// </summary>
	static readonly string[] Movie02Alpha = { "clock/pPlane10" };
	const string Moon03 = "Potate_round360/pot_360/potate_global10/";
	/// <summary>
	/// Shadow03 is also listed in Movie03Objects, so the alpha paths beneath it reuse that node
	/// instead of making a second one.
	/// </summary>
	const string Shadow03 = Moon03 + "pot_rounde360/pot_360 1/moon/pot_25/pot/shadow";
	static readonly string[] Movie03Objects =
	{
		"Potate_round360/pot_360/earth", Shadow03, "blue_sum", "blue_win", "name_shad", "punk_aut", "punk_spr", "punk_sum", "punk_win",
		"shad_penumbra/line01", "shad_penumbra/line02", "shad_penumbra/name_pen", "shad_umbra/line03", "shad_umbra/line04",
		"shad_umbra/name_um", "sun_lines"
	};
	static readonly string[] Movie03Alpha =
	{
		Moon03 + "orb_moon01", Moon03 + "orb_moon02", Shadow03 + "/pSphere7", Shadow03 + "/pSphere8", "orb_earth", "shad_earth",
		"shad_penumbra/penumbra", "shad_umbra/umbra"
	};
	static readonly string[] Movie05Objects =
	{
		"all_arrows/arrow1", "all_arrows/arrow2", "all_arrows/arrow3", "all_arrows/arrow4", "all_arrows/arrow5", "all_arrows/arrow6",
		"all_pictures/not", "all_pictures/rock02", "all_pictures/rock_arr", "all_pictures/wave01", "all_pictures/wave_arr",
		"all_pictures/ye", "pot_all/all_earth/potate", "pot_all/moon"
	};
	static readonly string[] Movie05Alpha =
	{
		"all_arrows/baricentre", "all_arrows/name1", "all_arrows/name2", "all_arrows/name3", "all_arrows/name_ari", "moon_orbita",
		"pot_all/all_earth/earth_os", "pot_all/blue"
	};
	static readonly string[] Movie06Objects =
	{
		"box1/all_earth/earth", "camera1_aim", "sun_lines/a_line01", "sun_lines/a_line02", "sun_lines/a_name01", "sun_lines/a_name02",
		"sun_lines/a_name03", "sun_lines/s_line01", "sun_lines/s_line02", "sun_lines/s_name01", "sun_lines/s_name02",
		"sun_lines/s_name03", "sun_lines/sum_line01", "sun_lines/sum_line02", "sun_lines/sum_name01", "sun_lines/sum_name02",
		"sun_lines/sum_name03", "sun_lines/w_line01", "sun_lines/w_line02", "sun_lines/w_name01", "sun_lines/w_name02",
		"sun_lines/w_name03"
	};
	static readonly string[] Movie06Alpha =
	{
		"axis/angle", "axis/name", "box1/all_earth/earth_os", "box1/all_earth/lines", "earth_orbita", "names/ant_circle",
		"names/arc_circle", "names/aut", "names/equator", "names/spr", "names/sum", "names/trop_cancer", "names/trop_capricorn",
		"names/win", "sun_lines/aut1", "sun_lines/spr1", "sun_lines/sum1", "sun_lines/win1"
	};
	/// <summary>
	/// Cassini's named objects; CassiniView adds the cameras, the shutter and the photo carousel
	/// after these.
	/// </summary>
	static readonly string[] CassiniObjects =
	{
		"___Earth/___Moon", "___Jupiter", "___Saturn", "___Venus", "all_ways/way_3", "all_ways/_plan2", "Cas_model1",
		"planets_sphere/pl_Jup", "__time_line"
	};
	static readonly string[] CassiniAlpha =
	{
		"all_ways/way_1", "all_ways/way_2", "planets_sphere/plan_Earth_trans/Surface", "planets_sphere/plan_Earth_trans2/Surface",
		"planets_sphere/plan_Jupiter_trans/Surface", "planets_sphere/plan_Saturn_trans/Surface", "planets_sphere/plan_Venus_trans1/Surface",
		"planets_sphere/plan_Venus_trans2/pl_Ven_pot 1/plan_Venus 1/Surface", "planets_sphere/plan_Venus_trans3/Surface",
		"planets_sphere/plan_Venus_trans4/Surface"
	};
	/// <summary>
	/// Used with At directly rather than through Film, so these paths start at the root's Movie
	/// child and not under Film's movie prefix.
	/// </summary>
	const string Phases04 = "Movie/dynamic_phases:group/dynamic_phases:SunCenter/dynamic_phases:CameraPivot/";

	public static void Register()
	{
		Player.RegisterView("MovieInterface", InterfaceView);
		// The title and uptitle sit at the top (MAX_SIDE), the subtitle at the bottom and the moon
		// text in the middle.
		Player.RegisterView("Movies/MovieTitle", () => TextView("MovieTitle", Control.anchor.MAX_SIDE));
		Player.RegisterView("Movies/MovieSubtitle", () => TextView("MovieSubtitle", Control.anchor.MIN_SIDE));
		Player.RegisterView("Movies/Movie04/MovieUptitle", () => TextView("MovieUptitle", Control.anchor.MAX_SIDE));
		Player.RegisterView("Movies/Movie04/MovieMoon", () => TextView("MovieMoon", Control.anchor.CENTER));
		// Each lambda captures its own voice, because a foreach variable is new on every pass;
		// each clip is empty apart from its name.
		foreach (string voice in new[] { "audio01", "audio02", "audio03", "audio04", "audio05", "audio06", "audio08" })
			Player.RegisterView("Voice/" + voice, () => new AudioClip { name = voice });
		// Movie01 runs a flat 100 seconds and has no named objects.
		Player.RegisterView("Movies/Movie01", () => Film("Movie01", 100, new string[0], new string[0], typeof(Movie01Helper)));
		// Lengths are given as frames over 24: 2800 / 24f is about 116.7 seconds, and the float
		// literal keeps the division from truncating to 116.
		Player.RegisterView("Movies/Movie02", () => Film("Movie02", 2800 / 24f, Movie02Objects, Movie02Alpha, typeof(Movie02Helper)));
		Player.RegisterView("Movies/Movie03", () => Film("Movie03", 3400 / 24f, Movie03Objects, Movie03Alpha, typeof(Movie03Helper)));
		// Movie04 and Cassini use builders of their own, which start from Film.
		Player.RegisterView("Movies/Movie04", Movie04View);
		Player.RegisterView("Movies/Movie05", () => Film("Movie05", 2800 / 24f, Movie05Objects, Movie05Alpha, typeof(Movie05AuxHelper)));
		Player.RegisterView("Movies/Movie06", () => Film("Movie06", 3150 / 24f, Movie06Objects, Movie06Alpha, typeof(Movie06AuxHelper)));
		Player.RegisterView("Movies/Cassini", CassiniView);
		Player.RegisterView("Missions/uiPip1024", PipView);
		Player.RegisterView("Missions/uiTimeDisplay", () => TextView("uiTimeDisplay", Control.anchor.MAX_SIDE));
		// Inert turns off the frame's mouse control and returns its GameObject, so the frame lets
		// touches through.
		Player.RegisterView("Missions/pipFrame", () => new GameObject("pipFrame").AddComponent<Sprite9>().Inert());
	}

	/// <summary>
	/// Builds the parts every film shares; the helper Types are added as components only after
	/// every named object and both cameras exist.
	/// </summary>
	static GameObject Film(string name, float seconds, string[] objects, string[] alpha, params Type[] helpers)
	{
		GameObject film = new GameObject(name, typeof(Animation));
		// A clip with no curves, carrying only its name, its length and 24 frames per second.
		film.GetComponent<Animation>().clip = new AnimationClip { name = name, length = seconds, frameRate = 24 };
		FormMovie movie = film.AddComponent<FormMovie>();
		// Loads the text views that Register puts under these paths.
		movie.TitlePrefab = Resources.Load("Movies/MovieTitle");
		movie.SubtitlePrefab = Resources.Load("Movies/MovieSubtitle");
		// The HUD camera also carries CameraSizeChanged, and is then made orthographic.
		movie.hudCamera = At(film, "HudCamera", typeof(Camera), typeof(CameraSizeChanged)).GetComponent<Camera>();
		movie.hudCamera.orthographic = true;
		// The stars camera also carries the GLPointRenderer.
		movie.starsCamera = At(film, "StarsCamera", typeof(Camera), typeof(GLPointRenderer)).GetComponent<Camera>();
		foreach (string path in objects)
			At(film, "movie/" + path);
		foreach (string path in alpha)
			Rendered(At(film, "movie/" + path));
		foreach (Type helper in helpers)
			film.AddComponent(helper);
		return film;
	}

	/// Three cameras for the helper's camera channel; the first is the one the moon's tags follow.
	static GameObject Movie04View()
	{
		// Film gets empty lists and no helpers, so the text marker, Movie04Helper and its cameras
		// are all added here; 3960 frames at 24 per second is 165 seconds.
		GameObject film = Film("Movie04", 3960 / 24f, new string[0], new string[0]);
		At(film, Phases04 + "dynamic_phases:MoonPhase/dynamic_phases:MoonPhaseBg/textMarker");
		Movie04Helper helper = film.AddComponent<Movie04Helper>();
		// The first camera lies deep in the Phases04 rig; camera1 and camera2 sit directly under
		// Movie.
		helper.cameras = new[]
		{
			At(film, Phases04 + "dynamic_phases:CameraX/MasterCameraDynamic", typeof(Camera)).GetComponent<Camera>(),
			At(film, "Movie/camera1", typeof(Camera)).GetComponent<Camera>(),
			At(film, "Movie/camera2", typeof(Camera)).GetComponent<Camera>()
		};
		return film;
	}

	static GameObject CassiniView()
	{
		// 11500 frames at 24 per second is about 479.2 seconds.
		GameObject film = Film("Cassini", 11500 / 24f, CassiniObjects, CassiniAlpha);
		// Both cameras go under movie; only the first also carries CameraSizeChanged.
		At(film, "movie/camera1/MainCamera1", typeof(Camera), typeof(CameraSizeChanged));
		At(film, "movie/camera2/MainCamera2", typeof(Camera));
		// The shutter's Billboard gets a renderer so that its alpha can be set like the other
		// alpha objects.
		Rendered(At(film, "movie/shutter", typeof(Billboard)));
		PhotoCarousel carousel = At(film, "PhotoCarousel", typeof(PhotoCarousel)).GetComponent<PhotoCarousel>();
		// Called only for its effect: the carousel stops taking touches, and the returned
		// GameObject is dropped.
		carousel.Inert();
		// Six blank 240 by 180 textures named in this order; the cast makes ConvertAll produce
		// Texture[] rather than Texture2D[].
		carousel.photos = Array.ConvertAll(new[] { "launch", "venus1", "venus2", "earth", "jupiter", "saturn" }, n => (Texture)new Texture2D(240, 180) { name = n });
		// The Cassini helpers come last, once the cameras, shutter and carousel are in place.
		film.AddComponent<CassiniHelper>();
		film.AddComponent<CassiniAuxHelper>();
		return film;
	}

	/// The picture-in-picture frames: the live one, the still and its blinking marker.
	static GameObject PipView()
	{
		GameObject pip = new GameObject("uiPip1024");
		At(pip, "PiP", typeof(Billboard));
		Rendered(At(pip, "PiPstill", typeof(Billboard)));
		// At reuses the PiPstill made on the line before, so ConstSprite goes only on the new
		// PiPblink child.
		At(pip, "PiPstill/PiPblink", typeof(ConstSprite));
		return pip;
	}

	/// Titles and the like: a line of text across the screen at the anchored side, that lets touches through.
	static GameObject TextView(string name, Control.anchor side)
	{
		SpriteText text = new GameObject(name).AddComponent<SpriteText>();
		text.Anchor = new[] { Control.anchor.BOTH_SIDE, side };
		// Borders of 60 at the bottom and top and none at the sides, with a height of 30.
		text.BorderMin = text.BorderMax = new Vector2(0, 60);
		text.DesignSize = new Vector2(0, 30);
		// Inert turns off the text's mouse control and hands back its GameObject as the view.
		return text.Inert();
	}

	/// Close at the top left, the time at the top right; along the bottom play/pause, the slider, voice and subtitles.
	static GameObject InterfaceView()
	{
		GameObject ui = new GameObject("MovieInterface", typeof(MovieInterface));
		Place(ui, "CloseButton", typeof(Button), Control.anchor.MIN_SIDE, Control.anchor.MAX_SIDE, new Vector2(8, 0), new Vector2(0, 8), 44);
		Place(ui, "PlaybackCheckBox", typeof(CheckBox), Control.anchor.MIN_SIDE, Control.anchor.MIN_SIDE, new Vector2(8, 8), Vector2.zero, 44);
		// The left border of 60 clears the play box (8 + 44) by 8 more. The right border of 112
		// clears the two right boxes, which reach 100 from the edge (56 + 44), by 12 more.
		Place(ui, "MovieSlider", typeof(Slider), Control.anchor.BOTH_SIDE, Control.anchor.MIN_SIDE, new Vector2(60, 8), new Vector2(112, 0), 44);
		Place(ui, "AudioCheckBox", typeof(CheckBox), Control.anchor.MAX_SIDE, Control.anchor.MIN_SIDE, new Vector2(0, 8), new Vector2(56, 0), 44);
		Place(ui, "TextCheckBox", typeof(CheckBox), Control.anchor.MAX_SIDE, Control.anchor.MIN_SIDE, new Vector2(0, 8), new Vector2(8, 0), 44);
		// The timer is 160 wide at the top right, inset 8, and lets touches through.
		Place(ui, "TimerText", typeof(SpriteText), Control.anchor.MAX_SIDE, Control.anchor.MAX_SIDE, Vector2.zero, new Vector2(8, 8), 160).GetComponent<SpriteText>().Inert();
		return ui;
	}

	/// <summary>
	/// Finds or makes the named child with the given component type, then sets its anchors, its
	/// BorderMin as left and bottom, its BorderMax as right and top, and a width of size; the
	/// height is always 44.
	/// </summary>
	static GameObject Place(GameObject parent, string name, Type type, Control.anchor x, Control.anchor y, Vector2 min, Vector2 max, float size)
	{
		Control control = (Control)At(parent, name, type).GetComponent(type);
		control.Anchor = new[] { x, y };
		control.BorderMin = min;
		control.BorderMax = max;
		control.DesignSize = new Vector2(size, 44);
		return control.gameObject;
	}

	/// <summary>
	/// An extension on Control that turns off MouseControl and returns the GameObject, so a builder
	/// can end on it.
	/// </summary>
	static GameObject Inert(this Control control)
	{
		control.MouseControl = false;
		return control.gameObject;
	}

	/// The object at the path under root, made with the components where it is new.
	static GameObject At(GameObject root, string path, params Type[] components)
	{
		// Walks one name at a time, so each name is matched only among the current node's direct
		// children.
		Transform t = root.transform;
		string[] parts = path.Split('/');
		for (int i = 0; i < parts.Length; i++)
			t = t.Find(parts[i]) ?? Views.Child(t.gameObject, parts[i], i == parts.Length - 1 ? components : new Type[0]).transform;
		return t.gameObject;
	}

	static GameObject Rendered(GameObject go)
	{
		// Each object gets a new Unlit/Texture material named after it, so setting one object's
		// alpha leaves the others alone.
		go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Unlit/Texture")) { name = go.name };
		return go;
	}
}
