/*
 * Drives a scripted movie: Start builds animation curves keyed to frame numbers and registers them
 * with the FormMovie component on the same object, which then calls Animate with each channel's
 * current value. Animate drops repeated values through a per-channel cache and dispatches to
 * handlers that move the picture-in-picture camera, its frame and shutter, a marker on a still
 * image and a cloned stars camera. Awake must run first, because it sets the static frame rate
 * every keyframe time is divided by and finds the objects Start configures. Size callbacks rebuild
 * the layout and replay the last camera-switch value, and Update refreshes the date readout and
 * star opacities.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Evrerel.Interface;

/// <summary>
/// Данный скрипт обрабатывает получаемые движком события и анимации, из-за которых меняются кадры
/// </summary>
public class CassiniHelper : MonoBehaviour, AnimateGenericResponder
{
	private const string root = "movie";
	
	/// <summary>
	/// Frame numbers of the movie's stages; each BEGIN/END pair bounds one stage, and kf turns them
	/// into seconds.
	/// </summary>
	private const int KF_BEGIN = 600;
	private const int KF_LAUNCH_BEGIN = 800;
	private const int KF_LAUNCH_END = 1800;
	private const int KF_VENUS1_BEGIN = 2400;
	private const int KF_VENUS1_END = 3400;
	private const int KF_VENUS2_BEGIN = 4100;
	private const int KF_VENUS2_END = 5100;
	private const int KF_EARTH_BEGIN = 5700;
	private const int KF_EARTH_END = 7200;
	private const int KF_JUPITER_BEGIN = 7700;
	private const int KF_JUPITER_END = 9200;
	private const int KF_SATURN_BEGIN = 10100;
	private const int KF_SATURN_END = 11000;
	private const int KF_END = 11500;
	/// <summary>
	/// на сколько РАНЬШЕ выполняется анимация для выводя вторичного окна
	/// </summary>
    private const int INSET_CAMERA1 = 30;
	/// <summary>
    /// на сколько РАНЬШЕ выполняется анимация для спрятывания контейнера вторичного окна (iAmazing)
    /// </summary>
	private const int INSET_PHOTOS_HIDDEN = -25;
	/// <summary>
    /// на сколько ПОЗЖЕ выполняется анимация для выводя контейнера вторичного окна (iAmazing)
    /// </summary>
	private const int INSET_PHOTOS_VISIBLE = 50;

	/// <summary>
	/// Channel values: 0 is the rest state, and for CameraSwitch a positive value selects _pip1 and
	/// a negative one _pip2.
	/// </summary>
	private const float KV_CAMERA1_FULLSCREEN = 0f;
	private const float KV_CAMERA1_LEFT_PIP = 1f;
	private const float KV_CAMERA1_RIGHT_PIP = -1f;
	private const float KV_SOLAR_HIDDEN = 0f;
	private const float KV_SOLAR_LEFT_PIP = 1f;
	private const float KV_SOLAR_RIGHT_PIP = -1f;
	private const float KV_PHOTOS_HIDDEN = 0f;
	private const float KV_PHOTOS_RIGHT = 1f;
	private const float KV_PHOTOS_LEFT = -1f;

	/// <summary>
	/// A frame range over which a step curve holds one value.
	/// </summary>
	private class SPAN
	{
		private int _from;
		private int _to;
		private float _value;
		
		public SPAN(int from, int to, float value)
		{
			_from = from;
			_to = to;
			_value = value;
		}
		
		public int from
		{
			get {
				return _from;
			}
		}

		public int to
		{
			get {
				return _to;
			}
		}

		public float value
		{
			get {
				return _value;
			}
		}
	}
	/// <summary>
	/// Создать ключевой кадр
	/// </summary>
	static Keyframe kf(int frame, float value)
	{
		// Times are in seconds, so fps must already be set by Awake; example: at 30 fps frame 600
		// becomes 20 s. Zero tangents make the curve ease flat into and out of each key.
		return new Keyframe( frame / fps, value, 0.0f, 0.0f);
	}
	/// <summary>
	/// Создать SPAN
	/// </summary>
	private static SPAN SP(int from, int to, int inset, float value)
	{
		// Shrinks the range by inset at both ends, leaving a gap where the curve ramps to the next
		// span; a negative inset widens it. Example: SP(800, 1800, 30, -1) holds -1 over frames
		// 830..1770, and SP(1800, 2400, -25, 0) covers 1775..2425.
		return new SPAN(from + inset, to - inset, value);
	}
	/// <summary>
	///  Для анимации 'ступенькой'
	/// </summary>
	static AnimationCurve animCurve(IEnumerable<SPAN> spans)
	{
		// Two equal keys per span make a flat plateau; between one span's end key and the next
		// span's start key the curve eases across the gap.
		AnimationCurve ac = new AnimationCurve();
		
		foreach(SPAN span in spans)
		{
			ac.AddKey( kf(span.from, span.value));
			ac.AddKey( kf(span.to, span.value));
		}
		
		return ac;
	}
	/// <summary>
	///  Для анимации ключевыми кадрами
	/// </summary>
	static AnimationCurve animCurve(IEnumerable<Keyframe> keyframes)
	{
		// Keys are added as given; AnimationCurve keeps them ordered by time.
		AnimationCurve ac = new AnimationCurve();
		
		foreach(Keyframe keyframe in keyframes)
		{
			ac.AddKey(keyframe);
		}
		
		return ac;
	}
	
	private FormMovie _formMovie;
	
	/// <summary>
	/// Channel ids passed to AddGenericAnimation and back to Animate; they also index
	/// _animParamCache, so they must stay 0-based and contiguous.
	/// </summary>
	enum AnimChannel
	{
		CameraSwitch = 0,
		StaticSolarNum = 1,
		PhotoShowHide = 2,
		PhotoSet = 3,
		FlyByStarCamera = 4,
		Coda = 5
	}
	
	/// <summary>
	/// Static so the static kf helper can use it; set in Awake from the active clip.
	/// </summary>
	private static float fps;
	
	private Transform _pip;
	private Transform _pipStill;
	private Transform _pipBlink;
	private Transform _shutter;
	private GameObject _pic;
	private Vector2 _stillSize;
	/// <summary>
	/// Screen-pixel rectangles filled by UpdateLayout: the whole screen and the two PiP positions,
	/// _pip2 being _pip1 mirrored horizontally.
	/// </summary>
	private Bounds _fullscreen;
	private Bounds _pip1;
	private Bounds _pip2;
	private Sprite9 _pipFrame;
	private Camera _camera1; // PiP
	private Camera _camera2; // Full screen
	private Camera _starCamera2;
	
	private Transform _timeLine;	
	private SpriteText _timeDisplay;
	
	private GalaxyModel _galaxyModel;
	
	/// <summary>
	/// Current and target multipliers for star opacity; Update eases the current one toward the
	/// target set by __animateCameraSwitch.
	/// </summary>
	private float _starsAlphaCoef = 1f;
	private float _targetStarsAlphaCoef = 1f;
	
	/// <summary>
	/// Set by the Coda channel; while true __animateCameraSwitch pins the final layout.
	/// </summary>
	private bool _coda;
	
	/// <summary>
	/// Still-image size before Start rescales it, used to convert blink positions to the new size.
	/// </summary>
	private float oldBBWidth;
	private float oldBBHeight;
	
	private float[] _animParamCache = new float[Enum.GetNames(typeof(AnimChannel)).Length];
	
	/// <summary>
	/// Stores the value and returns true only when it differs exactly from the cached one, so
	/// handlers run once per change rather than every frame.
	/// </summary>
	bool isChanged(int channel, float value)
	{
		if (value == _animParamCache[channel])
		{
			return false;
		}
		_animParamCache[channel] = value;
		return true;
	}
	
	/// <summary>
	/// Marker positions on the still image, one per stage, indexed by the StaticSolarNum value
	/// 0..5.
	/// </summary>
	List<Vector2> blinkPositions = new List<Vector2>();
	
	void Awake()
	{
		_formMovie = GetComponent<FormMovie>();
		_formMovie.VoicePath = "Voice/audio08";

		fps = _formMovie.ActiveAnimation.clip.frameRate;
		_timeLine = _formMovie.transform.Find("movie/__time_line");
		
		_camera1 = _formMovie.transform.Find("movie/camera1/MainCamera1").GetComponent<Camera>();
		_camera2 = _formMovie.transform.Find("movie/camera2/MainCamera2").GetComponent<Camera>();
		// Camera1 starts on and camera2 off until the CameraSwitch channel first fires.
		_camera1.gameObject.SetActive(true);
		_camera2.gameObject.SetActive(false);
		
		GameObject galaxyModel = (GameObject)Instantiate(Resources.Load("GalaxyModel", typeof(GameObject)));
		_galaxyModel = galaxyModel.GetComponent<GalaxyModel>();
		_galaxyModel.transform.parent = this.transform;
		
		string pipname = "Missions/uiPip1024";
		string displayname = "Missions/uiTimeDisplay";
		GameObject go;
		go = Instantiate(Resources.Load(pipname)) as GameObject;
		go.transform.parent = this.transform;
		go.transform.localPosition = Vector3.zero;
		go.name = "pip";
		// _formMovie is on this same object, so the prefab just parented here is found under its
		// transform by the name set above.
		_pip = _formMovie.transform.Find( go.name + "/PiP").transform;
		_pipStill = _formMovie.transform.Find( go.name + "/PiPstill").transform;
		_pipBlink = _formMovie.transform.Find( go.name + "/PiPstill/PiPblink").transform;
		_pipBlink.gameObject.SetActive(false);
		_shutter = _formMovie.transform.Find("movie/shutter");
		
		_shutter.gameObject.SetActive(false);
		
		go = Instantiate(Resources.Load(displayname)) as GameObject;
		go.name = "time_display";
		_timeDisplay = go.GetComponent<SpriteText>();
		_timeDisplay.SetColor(new Color(0f, 1f, 1f));
		
		// On a 480-pixel-wide screen the container's children are hidden and replaced by one
		// billboard loaded from resources.
		if(Screen.width == 480)//iPhone4
		{
			Transform container = _formMovie.transform.Find("movie/all_ways/_plan2");
			foreach(Transform t in container)
			{
				t.gameObject.SetActive(false);				
			}
			
			_pic = Instantiate(Resources.Load("Missions/Cassini/pic")) as GameObject;
			_pic.name = "pic";
			_pic.transform.parent = container;
			_pic.transform.localPosition = Vector3.zero;
			_pic.GetComponent<Billboard>().UpdateMesh();
			_pic.SetActive(true);
		}
		
		// Seeds each cache slot with a value the curves never produce, so the first Animate call
		// on every channel passes isChanged.
		for (int i = 0; i < _animParamCache.Length; i++)
		{
			_animParamCache[i] = -1e6f;
		}
	}
	
	void Start ()
	{
		GameObject movieInterface = GameObject.Find("/MovieInterface");

        GameObject pipFrame = Instantiate(Resources.Load("Missions/pipFrame", typeof(GameObject))) as GameObject;
		
		_pipFrame = pipFrame.GetComponent<Sprite9>();		
		pipFrame.transform.parent = movieInterface.transform;
		UIUtils.ColorizeRecursively(pipFrame.transform, Styles.Instance.ColorByKey);

        // Camera1 size changes resize the shutter; HUD camera size changes rebuild the layout
        // bounds.
        _camera1.gameObject.GetComponent<CameraSizeChanged>().onSizeChanged += UpdatePiP;
        _formMovie.hudCamera.gameObject.GetComponent<CameraSizeChanged>().onSizeChanged += UpdateLayout;
		
		//activity
		
		Liba.EnvelopeBoolean modelActivity = new Liba.EnvelopeBoolean();

		modelActivity.Keys.Add(new Liba.SimpleKey<bool>( 0f / fps, false));
		modelActivity.Keys.Add(new Liba.SimpleKey<bool>( KF_BEGIN / fps, true));
		modelActivity.Keys.Add(new Liba.SimpleKey<bool>( KF_END / fps, true));
		this._formMovie.AddObjectActivityCurve("movie/Cas_model1", modelActivity);

		// Time readout alpha fades in over 30 frames after KF_BEGIN and out over 30 before
		// KF_SATURN_END, so it is fully opaque from frame 630 to 10970.
		AnimationCurve AC_time = new AnimationCurve();
		AC_time.AddKey( kf(0, 0f));// begin
		AC_time.AddKey( kf(KF_BEGIN, 0f)); // show
		AC_time.AddKey( kf(KF_BEGIN + 30, 1f));
		AC_time.AddKey( kf(KF_SATURN_END - 30, 1f));
		AC_time.AddKey( kf(KF_SATURN_END, 0f)); // hide
		AC_time.AddKey( kf(KF_END, 0f)); // end
		// The curve binds by hierarchy path, which assumes time_display is a child of the HUD
		// camera, as set near the end of Start.
		string timeDisPath = Utils.GetGameObjectPath(_formMovie.hudCamera.gameObject) + "/time_display";
		Debug.Log(timeDisPath);
		_formMovie.ActiveAnimation[_formMovie.ActiveState].clip.SetCurve(timeDisPath, typeof(SpriteText), "alpha", AC_time);
		
		Liba.EnvelopeBoolean jupiterActivity = new Liba.EnvelopeBoolean();
		jupiterActivity.Keys.Add(new Liba.SimpleKey<bool>( 0f / fps, true));
		jupiterActivity.Keys.Add(new Liba.SimpleKey<bool>( KF_VENUS2_END / fps, true));
		jupiterActivity.Keys.Add(new Liba.SimpleKey<bool>( KF_VENUS2_BEGIN / fps, false));
		jupiterActivity.Keys.Add(new Liba.SimpleKey<bool>( KF_EARTH_BEGIN / fps, false));
		jupiterActivity.Keys.Add(new Liba.SimpleKey<bool>( KF_EARTH_END / fps, true));
		jupiterActivity.Keys.Add(new Liba.SimpleKey<bool>( KF_END / fps, true));
		this._formMovie.AddObjectActivityCurve("movie/planets_sphere/pl_Jup", jupiterActivity);
		
		// The moon is active only between KF_EARTH_BEGIN and KF_EARTH_END.
		Liba.EnvelopeBoolean moonActivity = new Liba.EnvelopeBoolean();
		moonActivity.Keys.Add(new Liba.SimpleKey<bool>( 0f / fps, false));
		moonActivity.Keys.Add(new Liba.SimpleKey<bool>( KF_EARTH_BEGIN / fps, true));
		moonActivity.Keys.Add(new Liba.SimpleKey<bool>( KF_EARTH_END / fps, false));
		moonActivity.Keys.Add(new Liba.SimpleKey<bool>( KF_END / fps, false));
		this._formMovie.AddObjectActivityCurve("movie/___Earth/___Moon", moonActivity);
		
		// Falls from 1 at frame 0 to 0 at frame 150 and stays there, pulling the cloned stars
		// camera in from far away.
		_formMovie.AddGenericAnimation(this, (int)AnimChannel.FlyByStarCamera, animCurve(new Keyframe[] {
			kf(0, 1),
			kf(150, 0),
			kf(KF_END, 0)
		}));
		
		// A one-frame step from 0 to 1 at frame 10130, where the Saturn stage's PiP span begins.
		_formMovie.AddGenericAnimation(this, (int)AnimChannel.Coda, animCurve(new Keyframe[] {
			kf(0, 0),
			kf(KF_SATURN_BEGIN + INSET_CAMERA1 - 1, 0), 
			kf(KF_SATURN_BEGIN + INSET_CAMERA1, 1),
			kf(KF_END, 1)
		}));
		
		// Rest spans of 0 alternate with stage spans whose sign flips each stage; the 30-frame gap
		// at each end of a stage is where the layout animates between full screen and PiP.
		_formMovie.AddGenericAnimation(this, (int)AnimChannel.CameraSwitch, animCurve(new SPAN[] {
			SP(     0, KF_LAUNCH_BEGIN,            0,  0),
		    SP(KF_LAUNCH_BEGIN, KF_LAUNCH_END,      INSET_CAMERA1, -1),
			SP(KF_LAUNCH_END, KF_VENUS1_BEGIN,      0,  0),
			SP(KF_VENUS1_BEGIN, KF_VENUS1_END,      INSET_CAMERA1, 1),
			SP(KF_VENUS1_END, KF_VENUS2_BEGIN,      0,  0),
			SP(KF_VENUS2_BEGIN, KF_VENUS2_END,      INSET_CAMERA1, -1),
			SP(KF_VENUS2_END, KF_EARTH_BEGIN,       0,  0),
			SP(KF_EARTH_BEGIN, KF_EARTH_END,        INSET_CAMERA1, 1),
			SP(KF_EARTH_END, KF_JUPITER_BEGIN,      0,  0),
			SP(KF_JUPITER_BEGIN, KF_JUPITER_END,    INSET_CAMERA1, -1),
			SP(KF_JUPITER_END, KF_SATURN_BEGIN,     0,  0),
			SP(KF_SATURN_BEGIN, KF_SATURN_END,      INSET_CAMERA1, 1),
			SP(KF_SATURN_END, KF_END,               0,  0)
		}));
		
		// Visible spans start 50 frames late and end 50 early while hidden spans are widened by
		// 25, leaving a 25-frame ramp between them, e.g. hidden to 825, visible from 850.
		_formMovie.AddGenericAnimation(this, (int)AnimChannel.PhotoShowHide, animCurve(new SPAN[] {
			SP(     25, KF_LAUNCH_BEGIN,            INSET_PHOTOS_HIDDEN,  0),
		    SP(KF_LAUNCH_BEGIN, KF_LAUNCH_END,      INSET_PHOTOS_VISIBLE, -1),
			SP(KF_LAUNCH_END, KF_VENUS1_BEGIN,      INSET_PHOTOS_HIDDEN,  0),
			SP(KF_VENUS1_BEGIN, KF_VENUS1_END,      INSET_PHOTOS_VISIBLE, 1),
			SP(KF_VENUS1_END, KF_VENUS2_BEGIN,      INSET_PHOTOS_HIDDEN,  0),
			SP(KF_VENUS2_BEGIN, KF_VENUS2_END,      INSET_PHOTOS_VISIBLE, -1),
			SP(KF_VENUS2_END, KF_EARTH_BEGIN,       INSET_PHOTOS_HIDDEN,  0),
			SP(KF_EARTH_BEGIN, KF_EARTH_END,        INSET_PHOTOS_VISIBLE, 1),
			SP(KF_EARTH_END, KF_JUPITER_BEGIN,      INSET_PHOTOS_HIDDEN,  0),
			SP(KF_JUPITER_BEGIN, KF_JUPITER_END,    INSET_PHOTOS_VISIBLE, -1),
			SP(KF_JUPITER_END, KF_SATURN_BEGIN,     INSET_PHOTOS_HIDDEN,  0),
			SP(KF_SATURN_BEGIN, KF_SATURN_END,      INSET_PHOTOS_VISIBLE, 1),
			SP(KF_SATURN_END, KF_END,               0,  0)
		}));
		
		List<Keyframe> solarNumKeys = new List<Keyframe>();
		List<Keyframe> photoSetKeys = new List<Keyframe>();
		
		photoSetKeys.Add(kf(KF_LAUNCH_BEGIN - 1, -1));
		
		int i = 0;
		// Stage index per start frame: launch 0, the two Venus stages 1 and 2, Earth 3, Jupiter 4,
		// Saturn 5. At KF_END i drops from 6 back to 5, so the last value holds to the end and
		// stays within blinkPositions.
		foreach (int key in new int[] {KF_LAUNCH_BEGIN, KF_VENUS1_BEGIN , KF_VENUS2_BEGIN, KF_EARTH_BEGIN, KF_JUPITER_BEGIN, KF_SATURN_BEGIN, KF_END})
		{
		    if(key == KF_END)
		    {
		        i--;
		    }
		    solarNumKeys.Add(kf(key, i));
		    photoSetKeys.Add(kf(key, i));
		    i++;
		}
		
		Billboard bbStill = _pipStill.GetComponent<Billboard>();
		// Rescales the still to a quarter of the longer screen side keeping its aspect; a 1024x768
		// screen gives width 256 and, for a 4:3 image, height 192. The division is on ints, so any
		// remainder is dropped.
		float aspect = bbStill.width / bbStill.height;
		this.oldBBWidth = bbStill.width;
		this.oldBBHeight = bbStill.height;
		bbStill.width = Mathf.Max(Screen.width, Screen.height) / 4;
		bbStill.height = bbStill.width / aspect;
		bbStill.UpdateMesh();
		this._stillSize = new Vector2(bbStill.width, bbStill.height);
		
		// Points given in the still's original pixel size are scaled by new over old size; x 248
		// on an old width of 496 and a new width of 256 maps to 128.
		this.blinkPositions.Add(new Vector2(248f / this.oldBBWidth * bbStill.width, 217f / this.oldBBHeight * bbStill.height));
		this.blinkPositions.Add(new Vector2(133f / this.oldBBWidth * bbStill.width, 125f / this.oldBBHeight * bbStill.height));
		this.blinkPositions.Add(new Vector2(161f / this.oldBBWidth * bbStill.width, 87f / this.oldBBHeight * bbStill.height));
		this.blinkPositions.Add(new Vector2(84f / this.oldBBWidth * bbStill.width, 182f / this.oldBBHeight * bbStill.height));
		this.blinkPositions.Add(new Vector2(221f / this.oldBBWidth * bbStill.width, 202f / this.oldBBHeight * bbStill.height));
		this.blinkPositions.Add(new Vector2(332f / this.oldBBWidth * bbStill.width, 74f / this.oldBBHeight * bbStill.height));
		this._pipBlink.GetComponent<ConstSprite>().UpdateMesh();
		
		_formMovie.AddGenericAnimation(this, (int)AnimChannel.StaticSolarNum, animCurve(solarNumKeys));
		_formMovie.AddGenericAnimation(this, (int)AnimChannel.PhotoSet, animCurve(photoSetKeys));
		
		this._pipStill.gameObject.SetActive(false);
		_timeDisplay.transform.parent = this._formMovie.hudCamera.transform;
		
		// A clone of the stars camera drawn on top (depth 10) over black, parented to camera1's
		// grandparent; its position is kept at 1e-10 scale, which Update multiplies back by 1e10.
		this._starCamera2 = Instantiate(this._formMovie.starsCamera.gameObject).GetComponent<Camera>();
		this._starCamera2.depth = 10f;
		this._starCamera2.backgroundColor = Color.black;
		this._starCamera2.clearFlags = CameraClearFlags.SolidColor;
		this._starCamera2.transform.parent = this._camera1.transform.parent.parent;
		this._starCamera2.transform.localRotation = Quaternion.identity;
		this._starCamera2.transform.position = this._camera1.transform.position * 0.0000000001f;
		this._starCamera2.transform.localScale = Vector3.one;
		_formMovie.pointsManager.LoadGala();
		_formMovie.pointsManager.ApplyTextures(false);
		// Gives the clone the same point sets the points manager has loaded.
		this._starCamera2.GetComponent<GLPointRenderer>().ListPointsData.AddRange(
			this._formMovie.pointsManager.AllPoints1);

		this._formMovie.camerasForExternalScreen.Add(this._camera1);
		this._formMovie.camerasForExternalScreen.Add(this._camera2);
		this._formMovie.camerasForExternalScreen.Add(this._starCamera2);
    }
	
	/// <summary>
	/// Value 0 is full screen, exactly ±1 is PiP and anything between is a transition. t = |value|
	/// squared blends camera1's rectangle from full screen toward _pip1 or _pip2 by sign; value
	/// -0.5 moves the centre a quarter of the way to _pip2.
	/// </summary>
	void __animateCameraSwitch(int channel, float value)
	{
		bool pip = (value == -1f || value == 1f);
		bool fullScreen = (value == 0f);
		
		if(fullScreen)
		{
			_camera1.clearFlags = CameraClearFlags.Depth;
		}
		else
		{
			_camera1.clearFlags = CameraClearFlags.SolidColor;
		}
		
		// Outside the coda camera1 is on in every state, camera2 only when not at full screen, and
		// camera1 is the main camera except at exact PiP.
		_camera1.gameObject.SetActive(true);
		_camera2.gameObject.SetActive(!fullScreen);
		if(!pip)
		{
			_formMovie.MainCameraCurrent = _camera1;
		}
		else
		{
			_formMovie.MainCameraCurrent = _camera2;
		}
		
		// Toggled only on change; the main stars camera follows camera2's state.
		if(_starCamera2 != null && _starCamera2.gameObject.activeSelf != !pip) _starCamera2.gameObject.SetActive(!pip);
		if(_formMovie.starsCamera.gameObject.activeSelf != _camera2.gameObject.activeSelf) _formMovie.starsCamera.gameObject.SetActive(_camera2.gameObject.activeSelf);
		
		_shutter.gameObject.SetActive(false);
		_pipStill.gameObject.SetActive(pip);	
		_pipBlink.gameObject.SetActive(pip);		
		_pipFrame.SetActive(!fullScreen);
		
		float t = Mathf.Abs(value);
		
		Bounds pipBounds = ((value > 0) ? _pip1 : _pip2);
		float x = SquaredInterp(_fullscreen.center.x, pipBounds.center.x, t);
		float y = SquaredInterp(_fullscreen.center.y, pipBounds.center.y, t);
		
		float w = SquaredInterp(_fullscreen.size.x, _pip1.size.x, t);
		float h = SquaredInterp(_fullscreen.size.y, _pip1.size.y, t);
		
		float a1 = SquaredInterp(0f, 1f, t * 1.25f);
		float a2 = SquaredInterp(0f, 1f, (t - 0.5f) * 2);
		
		// During the coda the layout is pinned to the PiP rectangle on the side given by the sign,
		// with camera1 and the frame off and camera2 and the main stars camera on.
		if(_coda)
		{
			x = pipBounds.center.x;
			y = pipBounds.center.y;
			
            w = _pip1.size.x;
            h = _pip1.size.y;
			
			_shutter.gameObject.SetActive(false);
			_camera1.gameObject.SetActive(false);
			_camera2.gameObject.SetActive(true);
			_pipFrame.SetActive(false);
			
			if(_starCamera2 != null) _starCamera2.gameObject.SetActive(false);
			_formMovie.starsCamera.gameObject.SetActive(true);
		}

        // The shutter is placed relative to the screen centre and scaled as a fraction of the full
        // screen.
        _shutter.localPosition = new Vector3(x - Screen.width / 2, y - Screen.height / 2, _shutter.localPosition.z);
        _shutter.localScale = new Vector3(w / _fullscreen.size.x, h / _fullscreen.size.y, 1f);
		
		Rect pr = new Rect(x - w / 2f, y - h / 2f, w, h);
		_camera1.pixelRect = pr;
		// Read back so the frame borders follow the rectangle the camera actually holds.
		pr = _camera1.pixelRect;
		// Borders are distances from each screen edge in frame units, divided by PixelScale and
		// floored; xMin 700 at PixelScale 2 gives 350.
		_pipFrame.BorderMin.x = Mathf.Floor(pr.xMin / _pipFrame.PixelScale);
		_pipFrame.BorderMin.y = Mathf.Floor(pr.yMin / _pipFrame.PixelScale);
		_pipFrame.BorderMax.x = Mathf.Floor((Screen.width - pr.xMax) / _pipFrame.PixelScale);
		_pipFrame.BorderMax.y = Mathf.Floor((Screen.height - pr.yMax) / _pipFrame.PixelScale);
		_pipFrame.alpha = t;
		
		if(_starCamera2 != null) _starCamera2.pixelRect = _camera1.pixelRect;
		
        _pipStill.localPosition = _shutter.localPosition;
        _pipStill.localScale = new Vector3(w / _pip1.size.x, h / _pip1.size.y, 1f);

		_shutter.GetComponent<Renderer>().sharedMaterial.color = new Color(0f, 0f, 0f, 1f);
		_pipStill.GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, 1f);
		
		if(a1 <= 0.02f) _shutter.gameObject.SetActive(false);
		if(a2 <= 0.02f) _shutter.gameObject.SetActive(false);
		
		// Stars fade out during transitions and back in at rest; Update eases toward this target.
		this._targetStarsAlphaCoef = ((fullScreen || pip) ? 1 : 0);
	}
	
	/// <summary>
	/// The cast truncates; between keys the curve passes through fractions, so 0.6 still shows
	/// marker 0 until the value reaches 1. The marker is placed in the still's centred local space
	/// with y flipped.
	/// </summary>
	void __animateStaticSolarNum(int channel, float value)
	{
		int v = (int)value;
		this._pipBlink.localPosition = new Vector3(blinkPositions[v].x - _stillSize.x / 2f, _stillSize.y / 2f - blinkPositions[v].y, -1f);
	}
	
	void __animatePhotoShowHide(int channel, float value)
	{
	}	
	
	void __animatePhotoSet(int channel, float value)
	{
	}
	
	void __animatePhotoSelect(int channel, float value)
	{		
	}
	
	void __animateFlyByStarCamera(int channel, float value)
	{
		// The z offset is -10^(14.5·value), shrinking from about 3e14 at value 1 to 1 at value 0,
		// while camera1's x and y are kept; the result is stored at the clone's 1e-10 scale.
		if(_starCamera2 != null) _starCamera2.transform.position = (Vector3.Scale(_camera1.transform.position, new Vector3(1f, 1f, 0f)) + new Vector3(0f, 0f, -Mathf.Pow(10f, Mathf.Lerp(0f, 14.5f, value)))) * 1e-10f;
	}
	
	void __animateCoda(int channel, float value)
	{
		_coda = (value != 0f);	
		if (!_coda)
		{
			// Clearing the cache makes the next CameraSwitch value apply even if unchanged,
			// restoring the non-coda layout.
			_animParamCache[(int)AnimChannel.CameraSwitch] = -1e6f;
		}
	}
	
	/// <summary>
	/// Called by FormMovie for each registered channel; repeated values are dropped by isChanged
	/// before dispatch.
	/// </summary>
	public void Animate(int channel, float value)
	{
		if (isChanged(channel, value))
		{
			switch((AnimChannel)channel)
			{
				case AnimChannel.CameraSwitch: __animateCameraSwitch(channel, value); break;
				case AnimChannel.StaticSolarNum: __animateStaticSolarNum(channel, value); break;
				case AnimChannel.PhotoShowHide: __animatePhotoShowHide(channel, value); break;
				case AnimChannel.PhotoSet: __animatePhotoSet(channel, value); break;
				case AnimChannel.FlyByStarCamera: __animateFlyByStarCamera(channel, value); break;
				case AnimChannel.Coda: __animateCoda(channel, value); break;
			}
		}
	}
	
	private void UpdateLayout(int width, int height)
	{
        // Full-screen bounds use the current Screen size, while the PiP bounds use the HUD size
        // passed in: _pip1's centre sits half a still inward from the right and top edges, and
        // _pip2 is its mirror.
        _fullscreen = new Bounds(
			new Vector3(Screen.width / 2, Screen.height / 2, -90f),
			new Vector3(Screen.width, Screen.height, 0f));
		
			_pip1 = new Bounds(
				new Vector3(width - _stillSize.x / 2f, height - _stillSize.y / 2f, _pip1.center.z),
				_pip.localScale);
			_pip2 = new Bounds(
				mirrored(_pip1.center, width),
				_pip.localScale);
		
		// Reapplies the cached switch value to the new bounds; before any value arrives the cache
		// holds -1e6, which is neither 0 nor ±1, clamps to t 1 and selects _pip2.
		__animateCameraSwitch((int)AnimChannel.CameraSwitch, _animParamCache[(int)AnimChannel.CameraSwitch]);
    }
	
	private void UpdatePiP(int width, int height)
	{
		// Keeps the shutter billboard the size of camera1's viewport.
		Billboard bbShutter = _shutter.GetComponent<Billboard>();
		bbShutter.width = width; bbShutter.height = height;
		bbShutter.UpdateMesh();
	}
	
	void Update ()
	{
		_camera1.fieldOfView = 33f;
		// Dividing by aspect keeps the horizontal coverage near constant; at aspect 1.5 the field
		// is about 36.3 degrees.
		_camera2.fieldOfView = 54.43f / _camera2.aspect;
		
		if (_timeDisplay != null && _timeDisplay.gameObject.activeSelf)
		{
	        DateTime start = new DateTime(1997, 10, 15); // старт миссии  Кассини - Гюйгенса
	        // The timeline's negative x counts days from the start date; x -100 shows that date
	        // plus 100 days and day 100.
	        int days = (int)-_timeLine.localPosition.x;
	        _timeDisplay.Text = string.Format("{0:d}\n{1} {2:D}", start.AddDays(days), Localization.Localize("Day"), days);
		}
		
		if (_starCamera2 != null && _galaxyModel != null)
		{
			_starCamera2.transform.rotation = _camera1.transform.parent.rotation;
			this._galaxyModel.UpdateFix(_starCamera2.transform.position * 10000000000f, 0f, Vector3.zero, Vector3.zero);
			if (this._formMovie.pointsManager.galaxyPointsData != null)
			{
                _formMovie.pointsManager.galaxyPointsData.Params.MaxAlpha = _galaxyModel.GalaxyParticlesOpacity;
                if (_formMovie.pointsManager.galaxyFogPointsData != null)
				{
                    _formMovie.pointsManager.galaxyFogPointsData.Params.MaxAlpha = _galaxyModel.GalaxyParticlesOpacity;
				}
                _formMovie.pointsManager.galaxyPointsData.PointsDataPosition = _formMovie.pointsManager.starsPointsData.PointsDataPosition;
				// Moves 15% of the remaining gap per frame, e.g. from 1 toward 0: 0.85, 0.7225 and
				// so on.
				this._starsAlphaCoef = Mathf.Lerp(this._starsAlphaCoef, this._targetStarsAlphaCoef, 0.15f);
				this._formMovie.pointsManager.starsPointsData.Params.MaxAlpha = _galaxyModel.StarsOpacity * this._starsAlphaCoef;
                _formMovie.pointsManager.galaxyPointsData.Params.MaxAlpha = _galaxyModel.GalaxyParticlesOpacity;
				foreach (GLPointsData points in this._formMovie.pointsManager.AllPoints1)
				{
					// Point sets at or below 0.05 opacity are switched off.
					points.Active = points.Params.MaxAlpha > 0.05f;
				}
			}
		}
	}
	
	/// <summary>
	/// Reflects x across the viewport width; x 900 on a width of 1024 becomes 124.
	/// </summary>
	Vector3 mirrored(Vector3 pos, float viewportWidth)
	{
		return new Vector3(viewportWidth - pos.x, pos.y, pos.z);
	}
	

	/// <summary>
	/// Saved by the first click handler and read by the second, so they are called in that order;
	/// until the first runs it is false and the second does nothing.
	/// </summary>
	bool __prevPlayerState;
	void PhotoCarouselClicked()
	{
		
		__prevPlayerState = _formMovie.isPlaying;
		if (__prevPlayerState)
      	{
			_formMovie.Pause();
		}
	}
 
	void PhotoCarouselBigPicClicked()
	{
   		if (__prevPlayerState)
		{
			_formMovie.Play();
		}
	}
	
	/// <summary>
	/// Quadratic ease-in: t is clamped to 0..1 and squared, so 0.5 gives a quarter of the way.
	/// </summary>
	private float SquaredInterp(float min, float max, float t)
	{
		t = Mathf.Clamp01(t);
		t = t * t;
		
		return Mathf.Lerp(min, max, t);
	}
	
	/// <summary>
	/// Quadratic ease-out: 0.5 gives three quarters of the way.
	/// </summary>
	private float InvSquaredInterp(float min, float max, float t)
	{
		t = Mathf.Clamp01(t);
		t = 1f - (1f - t) * (1f - t);
		
		return Mathf.Lerp(min, max, t);
	}

	/// <summary>
	/// Read-only pair of a resource path and a count.
	/// </summary>
	private class PhotoRes
	{
		private string _path;
		private int _count;
		
		public PhotoRes(string path, int count)
		{
			_path = path;
			_count = count;
		}
		
		public string path
		{
			get {
				return _path;
			}
		}

		public int count
		{
			get {
				return _count;
			}
		}
	}
}
