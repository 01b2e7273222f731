using System;
using Evrerel.Interface;
using UnityEngine;

/// <summary>
/// The views (what the prefabs held), registered by their Resources path. Each builds the children and components
/// that the code looks up, and nothing else. Art is blank: meshes hold a unit sphere's extremes, textures are empty.
/// </summary>
public static class Views
{
	static readonly string[] Moons = { "Hyperion", "Phobos", "Deimos", "Larissa", "Proteus", "Nereid", "Haumea", "Eros" };
	static readonly string[] Comets = { "CometHalebopp", "CometBorrelly", "CometHalley", "CometIkeyazhang" };
	static readonly string[] Satellites = { "10967", "15354", "20580", "25544", "27386", "27424", "28773", "28931", "33504" };
	static readonly string[] Sections = { "Sun", "Mercury", "Venus", "Earth", "Moon", "Mars", "Jupiter", "Saturn", "Uranus", "Neptune", "Pluto" };
	static readonly string[] PointTextures = { "StarsPoint", "GalaxyPoint", "GalaxyFogPoint", "AsteroidPoint" };

	public static void Register()
	{
		Player.RegisterView("LoadingScreen/LoadingCamera", LoadingCameraView);
		Player.RegisterView("_Planets/BasePlanet", () => PlanetView("BasePlanet", true, true).gameObject);
		Player.RegisterView("_Planets/Sun", SunView);
		Player.RegisterView("_Planets/Saturn", () => RingedView("Saturn", 21.5f));
		Player.RegisterView("_Planets/Uranus", () => RingedView("Uranus", 8.03f));
		Player.RegisterView("_Planets/Fake", FakeView);
		foreach (string name in Moons)
			Player.RegisterView("_Planets/" + name, () => PlanetView(name, true, false).gameObject);
		foreach (string name in Comets)
			Player.RegisterView("_Planets/" + name, () => CometView(name));
		foreach (string norad in Satellites)
			foreach (string detail in new[] { "Hi", "Lo" })
				Player.RegisterView("_ArtificialSatellites/sat" + norad + detail, () => SatelliteView("sat" + norad + detail));
		Player.RegisterView("HUD/PlanetHUD", () => HudView("PlanetHUD"));
		Player.RegisterView("HUD/ASatHUD", () => HudView("ASatHUD"));
		Player.RegisterView("_Labels/StarLabels", StarLabelsView);
		Player.RegisterView("_Labels/StarLabel", () => new GameObject("StarLabel", typeof(StarLabel)));
		Player.RegisterView("GalaxyModel", () => new GameObject("GalaxyModel", typeof(GalaxyModel)));
		Player.RegisterView("Gala", () => new GameObject("Gala"));
		Player.RegisterView("StereoInfo", () => new GameObject("StereoInfo", typeof(TextMesh)));
		Player.RegisterView("Protuberance", ProtuberanceView);
		Player.RegisterView("Materials/Protuberance1", () => NewMaterial("Protuberance1", "Proto"));
		Player.RegisterView("Materials/Protuberance2", () => NewMaterial("Protuberance2", "Proto"));
		Player.RegisterView("_FakeGlow/FakeGlow1", () => Rendered(new GameObject("FakeGlow1"), "SunGlow", "FakeGlow1"));
		Player.RegisterView("_FakeGlow/FakeGlow2", () => Rendered(new GameObject("FakeGlow2"), "SunGlow", "FakeGlow2"));
		foreach (string name in Sections)
			Player.RegisterView("PlanetSection/" + name + "/dissection", () => DissectionView(name));
		Player.RegisterView("RealAtmosphere", RealAtmosphereView);
		Player.RegisterView("Models/Planet4096", () => Sphere("Planet4096"));
		foreach (string proportions in new[] { "_4x3", "_16x10", "_16x9" })
			foreach (string orientation in new[] { "_portrait", "_landscape" })
				Player.RegisterView("InterfaceTextures/solarwalk" + proportions + orientation,
					() => new Texture2D(1024, 1024) { name = "solarwalk" + proportions + orientation });
		foreach (string name in PointTextures)
			foreach (string variant in new[] { "", "3d" })
				Player.RegisterView("Textures/" + name + variant, () => new Texture2D(64, 64) { name = name + variant });
	}

