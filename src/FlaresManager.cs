/*
 * Draws a lens flare for the sun as a set of HUD sprites. Awake builds the sprites once, storing
 * each transform in flares and its offset factor in positions at the same index. Each frame Update
 * projects the sun into HUD pixels, picks a target brightness of 0 or 1, eases flaresLastLuminance
 * toward it, tints the shared material with it and lines the sprites up through the screen center.
 * Display mode and external screen events add or remove stereo copies on the HudL and HudR layers.
 */
using UnityEngine;
using System.Collections.Generic;

public class FlaresManager : MonoBehaviour 
{
    public Material flareMaterial;
    public List<Transform> flares = new List<Transform>();
    /// <summary>
    /// Offset factor for the flare at the same index: 0 sits on the sun, 1 on the screen center, 2
    /// mirrored past it, and negatives lie beyond the sun.
    /// </summary>
    public List<float> positions = new List<float>();

    float flaresLastLuminance = 0;
    public Camera projCamera;
    [SerializeField]
    private SolarSystem ss;
    [SerializeField]
    private CameraManager CameraManager;

	/// <summary>
	/// True while each flare has its two stereo child copies; keeps CheckStereoTV from adding or
	/// destroying them twice.
	/// </summary>
	bool _stereoTV = false;

    void CreateFlare(int uv_left, int uv_top, int uv_width, int uv_height, float xy_width, Color color, float position)
    {
        GameObject flareGO = new GameObject("flare");
        flareGO.layer = LayerMask.NameToLayer("Hud");
        flareGO.transform.parent = transform;
        ConstSprite sprite = flareGO.AddComponent<ConstSprite>();
        sprite.material = flareMaterial;
        sprite.uv_left = uv_left;
        sprite.uv_top = uv_top;
        sprite.uv_width = uv_width;
        sprite.uv_height = uv_height;

        // Width scales with the larger screen side divided by 128: on a 1920-pixel-wide screen,
        // xy_width 50 gives 15 * 50 = 750.
        sprite.xy_width = 0.0078125f * Mathf.Max(Screen.width, Screen.height) * xy_width;
        sprite.UpdateMesh();
        sprite.SetColors(color);
        positions.Add(position);
        flares.Add(flareGO.transform);
    }

    public void Create50mmFlares()
    {
        CreateFlare(128, 448, 64, 64, 50.00f, Color.white, 0.00f);
        CreateFlare(0, 0, 256, 256, 50.00f, new Color(0.09411765f, 0.09411765f, 0.09411765f),0.00f);
        CreateFlare(128, 320, 64, 64, 20.00f, new Color(0.03137255f, 0.01960784f, 0.01960784f), 0);
        CreateFlare(128, 320, 64, 64, 36.39f, new Color(0.03137255f, 0.01960784f, 0.01960784f), -0.27f);
        CreateFlare(128, 320, 64, 64, 28.69f, new Color(0.03137255f, 0.01960784f, 0.01960784f), -0.7499999f);
        CreateFlare(128, 256, 64, 64, 10.25f, new Color(0.44705883f, 0.00000000f, 0.00784314f), 0.00f);
        CreateFlare(128, 320, 64, 64, 4.0140f, new Color(0.01176470f, 0.02352941f, 0.03921569f), 0.4359998f);
        CreateFlare(128, 320, 64, 64, 2.5900f, new Color(0.03529412f, 0.02352941f, 0.07843138f), 0.3359999f);
        CreateFlare(128, 320, 64, 64, 7.4700f, new Color(0.01568627f, 0.02352941f, 0.03921569f), 0.3909999f);
        CreateFlare(128, 384, 64, 64, 7.4700f, new Color(0.01568627f, 0.02352941f, 0.03921569f), 1.5f);
        CreateFlare(128, 320, 64, 64, 4.4499940f, new Color(0.07058824f, 0.04313726f, 0.00000000f), 1.453f);
        CreateFlare(192, 256, 64, 64, 1.5000f, new Color(0.27058825f, 0.81960785f, 0.57254905f), 1.282002f);
        CreateFlare(192, 320, 64, 64, 2.7699930f, new Color(0.15686275f, 0.07843138f, 0.27058825f), 1.742002f);
        CreateFlare(128, 320, 64, 64, 2.7699930f, new Color(0.02745098f, 0.09411765f, 0.05882353f), 1.723f);
        CreateFlare(128, 320, 64, 64, 2.1299940f, new Color(0.05098039f, 0.03137255f, 0.00000000f), 1.523f);
        CreateFlare(192, 384, 64, 64, 4.5899990f, new Color(0.18823530f, 0.14901961f, 0.05882353f), -0.239f);
        CreateFlare(0, 384, 128, 128, 25.9700f, new Color(0.16470589f, 0.16470589f, 0.16470589f), 2.461f);
        CreateFlare(0, 256, 128, 128, 17.2100f, new Color(0.16470589f, 0.16470589f, 0.16470589f), 2.131f);
        CreateFlare(128, 320, 64, 64, 2.6599960f, new Color(0.05098039f, 0.02352941f, 0.00000000f), 0.82f);
    }

    public void ApplyCullingMask(int layer)
    {
        foreach (Transform flare in flares)
        {
            flare.gameObject.layer = layer;
        }
    }

    void Awake()
    {
        if (flareMaterial != null)
        {
            Create50mmFlares();
        }
    }

    /// <summary>
    /// Checking right away makes the copies match a mode that changed while disabled; Awake has
    /// already run, so flares exist.
    /// </summary>
    void OnEnable()
    {
        ExternalScreenManager.ExternalScreenChanged += HandleExternalScreenChanged;
        Evrerel.SolarWalk.States.OnDisplayModeChanged += HandleDisplayModeChanged;
        CheckStereoTV();
    }

