/*
 * Drives the interactive solar-system view as one scene controller: Awake loads the bodies and
 * point clouds, Start chooses the first selected body, and Update turns touch, mouse and wheel
 * input into camera motion around the selected body every frame. Gesture handlers only write
 * targets into AnimatedValue fields and stamp an AnimationTimeErmit. The RecalcCameraOn* methods
 * then ease the camera toward those targets through the two-segment Hermite curve in PhysicalCalc.
 * Selecting a body goes through SetSelectedPlanet, which hands a fly-to to CameraAnimator and, in
 * orrery mode, queues bodies whose multipliers fade while it runs. View-mode and info states in
 * State advance only when the matching SolarAnimator clip stops, and the view, time and camera are
 * written as ordered text lines to PlayerPrefs and read back in the same order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Evrerel.Interface;
using Evrerel.MathLib;
using Evrerel.SolarWalk;
using Evrerel.Astronomy;

/// <summary>
/// One instance is expected at a time: Awake publishes it in the static Instance, every static
/// helper below reads it, and OnDisable and OnDestroy set it back to null. Input reaches it through
/// the Control overrides OnBegin, OnClick, OnMove, OnMove2, OnSlide, OnWheel, OnMoveRight and
/// OnEnd.
/// </summary>
public class SolarSystem : Control
{
	#region important members

	/// <summary>
	/// Radius around the world origin inside which WantTimeMachine treats the camera as being near
	/// the Sun.
	/// </summary>
	public const float SOLAR_SYSTEM_SIZE = 15000000f;
	private const float MIN_ANGLE_SPEED = 0.1f;
	private const float MAX_ANGLE_SPEED = 7f;
	private const float BREAK_K = 2f;
	/// <summary>
	/// Recomputed in every Update: true while any SolarAnimator clip plays or the camera animator
	/// has a pending fly-to.
	/// </summary>
	public static bool IsAnimating = false;
	public static SolarSystem Instance = null;
	/// <summary>
	/// Four spinners built in Awake, one per belt point cloud; Update calls each with the current
	/// JD so the belts turn as simulated time advances.
	/// </summary>
	private RotatePoints[] rotatePoints;
	/// <summary>
	/// Null-safe static access to the selection; returns null when no instance is live.
	/// </summary>
	public static Planet CurrentPlanet
	{
		get
		{
			return Instance != null ? Instance.SelectedPlanet : null;
		}
	}
	public static Planet TheOnlyPlanet
	{
		get
		{
			return Instance != null ? Instance.theOnlyPlanet : null;
		}
	}

	/// <summary>
	/// Written only by SetSelectedPlanet, which also clears Selected on the previous body and sets
	/// it on the new one.
	/// </summary>
	private Planet _selectedPlanet = null;
	public Planet SelectedPlanet
	{
		get
		{
			return _selectedPlanet;
		}
	}

	/// <summary>
	/// Flattened tree of every body reachable from sun, filled depth-first by AddPlanet in Awake.
	/// The name lookups in this class scan it linearly with an exact, case-sensitive comparison and
	/// take the first match.
	/// </summary>
	public List<Planet> AllPlanets = new List<Planet>();
	/// <summary>
	/// Holds the named star objects made by LoadNamedStars, at most two. When another star is
	/// chosen, the second slot's object is reloaded with the new data and swapped to the front.
	/// </summary>
	public List<Planet> AllStars = new List<Planet>();
	/// <summary>
	/// Set at the end of LoadCurrentState and cleared near the end of the next Update; while it is
	/// set, that frame skips the artificial-satellite rotation follow and the orbital autorotation
	/// of the camera.
	/// </summary>
	bool _waitForPlanetPositioning = false;

	public SolarAnimator CurrentSolarAnimator
	{
		get
		{
			return _solarAnimator;
		}
	}
	public CameraManager SolarCameraManager { get; private set; }
	public BlurManager BlurManager { get; private set; }

	public static System.Random rnd = new System.Random();

	/// <summary>
	/// Scene name recorded by Show3dScene just before it loads the blank scene.
	/// </summary>
	public static string currentSceneName = "Scene4";

	/// <summary>
	/// ProportionalMode and OrreryMode are the steady browsing states counted by IsPlanetMode, and
	/// InfoScreen is the steady info view. TurnOrreryOn, TurnOrreryOff, InfoAppear and
	/// InfoDisappear are transitions that Update resolves once the matching SolarAnimator clip is
	/// no longer playing.
	/// </summary>
	public enum State
	{
		ProportionalMode,
		OrreryMode,
		TurnOrreryOn,
		TurnOrreryOff,
		InfoScreen,
		InfoDisappear,
		InfoAppear,
	}

	private State _currentState;
	/// <summary>
	/// Mirrors the last steady view mode written by SetViewMode or by the state transitions in
	/// Update.
	/// </summary>
	public State StateInViewModeAnimation;
	/// <summary>
	/// Falls back to ProportionalMode when no instance is live.
	/// </summary>
	public static State SLWState { get { return Instance != null ? Instance.CurrentState : State.ProportionalMode; } }
	/// <summary>
	/// Linear scan of AllPlanets by exact name; returns the first match, or null when nothing
	/// matches.
	/// </summary>
	public Planet GetPlanetByName(string name)
	{
		foreach (var p in AllPlanets)
		{
			if (p.name == name)
			{
				return p;
			}
		}
		return null;
	}
	public State CurrentState { get { return _currentState; } }

	#endregion

	/// <summary>
	/// Named bodies read by Start for primaryPlanets, by Update for belt scaling and the galaxy
	/// model, by AvoidCameraCollisions and by the satellite search handlers; hidden from the
	/// inspector.
	/// </summary>
	[HideInInspector]
	public Planet sun;
	[HideInInspector]
	public Planet neptune;
	[HideInInspector]
	public Planet uranus;
	[HideInInspector]
	public Planet saturn;
	[HideInInspector]
	public Planet jupiter;
	[HideInInspector]
	public Planet mars;
	[HideInInspector]
	public Planet earth;
	[HideInInspector]
	public Planet moon;
	[HideInInspector]
	public Planet venus;
	[HideInInspector]
	public Planet mercury;
	[HideInInspector]
	public Planet pluto;
	/// <summary>
	/// Built in Start in the order sun, mercury, venus, earth, mars, jupiter, saturn, uranus,
	/// neptune, pluto.
	/// </summary>
	public Planet[] primaryPlanets;

	/// <summary>
	/// When non-null, SetSelectedPlanet refuses any body other than this one and its direct
	/// children, except charon while this is pluto.
	/// </summary>
	public Planet theOnlyPlanet;
	public PointsManager pointsManager;
	public GalaxyModel _galaxyModel;
	public StarLabels StarLabels;
	/// <summary>
	/// Overwritten each frame by Update with the absolute JD change divided by the frame time, i.e.
	/// the measured simulation speed, and then handed to sun.MoveTarget.
	/// </summary>
	public double JDPerSecond;
	public bool HiEarthExists = true;
	/// <summary>
	/// Orbit scale for the current star system: SetViewMode sets it from the system root's
	/// BaseGlobalMultiplier, and during a fly-to Update copies it from the camera animator.
	/// </summary>
	public float TotalMultiplier = 1f;

	[SerializeField]
	private GameObject _sunLight;
	private GameObject _galaObject;
	private GameObject _ui;
	private GameObject _galaTexture;
	/// <summary>
	/// Caption created by ShowStereoInfo or ToggleViewMode; UpdateStereoInfo counts
	/// _stereoInfoTimer down from 4 seconds and removes the caption at zero or on a screen resize.
	/// </summary>
	private GameObject _stereoInfo;
	private float _stereoInfoTimer;
	[SerializeField]
	private SolarAnimator _solarAnimator;
	private CameraAnimator _cameraAnimator;

	/// <summary>
	/// JD seen on the previous frame; Update takes the difference both for the measured speed and
	/// for the orbital autorotation step.
	/// </summary>
	private double _previousJD;
	/// <summary>
	/// Screen size at the end of the last Update, compared by UpdateStereoInfo to detect a resize
	/// or rotation.
	/// </summary>
	private int _prevScreenWidth;
	private int _prevScreenHeight;

	/// <summary>
	/// Axis, in camera space, and per-frame degrees of the fling rotation set by OnSlide. Update
	/// decays the angle and, while _autoMove is on, RotateCamera applies it every frame.
	/// </summary>
	private Vector3 _slideAxe;
	public float _slideAngle;
	/// <summary>
	/// Angles saved and restored with the state; _slideAxeToUpAngle is recomputed from the slide
	/// axis when an auto move starts.
	/// </summary>
	private float _cameraUpToUpAngle;
	private float _slideAxeToUpAngle;
	/// <summary>
	/// Copy of the selected planet's screen size taken each Update; it scales the two-finger rotate
	/// gain in OnMove2 and picks _qAddLimitAngle.
	/// </summary>
	private float _selectedPlanetScreenSize;

	/// <summary>
	/// Velocity accumulators for Mathf.SmoothDamp: rotAngleSpeed for the QAddRotation spring-back,
	/// distanceSpeed for the distance spring-back, slideAngleSpeed for the fling decay.
	/// </summary>
	private float rotAngleSpeed;
	private float distanceSpeed;
	private float slideAngleSpeed;

	private bool _showCraters = true;
	/// <summary>
	/// Gesture gains; Awake sets move 1, rotate 0.2, zoom 1, slide 0.5 and swirl 0.5.
	/// </summary>
	private float moveCoef = 1f;
	private float swirlCoef = 1f;
	private float slideCoef = 1f;
	private float zoomCoef = 1f;
	private float rotCoef = 1f;
	/// <summary>
	/// Kind of the last two-finger gesture (0 rotate, 1 zoom, 2 swirl, -1 none) and when it
	/// happened. OnMove2 sticks to that kind for 0.2 s, and single-finger OnMove and OnSlide are
	/// ignored for 0.6 s after it, so lifting one finger does not turn into a drag.
	/// </summary>
	private int _lastMove2Kind = -1;
	private float _lastMove2Time = -1f;
	/// <summary>
	/// True while the last camera action was not a move; SetActionKindToMove flips it, and
	/// AvoidCameraCollisions uses it to choose how to push the camera out.
	/// </summary>
	private bool _actionIsZoom = true;
	/// <summary>
	/// Tells Update to record the slide axis angle on the first frame of a new auto move.
	/// </summary>
	private bool _autoMoveJustStarted = true;

	/// <summary>
	/// Bodies whose GlobalMultiplier changes during an orrery fly-to: the first list fades in, the
	/// second fades out, and main planets follow the animator's TotalMultiplier. AnimateSatellites
	/// applies them each animated frame and CleanAnimationLists empties them once the animation
	/// stops.
	/// </summary>
	private List<Planet> _animateOnSatellites = new List<Planet>();
	private List<Planet> _animateOffSatellites = new List<Planet>();
	private List<Planet> _animateMainPlanets = new List<Planet>();

	/// <summary>
	/// Scratch buffers reused by every CalcOrthoAndAngle call: index 0 is the first finger, 1 the
	/// second, 2 their midpoint.
	/// </summary>
	private Vector2[] _pos = new Vector2[3];
	private double[] _posx = new double[3];
	private double[] _posy = new double[3];
	private double[] _posz = new double[3];

    /// <summary>
    /// An x of -1 marks that no click position is pending; ResetClickPosition, OnMove and OnMove2
    /// write it so.
    /// </summary>
    private Vector2 _clickPosition;
    public Vector2 ClickPosition
    {
        get
        {
          return _clickPosition;
        }        
        set
        {
           _clickPosition = value;           
        }
    }

	public void ResetClickPosition()
	{
		_clickPosition.x = -1;
	}

	#region Camera movement animation

	/// <summary>
	/// False when no instance is live.
	/// </summary>
	public static bool CameraAnimatorPending
	{
		get
		{
			if (Instance == null) return false;
			return Instance._cameraAnimator.Pending;
		}
	}

	/// <summary>
	/// Targets for the five eased gesture channels. Each pairs with the AnimationTimeErmit of the
	/// same purpose below and is consumed by the matching RecalcCameraOn* method in Update.
	/// </summary>
	AnimatedValue<double> anCameraDistance;
    AnimatedValue<Quaternion> anRotPlanet;
	AnimatedValue<Quaternion> anCameraUpQ;
	AnimatedValue<Quaternion> anQAdd;
	AnimatedValue<Quaternion> anRotCam;
	/// <summary>
	/// Camera offset from the selected planet and camera up, captured when a move ease starts or is
	/// retargeted; the eased rotation is applied to these rather than to the live camera.
	/// </summary>
	Vector3 anRotCam_StartPos = Vector3.zero;
	Vector3 anRotCam_StartUp = Vector3.zero;
	/// <summary>
	/// Per-channel timing state, passed by ref to PhysicalCalc, which reads Delay, Tm and EndDTm
	/// and updates Start, End, StartDT and New.
	/// </summary>
	AnimationTimeErmit MoveTime = new AnimationTimeErmit(0.5f, 0.7f, 0.8f, 0.9f);
	AnimationTimeErmit ZoomTime = new AnimationTimeErmit(0.4f, 0.7f, 0.8f, 0.9f);
	AnimationTimeErmit SwirlTime = new AnimationTimeErmit(0.4f, 0.7f, 0.8f, 0.9f);
	AnimationTimeErmit QAddTime = new AnimationTimeErmit(0.4f, 0.7f, 0.8f, 0.9f);
    AnimationTimeErmit RotPlanetTime = new AnimationTimeErmit(0.4f, 0.7f, 0.8f, 0.9f);
	/// <summary>
	/// Extra rotation multiplied onto the look-at rotation each frame. It is set by the two-finger
	/// rotate gesture, pulled back toward _qAddLimitAngle when no finger is down, and slerped
	/// toward identity during fly-tos.
	/// </summary>
	Quaternion QAddRotation = Quaternion.identity;
	/// <summary>
	/// Largest QAddRotation angle, in degrees, allowed before OnMove2 damps new input and Update
	/// springs it back; recomputed every frame from the planet's screen size.
	/// </summary>
	float _qAddLimitAngle;

	#endregion

	private bool _autoMove = false;
	/// <summary>
	/// When true, Update keeps turning the camera by the fling angle each frame.
	/// </summary>
	public bool AutoMove
	{
		get
		{
			return _autoMove;
		}
		set
		{
			_autoMove = value;
		}
	}

	private bool _prevAutoMove;
	/// <summary>
	/// Auto-move flag remembered by UITouched and written to the saved state, so a restore resumes
	/// an interrupted fling.
	/// </summary>
	public bool PrevAutoMove
	{
		get
		{
			return _prevAutoMove;
		}
		set
		{
			_prevAutoMove = value;
		}
	}

	/// <summary>
	/// Reports planet mode as true when no instance is live.
	/// </summary>
	public static bool PlanetModeOn
	{
		get
		{
			if (Instance == null) return true;
			return Instance.IsPlanetMode;
		}
	}

	/// <summary>
	/// True only in the two steady browsing states, not during transitions or info views.
	/// </summary>
	public bool IsPlanetMode
	{
		get
		{
			return _currentState == State.ProportionalMode || _currentState == State.OrreryMode;
		}
	}

	/// <summary>
	/// Outside planet mode, zoom is allowed only while the selected planet's atlas is on target;
	/// this reads SelectedPlanet, so it needs a selection when not in planet mode.
	/// </summary>
	public bool CanZoom
	{
		get
		{
			return IsPlanetMode || SelectedPlanet.IsAtlasOnTarget;
		}
	}

    public SunGlowFake sunGlowFake;

    /// <summary>
    /// Set true in Awake and when the pinned body changes, then reset to false at the end of
    /// SetSinglePlanetMode; StartOnSinglePlanetMode does nothing while it is true.
    /// </summary>
    private static bool NeedUpdateInterface = true;

	/// <summary>
	/// Pins the view to the body with this name, or clears the pin when no body matches. Only a
	/// change of the pinned body closes the movie form when this object is inactive, closes the
	/// info view and selects the new body with animation; SinglePlanetMode is refreshed on every
	/// call. Needs Instance to be set.
	/// </summary>
	public static void SetSinglePlanetMode(string planetName)
	{
		Planet newTheOnlyPlanet = null;
		var solarSystem = Instance;
		foreach (var p in solarSystem.AllPlanets)
		{
			if (p.name == planetName)
			{
				newTheOnlyPlanet = p;
				break;
			}
		}
		if (newTheOnlyPlanet != solarSystem.theOnlyPlanet)
		{
			NeedUpdateInterface = true;
			solarSystem.theOnlyPlanet = newTheOnlyPlanet;
			if (solarSystem)
			{
				if (!solarSystem.gameObject.activeSelf)
				{
					FormMovie.Instance.CloseForm();
				}
				// InfoAppear(false) acts only from InfoScreen, so this closes an open info panel
				// and is ignored otherwise.
				solarSystem.InfoAppear(false);
			}
			if (solarSystem.theOnlyPlanet != null)
			{
				solarSystem.SetSelectedPlanet(solarSystem.theOnlyPlanet, true, false);
			}
		}
		NeedUpdateInterface = false;
		SinglePlanetMode = solarSystem.theOnlyPlanet != null;
	}
	//only for single planet mode
	public static bool SinglePlanetMode = false;
	/// <summary>
	/// Set from States in Awake; a non-zero value pins theOnlyPlanet to VersionPlanet and stops
	/// StartOnSinglePlanetMode from changing the pin.
	/// </summary>
	public static int VersionType = 0; //No, Type1, Type2  by planet and time machine
	public static string VersionPlanet = string.Empty;

	/// <summary>
	/// Unit view direction for camera angles in radians: alpha 0, theta 0 gives (0, 0, -1); alpha
	/// π/2, theta 0 gives (1, 0, 0); theta π/2 gives (0, -1, 0).
	/// </summary>
	public static Vector3 LookAtCenter(float alpha, float theta)
	{
		return new Vector3(Mathf.Sin(alpha) * Mathf.Cos(theta), -Mathf.Sin(theta), -Mathf.Cos(alpha) * Mathf.Cos(theta));
	}

	/// <summary>
	/// Screen size of a sphere from its angular size: radius 1 at distance 2 gives asin 0.5 = 30°,
	/// tan 30° ≈ 0.577, divided by the camera manager's Tangent. On portrait or square screens the
	/// result is scaled by height over width, e.g. ×1.78 on 1080×1920. Needs radius ≤ distance,
	/// since Asin of a larger ratio is NaN.
	/// </summary>
	public static float GetCircleScreenSizeByDistance(float radius, float distance)
	{
		float arcsin = Mathf.Asin(radius / distance);
		float result = Mathf.Tan(arcsin) / SolarSystem.Instance.SolarCameraManager.Tangent;
		if (Screen.width <= Screen.height)
		{
			return result * Screen.height / Screen.width;
		}
		else
		{
			return result;
		}
	}
	/// <summary>
	/// Uses radius over distance directly instead of tan(asin), which is close for distant objects,
	/// and applies no orientation scaling.
	/// </summary>
	public static float GetCircleScreenSizeByDistancePOI(float radius, float distance)
	{
		return radius / (distance * (SolarSystem.Instance.SolarCameraManager.Tangent));
	}

	public double GetCurrentJD()
	{
		return TimeMachineManager.JD;
	}

	#region Objects

	/// <summary>
	/// Creates at most two star objects from the first StarInfos entries, fewer if the list is
	/// shorter, using the Sun prefab. Colors come from the same index of the stars point cloud, so
	/// a star matches its point; the stars go under /SolarAnimator/planets and into AllStars, not
	/// AllPlanets.
	/// </summary>
	public void LoadNamedStars()
	{
		List<StarInfo> starInfos = PlanetLoader.StarInfos;
		UnityEngine.Object sunPrefab = Resources.Load("_Planets/Sun");
		Transform planetsParent = GameObject.Find("/SolarAnimator/planets").transform;
		for (int i = 0; i < Mathf.Min(2, starInfos.Count); i++)
		{
			StarInfo info = starInfos[i];
			Planet star = Planet.CreatePlanet(sunPrefab);
			star.IsStar = true;
			// The high-performance star shader is used only when the feature is available;
			// anaglyph stereo always uses the low variant.
			star.ShaderString = FeaturesAvailability.UseHighPerformanceStars ? "Surface/Stars" : "Surface/StarsLo";
			star.ShaderStringFor3DAnaglyph = "Surface/StarsLo";
			ColorByte colorByte = pointsManager.starsPointsData.Colors[i];
			Color color = new Color(colorByte.r / 255f, colorByte.g / 255f, colorByte.b / 255f);
			star.Init(sun, info.StarTag, new StarBodyMath(info.Position), info.Radius * 109f, color, color, 1f, 1f, true, null);
			star.HasProtos = false;
			star.gameObject.transform.parent = planetsParent;
			// Caps the time-machine speed while this star is selected; SetSelectedPlanet copies it
			// into TimeMachineManager.MaxJDPerSec.
			star.maxJDPerSecond = 5000f;
			star.StarIndex = i;
			AllStars.Add(star);
		}
	}

	/// <summary>
	/// Reloads an existing star object with the data of StarInfos entry i; callers use it when they
	/// recycle one of the two AllStars slots.
	/// </summary>
	public void LoadStarData(Planet star, int i)
	{
		StarInfo info = PlanetLoader.StarInfos[i];
		ColorByte colorByte = pointsManager.starsPointsData.Colors[i];
		Color color = new Color(colorByte.r / 255f, colorByte.g / 255f, colorByte.b / 255f);
		star.ReinitStar(sun, info.StarTag, new StarBodyMath(info.Position), info.Radius * 109f, color, color, 1f, 1f, true);
		star.StarIndex = i;
	}

	private void SetResolution()
	{
	}

	/// <summary>
	/// Depth-first, parent before children: sun, then its first child and that child's subtree,
	/// then the next child. Null is ignored.
	/// </summary>
	private void AddPlanet(Planet p)
	{
		if (p == null) return;
		AllPlanets.Add(p);
		foreach (var child in p.Children)
		{
			AddPlanet(child);
		}
	}

	/// <summary>
	/// Order matters here: the camera manager is found before anything uses it, the camera animator
	/// exists before Instance is published, and Instance is set before SetSinglePlanetMode, which
	/// reads it. Points must be loaded before LoadNamedStars reads their colors.
	/// </summary>
	public override void Awake()
	{
		Utils.PrintPixelScale();
		// Only the first Orientation in the scene is subscribed.
		Orientation[] orientations = FindObjectsOfType(typeof(Orientation)) as Orientation[];
		if (orientations.Length > 0)
		{
			orientations[0].OrientationChanged += OnOrientationChanged;
		}
		SolarCameraManager = GameObject.Find("/CameraManager").GetComponent<CameraManager>();
		var blurManagerObject = GameObject.Find("PanelManager/BlurManager");
		if (blurManagerObject != null)
		{
			BlurManager = blurManagerObject.GetComponent<BlurManager>();
		}
		SolarCameraManager.MaxFocusPointsDistance = 7.5e6f;
		_sunLight = GameObject.Find("/SunLight");

		NeedUpdateInterface = true;

		// Keeps the simulation running when the window loses focus and loads assets in the
		// background at low priority.
		Application.runInBackground = true;
		Application.backgroundLoadingPriority = ThreadPriority.Low;

		_cameraAnimator = new CameraAnimator(this);

		Instance = this;
		//использовать акселерометр для ориентации
		Screen.autorotateToPortrait = true;
		Screen.autorotateToPortraitUpsideDown = true;
		Screen.autorotateToLandscapeLeft = true;
		Screen.autorotateToLandscapeRight = true;
		Screen.orientation = ScreenOrientation.AutoRotation;

		_solarAnimator = GameObject.Find("/SolarAnimator").GetComponent<SolarAnimator>();

        SolarCameraManager.SetZNear(10);

		// Gesture gains used by OnMove, OnMove2 and OnSlide.
		moveCoef = 1f;
		rotCoef = 0.2f;
		zoomCoef = 1f;
		slideCoef = 0.5f;
		swirlCoef = 0.5f;

		//load planets
		PlanetLoader.LoadPlanets();
        // Flattening runs after loading so AllPlanets covers the loaded hierarchy;
        // SetSinglePlanetMode on the next line needs it filled.
        AddPlanet(sun);
		//Single planet mode
        SetSinglePlanetMode(States.PlanetFixedName);
        
	    VersionType = States.GetVersionType;

        // A non-zero version type pins theOnlyPlanet to the named planet, or to sun when the name
        // is not found, after single-planet mode has already run.
        if (VersionType != 0)
        {
            VersionPlanet = States.GetVersionPlanet;
            foreach (var planet in AllPlanets)
                if (planet.name == VersionPlanet)
                {
                    theOnlyPlanet = planet;
                    break;
                }            
            if (theOnlyPlanet==null) theOnlyPlanet = sun;
        }
        
		pointsManager = new PointsManager();
		pointsManager.LoadBelts();
		pointsManager.LoadGala();
		pointsManager.LoadStars();
        // The second argument sets the period of each belt's spin: 8 gives one full turn every 800
        // JD units; see RotatePoints.
        rotatePoints = new RotatePoints[]{
            new RotatePoints(pointsManager.asteroidPointsData1, 8.0f),
            new RotatePoints(pointsManager.asteroidPointsData2, 5.0f),
            new RotatePoints(pointsManager.kuiperPointsData1, 400.0f),
            new RotatePoints(pointsManager.kuiperPointsData2, 250.0f)
		};
		// The star labels, galaxy model, gala backdrop and named stars are created only when
		// vertex programs are supported.
		if (FeaturesAvailability.SupportVertexProgram)
		{
		    var starLabelInstance = GameObject.Instantiate((GameObject)Resources.Load("_Labels/StarLabels", typeof(GameObject)));
		    StarLabels = starLabelInstance.GetComponent<StarLabels>();
		    var galaxyModelInstance = GameObject.Instantiate((GameObject)Resources.Load("GalaxyModel", typeof(GameObject)));
		    _galaxyModel = galaxyModelInstance.GetComponent<GalaxyModel>();
		    var galaInstance = (GameObject)GameObject.Instantiate(
		        Resources.Load("Gala", typeof(GameObject)),
		        Vector3.zero,
		        Quaternion.AngleAxis(44.47f, Vector3.up)* 
                Quaternion.AngleAxis(45.16f, Vector3.right)*
                Quaternion.AngleAxis(120.9f, Vector3.forward));
		    galaInstance.name = "Gala";//идентификатор текущей галактики
		    _galaObject = galaInstance;

		    LoadNamedStars();
		}
		// Looked up by scene path; the instance created above is named Gala. With none found, the
		// star camera clears to solid black instead.
		_galaObject = GameObject.Find("/Gala");
		if (!_galaObject)
		{
			SolarCameraManager.StarCamera.clearFlags = CameraClearFlags.SolidColor;
			SolarCameraManager.StarCamera.backgroundColor = Color.black;
		}

		pointsManager.LoadHuds();
		pointsManager.ApplyTextures(false);
		// Hands the two point-cloud groups to the star camera and the main camera respectively.
		BaseCameraManager.SetPoints(SolarCameraManager.StarCamera, pointsManager.AllPoints1);
		BaseCameraManager.SetPoints(SolarCameraManager.MainCamera, pointsManager.AllPoints2);

		// Stereo changes from the camera manager update the planets, stars, interface and sun
		// effect through the handlers below.
		SolarCameraManager.StereoAnaglyphChanged += new System.Action(OnStereoAnaglyphChanged);
		SolarCameraManager.StereoTVChanged += OnStereoTVChanged;

		//делегат для получения текущего режима камеры
		SolarCameraManager.PlanetMode += new CameraManager.PlanetModeDelegate(PlanetMode);
		SolarCameraManager.PlanetMode += new CameraManager.PlanetModeDelegate(() => IsPlanetMode);
	}

	// Обратный вызов для получения текущего режима в CameraManager.cs
	private bool PlanetMode()
	{
		return IsPlanetMode;
	}

	/// <summary>
	/// Clears the fling angle and axis and stops a pending fly-to, except in orrery mode, where a
	/// running fly-to is left alone.
	/// </summary>
	void StopCameraMovement()
	{
		_slideAngle = 0.0f;
		_slideAxe = Vector3.zero;
		if (_cameraAnimator.Pending && _currentState != State.OrreryMode)
		{
			_cameraAnimator.StopAnimation();
		}
	}

	/// <summary>
	/// Applies a view mode to every body and star and saves it; nothing happens without a
	/// selection. The star system is the selected body's nearest ancestor flagged IsMainPlanet, or
	/// the body itself.
	/// </summary>
	private void SetViewMode(bool isOrrery)
	{
		if (SelectedPlanet == null)
		{
			return;
		}
		distanceSpeed = 0.0f;
		Planet starSystem = SelectedPlanet;
		while (!starSystem.IsMainPlanet)
		{
			starSystem = starSystem.ParentPlanet;
		}
		// Orrery scale comes from the star system's base multiplier, e.g. all main planets share
		// the value of the system the selected moon belongs to.
		TotalMultiplier = starSystem.BaseGlobalMultiplier;
		if (isOrrery)
		{
			// Orrery: main planets share TotalMultiplier, artificial satellites of the current
			// system get their base multiplier, and non-main bodies of other systems get 0 so they
			// are hidden; every body takes its orrery orbit and radius factors and rescales its
			// rings.
			foreach (var planet in AllPlanets)
			{
				if (planet.IsMainPlanet)
				{
					planet.GlobalMultiplier = TotalMultiplier;
				}
				if (planet.IsArtificialSatellite && planet.ParentPlanet == starSystem)
				{
					planet.GlobalMultiplier = planet.BaseGlobalMultiplier;
				}
				if (!planet.IsMainPlanet && planet.ParentPlanet != starSystem)
				{
					planet.GlobalMultiplier = 0.0f;
				}
				planet.LocalMultiplier = planet.MultOrbit;
				planet.Radius = planet.MultRadius * planet.RealRadius;
				planet.UpdateRings(planet.MultRadius);
			}

			// for galaxies we don't have parent planets, so we need to do this for all
			foreach (var star in AllStars)
			{
				star.LocalMultiplier = star.MultOrbit;
				star.Radius = star.MultRadius * star.RealRadius;
			}

			_currentState = StateInViewModeAnimation = State.OrreryMode;
		}
		else
		{
			// Proportional: every body and star returns to real radius, base orbit and a global
			// multiplier of 1.
			foreach (var planet in AllPlanets)
			{
				planet.GlobalMultiplier = 1.0f;
				planet.LocalMultiplier = planet.BaseMultOrbit;
				planet.Radius = planet.RealRadius;
				planet.UpdateRings(1f);
			}

			foreach (var star in AllStars)
			{
				star.GlobalMultiplier = 1.0f;
				star.LocalMultiplier = star.BaseMultOrbit;
				star.Radius = star.RealRadius;
			}


			_currentState = StateInViewModeAnimation = State.ProportionalMode;
		}
		//Save view mode
		States.isOrreryMode = isOrrery;

		// Radius was just rescaled, so the camera's minimum distance is recomputed from the new
		// value.
		SolarCameraManager.UpdateMinDistance(SelectedPlanet.Radius);
		States.Save();
	}

	/// <summary>
	/// Static entry that does nothing when no instance is live.
	/// </summary>
	public static void TryToToggleViewMode()
	{
		if (Instance == null) return;
		Instance.ToggleViewMode();
	}
	/// <summary>
	/// Starts the animated switch between proportional and orrery views; the steady state is set
	/// later by Update when the SolarAnimator clip ends.
	/// </summary>
	public void ToggleViewMode()
	{
		distanceSpeed = 0.0f;
		StopCameraMovement();
		bool isOrrery = States.isOrreryMode;
		// In single-planet mode a 4-second caption names the mode being switched to, placed 5
		// units in front and parented to the animator.
		if (IsPlanetMode && SinglePlanetMode)
		{
			CloseStereoInfo();
			_stereoInfo = (GameObject)GameObject.Instantiate(Resources.Load("StereoInfo"));
			_stereoInfo.name = "StereoInfo";
			_stereoInfoTimer = 4f;
			_stereoInfo.transform.position = new Vector3(0f, 0f, 5f);
			_stereoInfo.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
			_stereoInfo.transform.parent = _solarAnimator.transform;
			var text = _stereoInfo.GetComponent<TextMesh>();
			int length;
			text.text = Strings.AlignText(Localization.Localize(_currentState != State.OrreryMode ? "ORRERY_VIEW_MODE" : "PROPORTIONAL_VIEW_MODE"), 50, out length);
		}
		// Both tests read _currentState and the first one moves it to TurnOrreryOff, so at most
		// one branch runs. From info or transition states neither runs and the stored mode is
		// written back unchanged.
		if (_currentState == State.OrreryMode)
		{
			isOrrery = false;
			_currentState = State.TurnOrreryOff;
			_solarAnimator.TurnOrreryOff(this);
		}
		if (_currentState == State.ProportionalMode)
		{
			isOrrery = true;
			_currentState = State.TurnOrreryOn;
			_solarAnimator.TurnOrreryOn(this);
		}
		//Save view mode
		States.isOrreryMode = isOrrery;
		States.Save();
		SolarCameraManager.UpdateMinDistance(SelectedPlanet.Radius);
	}

	/// <summary>
	/// Runs the became-active handling once immediately, then subscribes for later activations and
	/// external screen changes; an already attached external texture is routed at once.
	/// </summary>
	public override void OnEnableImplEvrerel()
	{
		OnApplicationDidBecomeActive();
		Platform.UIEventsDispatcher.applicationDidBecomeActive += OnApplicationDidBecomeActive;
		ExternalScreenManager.ExternalScreenChanged += HandleExternalScreenChanged;
		if (ExternalScreenManager.HasExternalTexture)
		{
			OnScreenConnected();
		}
	}

	/// <summary>
	/// Routes external display attach and detach to the matching setup or teardown.
	/// </summary>
	void HandleExternalScreenChanged(bool hasExternalScreen)
	{
		if (hasExternalScreen)
		{
			OnScreenConnected();
		}
		else
		{
			OnScreenDisconnected();
		}
	}

	/// <summary>
	/// Releases the device camera's target texture, saves the view to PlayerPrefs, clears Instance
	/// and unsubscribes what OnEnableImplEvrerel subscribed.
	/// </summary>
	public override void OnDisableImplEvrerel()
	{
		if (ExternalScreenManager.deviceCamera != null)
		{
			ExternalScreenManager.deviceCamera.targetTexture = null;
		}
		SaveStateToSettings();
		Instance = null;
		Platform.UIEventsDispatcher.applicationDidBecomeActive -= OnApplicationDidBecomeActive;
		ExternalScreenManager.ExternalScreenChanged -= HandleExternalScreenChanged;
	}

	/// <summary>
	/// Empties both body lists and clears Instance so static helpers stop reaching a destroyed
	/// scene.
	/// </summary>
	private void OnDestroy()
	{
		//удаление всех объектов
		AllPlanets.Clear();
		AllStars.Clear();
		Instance = null;
	}
	~SolarSystem()
	{
		Debug.Log("SolarSystem destructor");
	}
	/// <summary>
	/// On resume only: a pending launch-URL planet name is consumed, reset even when empty, and
	/// selected with animation if it names a body that SolarWalkUI reports as available. Unknown or
	/// unavailable names are ignored.
	/// </summary>
	public void OnApplicationPause(bool pause)
	{
		if (!pause)
		{
			string openPlanetName = LaunchByURL.LaunchURLplanetName();
			LaunchByURL.ResetLaunchURLplanetName();
			if (!string.IsNullOrEmpty(openPlanetName))
			{
				Planet launchPlanet = null;
				foreach (Planet p in AllPlanets)
				{
					if (p.name == openPlanetName)
					{
						//check if planet is available
						if (!SolarWalkUI.Instance.CheckItemAvailability(openPlanetName))
						{
							break;
						}

						launchPlanet = p;
						break;
					}
				}
				if (launchPlanet != null)
				{
					SetSelectedPlanet(launchPlanet, true, false);
				}
			}
		}
	}

	/// <summary>
	/// Runs after every Awake; builds primaryPlanets, loads satellite orbits, sets up the fade and
	/// camera size callbacks, then picks the first selection and view mode before starting the
	/// texture wait.
	/// </summary>
	private void Start()
	{
		Debug.Log("Screen resolution = " + Screen.dpi);
        primaryPlanets = new Planet[] {
            sun,mercury,venus,
            earth,mars,jupiter,
            saturn,uranus,neptune,pluto
        };

		LightmapSettings.lightmapsMode = LightmapsMode.NonDirectional;
		_previousJD = TimeMachineManager.JD;
		// Satellite orbits are attached to bodies in AllPlanets, so this must follow Awake's
		// flattening.
		TleOrbits.LoadAllSatellites(AllPlanets);
		//CameraFade for demo

		GameObject cameraAdd = null;
		// The fade overlay uses a launch texture when RunApplication is inactive and a plain one
		// otherwise; either is put on the Interface layer at half grey.
		if (!RunApplication.IsActive())
		{
			cameraAdd = iTween.CameraFadeAdd((Texture2D)Resources.Load("InterfaceTextures/solarwalk" + lib.Utils.ScreenProportionsAndOrientation));
		}
		else
		{
			cameraAdd = iTween.CameraFadeAdd();
		}
		if (cameraAdd)
		{
			cameraAdd.layer = LayerMask.NameToLayer("Interface");
			cameraAdd.GetComponent<GUITexture>().color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
		}
		else
		{
			Debug.LogError("CameraFade is null");
		}

        if(SolarWalkUI.Instance != null)
        {
            SolarWalkUI.Instance.PrepareUI();
        }

		// Setting orthographicSize to half the height makes one world unit one pixel vertically on
		// these cameras. The second callback also places Glasses3D at half the width, 128 units
		// up, 10 units away.
		SolarCameraManager.SetSizeChangedEvents((camera, width, height) =>
			{
				camera.GetComponent<Camera>().orthographicSize = height / 2;
				camera.transform.position = new Vector3(0f, 0f, 0f);
			}, 
			(camera, width, height) =>
			{
				const float Distance = 10f;
			    var Glasses3DObj = GameObject.Find("Glasses3D");
                if (Glasses3DObj)
                    Glasses3DObj.transform.position = new Vector3(width / 2f, 128f, Distance);
				camera.GetComponent<Camera>().orthographicSize = height / 2;
				camera.transform.position = new Vector3(0f, 0f, 0f);
			});

		//set selected planet
		var launchPlanetName = LaunchByURL.LaunchURLplanetName();
		LaunchByURL.ResetLaunchURLplanetName();

		var loadedState = false;
        
		// A saved state is restored only when no launch URL is pending and RunApplication is
		// inactive.
		if (string.IsNullOrEmpty(launchPlanetName) && !RunApplication.IsActive())
		{
			Debug.Log("SolarSystem Start -> LoadStateFromSettings");
			loadedState = LoadStateFromSettings();
		}

		// Without a restored state the first body is, in order: the pinned planet, the available
		// launch-URL planet, then saturn.
		if (!loadedState)
		{
			Planet firstPlanet = null;
			if (theOnlyPlanet != null)
			{
				firstPlanet = theOnlyPlanet;
			}			
			else if (!string.IsNullOrEmpty(launchPlanetName))
			{
				foreach (Planet p in AllPlanets)
				{
					if (p.name == launchPlanetName)
					{
						//check if planet is available
						if (!SolarWalkUI.Instance.CheckItemAvailability(launchPlanetName))
						{
							break;
						}

						firstPlanet = p;
						break;
					}
				}
			}
			if (firstPlanet == null)
			{
				firstPlanet = saturn;
			}
			SetSelectedPlanet(firstPlanet, true, false);
		}
		//end set selected planet

		// показать нужный режим view, последний используемый
		SetViewMode(States.isOrreryMode);
		TimeMachineManager.Now = true;

		//Storage
		POIItemStorage.FindOrCreateStorage();

		Application.targetFrameRate = 60;
		RunApplication.Step();

		// Holds the fade until the selected planet's textures are ready.
		StartCoroutine(WaitTexturesPrepared());

		UpdateDisplayMode();
	}

	/// <summary>
	/// Places the camera from its current angles around the selection, or at the origin without
	/// one, then waits for textures before fading in. With RunApplication active it also plays a
	/// 5-second intro flight.
	/// </summary>
	private IEnumerator WaitTexturesPrepared()
	{

		SolarCameraManager.MainRotation = Quaternion.LookRotation(LookAtCenter(SolarCameraManager.Alpha, SolarCameraManager.Theta), Vector3.up);

		if (SelectedPlanet == null)
		{
			SolarCameraManager.MainPosition = Vector3.zero;
		}
		else
		{
			SolarCameraManager.MainPosition = SelectedPlanet.SurfaceTransform.position + SolarCameraManager.PositionFromAlphaTheta;
		}
		bool tweenStarted = false;
		if (RunApplication.IsActive() && SelectedPlanet != null)
		{
			// Each step sets the distance so the planet just passes one LOD threshold, e.g. lod
			// 0.5 gives a screen size of 0.51, and waits a frame so that level is requested.
			foreach (var lod in Planet.LOD)
			{
				//set low resolution 
				SolarCameraManager.Distance = SolarCameraManager.GetDistanceToObjectByScreenSize(lod + 0.01f, SelectedPlanet.Radius);
				yield return new WaitForEndOfFrame();
			}

			RunApplication.Step();

			while (SelectedPlanet != null && SelectedPlanet.TexturesPrepared() == false)
			{
				yield return new WaitForEndOfFrame();
			}

			SolarCameraManager.UpdateDistanceLimits(SelectedPlanet.MinCameraDistanceToPlanet, SelectedPlanet.Radius, !SelectedPlanet.IsArtificialSatellite ? 1f : 1.5f);
			// Starts very far out and animates, with log-distance interpolation, to the optimal
			// distance facing the planet from 90° past its direction from the origin.
			SolarCameraManager.Distance = 2e14f;
			Vector3 planetPosition = SelectedPlanet.LastPosition;
			SolarCameraManager.Alpha = Mathf.Atan2(planetPosition.x, planetPosition.z) + Mathf.PI / 2f;
			SolarCameraManager.Theta = 0.0f;

			_cameraAnimator.SetCurrentFrame();
			_cameraAnimator.AnimationTime = 5.0f;
			_cameraAnimator.SetDistanceLn(true);
			_cameraAnimator.StartAnimation(SolarCameraManager.Alpha, SolarCameraManager.Theta, SolarCameraManager.OptimalDistance, planetPosition,
				TotalMultiplier, SolarCameraManager.MainUp, true, false);

			yield return new WaitForEndOfFrame();
			RunApplication.Step();
			iTween.CameraFadeTo(iTween.Hash("name", "FadeScreen", "amount", 0.0f, "time", 0.8f, "easetype", "easeInOutCubic", "oncomplete", "StartShow", "oncompletetarget", gameObject));
			tweenStarted = true;
		}
		// When no intro ran, waits for any selection and its textures; the fade then starts here,
		// so the screen fades exactly once.
		while (SelectedPlanet == null)
		{
			yield return new WaitForEndOfFrame();
		}
		while (SelectedPlanet != null && SelectedPlanet.TexturesPrepared() == false)
		{
			yield return new WaitForEndOfFrame();
		}
		if (tweenStarted == false)
		{
			iTween.CameraFadeTo(iTween.Hash("name", "FadeScreen", "amount", 0.0f, "time", 0.8f, "easetype", "easeInOutCubic", "oncomplete", "StartShow", "oncompletetarget", gameObject));
		}
	}

    /// <summary>
    /// Sends rendered content to the external texture; in stereo TV mode the device texture
    /// supplies custom content. When RunApplication is active and an ExternalCamera exists, space
    /// fades out at once, fades back in over 1.5 s and 1 s, and the fade script is then disabled.
    /// </summary>
    void OnScreenConnected()
    {
        //Splitter screen settings (customRTT, deviceTextureScript.OnSourceReady = ProcessTargetTexture)
		CamerasEffectsManager.Instance.ContentOutputRenderTexture = ExternalScreenManager.externalTexture;
        CamerasEffectsManager.Instance.GetCustomContentRenderTexture = () => States.displayMode == States.DisplayMode.StereoTV ? ExternalScreenManager.deviceTextureScript.activeTexture : null;

        //fade out
		GameObject extCamGobj = GameObject.Find("ExternalCamera");
		Camera extCam = null;
		if (extCamGobj) extCam = extCamGobj.GetComponent<Camera>();

        if (RunApplication.IsActive() && extCam)
        {
			var fadeScript = extCam.gameObject.AddComponent<SolarFadeScript>();
			fadeScript.FadeSpaceOutImmediately();
			fadeScript.animationTime = 1.5f;
			fadeScript.FadeSpaceOutAnimated((finished) =>
			{
				fadeScript.animationTime = 1.0f;
				fadeScript.FadeSpaceInAnimated((finished2) =>
				{
					fadeScript.enabled = false;
				});
			});
        }
    }

    /// <summary>
    /// Leaves stereo TV mode when the external screen goes away and stops routing content to it.
    /// </summary>
    void OnScreenDisconnected()
    {
        if(SolarCameraManager.IsStereoTV)
            States.IsStereoTv = false;

        CamerasEffectsManager.Instance.ContentOutputRenderTexture = null;
        CamerasEffectsManager.Instance.GetCustomContentRenderTexture = null;
    }

	/// <summary>
	/// Called by iTween through the oncomplete name in the fade hash; removes the fade overlay.
	/// </summary>
	private void StartShow()
	{
		iTween.CameraFadeDestroy();
	}

	#endregion

	#region nasty jump animation on bookmark load
#pragma warning disable 168
	/// <summary>
	/// Starts a 2-second, log-distance fly-to around the selected planet with world up;
	/// lookAtCenter is passed through to the animator.
	/// </summary>
	private void MoveCameraToAlphaThetaDistance(float targetAlpha, float targetTheta, float distance, bool lookAtCenter)
	{
		_cameraAnimator.SetCurrentFrame();
		_cameraAnimator.AnimationTime = 2.0f;
		_cameraAnimator.SetDistanceLn(true);
		_cameraAnimator.StartAnimation(targetAlpha, targetTheta, distance, SelectedPlanet.LastPosition, TotalMultiplier, Vector3.up, lookAtCenter, false);
	}
#pragma warning restore 168
	#endregion

	/// <summary>
	/// Delegates to the selected planet; needs a selection.
	/// </summary>
	public void SelectPOI(int index)
	{
		SelectedPlanet.RotateToPOI(index);
	}
	public void UpdateDisplayMode()
	{
		SolarCameraManager.UpdateDisplayMode();
	}

	/// <summary>
	/// Pushes the camera out of any other body's keep-out sphere, radius × 1.2 (× 1.03 for earth
	/// when a satellite is selected) plus ZNear in orrery mode. Returns true only when a fly-to was
	/// pending and the camera got free, which makes Update restart the animation; UpdatedPosition
	/// always ends as the corrected position.
	/// </summary>
	private bool AvoidCameraCollisions()
	{
		if (SelectedPlanet == null || !FeaturesAvailability.SupportVertexProgram)
		{
			SolarCameraManager.UpdatedPosition = SolarCameraManager.MainPosition;
			return false;
		}

		Vector3 planetPos = SelectedPlanet.SurfaceTransform.position;

		Vector3 otherPlanetPos = Vector3.zero;
		Vector3 direction = Vector3.zero;

		float distance = 0f;
		float threshold = 0f;

		bool collision = false;
		foreach (var planet in AllPlanets)
		{
			// Bodies nearly invisible on screen (below 0.01), without a surface transform or with
			// a radius of exactly 1e-6 are skipped; the first body found inside its sphere is the
			// one handled.
			if (planet == SelectedPlanet || planet.PlanetScreenSize < 0.01f || planet.SurfaceTransform == null || planet.Radius == 1e-6f) continue;

			float threshScale = SelectedPlanet.IsArtificialSatellite && planet == earth ? 1.03f : 1.2f; //moon
			otherPlanetPos = planet.SurfaceTransform.position;
			threshold = planet.Radius * threshScale + (_currentState == State.OrreryMode ? SolarCameraManager.ZNear : 0f);
			direction = otherPlanetPos - SolarCameraManager.MainPosition;
			distance = direction.magnitude;

			if (distance < threshold)
			{
				collision = true;
				break;
			}
		}

		if (collision)
		{
			if (_cameraAnimator.Pending)
			{
				// Rotation axis is normal to the plane through the selected planet, the camera and
				// the other body; if they are collinear there is no axis and nothing is moved.
				Vector3 axe = Vector3.Cross(SolarCameraManager.MainPosition - planetPos, otherPlanetPos - planetPos);
				if (axe.magnitude == 0f)
				{
					return false;
				}
				Quaternion q = Quaternion.AngleAxis(0.1f, axe);
				Quaternion q2 = Quaternion.AngleAxis(-0.1f, axe);

				Vector3 pos1 = q * (SolarCameraManager.MainPosition - planetPos) + planetPos;
				Vector3 pos2 = q2 * (SolarCameraManager.MainPosition - planetPos) + planetPos;

				float dist1 = Vector3.Distance(pos1, otherPlanetPos);
				float dist2 = Vector3.Distance(pos2, otherPlanetPos);
				// Tries 0.1° both ways and keeps the direction that moves the camera farther from
				// the other body.
				Quaternion q3 = dist1 > dist2 ? q2 : q;

				// At most 900 steps of 0.1°, so up to 90° around the selected planet; if still
				// inside, control falls to the end and returns false.
				for (int i = 0; i < 900; ++i)
				{
					if (distance >= threshold)
					{
						return true;
					}
					SolarCameraManager.MainPosition = q3 * (SolarCameraManager.MainPosition - planetPos) + planetPos;
					SolarCameraManager.MainRotation = q3 * SolarCameraManager.MainRotation;
					SolarCameraManager.SetAlphaTheta(SolarCameraManager.MainPosition - planetPos);

					direction = otherPlanetPos - SolarCameraManager.MainPosition;
					distance = direction.magnitude;
				}
			}
			else
			{
				// While zooming, the camera orbits the same way, re-aims at the selected planet
				// each step and returns false if 90° is not enough.
				if (_actionIsZoom)
				{
					Vector3 axe = Vector3.Cross(SolarCameraManager.MainPosition - planetPos, otherPlanetPos - planetPos);
					if (axe.magnitude == 0f)
					{
						return false;
					}
					Quaternion q = Quaternion.AngleAxis(0.1f, axe);
					Quaternion q2 = Quaternion.AngleAxis(-0.1f, axe);

					Vector3 zoomPos1 = q * (SolarCameraManager.MainPosition - planetPos) + planetPos;
					Vector3 zoomPos2 = q2 * (SolarCameraManager.MainPosition - planetPos) + planetPos;

					float dist1 = Vector3.Distance(zoomPos1, otherPlanetPos);
					float dist2 = Vector3.Distance(zoomPos2, otherPlanetPos);
					Quaternion q3 = dist1 > dist2 ? q2 : q;
					for (int i = 0; i < 900; ++i)
					{
						if (distance >= threshold)
						{
							return true;
						}
						SolarCameraManager.MainPosition = q3 * (SolarCameraManager.MainPosition - planetPos) + planetPos;
						SolarCameraManager.UpdatedPosition = SolarCameraManager.MainPosition;
						SolarCameraManager.MainRotation = Quaternion.LookRotation(planetPos - SolarCameraManager.MainPosition, SolarCameraManager.MainUp);

						direction = otherPlanetPos - SolarCameraManager.MainPosition;
						distance = direction.magnitude;
					}
					return false;
				}

				// While moving, solves |planetPos + k·dist − otherPos|² = threshold² for k, i.e.
				// where the ray from the selected planet through the camera meets the other body's
				// sphere; a, b and c are that quadratic's coefficients.
				Vector3 dist = SolarCameraManager.MainPosition - planetPos;
				float a = dist.sqrMagnitude;
				float b = 2.0f * Vector3.Dot(dist, planetPos - otherPlanetPos);
				float c = (planetPos - otherPlanetPos).sqrMagnitude - threshold * threshold;
				float d = b * b - 4.0f * a * c;

				float dSqrt = Mathf.Sqrt(d);

				float k1 = (-b + dSqrt) / (2.0f * a);
				float k2 = (-b - dSqrt) / (2.0f * a);

				Vector3 pos1 = planetPos + k1 * dist;
				Vector3 pos2 = planetPos + k2 * dist;

				// Takes whichever intersection lies closer to the last corrected position so the
				// camera does not jump across the sphere.
				if ((pos1 - SolarCameraManager.UpdatedPosition).magnitude < (pos2 - SolarCameraManager.UpdatedPosition).magnitude)
				{
					SolarCameraManager.MainPosition = pos1;
				}
				else
				{
					SolarCameraManager.MainPosition = pos2;
				}
				SolarCameraManager.SetAlphaTheta(SolarCameraManager.MainPosition - planetPos);

				SolarCameraManager.MainRotation = Quaternion.LookRotation(planetPos - SolarCameraManager.MainPosition, SolarCameraManager.MainUp);

				SolarCameraManager.UpdatedPosition = SolarCameraManager.MainPosition;

				return true;
			}
		}
		SolarCameraManager.UpdatedPosition = SolarCameraManager.MainPosition;
		return false;
	}
	/// <summary>
	/// Works out the fly-to target for the new selection and starts, or instantly applies, the
	/// camera move. In orrery mode it also queues the multiplier fades for the old and new star
	/// systems.
	/// </summary>
	private void SelectPlanetAndMoveCamera(Planet previousPlanet, bool animated)
	{
		Planet starSystem = SelectedPlanet;
		while (!starSystem.IsMainPlanet)
		{
			starSystem = starSystem.ParentPlanet;
		}
		// Same climb for the previous body, skipped when there was none.
		Planet prevStarSystem = previousPlanet;
		while (previousPlanet != null && !prevStarSystem.IsMainPlanet)
		{
			prevStarSystem = prevStarSystem.ParentPlanet;
		}
		Vector3 targetPosition = SelectedPlanet.LastPosition;
		float animTime = 2.0f;
		// When the new body is in another star system than the previous one and is not itself a
		// main planet, or is a star, orrery mode aims at the system root; a satellite in
		// proportional mode also aims there and flies 3 s instead of 2.
		if (starSystem != SelectedPlanet && starSystem != prevStarSystem || SelectedPlanet.IsStar)
		{
			if (_currentState == State.OrreryMode)
			{
				targetPosition = starSystem.LastPosition;
			}
			else if (SelectedPlanet.IsArtificialSatellite)
			{
				targetPosition = starSystem.LastPosition;
				animTime = 3.0f;
			}
		}
		//получение координат камеры
		var positionVec = SolarCameraManager.MainCamera.transform.position;
		// Distance and angles are first set from where the camera actually is, so the animation
		// starts from the current view.
		SolarCameraManager.Distance = Vector3.Distance(targetPosition, positionVec);
		SolarCameraManager.SetAlphaTheta(positionVec - targetPosition);
		SolarCameraManager.UpdateDistanceLimits(SelectedPlanet.MinCameraDistanceToPlanet, SelectedPlanet.Radius, !SelectedPlanet.IsArtificialSatellite ? 1f: 1.5f);

		// Proportional mode animates to theta 0 at the optimal distance with world up,
		// interpolating distance logarithmically only when staying within the same star system.
		if (_currentState != State.OrreryMode)
		{
			_cameraAnimator.SetCurrentFrame();
			//installation camera animation time
			if (animated)
			{
				_cameraAnimator.AnimationTime = animTime;
			}
			else
			{
				_cameraAnimator.AnimationTime = 0.0f;
			}

			if (animated)
			{
				_cameraAnimator.SetDistanceLn(starSystem == prevStarSystem);
				// The comparison passed here tells the animator whether the same body was
				// reselected.
				_cameraAnimator.StartAnimation(SolarCameraManager.Alpha, 0.0f, SolarCameraManager.OptimalDistance, targetPosition,
					TotalMultiplier, Vector3.up, previousPlanet == SelectedPlanet, true);
			}
			else
			{
				//установка всех параметров в конечное положение
				SolarCameraManager.Theta = 0.0f;
				SolarCameraManager.Distance = SolarCameraManager.OptimalDistance;
				SolarCameraManager.MainUp = Vector3.up;
				QAddRotation = Quaternion.identity;
			}
		}
		else//анимация в объемном режиме
		{
			// Orrery mode views from above the plane at half the vertical field of view, e.g. 60°
			// gives θ ≈ 0.524 rad.
			float theta = Mathf.Deg2Rad * SolarCameraManager.MainCamera.fieldOfView * 0.5f;
			float od = SolarCameraManager.OptimalDistance;
			_cameraAnimator.SetCurrentFrame();
			//installation camera animation time
			if (animated)
			{
				// Artificial satellites reached from a system other than earth's keep the longer
				// time; every other orrery fly-to takes 1 s.
				if (SelectedPlanet.IsArtificialSatellite && prevStarSystem != earth)
					_cameraAnimator.AnimationTime = animTime;
				else
					_cameraAnimator.AnimationTime = 1.0f;
            }
            else
            {
                _cameraAnimator.AnimationTime = 0.0f;
            }

			if (animated)
			{
               _cameraAnimator.SetDistanceLn(true);
                _cameraAnimator.StartAnimation(SolarCameraManager.Alpha, theta, od, targetPosition,
                    starSystem.BaseGlobalMultiplier, Vector3.up, previousPlanet == SelectedPlanet, false);
            }
            else
            {
                SolarCameraManager.Theta = theta;
                SolarCameraManager.Distance = od;
                SolarCameraManager.MainUp = Vector3.up;
                TotalMultiplier = starSystem.BaseGlobalMultiplier;
                QAddRotation = Quaternion.identity;
            }

			// Children of the new system that are not fully shown fade in, unless the sun itself
			// is selected.
			if (SelectedPlanet != sun)
			{
				
				// animate all children of the star system containing selected planet
				foreach (Planet p in starSystem.Children)
				{
					if (p.GlobalMultiplier != 1f)
					{
                        _animateOnSatellites.Add(p);
                    }
                }
            }
            // When the system changes, every child of the previous one fades out; this reads
            // prevStarSystem's children, so it needs a previous body.
            if (previousPlanet != sun && prevStarSystem != starSystem)
            {
                foreach (Planet p in prevStarSystem.Children)
				{
					// animate all children of star system that contained prev planet 
                    _animateOffSatellites.Add(p);
                }
            }

			// we also animate all main planets, because they need to get their primary multiplier back (disappearing moons can SOMETIMES modify it)
			// if we don't do this, moons etc may appear to be placed off their planets on some views
			foreach (Planet p in AllPlanets)
			{
				// Main planets whose multiplier differs from the new system's base follow the
				// animator's TotalMultiplier back.
				if (p.IsMainPlanet && p.GlobalMultiplier != starSystem.BaseGlobalMultiplier)
				{
					_animateMainPlanets.Add(p);
				}
			}

			// Without animation the fades are applied at their end values at once and the lists
			// are emptied.
			if (!animated)
			{
				foreach (Planet p in _animateOnSatellites)
				{
					p.GlobalMultiplier = 1f;
				}
				foreach (Planet p in _animateOffSatellites)
				{
					p.GlobalMultiplier = 0f;
				}
				foreach (Planet p in _animateMainPlanets)
				{
					p.GlobalMultiplier = TotalMultiplier;
				}
				CleanAnimationLists();
			}
		}
	}

	/// <summary>
	/// Selects a body, moves the camera to it and updates time limits and labels. Null is ignored.
	/// ignoreSave is not read here.
	/// </summary>
	public void SetSelectedPlanet(Planet planet, bool animated, bool ignoreSave)
	{
		if (planet == null) return;
		// In single-planet mode only the pinned body, its direct children and charon under pluto
		// can be selected; other requests return without effect.
		if (theOnlyPlanet != null && planet != theOnlyPlanet && planet.ParentPlanet != theOnlyPlanet)
		{
			if (planet.name != "charon" || theOnlyPlanet.name != "pluto") return;
		}
		Evrerel.Analytics.LogEvent("Selected", planet.name, true);

		// this is the first thing we do, potentially even before we update SelectedPlanet
		// this fixes up all the child planetary info, which is used below
		if (_currentState == State.OrreryMode)
		{
			// A running orrery fly-to is finished immediately and its multipliers applied before
			// the new move is planned.
			if (_cameraAnimator.Pending)
			{
				_cameraAnimator.StopAnimationImmediately();
				AnimateSatellites();
				CleanAnimationLists();
			}
		}
		if (SelectedPlanet != null)
		{
			SelectedPlanet.Selected = false;
		}

		Planet previousPlanet = SelectedPlanet;
		_selectedPlanet = planet;
		SelectedPlanet.Selected = true;
		// A non-orrery fly-to still pending is stopped before the new one starts.
		if (_cameraAnimator.Pending)
		{
			_cameraAnimator.StopAnimation();
		}

		SelectPlanetAndMoveCamera(previousPlanet, animated);

		//Установка максимальной скорости скорости по времени
		TimeMachineManager.MaxJDPerSec = !SelectedPlanet ? -1 : SelectedPlanet.maxJDPerSecond;
		
		// The time machine is limited to the dates valid for the new body.
		TimeMachineManager.SetDateLimits(SelectedPlanet.MinValidDate, SelectedPlanet.MaxValidDate);
		StopAutoMove();
		SolarCameraManager.UpdateMinDistance(SelectedPlanet.Radius);

		// update all stars for new planet circumrotation.
		foreach (Planet star in AllStars) 
		{
			star.UpdatePosition(TimeMachineManager.JD, SelectedPlanet);
		}

		if (SolarWalkUI.Instance != null)
		{
			SolarWalkUI.Instance.UpdateDynamicLabel(planet.ShortTitle);
		}
	}

	#region Bookmarks?

	/// <summary>
	/// Selects a body by name without animation; returns false when no body has that name.
	/// </summary>
	public bool GoToObject(string objectName)
	{
		Planet goPlanet = null;
		foreach (var planet in AllPlanets)
		{
			if (planet.name == objectName)
			{
				goPlanet = planet;
				break;
			}
		}
		if (goPlanet != null)
		{
			UnityEngine.Debug.Log("GoToObject->SetSelectedPlanet");
			SetSelectedPlanet(goPlanet, false, false);
			return true;
		}
		return false;
	}

	public bool IsPlace(string itemId)
	{
		foreach (var planet in AllPlanets)
		{
			if (HasPlace(planet, itemId))
			{
				return true;
			}
		}

		return false;
	}

	public bool HasPlace(Planet p, string itemId)
	{
		return false;
	}

	public void SetSelectedPlace(Planet p, string itemId)
	{
		// this is the first thing we do, potentially even before we update SelectedPlanet
		// this fixes up all the child planetary info, which is used below
		if (_currentState == State.OrreryMode)
		{
			if (_cameraAnimator.Pending)
			{
				_cameraAnimator.StopAnimationImmediately();
				AnimateSatellites();
				CleanAnimationLists();
			}
		}
		UnityEngine.Debug.Log("SetSelectedPlace: requires feature selection code");
		Vector3 localPos = Vector3.zero;
		if (localPos != Vector3.zero)
		{
			_cameraAnimator.StopAnimation();
			TimeMachineManager.Pause();
			bool isThisPlanet = SelectedPlanet == p;
			SetSelectedPlanet(p, true, true);
			p.UpdateRotation(TimeMachineManager.JD);
			Vector3 worldPos = p.SurfaceTransform.TransformPoint(localPos);
			worldPos -= p.SurfaceTransform.position;
			worldPos = worldPos.normalized;
			double targetAlpha;
			double targetTheta;
			MathEx.DecartToLonLatRad((Vector3D)worldPos, out targetAlpha, out targetTheta);
			float distance = SolarCameraManager.MinDistance;
			MoveCameraToAlphaThetaDistance((float)targetAlpha, (float)targetTheta, distance, isThisPlanet);

			StopAutoMove();
		}
	}
	#endregion

	/// <summary>
	/// Виртуальные спутники включены/отключены 
	/// </summary>
	/// <returns></returns>
	private bool IsSatellitesEnabled()
	{
		// Returns false as soon as one artificial child of earth has a trajectory valid at the
		// current JD, and true otherwise.
		foreach (var satellite in earth.Children)
		{
			if (satellite.IsArtificialSatellite)
			{
				if (satellite.Trajectory.IsValid(TimeMachineManager.JD))
				{
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Forces plain display, saves settings and loads the blank scene, leaving the requested scene
	/// name in currentSceneName.
	/// </summary>
	public void Show3dScene(string sceneName)
	{
		//action can display only proportional mode images (3dScene)
		States.displayMode = States.DisplayMode.Plain;
		States.Save();

		currentSceneName = sceneName;

		UnityEngine.SceneManagement.SceneManager.LoadScene("SceneBlank");
	}

	/// <summary>
	/// Does nothing when the camera manager has no star label camera.
	/// </summary>
	public void SetStarLabelActive(bool active)
	{
		if (SolarCameraManager.StarLabelCamera != null)
		{
			SolarCameraManager.StarLabelCamera.enabled = active;
		}
	}

	/// <summary>
	/// Opening saves the camera so a cancel can restore it, stops camera motion and hides child
	/// bodies; Update moves InfoAppear to InfoScreen when the clip ends. Closing is accepted only
	/// from InfoScreen, and Update later returns to the saved view mode.
	/// </summary>
	public void InfoAppear(bool appear)
	{
		if (appear)
		{
			InfoProvider.Instance.InfoObject = SelectedPlanet;
			distanceSpeed = 0f;
			StopCameraMovement();

			// save camera position so we can restore on cancel
			SolarCameraManager.PreviousAlpha = SolarCameraManager.Alpha;
			SolarCameraManager.PreviousTheta = SolarCameraManager.Theta;
			SolarCameraManager.PreviousDistance = SolarCameraManager.Distance;
			SolarCameraManager.PreviousUp = SolarCameraManager.MainUp;
		    _currentState = State.InfoAppear;
			_solarAnimator.InfoAnimation(this, true);
			SelectedPlanet.ShowChild = false;
		}
		else
		{
			if (_currentState != State.InfoScreen) return;
			_currentState = State.InfoDisappear;
			_solarAnimator.InfoAnimation(this, false);//закрытие информации
			SelectedPlanet.CloseInfo();
			SelectedPlanet.ShowChild = true;
		}
	}

	public void ShowInterior(bool on)
	{
		SelectedPlanet.ShowInterior(on);
	}

	/// <summary>
	/// Turning the atlas off while the camera was on target animates it back to the info distance,
	/// where the planet fills 80% of the screen, or 100% with an external screen.
	/// </summary>
	public void ShowAtlas(bool on)
	{
		bool wasOnTarget = SelectedPlanet.IsAtlasOnTarget;
		SelectedPlanet.ShowAtlas(on);
		if (!on)
		{
			//если режим атласа выключается, то переводим камеру в положение 
			//идеальное для просмотра информации
			//если не режим атласа, то камера уже в правильном положении
			if (wasOnTarget)
			{
				float screenPercent = !ExternalScreenManager.HasExternalTexture ? 0.8f : 1.0f;

				_solarAnimator.CameraInfoAnimation(this,
					SolarCameraManager.GetDistanceToObjectByScreenSize(screenPercent, SelectedPlanet.Radius));
			}
		}
	}

	/// <summary>
	/// Stores 1 − coef clamped to [0, 1], e.g. 0.3 gives 0.7; Update multiplies InfoRotation by it
	/// when building the camera rotation.
	/// </summary>
	public void CenterPlanet(float coef)
	{
		SolarCameraManager.InfoRotationCoefficient = Mathf.Clamp01(1.0f - coef);
	}

	#region Обработчики сенсоров

	/// <summary>
	/// Virtual trackball: maps two screen points onto a sphere centered on the screen and returns
	/// the rotation axis in camera space (ortho) and the angle in degrees between them. Returns
	/// false when a point lies outside the sphere or the points coincide.
	/// </summary>
	private bool CalcOrthoAndAngle(Vector2 screenPos1, Vector2 screenPos2, ref Vector3 ortho, ref float angle)
	{
		Vector2 center = new Vector2(Screen.width / 2, Screen.height / 2);
		// Radius is the planet's screen size, capped at 7, times half the shorter side, but never
		// less than half the longer side: e.g. 1920×1080 with size 0.5 gives max(270, 960) = 960
		// px.
		float enoughSize = Mathf.Min(7f, SelectedPlanet.PlanetScreenSize);
		double radiusd = enoughSize * System.Math.Min(Screen.width, Screen.height) / 2f;
		Vector2[] screenPos = new Vector2[3] 
		{
			screenPos1,// first finger position
		    screenPos2,// second finger position
		    (screenPos1+screenPos2)/2f//average
		};
		int i;
		for (i = 0; i < 3; i++)
		{
			_pos[i] = screenPos[i] - center;
		}
		radiusd = System.Math.Max(radiusd, System.Math.Max(Screen.width, Screen.height)/2.0);

		if (_pos[0].magnitude > radiusd || _pos[1].magnitude > radiusd)// if finger beyond circle then we have no rotation
		{
			return false;
		}
		for (i = 0; i < 3; i++)
		{
			// Each point is scaled to the unit disk and lifted onto the sphere's near half; z is
			// negative.
			_posx[i] = _pos[i].x / radiusd;
			_posy[i] = _pos[i].y / radiusd;
			_posz[i] = -System.Math.Sqrt(1.0 - (_posx[i] * _posx[i]) - (_posy[i] * _posy[i]));//form z coordinate
		}
		// Create normal vector to circumference
		double normalX = screenPos1.y - screenPos2.y;
		// The perpendicular of the drag segment, in screen axes, is the rotation axis handed back
		// as ortho.
		double normalY = screenPos2.x - screenPos1.x;
		// Normalize
		double normalLen = System.Math.Sqrt(normalX * normalX + normalY * normalY);

		// Create direction vector
		double dirX = screenPos2.x - screenPos1.x;
		double dirY = screenPos2.y - screenPos1.y;
		// Normalize
		double dirLen = System.Math.Sqrt(dirX * dirX + dirY * dirY);
		dirX /= dirLen;
		dirY /= dirLen;

		// Coinciding points give no direction, so no rotation.
		if (normalLen == 0)
		{
			return false;
		}
		// Normalize
		normalX /= normalLen;
		normalY /= normalLen;

		ortho.x = (float)normalX;
		ortho.y = (float)normalY;
		ortho.z = 0.0f;
		//form z vector to direction to use with orth normal vector
		double dot = normalX * -dirY + normalY * dirX;
		// The first point's offset along the axis is removed from both points so both lie on the
		// line through the center parallel to the drag; dot equals 1 for the normalized vectors
		// used here.
		double alpha = _posx[0] * -dirY + _posy[0] * dirX;
		double correct = alpha / dot;
		double correctx = normalX * correct;
		double correcty = normalY * correct;
		_posx[0] -= correctx;
		_posy[0] -= correcty;
		_posx[1] -= correctx;
		_posy[1] -= correcty;
		// The corrected points are renormalized to unit length, keeping their original z.
		double vecLen0 = System.Math.Sqrt(_posx[0] * _posx[0] + _posy[0] * _posy[0] + _posz[0] * _posz[0]);
		double vecLen1 = System.Math.Sqrt(_posx[1] * _posx[1] + _posy[1] * _posy[1] + _posz[1] * _posz[1]);
		_posx[0] /= vecLen0;
		_posy[0] /= vecLen0;
		_posz[0] /= vecLen0;
		_posx[1] /= vecLen1;
		_posy[1] /= vecLen1;
		_posz[1] /= vecLen1;

		// Angle between the two sphere points via acos of their dot product, in degrees.
		angle = (float)(System.Math.Acos(
		            _posx[0] * _posx[1] +
		            _posy[0] * _posy[1] +
		            _posz[0] * _posz[1]) * 180.0 / System.Math.PI);
	    float angleCoef = 1.0f;
        // Larger planets turn more slowly per pixel: size 2 gives 0.715 and size 5 gives 0.302
        // with the first polynomial; the macOS player uses the second, where size 2 gives about
        // 0.94.
        if (enoughSize > 1.0f)
        {
            const float a = 0.0369f;
            const float b = -0.3958f;
            const float c = 1.3589f;
			float x = enoughSize;
			float xx = x * x;
			if (Application.platform != RuntimePlatform.OSXPlayer)
				angleCoef = a * xx + b * x + c;
			else
				angleCoef = -0.0168f * enoughSize * enoughSize - 0.008f * enoughSize + 1.0247f;
        }
        angle = angle * angleCoef;

		// Artificial satellites larger than half the screen turn faster, scaled by twice their
		// size, e.g. size 2 multiplies the angle by 4.
		if (SelectedPlanet.IsArtificialSatellite && enoughSize > 0.5f)
		{
			angle = angle * (2f * enoughSize);
		}

		return true;
	}

	/// <summary>
	/// Records the touch position and notifies the UI only in planet mode.
	/// </summary>
	public override void OnBegin(Vector2 pos)
	{
        _clickPosition = pos;
		if (IsPlanetMode)
		{
            if(SolarWalkUI.Instance)
                SolarWalkUI.Instance.SolarSystemTouchBegin();
		}
	}
	/// <summary>
	/// Picks the body under a click, in planet mode only. The raycast hit nearest the camera wins;
	/// otherwise, or when closer, the body the sun's hierarchy reports nearest in screen space.
	/// Selection goes through availability and store checks, then star labels are tested, and with
	/// no hit the UI is told the scene was clicked.
	/// </summary>
	public override void OnClick(Vector2 clickPos)
	{
		if (!IsPlanetMode)
		{
			return;
		}

        CloseStereoInfo();
		Debug.Log("SolarSystem.OnClick");
		if(ExternalScreenManager.HasExternalTexture)
		{
			clickPos = ExternalScreenManager.ConvertPosition(clickPos);
		}

		// Screen-centered coordinates of the click, used for the screen-space nearest search.
		Vector2 touchPoint = CameraExtensions.ScreenToScreenCenteredPoint(SolarCameraManager.HudCamera, clickPos);
		Planet foundPlanet = null;
		float min = 1e10f;
		//raycast click first, then find closest planet if nothing found
		if (foundPlanet == null) // check for raycast hit
		{
			Ray ray = SolarCameraManager.MainCamera.ScreenPointToRay(clickPos);
			RaycastHit hitInfo = new RaycastHit();
			foreach (Planet p in AllPlanets)
			{
				if (p.ColliderHitTest(ray, ref hitInfo))
				{
					Debug.Log("Hit planet = " + p.name + " on distance " + hitInfo.distance);
					if (hitInfo.distance < min) 
					{
						min = hitInfo.distance;
						foundPlanet = p;
					}
				}
			}
		}

		float minSunDist = 1e10f;
		Planet starFound = null;
	    sun.FindClosest(touchPoint, ref starFound, ref minSunDist);

		if (foundPlanet == null)
		{
			foundPlanet = starFound;
		}
		else if (starFound != null)
		{
			// When both a raycast hit and a screen-space candidate exist, the one nearer the
			// camera wins.
			float starDistance = Vector3.Distance(starFound.LastPosition, SolarCameraManager.MainCameraTransform.position);
			float planetDistance = Vector3.Distance(foundPlanet.LastPosition, SolarCameraManager.MainCameraTransform.position);
			if (starDistance < planetDistance)
			{
				min = starDistance;
				foundPlanet = starFound;
			}
		}

		if (foundPlanet != null)
		{
			// With an artificial satellite selected, another body is taken only when its screen
			// size is at most 3; clicking the already selected body falls through to the star
			// labels.
			if (!SelectedPlanet.IsArtificialSatellite || foundPlanet.PlanetScreenSize <= 3)
			{
				if (foundPlanet != SelectedPlanet && SolarWalkUI.Instance != null)
				{
					//check if planet is available
					if(!SolarWalkUI.Instance.CheckItemAvailability(foundPlanet.name))
					{
						return;
					}

					// Any artificial satellite is checked in the store under the shared name
					// Satellites.
					string planetName = foundPlanet.IsArtificialSatellite ? "Satellites" : foundPlanet.name;
					if (SolarWalkUI.Instance.ShowStoreIfNeeded(planetName))
					{
						return;
					}
					SetSelectedPlanet(foundPlanet, true, false);
					return;
				}
			}
		}
		if (StarLabels)
		{
			var hit = StarLabels.HitTest(clickPos, SolarCameraManager.StarLabelCamera);
			if (hit != -1)
			{
				Planet starchoose = null;
				// A label for a star not in slot 0 reloads the slot-1 object with that star and
				// swaps it to the front; e.g. slots holding indices 3 and 7, picking 9 leaves 9
				// then 3.
				if (AllStars[0].StarIndex != hit)
				{
					starchoose = AllStars[1];
					AllStars[1] = AllStars[0];
					AllStars[0] = starchoose;
					LoadStarData(starchoose, hit);
				}
				else
				{
					starchoose = AllStars[0];
				}
				//check if star is available
				if(!SolarWalkUI.Instance.CheckItemAvailability(starchoose.name))
				{
					return;
				}

				SetSelectedPlanet(starchoose, true, false);
				return;
			}
		}

        SolarWalkUI.Instance.SolarSystemClicked();  
	}
    /// <summary>
    /// Notifies the UI of touch end only in planet mode.
    /// </summary>
    public override void OnEnd()
    {
        if (IsPlanetMode)
        {
			if(SolarWalkUI.Instance)
				SolarWalkUI.Instance.SolarSystemTouchEnd();
        }
    }

	/// <summary>
	/// Orbits the camera around the selected planet by angle degrees about ortho and rotates the up
	/// vector with it, then syncs alpha and theta. With transformOrtho the axis is taken from
	/// camera space and the current position is used.
	/// </summary>
	public void RotateCamera(Vector3 ortho, float angle, bool transformOrtho)
	{
		Vector3 currentAxe;
		Vector3 currentPosition;

		Vector3 otherPlanetPos = SelectedPlanet.SurfaceTransform.position;

		if (transformOrtho)
		{
			//calc transform from display coordinate to position in world space
			currentAxe = SolarCameraManager.MainCameraTransform.TransformDirection(ortho);
			currentPosition = SolarCameraManager.MainPosition;
		}
		else
		{
			currentAxe = ortho;
			// Otherwise the position is rebuilt from alpha and theta around the planet, unless the
			// planet sits exactly at the origin.
			currentPosition = otherPlanetPos != Vector3.zero ? otherPlanetPos + SolarCameraManager.PositionFromAlphaTheta : SolarCameraManager.MainPosition;
		}

		//Rotation
		Quaternion q = Quaternion.AngleAxis(angle, currentAxe);
		currentPosition = q * (currentPosition - otherPlanetPos) + otherPlanetPos;

		SolarCameraManager.MainPosition = currentPosition;
		SolarCameraManager.MainUp = q * SolarCameraManager.MainUp;
		SolarCameraManager.SetAlphaTheta(currentPosition - otherPlanetPos);
	}
	/// <summary>
	/// Single-finger drag: orbits the camera, or turns the planet on the info screen, by easing
	/// through MoveTime or RotPlanetTime. Left Alt and Left Control turn it into a two-finger
	/// rotate and a pinch or swirl about the screen center.
	/// </summary>
	public override void OnMove(Vector2 pos, Vector2 deltaPos)
	{
		if (_cameraAnimator.Pending)
			return;

        if (Input.GetKey(KeyCode.LeftAlt))
		{
			OnMove2(
				new Vector2[2] { pos, pos + Vector2.right },
				new Vector2[2] { deltaPos, deltaPos });
			return;
		}
		if (Input.GetKey(KeyCode.LeftControl))
		{
			OnMove2(
				new Vector2[2] { pos, new Vector2(Screen.width/2,Screen.height/2) },
				new Vector2[2] { deltaPos, Vector2.zero });
			return;
		}

		if (!IsPlanetMode && _currentState != State.InfoScreen)
			return;

		// Ignored for 0.6 s after a two-finger gesture.
		if (Time.time - _lastMove2Time < 0.6f)
			return;

		//при попытке анимации режима
		_clickPosition.x = -1.0f;
		//оставновка вращения и зуммирования
		StopCameraMovement();
		//остановка анимации камеры, если нужно
		if (_cameraAnimator.Pending)
		{
			_cameraAnimator.StopAnimationImmediately();
			AnimateSatellites();
			CleanAnimationLists();
		}
		SetActionKindToMove(true);
		Vector3 ortho = new Vector3();
		float angle = 0f;
		if (!CalcOrthoAndAngle(pos - deltaPos, pos, ref ortho, ref angle))
		{
			return;
		}
		angle = angle * moveCoef;

		if (_currentState == State.InfoScreen)
		{
			// On the info screen the axis is turned by the camera's alpha, converted to degrees,
			// plus 180° about world up, so the planet spins under the finger.
			ortho = Quaternion.AngleAxis(-57.29578f * SolarCameraManager.Alpha + 180f, Vector3.up) * ortho;
			anRotPlanet.Target = Quaternion.AngleAxis(-angle, ortho);
			RotPlanetTime.New = Time.time;
		}
		else
		{
			Vector3 dir = SolarCameraManager.MainCamera.transform.TransformDirection(ortho);
			anRotCam.Target = Quaternion.AngleAxis(angle, dir);
			MoveTime.New = Time.time;
		}
		_autoMove = false;
	}
	/// <summary>
	/// Eases the camera orbit toward anRotCam. On a fresh start the whole target becomes End and
	/// the start offset is captured; each frame the camera sits at slerp(identity, End, t) applied
	/// to that offset.
	/// </summary>
	public void RecalcCameraOnMoveTarget()
	{
		var active = MoveTime.IsActive();
		var updated = MoveTime.IsUpdated();
		if (!active && !updated) return;
		float time = PhysicalCalc(ref MoveTime);
		bool slerp = true; //может быть Lerp
		if (!active)
		{
			if (updated)
			{
				//start
				anRotCam.End = anRotCam.Target;
				anRotCam_StartPos = SolarCameraManager.MainPosition - SelectedPlanet.SurfaceTransform.position;
				anRotCam_StartUp = SolarCameraManager.MainUp;
			}
		}
		Quaternion q = (!slerp ?
				Quaternion.Lerp(Quaternion.identity, anRotCam.End, time) :
				Quaternion.Slerp(Quaternion.identity, anRotCam.End, time));
		Vector3 newpos = q * anRotCam_StartPos + SelectedPlanet.SurfaceTransform.position;
		SolarCameraManager.MainPosition = newpos;
		SolarCameraManager.MainUp = q * anRotCam_StartUp;
		SolarCameraManager.SetAlphaTheta(newpos - SelectedPlanet.SurfaceTransform.position);

		// A new target during an active ease re-bases: End becomes the new target times the part
		// not yet applied, End · q⁻¹, and the start is recaptured at the current position.
		if (active)
		{
			if (updated)
			{
				//start
				anRotCam.End = anRotCam.Target * anRotCam.End * Quaternion.Inverse(q);
				anRotCam_StartPos = SolarCameraManager.MainPosition - SelectedPlanet.SurfaceTransform.position;
				anRotCam_StartUp = SolarCameraManager.MainUp;
			}
		}
	}

	/// <summary>
	/// Eases the camera distance by an additive step: distance = Start + End · t.
	/// </summary>
	public void RecalcCameraOnZoomTarget()
	{
		var active = ZoomTime.IsActive();
		var updated = ZoomTime.IsUpdated();
		if (!active && !updated) return;

		distanceSpeed = 0f; // prevent conflicting slide speeds...

		float time = PhysicalCalc(ref ZoomTime);
		if (!active)
		{
			if (updated)
			{
				//start
				anCameraDistance.End = anCameraDistance.Current;
				anCameraDistance.Start = SolarCameraManager.Distance;
			}
		}
		// Example: Start 100, End −20, t 0.5 gives 90. A new target of −10 then sets End to −20 −
		// (−10) + (−10) = −20 from Start 90.
		double step = anCameraDistance.End * time;
		double distance = anCameraDistance.Start + step;
		SolarCameraManager.Distance = (float)distance;
		if (active)
		{
			if (updated)
			{
				anCameraDistance.End = anCameraDistance.End - step + anCameraDistance.Target;
				anCameraDistance.Start = distance;
			}
		}
	}
	/// <summary>
	/// Eases the camera up vector by rotating the rotation from world up to the up captured at
	/// start; re-basing works as in the move channel.
	/// </summary>
	public void RecalcCameraOnSwirlTarget()
	{
		var active = SwirlTime.IsActive();
		var updated = SwirlTime.IsUpdated();
		if (!active && !updated) return;
		float time = PhysicalCalc(ref SwirlTime);
		bool slerp = true; //может быть Lerp
		if (!active)
		{
			if (updated)
			{
				//start
				anCameraUpQ.End = anCameraUpQ.Target;
				anCameraUpQ.Start = Quaternion.FromToRotation(Vector3.up, SolarCameraManager.MainUp);
			}
		}
		Quaternion q = (!slerp ?
				Quaternion.Lerp(Quaternion.identity, anCameraUpQ.End, time) :
				Quaternion.Slerp(Quaternion.identity, anCameraUpQ.End, time));

		SolarCameraManager.MainUp = q * anCameraUpQ.Start * Vector3.up;
		if (active)
		{
			if (updated)
			{
				//start
				anCameraUpQ.End = anCameraUpQ.Target * anCameraUpQ.End * Quaternion.Inverse(q);
				anCameraUpQ.Start = Quaternion.FromToRotation(Vector3.up, SolarCameraManager.MainUp);
			}
		}
	}
    /// <summary>
    /// Eases the planet's own rotation on the info screen from the surface rotation captured at
    /// start.
    /// </summary>
    public void RecalcCameraOnRotPlanetTarget()
    {
        var active = RotPlanetTime.IsActive();
        var updated = RotPlanetTime.IsUpdated();
        if (!active && !updated) return;
        float time = PhysicalCalc(ref RotPlanetTime);
        bool slerp = true; //может быть Lerp
        if (!active)
        {
            if (updated)
            {
                //start
                anRotPlanet.End = anRotPlanet.Target;
                anRotPlanet.Start = SelectedPlanet.SurfaceTransform.rotation;
            }
        }
        Quaternion q = (!slerp ?
                Quaternion.Lerp(Quaternion.identity, anRotPlanet.End, time) :
                Quaternion.Slerp(Quaternion.identity, anRotPlanet.End, time));

        SelectedPlanet.RotatePlanetInInfo(q * anRotPlanet.Start);
        if (active)
        {
            if (updated)
            {
                //start
                anRotPlanet.End = anRotPlanet.Target * anRotPlanet.End * Quaternion.Inverse(q);
                anRotPlanet.Start = SelectedPlanet.SurfaceTransform.rotation;
            }
        }
    }
	/// <summary>
	/// Eases QAddRotation from its value captured at start; re-basing as in the move channel.
	/// </summary>
	public void RecalcCameraOnQAddTarget()
	{
		var active = QAddTime.IsActive();
		var updated = QAddTime.IsUpdated();
		if (!active && !updated) return;
		float time = PhysicalCalc(ref QAddTime);
		bool slerp = true; //может быть Lerp
		if (!active)
		{
			if (updated)
			{
				//start
				anQAdd.End = anQAdd.Target;
				anQAdd.Start = QAddRotation;
			}
		}
		Quaternion q = (!slerp ?
				Quaternion.Lerp(Quaternion.identity, anQAdd.End, time) :
				Quaternion.Slerp(Quaternion.identity, anQAdd.End, time));

		QAddRotation = q * anQAdd.Start;
		if (active)
		{
			if (updated)
			{
				//start
				anQAdd.End = anQAdd.Target * anQAdd.End * Quaternion.Inverse(q);
				anQAdd.Start = QAddRotation;
			}
		}
	}

	/// <summary>
	/// A wheel step becomes a pure pinch: points at x = ±100 move ±10·dy, so dy = 1 turns a gap of
	/// 180 into 200, which OnMove2 reads as zoom in.
	/// </summary>
	public override void OnWheel(float dy)
	{
		Vector2 pos = new Vector2(100, 0);
		Vector2 deltaPos = new Vector2(dy * 10, 0);

		OnMove2(new Vector2[2] { pos, -pos }, new Vector2[2] { deltaPos, -deltaPos });
	}

	/// <summary>
	/// Right-button drag becomes two points 10 px apart moving together at twice the delta, which
	/// OnMove2 treats as a rotate.
	/// </summary>
	public override void OnMoveRight(Vector2 pos, Vector2 delta)
	{
		var pos2 = pos + new Vector2(10, 0);
		delta.x *= 2f;
		delta.y *= 2f;
		OnMove2(new Vector2[2] { pos, pos2 }, new Vector2[2] { delta, delta });
	}
	/// <summary>
	/// Classifies two-finger motion as rotate (both fingers moving alike), zoom (gap changes) or
	/// swirl (gap turns), then writes the eased target for that channel.
	/// </summary>
	public override void OnMove2(Vector2[] pos, Vector2[] deltaPos)
	{
		Vector3 otherPlanetPos = SelectedPlanet.SurfaceTransform.position;

		StopCameraMovement();

		SetActionKindToMove(false);
		_clickPosition = new Vector2(-1f, -1f);

		//поворот или зум
		Vector2 positionDiff = pos[0] - pos[1];
		// Finger gap now and one frame earlier, both normalized to unit vectors below.
		Vector2 prevPositionDiff = positionDiff - deltaPos[0] + deltaPos[1];
		float dist = positionDiff.magnitude;
		float prevdist = prevPositionDiff.magnitude;
		positionDiff /= dist;
		prevPositionDiff /= prevdist;

        // The cross product of the unit gaps is the sine of the turn between frames; swirlAngle is
        // twice its arcsine, in radians.
        float cross = positionDiff.x * prevPositionDiff.y - positionDiff.y * prevPositionDiff.x;
        float swirlAngle = 2f * Mathf.Asin(-cross);

		//close to rotate circle by vectors math
		float distDif = Mathf.Abs(dist - prevdist); //change circle diameter 
		float swirlDif = Mathf.Abs(swirlAngle * dist); //change circle length
		Vector2[] normalizedDelta = new Vector2[2] { deltaPos[0].normalized, deltaPos[1].normalized };
		// Rotate when the finger motions point within 60° of each other and the second moves no
		// more than twice as far as the first.
		float deltaPosAngle = Vector2.Dot(normalizedDelta[0], normalizedDelta[1]);
		float[] deltaPosLength = new float[2] { deltaPos[0].magnitude, deltaPos[1].magnitude };
		float deltaPosCoef = Mathf.Abs(deltaPosLength[0] - deltaPosLength[1]) / (deltaPosLength[0] + 0.00001f);
		if (deltaPosAngle > 0.5f && deltaPosCoef < 1.0f)
		{ 
			//only Planet mode has rotata
			if(!IsPlanetMode)
			{
				return;
			}
            // Within 0.2 s of a different kind of gesture the input is dropped, so one gesture
            // does not flicker between kinds.
            if (Time.time - _lastMove2Time < 0.2 && _lastMove2Kind != 0) 
                return;

			var posdiff = (deltaPos[0] + deltaPos[1]) / 2.0f;
            var avepos = (pos[0] + pos[1]) / 2.0f;
            SetActionKindToMove(true);
			Vector3 ortho = new Vector3();
			float angle = 0f;
			if (!CalcOrthoAndAngle(avepos - posdiff, avepos, ref ortho, ref angle))
			{
				return;
			}
			angle = angle * rotCoef;
			float coef = 1.0f;
			// Large planets get a bigger gain: screen size 1 → 1 and 2 → 7, then 2 → 7 and 7 → 30.
			if (_selectedPlanetScreenSize > 1f)
			{
				if (_selectedPlanetScreenSize < 2f)
				{
					coef = MathEx.RemapToRange(_selectedPlanetScreenSize, 1f, 2f, 1f, 7f);
				}
				else
				{
					coef = MathEx.RemapToRange(_selectedPlanetScreenSize, 2f, 7f, 7f, 30f);
				}
			}
			//start
			anQAdd.Target = Quaternion.AngleAxis(-angle * coef, ortho);
			// While a QAdd ease is running, the limit check uses the target combined with the
			// running ease.
			Quaternion q = anQAdd.Target;
			if (QAddTime.IsActive())
			{
				q = q * anQAdd.End * anQAdd.Start;
			}
			float qas = Mathf.Abs(Quaternion.Angle(Quaternion.identity, q));
			// Beyond the limit the new target is shrunk by delta²: limit 15 with a combined 25°
			// gives (25 − 15)/(15·1.5 + 1) ≈ 0.426, delta ≈ 0.574, so about a third of the
			// rotation is kept.
			if (qas > _qAddLimitAngle)
			{
				float delta = 1f - Mathf.Clamp01((qas - _qAddLimitAngle) / (_qAddLimitAngle * 1.5f + 1f));
				anQAdd.Target = Quaternion.Slerp(Quaternion.identity, anQAdd.Target, delta * delta);
			}
			QAddTime.New = Time.time;
			_lastMove2Time = Time.time;
			_lastMove2Kind = 0;
		}
		else if (distDif > 0.5f * swirlDif)
		{
			if(!CanZoom)
			{
				return;
			}
			if (Time.time - _lastMove2Time < 0.2 && _lastMove2Kind != 1) 
				return;

			// Zoom works on log distance: 50 px of spread gives 0.5 before the size factor.
			float diffZoom = (dist - prevdist) * 0.01f;
			diffZoom *= zoomCoef;

			double od = SolarCameraManager.Distance;
			if (ZoomTime.IsActive())
			{
				od = anCameraDistance.Start + anCameraDistance.End;
			}
			// The step shrinks with the square of 1/(1 + screen size): size 1 gives 0.25, so 0.5
			// becomes 0.125 and the new distance is e^−0.125 ≈ 0.88 of the current one.
			float sd = GetCircleScreenSizeByDistance(SelectedPlanet.Radius, (float)od);
			float sd01 = 1f / (1f + sd);
			float sd02 = sd01 * sd01;
			diffZoom *= sd02;//реализация физических зависимостей в функции distance*

			if (1.0f - sd01 < 0.0001)
			{
				diffZoom *= 2.5f + (-0.00014999999f) * (1f - sd01);
			}
			// When the planet fills the screen (sd01 < 0.35) the step is boosted: sd01 0.2 gives
			// 0.327 + 4 · 0.673 ≈ 3.02.
			if (sd01 < 0.35f)
			{
				sd02 = sd02 / (0.35f * 0.35f);
				diffZoom *= sd02 + 4 * (1f - sd02);
			}
			//следующие физические формулы регулируют зум в дополнение к формугле distance***
			float mindist = SolarCameraManager.MinDistance;
			// The camera may overshoot by 3% below the minimum and 40% above the maximum, with
			// braking inside that band.
			float vmindist = mindist * 0.97f;
			float maxdist = SolarCameraManager.MaxDistance;
			float vmaxdist = maxdist * 1.4f;

			double newdist = Math.Exp(Math.Log(od) - diffZoom);
			if (newdist < vmindist)
			{
				newdist = vmindist;
			}
			else if (newdist > vmaxdist)
			{
				newdist = vmaxdist;
			}

			double diff = newdist - od;
			// Inside the band the step shrinks by (1 − brake)²: at the hard limit 0.97·min, brake
			// is 0.5, so a quarter of the step remains; Update later springs the distance back.
			if (newdist < mindist)
			{ 
				double belowMin = mindist - newdist;
				float brake = Mathf.Clamp01(0.5f*(float)(belowMin/(mindist - vmindist)));
				diff *= (1.0f - brake)*(1.0f - brake);
            }
			if (newdist > maxdist)
			{
				double aboveMax = newdist - maxdist;
				float brake = Mathf.Clamp01(0.5f*(float)(aboveMax/(vmaxdist - maxdist)));
				diff *= (1.0f - brake)*(1.0f - brake);
			}
			anCameraDistance.Target = diff;
			ZoomTime.New = Time.time;
			_lastMove2Time = Time.time;
			_lastMove2Kind = 1;
		}
		else if (swirlDif > 0.5f * distDif)
		{
			if (Time.time - _lastMove2Time < 0.2 && _lastMove2Kind != 2) 
                return;
			// Swirl angle in degrees, turning the planet on the info screen or the camera up
			// vector elsewhere, about the line from the planet to the camera.
			float angleVal = swirlAngle * 57.29578f;
			angleVal *= swirlCoef;
			if (_currentState == State.InfoScreen) 
			{
				anRotPlanet.Target = Quaternion.AngleAxis(-angleVal, SolarCameraManager.MainPosition - otherPlanetPos);
				RotPlanetTime.New = Time.time;
			}
			else
			{
				anCameraUpQ.Target = Quaternion.AngleAxis(angleVal, SolarCameraManager.MainPosition - otherPlanetPos);
				SwirlTime.New = Time.time;
			}
			_lastMove2Time = Time.time;
			_lastMove2Kind = 2;
		}
	}
    private bool StopSlideOnJDPerSecond()
    {
        return false;
    }
    /// <summary>
    /// Fling: turns the end of a drag into a continuing rotation. Ignored during a fly-to, outside
    /// planet mode, for artificial satellites, and for 0.6 s after a two-finger gesture.
    /// </summary>
    public override void OnSlide(Vector2 pos, Vector2 deltaPos, float deltaTime)
	{
		if (_cameraAnimator.Pending)
			return;

		if (!IsPlanetMode || (SelectedPlanet != null && SelectedPlanet.IsArtificialSatellite || StopSlideOnJDPerSecond()))
			return;

		if (Time.time - _lastMove2Time < 0.6f)
			return;

		Vector3 ortho = new Vector3();
		float angle = 0f;
		// The points are passed newest first, the reverse of OnMove, which flips the axis that
		// CalcOrthoAndAngle returns.
		if (!CalcOrthoAndAngle(pos, pos - deltaPos, ref ortho, ref angle))
		{
			return;
		}

		// ограничение на максимальную скорость
		angle = angle * slideCoef;
		// Speed in degrees per second is clamped to ±180 and remapped to a per-frame angle within
		// ±7, so the fastest fling turns 7° per frame.
		float maxspeed = Mathf.Clamp(-angle / deltaTime, -180f, 180f);
		StopCameraMovement();
		_slideAngle = MathEx.RemapToRange(maxspeed, -180f, 180f, -7f, 7f);
		_slideAxe = ortho;
		// The axis is kept pointing up (y ≥ 0), with the angle's sign flipped to compensate.
		if (_slideAxe.y < 0f)
		{
			_slideAxe *= -1f;
			_slideAngle *= -1f;
		}
		_autoMoveJustStarted = true;
		_autoMove = true;
		// Resetting MoveTime stops any drag ease, so Update's auto move, which waits for MoveTime
		// to be inactive, can start.
		MoveTime.Reset();
	}

	#endregion

	#region Handling stereo

	/// <summary>
	/// Shows or closes the stereo caption, switches every body and star to or from anaglyph
	/// rendering, reloads the UI and refreshes the sun effect and glow.
	/// </summary>
	private void OnStereoAnaglyphChanged()
    {
        Debug.Log("SolarSystem OnStereoAnaglyphChanged");

        //show stereo info
        if (States.ShowStereoInfo && States.IsAnaglyphDisplayMode)
        {
            ShowStereoInfo();
        }

        //close stereo info
        if (!States.IsAnaglyphDisplayMode)
        {
            CloseStereoInfo();
        }

        //update planets
        foreach (var planet in AllPlanets)
        {
            planet.SetStereoModeAnaglyph(States.IsAnaglyphDisplayMode);
        }
        foreach (var planet in AllStars)
        {
            planet.SetStereoModeAnaglyph(States.IsAnaglyphDisplayMode);
        }

        //update interface
        SolarWalkUI.Instance.ReloadInterface();

		UpdateSunEffect();

		if(FeaturesAvailability.UseHighPerformanceStars)
		{
			sunGlowFake.enabled = States.IsAnaglyphDisplayMode;
		}
		else
		{
			sunGlowFake.UpdateObject();
		}
    }
	void OnStereoTVChanged(bool isStereoTV)
	{
		Debug.Log("Solar system stereo tv changed");
		foreach (var planet in AllPlanets)
		{
			planet.SetStereoModeTV(isStereoTV);
		}
	}

	/// <summary>
	/// Replaces any caption with a 4-second one; the font size follows the PixelScale on portrait
	/// screens and is 40 on landscape.
	/// </summary>
	private void ShowStereoInfo()
	{
		CloseStereoInfo();
		_stereoInfo = (GameObject)GameObject.Instantiate(Resources.Load("StereoInfo"));
		_stereoInfo.name = "StereoInfo";
		_stereoInfo.transform.position = new Vector3(0f, 0f, 5f);
		_stereoInfoTimer = 4f;

		TextMesh text = _stereoInfo.GetComponent<TextMesh>();
		text.fontSize = (int) (Screen.width <= Screen.height ? 15f * PixelScale : 40f);
		int length;
		text.text = Strings.AlignText(Localization.Localize("StereoInfoBody"), 50, out length);
	}

	public void CloseStereoInfo()
	{
		if (_stereoInfo != null)
		{
			GameObject.Destroy(_stereoInfo);
			_stereoInfo = null;
			_stereoInfoTimer = 0f;
		}
	}

	#endregion

	/// <summary>
	/// True only while the camera is within SOLAR_SYSTEM_SIZE of the origin and the selection is
	/// not a star; reads SelectedPlanet, so it needs one.
	/// </summary>
	public bool WantTimeMachine()
	{
		bool nearSun = SolarCameraManager.MainPosition.magnitude <= SOLAR_SYSTEM_SIZE;
		return nearSun && !SelectedPlanet.IsStar;
	}

	#region Camera Modes
	//движение\зум

	private void StopAutoMove()
	{
	    // Switches the action kind to not-move and stops the fling rotation.
	    SetActionKindToMove(false);
		_autoMove = false;
	}
	//активизация действия Move от какого-либо касания в приложении
    private void SetActionKindToMove(bool isMove)
    {
        // Runs only when the kind actually changes. On a switch, outside the info screen, the
        // collision-corrected position is committed and the camera angles and distance are
        // re-derived from it.
        if (_actionIsZoom != isMove) return;
        _actionIsZoom = !isMove;
        if (_currentState != State.InfoScreen)
        {
            SolarCameraManager.MainPosition = SolarCameraManager.UpdatedPosition;
        }

        Vector3 otherPlanetPos = SelectedPlanet.SurfaceTransform.position;
        //Update _solarSystem.SolarCameraManager.Alpha, Theta, Distance for new position (info appear/disappear animations)
		SolarCameraManager.SetAlphaTheta(SolarCameraManager.MainPosition - otherPlanetPos);
		SolarCameraManager.Distance = (SolarCameraManager.MainPosition - otherPlanetPos).magnitude;
    }

	/// <summary>
	/// Applies the orrery fade lists from animator progress: planets and moons fade linearly, while
	/// artificial satellites fade in four times faster and are fully visible by progress 0.25.
	/// </summary>
	private void AnimateSatellites()
	{
		foreach (var planet in _animateOnSatellites)
		{
			if (planet.IsArtificialSatellite)
			{
				// satellites appear quickly
				planet.GlobalMultiplier = Mathf.Min(1f, 4f * _cameraAnimator.Progress);
			}
			else
			{
				// Fading-out bodies use 1 − progress and main planets use the animator's
				// TotalMultiplier.
				planet.GlobalMultiplier = _cameraAnimator.Progress;
			}

		}
		foreach (var planet in _animateOffSatellites)
		{
			planet.GlobalMultiplier = 1f - _cameraAnimator.Progress;
		}
		foreach (var planet in _animateMainPlanets)
		{
			planet.GlobalMultiplier = _cameraAnimator.TotalMultiplier;
		}

	}
	private void CleanAnimationLists()
	{
		_animateOnSatellites.Clear();			// satellites appearing
		_animateOffSatellites.Clear();			// satellites disappearing
		_animateMainPlanets.Clear();			// not technically satellites, but we use it for similar purposes...
	}
	/// <summary>
	/// Drops the part up to the first slash when the slash is not the first character ("a/b" → "b",
	/// "/b" unchanged), then returns ParentName of the first body with that name, or an empty
	/// string.
	/// </summary>
	public string GetParentName(string itemName)
	{


		string strResult = string.Empty;
		int slash = itemName.IndexOf('/');
		if (slash > 0)
		{
			itemName = itemName.Substring(slash + 1, itemName.Length - slash - 1);
		}
		foreach (var planet in AllPlanets)
		{
			if (planet.name == itemName)
			{
				strResult = planet.ParentName;
				break;
			}
		}

		return strResult;
	}
	/// <summary>
	/// Same slash handling, then selects the first body with that name with animation; unknown
	/// names do nothing.
	/// </summary>
	public void SolarObjectSelectedFromSearch(string itemName)
	{

		int slash = itemName.IndexOf('/');
		if (slash > 0)
		{
			itemName = itemName.Substring(slash + 1, itemName.Length - slash - 1);
		}
		foreach (var planet in AllPlanets)
		{
			if (planet.name == itemName)
			{
				SetSelectedPlanet(planet, true, true);
				break;
			}
		}
	}
	/// <summary>
	/// Looks among earth's non-star children first, switching time to now so the satellite is
	/// current. Otherwise a body that HasPlace accepts gets SetSelectedPlace, and anything else
	/// opens a 3D scene with that name.
	/// </summary>
	public void SatelliteSelectedFromSearch(string itemName)
	{
		Debug.Log("Satellite selected from search: name = " + itemName);

		bool found = false;

		// Satellites are children of earth. But they can also be marked "_notVisible", so we don't also
		// need the filter for now-active.
		foreach (var planet in earth.Children)
		{
			if (!planet.IsStar && planet.name == itemName)
			{
				TimeMachineManager.Now = true;
				SetSelectedPlanet(planet, true, true);
				found = true;
				break;
			}
		}

		// No earth satellite found... this might be a planet place, planet region, or something additional. Let's see...
		if (!found)
		{
			// Find the planet...
			Planet itemPlanet = null;
			foreach (Planet p in AllPlanets)
			{
				if (HasPlace(p, itemName))
				{
					itemPlanet = p;
					break;
				}
			}
			if (itemPlanet != null)
			{
				SetSelectedPlace(itemPlanet, itemName);
			}
			else
			{
				SolarWalkUI.Instance.Show3dScene(itemName);
			}
		}
	}

	/// <summary>
	/// Selects an earth satellite by name with time set to now; unknown names do nothing.
	/// </summary>
	public void SatelliteSelectedFromStore(string itemName)
	{
		foreach (var planet in earth.Children)
		{
			if (!planet.IsStar && planet.name == itemName)
			{
				TimeMachineManager.Now = true;
				SetSelectedPlanet(planet, true, true);
				break;
			}
		}
	}

	/// <summary>
	/// Finds the star's index in StarInfos by tag and recycles an AllStars slot as OnClick does; an
	/// unknown tag or an unavailable star does nothing.
	/// </summary>
	public void StarSelectedFromSearch(string itemName)
	{
		int hit = -1;
		for (int i = 0; i < PlanetLoader.StarInfos.Count; i++)
		{
			if (PlanetLoader.StarInfos[i].StarTag == itemName)
			{
				hit = i;
				break;
			}
		}

		if (hit != -1)
		{
			Planet starchoose = null;
			if (AllStars[0].StarIndex != hit)
			{
				starchoose = AllStars[1];
				AllStars[1] = AllStars[0];
				AllStars[0] = starchoose;
				LoadStarData(starchoose, hit);
			}
			else
			{
				starchoose = AllStars[0];
			}
			//check if star is available
			if (!SolarWalkUI.Instance.CheckItemAvailability(starchoose.name))
			{
				return;
			}

			SetSelectedPlanet(starchoose, true, true);
		}
	}
	#endregion

	#region Timers

	/// <summary>
	/// Stores the auto-move flag, stops auto move and closes the caption when the UI is touched.
	/// </summary>
	public void UITouched()
	{
		PrevAutoMove = AutoMove;
		AutoMove = false;
		CloseStereoInfo();
	}
	/// <summary>
	/// Closes the caption when its timer runs out or the screen size changed since the last frame.
	/// </summary>
	private void UpdateStereoInfo()
	{
		if (_stereoInfo != null)
		{
			_stereoInfoTimer -= Time.deltaTime;
			if (_stereoInfoTimer <= 0.0f)
			{
				CloseStereoInfo();
			}

			if (Screen.width != _prevScreenWidth || Screen.height != _prevScreenHeight)
			{
				CloseStereoInfo();
			}
		}
	}
	#endregion

	/// <summary>
	/// Divides the distance by the new aspect ratio, but not below MinDistance: turning to portrait
	/// 1080×1920 (ratio 0.5625) multiplies it by about 1.78. The log distance is kept in step.
	/// </summary>
	private void OnOrientationChanged()
	{
		if (SelectedPlanet != null)
		{
			SolarCameraManager.Distance = Mathf.Max(SolarCameraManager.MinDistance, SolarCameraManager.Distance / (Screen.width * 1.0f / Screen.height));
			SolarCameraManager.DistanceLn = Mathf.Log(SolarCameraManager.Distance);
		}

		SolarWalkUI.Instance.OnOrientationChanged();
	}

	/// <summary>
	/// Per-frame order: UI and display housekeeping, input, gesture eases, fly-to step, scene
	/// positions, camera position and corrections, camera update, then state transitions and
	/// background point clouds. A completed orrery turn-on returns early, skipping the rest for
	/// that frame.
	/// </summary>
	void Update()
	{
		Layout(null);

		FullScreen.CheckFullScreen();

		UpdateStereoInfo();

		UpdateDisplayMode();

		UpdateSunEffect();

		Platform.WindowInfo.UpdateMainWindow();

		float angle;
		// With no drag ease running, the fling angle decays with SmoothDamp over about a second
		// toward ±0.1 and settles there, so a slow turn continues.
		if (_slideAngle != 0.0f && !MoveTime.IsActive())
		{
			angle = _slideAngle < 0f ? -0.1f : 0.1f;
			if (Mathf.Abs(_slideAngle) > 0.1f)
			{
				_slideAngle = Mathf.SmoothDamp(_slideAngle, angle, ref slideAngleSpeed, 1f);
				SetActionKindToMove(true);
			}
			if (Mathf.Approximately(_slideAngle, angle))
			{
				_slideAngle = angle;
				slideAngleSpeed = 0f;
			}
		}
		if (SSystem.ExternalFunctions.HasMemoryWarning())
		{
			Debug.Log("Run garbage collector on MemoryWarning");
			Resources.UnloadUnusedAssets();
			GC.Collect();
		}

		// Input managers run in planet mode and on the info screen; if input deactivated this
		// object, the frame stops here.
		if (IsPlanetMode || _currentState == State.InfoScreen)
		{
			MouseManager.Update();
			HardwareInputManager.Update();
			if (!gameObject.activeSelf)
			{
				return;
			}
		}

		// Each eased gesture channel is advanced once per frame before the camera is rebuilt.
		RecalcCameraOnMoveTarget();
		RecalcCameraOnZoomTarget();
		RecalcCameraOnSwirlTarget();
		RecalcCameraOnQAddTarget();
		RecalcCameraOnRotPlanetTarget();

		//animation
		bool animate = false;
		if (_cameraAnimator.Pending)
		{
			_cameraAnimator.AnimationStep();
			animate = true;
		}
		
		//planet size updated
		if (SelectedPlanet != null)
			SolarCameraManager.UpdateDistanceLimits(SelectedPlanet.MinCameraDistanceToPlanet, SelectedPlanet.Radius, !SelectedPlanet.IsArtificialSatellite ? 1f : 1.5f);
		//how moon or child orbits moved
		if (animate)
		{ 
			AnimateSatellites();
		}
		//end of animation
		if (!animate)
		{
			CleanAnimationLists();
		}
		JDPerSecond = TimeMachineManager.JDPerSec;
		JDPerSecond = Math.Abs(JDPerSecond);
		double touchSpeed = TimeMachineManager.TouchJDPerSec;
		if (JDPerSecond == 0)
		{ 
			touchSpeed = 0;
		}
		// Measured speed: the JD change this frame divided by frame time, e.g. 0.5 JD over 0.02 s
		// gives 25.
		double deltaJD =  TimeMachineManager.JD - _previousJD;
		_previousJD = TimeMachineManager.JD;
		JDPerSecond = Math.Abs(deltaJD / Time.deltaTime);

		// Absolute theta clamped to [0, 1] and passed to sun.Move.
		float lat = Mathf.Clamp01(Mathf.Abs(SolarCameraManager.Theta));
		float timeCoef = 1;

		//global rotation
		Quaternion orot = Quaternion.identity;
		if (SelectedPlanet != null)
		{
			// Planet rotation before this frame's move; compared after moving to get how much the
			// planet turned.
			orot = SelectedPlanet.SurfaceTransform.rotation;
		}

		//selected star system
		Planet selectedStarSystem = SelectedPlanet;
		// Climbs to the ancestor whose parent is the sun, i.e. the top body of the selection's
		// system.
		while (selectedStarSystem != null && selectedStarSystem.ParentPlanet != null && selectedStarSystem.ParentPlanet != sun)
		{
			selectedStarSystem = selectedStarSystem.ParentPlanet;
		}

		IsAnimating = _solarAnimator.Animation.isPlaying || _cameraAnimator.Pending;

		if (sun != null)
		{
			// Moves the whole hierarchy for the previous-frame JD, offset by the negated real
			// position of the selected system.
			sun.Move(_previousJD, touchSpeed, timeCoef, lat, -selectedStarSystem.GetRealPositionByJD(_previousJD), SolarCameraManager.MainPosition);
		}
		// update positions for all non-main planets (we need to calc habitable positions each update for POI)
		if (SelectedPlanet != null && !SelectedPlanet.IsMainPlanet) // satellites, stars, including "Other Stars"
		{
			// When a non-main body is selected, every body also gets RotateArt for the current JD.
			foreach (var planet in AllPlanets)
			{
				planet.RotateArt(Vector3.zero, _previousJD);
			}
		}

		if (SelectedPlanet != null && SelectedPlanet.pEmTail != null)// Star tail should be opposite to planet direction
		{
			// A tail is set to point away from the sun along the body's splined offset at this JD;
			// the orrery tail is scaled by the radius multiplier.
			var dif = (Vector3)(SelectedPlanet.Trajectory.GetSplinedPosition(_previousJD) - sun.Trajectory.GetSplinedPosition(_previousJD));
			SelectedPlanet.pEmTail.worldVelocity = -dif.normalized * SelectedPlanet.tailVelocityCoef;
			SelectedPlanet.pEmTailOrrery.worldVelocity = -dif.normalized * SelectedPlanet.tailVelocityCoef * SelectedPlanet.MultRadius;
		}

		if (sun != null)
		{
			_sunLight.transform.position = sun.LastPosition;
		}

        // Rotation the selected planet made this frame; identity without a selection or just after
        // a state load.
        if (SelectedPlanet == null || _waitForPlanetPositioning)
	    {
	        orot = Quaternion.identity;
	    }
	    else
	    {
	        orot = SelectedPlanet.SurfaceTransform.rotation * Quaternion.Inverse(orot);
	    }

		// Near plane: half the smaller gap between the camera and the surface of the selected
		// planet or its system, at most 10 and 0.001 when negative. E.g. distance 30 and radius 20
		// give 5.
		float znearCoef = 10f;
		if (selectedStarSystem != null)
		{
			znearCoef = Mathf.Min(SolarCameraManager.Distance - SelectedPlanet.Radius, SolarCameraManager.MainPosition.magnitude - selectedStarSystem.Radius) / 2f;
		}
		if (znearCoef < 0.0f)
		{
			znearCoef = 0.001f;
		}
		znearCoef = Mathf.Min(znearCoef, 10f);
		SolarCameraManager.SetZNear(znearCoef);
		
		Animation anim = _solarAnimator.Animation;
		// Camera source this frame: the fly-to when it has a nonzero duration, else the
		// planet-list clips (distance from log distance), else the info clips, else free mode with
		// orbital autorotation.
		if (animate && _cameraAnimator.AnimationTime != 0.0f)
		{
			SolarCameraManager.Alpha = _cameraAnimator.Alpha;
			SolarCameraManager.Theta = _cameraAnimator.Theta;
			SolarCameraManager.Distance = _cameraAnimator.Distance;
			SolarCameraManager.MainRotation = _cameraAnimator.Rotation;
			SolarCameraManager.MainUp = _cameraAnimator.CameraUp;
			QAddRotation = Quaternion.Slerp(QAddRotation, Quaternion.identity, _cameraAnimator.Progress);
			TotalMultiplier = _cameraAnimator.TotalMultiplier;
		}
		else if (anim.IsPlaying("list_planets_appear_state") || anim.IsPlaying("list_planets_disappear_state"))
		{
			SolarCameraManager.Distance = Mathf.Exp(SolarCameraManager.DistanceLn);
		}
		else if (anim.IsPlaying("info_appear_state") || anim.IsPlaying("info_disappear_state") || anim.IsPlaying("info_camera_state"))
		{
			SolarCameraManager.UpdateInfoAnimation();
		}
		else
		{
			//autorotate of camera
			if (SolarCameraManager.Distance < 1e10 && IsPlanetMode && SelectedPlanet != null && !SelectedPlanet.IsStar &&
				selectedStarSystem.Trajectory.OrbitPeriod != 0 &&
				!MoveTime.IsActive() && ! _autoMove && !_waitForPlanetPositioning)
			{
				// Turns the camera with the system's orbital motion so the lit side stays in view:
				// one day of a 365.25-day orbit gives about 0.0172 rad, roughly 0.99°.
				float alphaAdd = (float)((2 * Math.PI) * deltaJD / selectedStarSystem.Trajectory.OrbitPeriod);
                RotateCamera(Vector3.up, -alphaAdd*57.29578f, false);
			}
			SolarCameraManager.DistanceLn = Mathf.Log(SolarCameraManager.Distance);
		}
		SolarCameraManager.NormalizeAlphaTheta();

		//Update minimum and maximum distances for planet
        if (SelectedPlanet != null)
        {
            // Limit on QAddRotation by screen size: 14 to 15° below 1, 15 to 40° from 1 to 2, then
            // 80°, and 1° in info states.
            _qAddLimitAngle = 1f;

            _selectedPlanetScreenSize = SelectedPlanet.PlanetScreenSize;
            _qAddLimitAngle = 80;
            if (_selectedPlanetScreenSize < 1f)
            {
                _qAddLimitAngle = MathEx.RemapToRange(_selectedPlanetScreenSize, 0f, 1f, 14f, 15f);//0.0915 - 14.64, 1.0 - 15.00

            }
            else if (_selectedPlanetScreenSize < 2.0)
            {
                _qAddLimitAngle = MathEx.RemapToRange(_selectedPlanetScreenSize, 1f, 2f, 15f, 40f);//1.0 - 15.00, 2.0 - 40.00
            }
            else
            {
                _qAddLimitAngle = 80;
            }
			if (_currentState == State.InfoScreen || _currentState == State.InfoAppear)
			{
				_qAddLimitAngle = 1;
			}
        }
        {
            // With no fingers down, an out-of-range distance springs back with SmoothDamp over
            // about 0.5 s and snaps into range once the spring speed is near zero.
            if (Input.touchCount == 0)
            {
                if (!ZoomTime.IsActive() && CanZoom)
                {
                    bool outOfLimits = false;
					float minDistance = SolarCameraManager.MinDistance;
					float maxDistance = SolarCameraManager.MaxDistance;
                    if (SolarCameraManager.Distance < minDistance)
                    {
                        SolarCameraManager.Distance = Mathf.SmoothDamp(SolarCameraManager.Distance, minDistance, ref distanceSpeed, 0.5f);
                        outOfLimits = true;
                    }
                    if (SolarCameraManager.Distance > maxDistance)
                    {
                        SolarCameraManager.Distance = Mathf.SmoothDamp(SolarCameraManager.Distance, maxDistance, ref distanceSpeed, 0.5f);
                        outOfLimits = true;
                    }
                    if (outOfLimits && Mathf.Approximately(distanceSpeed, 0.0f))
                    {
                        SolarCameraManager.Distance = Mathf.Clamp(SolarCameraManager.Distance, minDistance, maxDistance);
                    }
                }
                // With no QAdd ease running, an over-limit QAddRotation springs back to the limit
                // over about 0.6 s by scaling its angle toward identity.
                if (!QAddTime.IsActive())
                {
                    angle = Quaternion.Angle(Quaternion.identity, QAddRotation);
                    if (angle > _qAddLimitAngle)
                    {
                        angle = Mathf.SmoothDamp(angle, _qAddLimitAngle, ref rotAngleSpeed, 0.6f);
                        if (Mathf.Approximately(rotAngleSpeed, 0.0f))
                        {
                            angle = _qAddLimitAngle;
                        }
                        QAddRotation = Quaternion.RotateTowards(Quaternion.identity, QAddRotation, angle);
                    }
                }
            }
        }

		Vector3 otherPlanetPos = Vector3.zero;
	    if (SelectedPlanet != null)
	    {
	        otherPlanetPos = SelectedPlanet.SurfaceTransform.position;
	    }
        // The camera position is rebuilt from alpha, theta and distance around the selection every
        // frame.
        SolarCameraManager.MainPosition = otherPlanetPos + SolarCameraManager.PositionFromAlphaTheta;
		// For artificial satellites the camera is carried along with the satellite's own rotation
		// this frame, including the stored start of an active drag ease.
		if (SelectedPlanet && SelectedPlanet.IsArtificialSatellite && !animate && IsPlanetMode)
		{
			if (MoveTime.IsActive())
			{
				anRotCam_StartPos = orot * (anRotCam_StartPos);
				anRotCam_StartUp = orot * (anRotCam_StartUp);
			}
			else
			{
				Vector3 newPos = orot * (SolarCameraManager.MainPosition - otherPlanetPos);
				SolarCameraManager.MainPosition = otherPlanetPos + newPos;
				SolarCameraManager.MainUp = orot * (SolarCameraManager.MainUp);
				SolarCameraManager.SetAlphaTheta(newPos);
			}
		}
        bool needToAnimateZoom;

		//Collisions avoid
        if(IsPlanetMode)
		{
            // Only in planet mode; a camera pushed free during a fly-to restarts that fly-to.
            needToAnimateZoom = AvoidCameraCollisions();
            if (needToAnimateZoom)
            {
                _cameraAnimator.RestartAnimation();
            }
        }
        // True during the fly-to or while any SolarAnimator clip plays other than the glasses and
        // demo text clips.
        bool needToDisableAnimation =
            _solarAnimator.Animation.isPlaying &&
                !_solarAnimator.Animation.IsPlaying("GlassesSmouthShow") &&
                !_solarAnimator.Animation.IsPlaying("demo_text_show") || animate;
         
		// Fling rotation runs only with no drag ease, no touches, no blocking animation, a
		// non-satellite selection in planet mode and a nonzero angle.
		if (!MoveTime.IsActive() && Input.touchCount == 0 && !StopSlideOnJDPerSecond() &&
			!needToDisableAnimation &&
            _autoMove && SelectedPlanet != null && !SelectedPlanet.IsArtificialSatellite && IsPlanetMode && _slideAngle != 0f)
		{
			if (_autoMoveJustStarted)
			{
				_slideAxeToUpAngle = 57.29578f * Mathf.Acos(_slideAxe.y / _slideAxe.magnitude);
				_autoMoveJustStarted = false;
				_cameraUpToUpAngle = 0.0f;
			}
			RotateCamera(_slideAxe, _slideAngle, true);
			SetActionKindToMove(true);
		}

		// Outside a fly-to the camera looks at the selected planet; the QAdd and info rotations
		// are then multiplied on in both cases.
		if (!animate)
		{
			SolarCameraManager.MainRotation = Quaternion.LookRotation(otherPlanetPos - SolarCameraManager.MainPosition, SolarCameraManager.MainUp);
		}
		SolarCameraManager.MainRotation *= QAddRotation;
		SolarCameraManager.MainRotation *= Quaternion.AngleAxis(SolarCameraManager.InfoRotation * SolarCameraManager.InfoRotationCoefficient, SolarCameraManager.MainUp);

		SolarCameraManager.UpdateCameras();

		if (sun != null)
		{
			sun.MoveTarget(_previousJD, JDPerSecond, sun.LastPosition, SolarCameraManager.MainPosition);
		}
		//handle quick crater visible
		bool showCrat = _showCraters;
		if (SelectedPlanet != null)
		{
			showCrat &= SelectedPlanet.BlurIndex == 0;
		}
		showCrat &= CanZoom;
		//save old state at TurnOrrery animations
        if ((_currentState == State.TurnOrreryOn)&& !_solarAnimator.Animation.IsPlaying("list_planets_appear_state"))
		{
			// Turn-on ends when the appear clip stops; the minimum distance is recomputed for the
			// orrery radius and the frame ends here.
			_currentState = StateInViewModeAnimation = State.OrreryMode;
			CloseStereoInfo();
            //при выключении Info состояние меняется на TurnOrrery
            //при этом требуется другое минимальное расстояние
			SolarCameraManager.UpdateMinDistance(SelectedPlanet.Radius);
			return;
		}
        else if ((_currentState == State.TurnOrreryOff)&& !_solarAnimator.Animation.IsPlaying("list_planets_disappear_state"))
		{
			// Turn-off ends when the disappear clip stops.
			_currentState = StateInViewModeAnimation = State.ProportionalMode;
			SolarCameraManager.UpdateMinDistance(SelectedPlanet.Radius);
			CloseStereoInfo();
		}

		// Info opens fully once its clip ends, and the info panel is then shown.
		if (_currentState == State.InfoAppear && !_solarAnimator.Animation.IsPlaying("info_appear_state"))
		{
			//after finishing of appear animation
			_currentState = State.InfoScreen;
			SolarWalkUI.Instance.ShowInfoPanel();
		}
		// Closing info returns to the saved view mode, resumes time and shows child bodies again.
		if (_currentState == State.InfoDisappear && !_solarAnimator.Animation.IsPlaying("info_disappear_state"))
		{
			//after finishing of disappearing animation
			if (States.isOrreryMode)
			{
				_currentState = StateInViewModeAnimation = State.OrreryMode;
			}
			else
			{
				_currentState = StateInViewModeAnimation = State.ProportionalMode;
			}
			TimeMachineManager.Resume();
			SelectedPlanet.ShowChild = true;
		}
		//update star labels
		if (StarLabels && sun != null && SelectedPlanet != null)
		{
			// Star labels update from the camera's distance from the origin.
			StarLabels.UpdateFix(SolarCameraManager.MainCameraTransform.position.magnitude, SolarCameraManager.MainCamera, SolarCameraManager.StarLabelCamera);
		}
		//update gala model
		if (_galaxyModel && sun != null && SelectedPlanet != null)
		{
			// For a satellite the larger of its own and its parent's screen size drives the galaxy
			// fade.
			float pss = SelectedPlanet.PlanetScreenSize;
			if (SelectedPlanet.IsArtificialSatellite && SelectedPlanet.ParentPlanet != null)
			{
				pss = Mathf.Max(pss, SelectedPlanet.ParentPlanet.PlanetScreenSize);
			}
			if (jupiter != null)
			{
				const float Jscale = 122169.336f;

				_galaxyModel.UpdateFix(SolarCameraManager.MainPosition, pss, 
									   sun.LastPosition, 
									   sun.LastPosition + Vector3.forward * Jscale * jupiter.LocalMultiplier * jupiter.GlobalMultiplier);//параметры галактики
			}
			else
			{
				_galaxyModel.UpdateFix(SolarCameraManager.MainPosition, pss, sun.LastPosition, sun.LastPosition + Vector3.one);//параметры галактики
			}
			// Point-cloud opacities come from the galaxy model; a cloud counts as active only
			// above 0.05 alpha.
			if (pointsManager.starsPointsData != null)
				pointsManager.starsPointsData.Params.MaxAlpha = _galaxyModel.StarsOpacity; //звезды
			if (pointsManager.galaxyPointsData != null)
			{
				pointsManager.galaxyPointsData.Params.MaxAlpha = _galaxyModel.GalaxyParticlesOpacity;
				if (pointsManager.galaxyFogPointsData != null)
					pointsManager.galaxyFogPointsData.Params.MaxAlpha = _galaxyModel.GalaxyParticlesOpacity;
				pointsManager.asteroidPointsData1.Params.MaxAlpha = _galaxyModel.AsteroidsOpacity;
				pointsManager.asteroidPointsData2.Params.MaxAlpha = _galaxyModel.AsteroidsOpacity;
				pointsManager.kuiperPointsData1.Params.MaxAlpha = _galaxyModel.KuiperOpacity;
				pointsManager.kuiperPointsData2.Params.MaxAlpha = _galaxyModel.KuiperOpacity;
				// scaling for the asteroid belts starts here
				if (mars != null && jupiter != null)
				{
					// Belt scale follows the planets: the asteroid belt center sits at (2·mars +
					// jupiter)/3 of the sun distance, the Kuiper belt at twice neptune's, each
					// divided by its reference radius.
					double marsdist = Vector3.Distance(mars.LastPosition, sun.LastPosition) ;
					double jupdist = Vector3.Distance(jupiter.LastPosition, sun.LastPosition) ;
					double nepdist = Vector3.Distance(neptune.LastPosition, sun.LastPosition);
					double center1 = (marsdist * 2 + jupdist) / 3;
					double center2 = nepdist * 2;
					pointsManager.asteroidPointsData1.Params.SizeScale = pointsManager.asteroidPointsData2.Params.SizeScale = (float)(center1 / Evrerel.Astronomy.AstroConstants.AsteroidBeltRadius);
					pointsManager.kuiperPointsData1.Params.SizeScale = pointsManager.kuiperPointsData2.Params.SizeScale = (float)(center2 / Evrerel.Astronomy.AstroConstants.KuiperBeltRadiusForScale);
				}
				foreach (var p in pointsManager.AllPoints1)
				{
					p.Active = p.Params.MaxAlpha > 0.05f;
				}
				foreach (var p in pointsManager.AllPoints2)
				{
					p.Active = p.Params.MaxAlpha > 0.05f;
				}
			}
        }//end update gala model
		_waitForPlanetPositioning = false;
		if (sun != null)
		{
			// Stars and galaxy sit at 1e-10 of the sun position, while the belts sit at the sun.
			pointsManager.starsPointsData.PointsDataPosition = sun.LastPosition * 1e-10f;

			pointsManager.kuiperPointsData1.PointsDataPosition = sun.LastPosition;
			pointsManager.kuiperPointsData2.PointsDataPosition = sun.LastPosition;
			pointsManager.asteroidPointsData1.PointsDataPosition = sun.LastPosition;
			pointsManager.asteroidPointsData2.PointsDataPosition = sun.LastPosition;

			pointsManager.galaxyPointsData.PointsDataPosition = sun.LastPosition * 1e-10f;
		}

		if (pointsManager.hudPointsData != null)
			pointsManager.hudPointsData.PointsDataPosition = Vector3.zero;

	    if (sun != null)
	    {
            pointsManager.kuiperPointsData2.PointsDataRotation = Quaternion.AngleAxis(3, sun.gameObject.transform.forward) *
	                                                         pointsManager.kuiperPointsData2.PointsDataRotation;
	    }
        // Each belt spinner sets its cloud's rotation from the current JD.
        foreach(var rotate in rotatePoints) {
            rotate.Rotate(GetCurrentJD());
        }

		// Stored last so UpdateStereoInfo can detect a resize next frame.
		_prevScreenWidth = Screen.width;
		_prevScreenHeight = Screen.height;
	}

	/// <summary>
	/// No glow in anaglyph mode. Otherwise the sun glows when any surface is visible and it is
	/// larger than 0.025 of the screen, else a selected other visible star glows, else the effect
	/// is off. Reads SelectedPlanet.
	/// </summary>
	void UpdateSunEffect()
	{
		if(States.IsAnaglyphDisplayMode)
		{
			SunEffectManager.Instance.Deactivate();
			return;
		}

		bool sunVisible = sun.IsAnySurfaceVisible && sun.PlanetScreenSize > 0.025;
		bool selectedStarVisible = SelectedPlanet.IsStar && SelectedPlanet.IsAnySurfaceVisible;
		if (sunVisible)
		{
			SunEffectManager.Instance.ActivateWithSun(sun);
		}
		else if (selectedStarVisible && SelectedPlanet != sun)
		{
			SunEffectManager.Instance.ActivateWithStar(SelectedPlanet);
		}
		else
		{
			SunEffectManager.Instance.Deactivate();
		}
	}

	#region Application state

	/// <summary>
	/// Selects the externally requested planet without animation and, if found, writes none to the
	/// planetaryMode pref. Single-planet mode is applied when the fixed name is none, an external
	/// texture exists or a planetarium launch is reported; otherwise an alert is shown.
	/// </summary>
	private void OnApplicationDidBecomeActive()
	{
		var planet = SSystem.ExternalFunctions.TargetPlanet();
		if (GoToObject(planet))
		{
			PlayerPrefs.SetString("planetaryMode", "none");
		}
		if (States.PlanetFixedName.Equals("none") || ExternalScreenManager.HasExternalTexture || SSystem.ExternalFunctions.PlanetariumLaunch())
		{
			StartOnSinglePlanetMode();
		}
		else
		{
			SSystem.ExternalFunctions.ShowSinglePlanetModeAlert();
		}
		
	}
	/// <summary>
	/// Acts only after SetSinglePlanetMode has finished once and when no version type is set.
	/// </summary>
	public static void StartOnSinglePlanetMode()
	{
		if (!NeedUpdateInterface && VersionType == 0)
		{
			SetSinglePlanetMode(States.PlanetFixedName);
		}
	}
	public void OnApplicationQuit()
	{
		SaveStateToSettings();
	}
	#endregion
	#region Loading/Saving state
	/// <summary>
	/// True in orrery mode or while turning orrery on; setting it applies SetViewMode.
	/// </summary>
	private bool CurrentViewMode
	{
		get { 
			return _currentState == State.OrreryMode
			    || _currentState == State.TurnOrreryOn;
		}
		set {SetViewMode(value);}
	}
	/// <summary>
	/// Serializes the state into one PlayerPrefs string and saves it at once.
	/// </summary>
	private void SaveStateToSettings()
	{
		var sb = new System.Text.StringBuilder();
		var sw = new StringWriter(sb);
		SaveCurrentState(sw);
		sw.Flush();
		PlayerPrefs.SetString("CurrentState", sb.ToString());
		PlayerPrefs.Save();
	}
	/// <summary>
	/// Returns false for a missing or empty string; otherwise the state is parsed and applied.
	/// </summary>
	private bool LoadStateFromSettings()
	{
		string state = PlayerPrefs.GetString("CurrentState");
		if (string.IsNullOrEmpty(state)) return false;
		var sr = new StringReader(state);
		LoadCurrentState(sr);
		return true;
	}
	/// <summary>
	/// Writes one value per line in a fixed order that LoadCurrentState reads back positionally, so
	/// both must change together. Vectors and quaternions are written in parentheses with ", "
	/// separators; artificial satellites add two TLE lines.
	/// </summary>
	private void SaveCurrentState(TextWriter writer)
	{
		writer.WriteLine(SelectedPlanet.name);
		writer.WriteLine(CurrentViewMode);
		writer.WriteLine(TimeMachineManager.JD.ToString("E10"));
	    writer.WriteLine(TimeMachineManager.JDPerSec.ToString("E10"));
		writer.WriteLine(SolarCameraManager.Alpha.ToString("E7"));
		writer.WriteLine(SolarCameraManager.Theta.ToString("E7"));
		writer.WriteLine(SolarCameraManager.Distance.ToString("E7"));
		writer.WriteLine(SolarCameraManager.MainUp.ToString("E"));
		writer.WriteLine(QAddRotation.ToString("E"));
        writer.WriteLine(TotalMultiplier.ToString("E"));
		writer.WriteLine(_slideAxeToUpAngle.ToString("E7"));
		writer.WriteLine(_slideAngle.ToString("E7"));
		writer.WriteLine(_cameraUpToUpAngle.ToString("E7"));
		writer.WriteLine(_slideAxe.ToString("E7"));
		writer.WriteLine(_actionIsZoom);
		writer.WriteLine(_prevAutoMove);
		writer.WriteLine(TimeMachineManager.JDMode);
		string tle1 = string.Empty;
		string tle2 = string.Empty;
		if (SelectedPlanet.IsArtificialSatellite)
		{
			SelectedPlanet.GetCurrentTLE(ref tle1, ref tle2);
			writer.WriteLine(tle1);
			writer.WriteLine(tle2);
		}
		
	}
	/// <summary>
	/// Reads the lines in SaveCurrentState's order. A missing or empty JD mode line means mode 0.
	/// The body is looked up by name, falling back to a star by tag; an unknown name aborts before
	/// anything is applied.
	/// </summary>
	public void LoadCurrentState(TextReader reader)
	{
		const string sep = ", ";

		string planet = reader.ReadLine();
		bool viewMode = bool.Parse(reader.ReadLine());
		double savedJD = double.Parse(reader.ReadLine());
		double jDPerSec = double.Parse(reader.ReadLine());
		float alpha = float.Parse(reader.ReadLine());
		float theta = float.Parse(reader.ReadLine());
		float distance = float.Parse(reader.ReadLine());
		string mainUpStr = reader.ReadLine();
		// Removes the surrounding parentheses before splitting on ", ".
		mainUpStr = mainUpStr.Substring(1, mainUpStr.Length - 2);
		string[] mainUpValue = mainUpStr.Split(new string[] { sep }, StringSplitOptions.None);
		Vector3 mainUp = new Vector3(float.Parse(mainUpValue[0]), float.Parse(mainUpValue[1]), float.Parse(mainUpValue[2]));
		string qAddStr = reader.ReadLine();
		qAddStr = qAddStr.Substring(1, qAddStr.Length - 2);
		string[] qAddValue = qAddStr.Split(new string[] { sep }, StringSplitOptions.None);
		Quaternion qAdd = new Quaternion(float.Parse(qAddValue[0]), float.Parse(qAddValue[1]), float.Parse(qAddValue[2]), float.Parse(qAddValue[3]));
        float totalMul = float.Parse(reader.ReadLine());
		float sliderToUpAngle = float.Parse(reader.ReadLine());// slider angle betw upVector and divVector
		float slideAngle = float.Parse(reader.ReadLine());//desired speed
		float camUpToUpAngle = float.Parse(reader.ReadLine());//current speed
		string slideAxStr = reader.ReadLine();
		slideAxStr = slideAxStr.Substring(1, slideAxStr.Length - 2);
		string[] slideAxValue = slideAxStr.Split(new string[] { sep }, StringSplitOptions.None);
		Vector3 slideAxe = new Vector3(float.Parse(slideAxValue[0]), float.Parse(slideAxValue[1]), float.Parse(slideAxValue[2]));
		bool actionZoom = bool.Parse(reader.ReadLine());
		bool prevAutoMove = bool.Parse(reader.ReadLine());
		int jdmode = 0;//now
		string readJDMODE = reader.ReadLine();
		if (readJDMODE != null && readJDMODE.Length > 0)
		{ 
			jdmode = int.Parse(readJDMODE);
		}
		string tle1 = reader.ReadLine();
		string tle2 = reader.ReadLine();
		_previousJD = savedJD;
		string planetname = planet;
        Planet nextPlanet = null;
        foreach (var p in AllPlanets)
            if (p.name == planetname)
            {
                nextPlanet = p;
                break;
            }        
        // A star is placed in an AllStars slot as OnClick does.
        if (nextPlanet == null) // try to get star
        {
            int hit = -1;
            for (int i = 0; i < PlanetLoader.StarInfos.Count; i++)
            {
                if (PlanetLoader.StarInfos[i].StarTag == planetname)
                {
                    hit = i;
                    break;
                }
            }
            if (hit != -1)
            {
                Planet starchoose = null;
                if (AllStars[0].StarIndex != hit)
                {
                    starchoose = AllStars[1];
                    AllStars[1] = AllStars[0];
                    AllStars[0] = starchoose;
                    LoadStarData(starchoose, hit);
                }
                else
                {
                    starchoose = AllStars[0];
                }
                nextPlanet = starchoose;
            }
        }


		if (nextPlanet == null) return;

		// A saved TLE replaces the satellite's trajectory; the previous one is kept in
		// TrajectoryBookmarkSafe.
		if (nextPlanet.IsArtificialSatellite && tle1 != null && tle2 != null && tle1.Length > 0 && tle2.Length > 0)
		{
			nextPlanet.TrajectoryBookmarkSafe = nextPlanet.Trajectory;
			TleOrbits.SetTLETrajectoryForSatellite(nextPlanet, nextPlanet.name, tle1, tle2);
		}
		// Time is frozen at the saved JD with the saved speed and mode before selection, so the
		// body is placed for that moment.
		nextPlanet.UpdatePosition(savedJD, nextPlanet);
		TimeMachineManager.Now = false;
		TimeMachineManager.JD = savedJD;
		TimeMachineManager.SliderSpeed = 0f;
	    TimeMachineManager.SetJDSpeedAndMode(jDPerSec, jdmode);
		SetSelectedPlanet(nextPlanet, false, false);

		SetViewMode(viewMode);
		_slideAxeToUpAngle = sliderToUpAngle;
		_cameraUpToUpAngle = camUpToUpAngle;
		_slideAxe = slideAxe;
		_slideAngle = slideAngle;
		SolarCameraManager.Distance = distance;
		SolarCameraManager.DistanceLn = Mathf.Log(distance);
		SolarCameraManager.Alpha = alpha;
		SolarCameraManager.Theta = theta;
        SolarCameraManager.MainUp = mainUp.normalized;
        TotalMultiplier = totalMul;
		QAddRotation = qAdd;

		_autoMove = prevAutoMove;

		// Tells the next Update to skip the rotation follow and autorotation for one frame while
		// positions settle.
		_waitForPlanetPositioning = true;
	}

	/// <summary>
	/// Reads Bookmarks/&lt;id&gt;.txt from streaming assets and applies it; a null text does
	/// nothing.
	/// </summary>
	public void LoadBookmark(string id)
	{
		//load data from file
		var streamingPath = Path.Combine(Application.streamingAssetsPath, Path.Combine("Bookmarks", id + ".txt"));
		string loadtext = Utils.LoadTextFromStreamingAssets(streamingPath);
		if (loadtext != null)
		{
			using (var sr = new StringReader(loadtext))
			{
				LoadCurrentState(sr);
			}
		}
	}
	/// <summary>
	/// Picks the first unused name bookmark001, bookmark002 and so on in the bookmarks folder, then
	/// writes the id line followed by the state lines.
	/// </summary>
	private void SaveBookmark()
	{
		string bmid;
		string file;
		int i = 1;
		do
		{
			bmid = "bookmark" + i.ToString("D3");
			file = GetDocumentsPath();
			file = Path.Combine(file, "bookmarks");
			file = Path.Combine(file, bmid + ".txt");
			++i;
		}
		while (File.Exists(file));
		using (var fs = new FileStream(file, FileMode.OpenOrCreate, FileAccess.Write))
		{
			using (var writer = new StreamWriter(fs))
			{
				writer.WriteLine(bmid);
				SaveCurrentState(writer);
				writer.Flush();
			}
		}
	}
	/// <summary>
	/// Outside iOS, the data path with /Assets removed. On iOS, the data path minus its last five
	/// characters and last segment, plus /Documents.
	/// </summary>
	public static string GetDocumentsPath()
	{
		if (Application.platform != RuntimePlatform.IPhonePlayer)
		{
			string path = Application.dataPath;
			path = path.Replace("/Assets", string.Empty);
			return path;
		}

		string path2 = Application.dataPath.Substring(0, Application.dataPath.Length - 5);
		path2 = path2.Substring(0, path2.LastIndexOf('/'));
		return path2 + "/Documents";
	}
	#endregion

	/// <summary>
	/// Two-segment cubic Hermite ease returning a fraction toward 1. Over the first Tm of the
	/// window it runs from 0 to EndDTm, starting at slope StartDT; the rest runs from EndDTm to 1
	/// and ends at slope 0. A new input during an ease returns the current value and keeps the
	/// current slope as StartDT, so the restart stays smooth.
	/// </summary>
	public static float PhysicalCalc(ref AnimationTimeErmit anTime)
	{
		var c1 = anTime.Delay;//параметры Hermit spline
		var d1 = anTime.Tm;
		var d2End = anTime.EndDTm;
		var d2 = anTime.EndDTm;
		float p0, p1, m0, m1;
		float pos = 0.0f, vel = 0.0f;
		float deltaTime = anTime.End - anTime.Start;
		// A fresh input with nothing active opens a window [New, New + Delay] and falls through to
		// the evaluation below.
		if (anTime.IsUpdated())
		{
			if (!anTime.IsActive())
			{
				anTime.Start = anTime.New;
				anTime.End = anTime.New + c1;
				deltaTime = c1; 
				anTime.New = 0;
			}
			else
			{
				// Picks the segment and rescales time to [0, 1] within it, with deltaTime as that
				// segment's duration.
				var ctime = Mathf.Clamp01((Time.time - anTime.Start) / deltaTime);
				if (ctime <= d1)
				{
					deltaTime = deltaTime * d1;
					ctime = ctime / d1;
					p0 = 0;
					p1 = d2End;
					m0 = anTime.StartDT;
					m1 = d2;
				}
				else
				{
					deltaTime = deltaTime * (1 - d1);
					ctime = (ctime - d1) / (1 - d1);
					p0 = d2End;
					p1 = 1.0f;
					m0 = d2;
					m1 = 0.0f;
				}
				var t1 = ctime;
				var t2 = t1 * t1;
				var t3 = t2 * t1;
				// Hermite basis: at t 0.5, h1 = h2 = 0.5, h3 = 0.125·duration and h4 =
				// −0.125·duration; the dh terms give the slope.
				var h1 = 2 * t3 - 3 * t2 + 1;
				var h2 = 1 - h1;
				var h3 = (t3 - 2 * t2 + t1)*deltaTime;
				var h4 = (t3 - t2)*deltaTime;
				var dh1 = (6 * t2 - 6 * t1) / deltaTime;
				var dh2 = (-6 * t2 + 6 * t1) / deltaTime;
				var dh3 = 3 * t2 - 4 * t1 + 1;
				var dh4 = 3 * t2 - 2 * t1;

				pos = p0 * h1 + p1 * h2 + m0 * h3 + m1 * h4;
				vel = p0 * dh1 + p1 * dh2 + m0 * dh3 + m1 * dh4;

				// Opens a new window at the input time and returns the value reached, which the
				// RecalcCameraOn* callers use to re-base their targets.
				anTime.Start = anTime.New;
				anTime.End = anTime.New + c1;
				anTime.StartDT = vel;
				anTime.New = 0;
				return pos;
			}
		}
		if (anTime.IsActive())
		{
			var ctime = Mathf.Clamp01((Time.time - anTime.Start) / deltaTime);
			if (ctime <= d1)
			{
				deltaTime = deltaTime * d1;
				ctime = ctime / d1;
				p0 = 0;
				p1 = d2End;
				m0 = anTime.StartDT;
				m1 = d2;
			}
			else
			{
				deltaTime = deltaTime * (1 - d1);
				ctime = (ctime - d1) / (1 - d1);
				p0 = d2End;
				p1 = 1.0f;
				m0 = d2;
				m1 = 0.0f;
			}
			var t1 = ctime;
			var t2 = t1 * t1;
			var t3 = t2 * t1;
			var h1 = 2 * t3 - 3 * t2 + 1;
			var h2 = 1 - h1;
			var h3 = (t3 - 2 * t2 + t1) * deltaTime;
			var h4 = (t3 - t2) * deltaTime;

			pos = p0 * h1 + p1 * h2 + m0 * h3 + m1 * h4;

			// The window ends at t 1 and its timing is reset.
			if (ctime == 1.0f)//completion
			{
				anTime.Reset();
			}
		}
		return pos;
	}
    /// <summary>
    /// Holds a delegate that sets a point cloud's rotation about world up from the JD, one full
    /// turn every 100 × rotationSpeed JD.
    /// </summary>
    class RotatePoints {
        public delegate void RotateDelegate(double currentJD);
        public RotateDelegate Rotate;

        /// <summary>
        /// Same spin, applied after a fixed base rotation.
        /// </summary>
        public RotatePoints(GLPointsData pointsData,
                            float rotationSpeed,
                            UnityEngine.Quaternion baseRotation) {
            Rotate = delegate (double currentJD) {
                var n = 100.0 * rotationSpeed;
                // E.g. speed 8: n = 800, JD 2451545 leaves 345, so 1 − 345/800 = 0.56875 of a
                // turn, 204.75°.
                var astroRotation = 1.0 - (currentJD % n) / n;
                pointsData.PointsDataRotation =
                    baseRotation * Quaternion.AngleAxis(
                                       (float)(astroRotation * 360.0), Vector3.up);
            };
        }

        public RotatePoints(GLPointsData pointsData,
                            float rotationSpeed) {
            Rotate = delegate (double currentJD) {
                var n = 100.0 * rotationSpeed;
                var astroRotation = 1.0 - (currentJD % n) / n;
                pointsData.PointsDataRotation =
                    Quaternion.AngleAxis((float)(astroRotation * 360), Vector3.up);
            };
        }
    }
}