	public static GameObject Child(GameObject parent, string name, params Type[] components)
	{
		GameObject child = new GameObject(name, components);
		child.transform.parent = parent.transform;
		return child;
	}

	static GameObject LoadingCameraView()
	{
		GameObject view = new GameObject("LoadingCamera", typeof(Camera));
		LoadingCamera loading = view.AddComponent<LoadingCamera>();
		loading.logo = Child(view, "logo").AddComponent<Control>();
		loading.background = Child(view, "background").AddComponent<Control>();
		return view;
	}

	/// A body: Tilt/Surface with its mesh, renderer and the collider that taps are cast against, an optional
	/// atmosphere shell and the orbit line. The surface mesh has radius 1; Planet scales Tilt by the body's radius.
	static Planet PlanetView(string name, bool line, bool atmosphere)
	{
		Planet planet = new GameObject(name).AddComponent<Planet>();
		planet.MeshLods = new[] { Sphere("Planet300"), Sphere("Planet600"), Sphere("Planet1200"), Sphere("Planet2400") };
		GameObject tilt = Child(planet.gameObject, "Tilt");
		Rendered(Child(tilt, "Surface", typeof(MeshFilter), typeof(SphereCollider)), "Surface/Planet", name).GetComponent<SphereCollider>().radius = 1;
		if (atmosphere)
			Rendered(Child(tilt, "Atmosphere", typeof(MeshFilter)), "Unlit/Texture", "Atmosphere");
		if (line)
			Child(planet.gameObject, "Line", typeof(GLLine));
		return planet;
	}

	static GameObject SunView()
	{
		Planet sun = PlanetView("Sun", false, true);
		sun.HasProtos = true;
		sun.protosTransform = sun.transform.Find("Tilt");
		return sun.gameObject;
	}

	/// Rings sit under Tilt at the world scale of the body's multiplier, so the disc is in Earth radii.
	static GameObject RingedView(string name, float ringsRadius)
	{
		Planet planet = PlanetView(name, true, true);
		planet.RealRingsRadius = ringsRadius;
		GameObject rings = Rendered(Child(planet.transform.Find("Tilt").gameObject, "Rings", typeof(MeshFilter)), "Unlit/Texture", name + "Rings");
		rings.GetComponent<MeshFilter>().sharedMesh = Sphere(name + "Rings", ringsRadius, 0);
		return planet.gameObject;
	}

	/// The helper body at the Pluto-Charon barycentre: an orbit line and no surface.
	static GameObject FakeView()
	{
		Planet planet = new GameObject("Fake").AddComponent<Planet>();
		planet.MeshLods = new[] { Sphere("Planet300"), Sphere("Planet600"), Sphere("Planet1200"), Sphere("Planet2400") };
		Child(planet.gameObject, "Line", typeof(GLLine));
		return planet.gameObject;
	}

	/// A comet's coma and tail emitters, normal and orrery, with the tail size kept at its own size at any distance.
	static GameObject CometView(string name)
	{
		Planet comet = PlanetView(name, true, true);
		GameObject tilt = comet.transform.Find("Tilt").gameObject;
		Rendered(Child(tilt, "CometSmoke"), "Unlit/Texture", "CometSmoke");
		comet.pEm = Child(tilt, "smoke", typeof(ParticleEmitter)).GetComponent<ParticleEmitter>();
		comet.pEmTail = Child(tilt, "tail", typeof(ParticleEmitter)).GetComponent<ParticleEmitter>();
		comet.pEmOrrery = Child(tilt, "smokeOrrery", typeof(ParticleEmitter)).GetComponent<ParticleEmitter>();
		comet.pEmTailOrrery = Child(tilt, "tailOrrery", typeof(ParticleEmitter)).GetComponent<ParticleEmitter>();
		comet.smoke = comet.pEm.gameObject;
		comet.tail = comet.pEmTail.gameObject;
		comet.smokeOrrery = comet.pEmOrrery.gameObject;
		comet.tailOrrery = comet.pEmTailOrrery.gameObject;
		comet.tailD = new[] { 0f, 40f };
		comet.tailV = new[] { 1f, 1f };
		comet.tailSizeO = 1;
		comet.tailVelocityO = comet.tailVelocityCoef;
		return comet.gameObject;
	}