    void OnDisable()
    {
        Evrerel.SolarWalk.States.OnDisplayModeChanged -= HandleDisplayModeChanged;
        ExternalScreenManager.ExternalScreenChanged -= HandleExternalScreenChanged;
    }

    void Update()
    {
        if(ss == null || ss.sun == null)
        {
            return;
        }

        float cameraHudPixelWidth = CameraManager.HudCameraPixelWidth;
        float cameraHudPixelHeight = CameraManager.HudCameraPixelHeight;

        Planet sun = ss.sun;

		float luminance = 0;
		Vector3 p = sun.LastPosition;
		Vector3 camPos = projCamera.transform.position;
		Vector3 sunToCamera = p - camPos;
		float distance = sunToCamera.magnitude;

		// Half the HUD height times the sun's screen size, e.g. 540 * 0.05 = 27 pixels; used as
		// the off-screen margin and against the 40-pixel limit.
		float sunPixelSize = cameraHudPixelHeight / 2 * sun.PlanetScreenSize;
		Vector3 v = projCamera.WorldToViewportPoint(p);
		v.x *= cameraHudPixelWidth;
		v.y *= cameraHudPixelHeight;

		bool onScreen = v.x > -sunPixelSize &&
		                v.x < cameraHudPixelWidth + sunPixelSize &&
		                v.y > -sunPixelSize &&
		                v.y < cameraHudPixelHeight + sunPixelSize &&
		                v.z > 0;

		// Flares only show while the sun looks smaller than 40 pixels; otherwise the target stays
		// 0.
		if (onScreen && sunPixelSize < 40)
		{
			// p is passed by ref, so whatever SunIntersection writes back is also where the flares
			// are placed below.
			luminance = sun.SunIntersection(sunToCamera, camPos, distance, sun.Radius, ref p);
			// do exaggerate sun's center intersection to diminish z fighting with its screen mesh
			if (luminance <= 0)
			{
				luminance = 0;
			}
			else
			{
				luminance = 1f;
			}
		}

            // Beyond this distance the target is 0 even when the sun was hit.
            if(distance > 1.178e+6f)
            {
                luminance = 0;
            }

        if (flaresLastLuminance != luminance)
        {
            // Passes 2 * Time.deltaTime to MathEx.go_to, which updates flaresLastLuminance in
            // place, so brightness changes over frames rather than jumping.
            Evrerel.MathLib.MathEx.go_to(ref flaresLastLuminance, luminance, 2.0f*Time.deltaTime);
        }

        bool flaresVisible = (flaresLastLuminance >= Mathf.Epsilon);
        // Only the first flare's state is read, since all are toggled together; the Count check
        // covers the empty list left when flareMaterial was null in Awake.
        if (flares.Count>0 && flares[0].gameObject.activeSelf != flaresVisible)
        {
            foreach (Transform flare in flares)
            {
                flare.gameObject.SetActive(flaresVisible);
            }
        }

		Vector3 screenPosition = projCamera.WorldToViewportPoint(p);
		// Viewport coordinates become pixels from the screen center at depth 10: viewport (0.75,
		// 0.5) on 1920x1080 gives (480, 0, 10).
		screenPosition = new Vector3((screenPosition.x - 0.5f) * cameraHudPixelWidth, (screenPosition.y - .5f) * cameraHudPixelHeight, 10);

        flareMaterial.color = new Color(flaresLastLuminance, flaresLastLuminance, flaresLastLuminance);

        Vector3 center = new Vector3(0, 0, 10);
        Vector3 toCenter = center - screenPosition;

        for(int i=0; i<flares.Count; ++i)
        {
            // With the sun at (480, 0), toCenter is (-480, 0); factor 1.5 puts a flare at (-240,
            // 0), past the center on the opposite side.
            flares[i].position = screenPosition + toCenter * positions[i];
        }
    }

    public void OnDestroy()
    {
        ss = null;
    }

    #region StereoTV

    void HandleExternalScreenChanged(bool hasExternalScreen)
    {
        CheckStereoTV();
    }

    void HandleDisplayModeChanged()
    {
        CheckStereoTV();
    }

    void CheckStereoTV()
    {
        if (Evrerel.SolarWalk.States.displayMode == Evrerel.SolarWalk.States.DisplayMode.StereoTV)
        {
            if (_stereoTV)
                return;
            _stereoTV = true;

            for (int i = 0; i < flares.Count; i++)
            {
                // Both clones are parented to the flare at its local origin so they move with it,
                // one rendered on HudL and one on HudR.
                GameObject leftCopy = Instantiate(flares[i].gameObject);
                GameObject rightCopy = Instantiate(flares[i].gameObject);

                Transform leftTransform = leftCopy.transform;
                Transform parent = flares[i];
                rightCopy.transform.parent = parent;
                leftTransform.parent = parent;

                Transform rightTransform = leftCopy.transform;
                Vector3 lt = Vector3.zero;
                rightCopy.transform.localPosition = lt;
                rightTransform.localPosition = lt;

                leftCopy.layer = LayerMask.NameToLayer("HudL");
                rightCopy.layer = LayerMask.NameToLayer("HudR");

                leftCopy.SetActive(true);
                rightCopy.SetActive(true);
            }
        }
        else
        {
            if (!_stereoTV)
                return;
            _stereoTV = false;

            Debug.Log("FlaresManager.OnStereoTVDisabled");

            for (int i = 0; i < flares.Count; i++)
            {
                foreach (Transform child in flares[i].transform)
                {
                    // Destroy is deferred to the end of the frame, so enumerating the children
                    // while destroying them visits each one.
                    Destroy(child.gameObject);
                }
            }
        }
    }
    #endregion
}