	static GameObject SatelliteView(string name)
	{
		Planet satellite = PlanetView(name, true, false);
		satellite.IsArtificialSatellite = true;
		return satellite.gameObject;
	}

	/// A body's marker on the HUD: the target and, under it, its caption.
	static GameObject HudView(string name)
	{
		GameObject view = new GameObject(name, typeof(HudObject));
		GameObject target = Rendered(Child(view, "target"), "Unlit/Texture", "target");
		Rendered(Child(target, "caption", typeof(TextMesh)), "Unlit/Texture", "caption").GetComponent<TextMesh>().fontSize = 10;
		return view;
	}

	/// Labels fade in 0.5 s, out in 0.25 s, and while the camera distance changes faster than e per second; a label
	/// yields to a nearer star closer than 5% of the camera distance, and re-sorting animates for a second.
	static GameObject StarLabelsView()
	{
		StarLabels labels = new GameObject("StarLabels").AddComponent<StarLabels>();
		labels.InterfaceAlpha = 1;
		labels.timeForAnimation = 1;
		labels.animationSpeed = 2;
		labels.visibilityRadius = 0.05f;
		labels.cameraSpeedLimit = 1;
		labels.alphaSpeedDown = 4;
		labels.alphaSpeedUp = 2;
		labels.alphaHideLimit = 0.1f;
		return labels.gameObject;
	}

	static GameObject ProtuberanceView()
	{
		Protuberance protuberance = new GameObject("Protuberance").AddComponent<Protuberance>();
		protuberance.spMain = Rendered(Child(protuberance.gameObject, "spMain", typeof(MeshFilter), typeof(ConstSprite)), "Proto", "Protuberance1").GetComponent<ConstSprite>();
		protuberance.spAnaglyph = Rendered(Child(protuberance.gameObject, "spAnaglyph", typeof(MeshFilter), typeof(ConstSprite)), "Proto", "Protuberance1").GetComponent<ConstSprite>();
		protuberance.spMainRenderer = protuberance.spMain.GetComponent<Renderer>();
		protuberance.spAnaglyphRenderer = protuberance.spAnaglyph.GetComponent<Renderer>();
		protuberance.spAnaglyph.gameObject.SetActive(false);
		return protuberance.gameObject;
	}

	/// The cut-away: the "Default Take" clip opens it; the outer shell's "Outer" material takes the planet's surface.
	static GameObject DissectionView(string name)
	{
		GameObject view = new GameObject("dissection");
		AnimationClip clip = new AnimationClip { name = PlanetInterior._interiorAnimationName, legacy = true, length = 2 };
		Animation animation = view.AddComponent<Animation>();
		animation.clip = clip;
		animation.AddClip(clip, clip.name);
		Rendered(Child(view, name), "Surface/Planet", name + "_Core", name + "_Outer");
		Rendered(Child(view, name + "_Outer_Sector"), "Surface/Planet", name + "_Outer_Sector");
		return view;
	}

	static GameObject RealAtmosphereView()
	{
		GameObject view = new GameObject("RealAtmosphere");
		Rendered(Child(view, "AtmFromSpace", typeof(AtmosphereFromSpace)), "Unlit/Texture", "AtmFromSpace");
		Rendered(Child(view, "GroundFromSpace", typeof(GroundFromSpace)), "Unlit/Texture", "GroundFromSpace");
		return view;
	}

	static GameObject Rendered(GameObject go, string shader, params string[] materials)
	{
		go.AddComponent<MeshRenderer>().sharedMaterials = Array.ConvertAll(materials, name => NewMaterial(name, shader));
		return go;
	}

	static Material NewMaterial(string name, string shader)
	{
		return new Material(Shader.Find(shader)) { name = name };
	}

	/// The six extremes of an ellipsoid with the given radii (a sphere, or a flat disc with height 0).
	static Mesh Sphere(string name, float radius = 1, float height = 1)
	{
		return new Mesh
		{
			name = name,
			vertices = new[]
			{
				new Vector3(radius, 0, 0), new Vector3(-radius, 0, 0), new Vector3(0, height, 0),
				new Vector3(0, -height, 0), new Vector3(0, 0, radius), new Vector3(0, 0, -radius)
			}
		};
	}
}
