/*
 * Fakes a glow around the Sun, or around a selected star when the Sun is off screen. Two prefab
 * objects are placed every frame in Update between the target and the camera and tinted by the
 * target's screen size. In anaglyph display mode, UpdateObject clones both into right-eye copies
 * with their own materials, "_L" and "_R" shader variants and layers 20 and 21, and removes them
 * again when that mode is left. OnDisable destroys everything created, and OnEnable rebuilds it
 * once Start has found the SolarSystem. The component switches itself off when high-performance
 * stars are available.
 */
using UnityEngine;
using Evrerel.SolarWalk;

public class SunGlowFake : MonoBehaviour
{

    GameObject	glow1Object;
	GameObject	glow2Object;
	GameObject  glow1ObjectR;
	GameObject  glow2ObjectR;
	Shader      glowShader;

	/// <summary>
	/// Found in Start; Update dereferences it every frame.
	/// </summary>
	SolarSystem	ss;
	
	/// <summary>
	/// Puts a disc at the sphere's silhouette circle, moved shift toward the camera. Seen from
	/// distance D, the tangent circle of a sphere of radius r lies r²/D from its centre and has
	/// radius sqrt(r² - (r²/D)²). d is the camera-to-circle distance, and scaling by (d - shift)/d
	/// keeps the apparent size at the nearer spot. Example: r = 1, D = 2 gives 0.5, 0.866 and d =
	/// 1.5; with shift 0.4 the object sits 0.9 from the centre at scale about 0.635. cameraDistance
	/// must be at least radius for the square root to be real.
	/// </summary>
	void PlaceObjectBeforeCamera(Transform objectTransform, float radius, float shift, Vector3 cameraPosition, float cameraDistance, Vector3 targetPosition)
	{
		if (cameraDistance <= 0) return;
		
		float radius_squared = radius * radius;
		float from_sphere_center = radius_squared / cameraDistance;
		float from_circle_center = Mathf.Sqrt(radius_squared - from_sphere_center*from_sphere_center);
		float d = cameraDistance - from_sphere_center;
		
		float sphere_scaling_factor = (from_circle_center * (d - shift)) / d;
		Vector3 objectPosition = (cameraPosition - targetPosition).normalized * (from_sphere_center + shift);
		
		objectTransform.localScale = new Vector3(sphere_scaling_factor, sphere_scaling_factor, sphere_scaling_factor);
		objectTransform.position = targetPosition + objectPosition;
		// Turns the object's local Y axis toward the target centre. Update overwrites this
		// rotation with one that also follows the camera's up vector.
		objectTransform.rotation = Quaternion.LookRotation(-objectPosition) * Quaternion.AngleAxis(90, Vector3.right);
	}
	
	void Awake () {
	    //disable script if not android low perf
        if (FeaturesAvailability.UseHighPerformanceStars)
	    {
	        enabled = false;
	        return;
	    }  
	}
	
	void Start () {
		// The objects are created even if no SolarSystem is found, because UpdateObject builds
		// them before checking ss.
		ss = (SolarSystem) FindObjectOfType(typeof(SolarSystem));
        UpdateObject();  
	}

	void OnEnable()
    {
		// Skipped on the first enable, which comes before Start has set ss. Later enables rebuild
		// what OnDisable destroyed.
		if (ss != null)
		    UpdateObject();
    }

    void OnDisable()
    {
        if (glow1Object != null)
        {
            glow1Object.SetActive(false);
            Destroy(glow1Object);
            glow1Object = null;
        }
        if (glow2Object != null)
        {
            glow2Object.SetActive(false);
            Destroy(glow2Object);
            glow2Object = null;
        }
        if (glow1ObjectR != null)
		{
			glow1ObjectR.SetActive(false);
            // The right-eye copies own the material instances made in UpdateObject, so those are
            // destroyed along with them.
            Destroy(glow1ObjectR.GetComponent<Renderer>().sharedMaterial);
            Destroy(glow1ObjectR);
            glow1ObjectR = null;
		}
		if (glow2ObjectR != null)
		{
			glow2ObjectR.SetActive(false);
			Destroy(glow2ObjectR.GetComponent<Renderer>().sharedMaterial);
			Destroy(glow2ObjectR);
			glow2ObjectR = null;
		}			
    }
	
	public void UpdateObject()
	{
        // The pair is created once. Both use their prefab materials, whose shader is set to
        // SunGlow.
        if (glow1Object == null)
		{
            glow1Object = Instantiate(Resources.Load("_FakeGlow/FakeGlow1")) as GameObject;
			glow2Object = Instantiate(Resources.Load("_FakeGlow/FakeGlow2")) as GameObject;
            glow1Object.GetComponent<Renderer>().sharedMaterial.shader = Shader.Find("SunGlow");
            glow2Object.GetComponent<Renderer>().sharedMaterial.shader = Shader.Find("SunGlow");
        }

        if (ss == null) return;
        
		if(States.displayMode == States.DisplayMode.Anaglyph)
		{
			// Already set up for anaglyph, so repeated calls do nothing.
			if (glow1ObjectR != null) return;

			// Kept so that leaving anaglyph mode can restore it. The restore branch runs only when
			// right copies exist, so this value is always set by then.
			glowShader = glow1Object.GetComponent<Renderer>().sharedMaterial.shader;
			
			glow1ObjectR = Instantiate(glow1Object);
			glow2ObjectR = Instantiate(glow2Object);
			// Each right copy gets its own material so its shader can differ from the left one's.
			glow1ObjectR.GetComponent<Renderer>().sharedMaterial = new Material(glow1Object.GetComponent<Renderer>().sharedMaterial);
			glow2ObjectR.GetComponent<Renderer>().sharedMaterial = new Material(glow2Object.GetComponent<Renderer>().sharedMaterial);
			glow1ObjectR.SetActive(glow1Object.activeSelf);
			glow2ObjectR.SetActive(glow1Object.activeSelf);
						
			glow1Object.GetComponent<Renderer>().sharedMaterial.shader = Shader.Find(glowShader.name + "_L");
			glow2Object.GetComponent<Renderer>().sharedMaterial.shader = Shader.Find(glowShader.name + "_L");
			glow1ObjectR.GetComponent<Renderer>().sharedMaterial.shader = Shader.Find(glowShader.name + "_R");
			glow2ObjectR.GetComponent<Renderer>().sharedMaterial.shader = Shader.Find(glowShader.name + "_R");
						
			glow1Object.layer = 20;
			glow2Object.layer = 20;
			glow1ObjectR.layer = 21;
			glow2ObjectR.layer = 21;
						
			glow1ObjectR.transform.position = glow1Object.transform.position;
			glow1ObjectR.transform.rotation = glow1Object.transform.rotation;
			glow2ObjectR.transform.position = glow2Object.transform.position;
			glow2ObjectR.transform.rotation = glow2Object.transform.rotation;
		}
		else
		{
			// Nothing to undo when no right-eye copies exist.
			if (glow1ObjectR == null) return;
			glow1ObjectR.SetActive(false);
			glow2ObjectR.SetActive(false);
			Destroy(glow1ObjectR.GetComponent<Renderer>().sharedMaterial);
			Destroy(glow1ObjectR);
			glow1ObjectR = null;
			Destroy(glow2ObjectR.GetComponent<Renderer>().sharedMaterial);
			Destroy(glow2ObjectR);
			glow2ObjectR = null;
			
			glow1Object.GetComponent<Renderer>().sharedMaterial.shader = glowShader;
			glow2Object.GetComponent<Renderer>().sharedMaterial.shader = glowShader;
			
			glow1Object.layer = 0;
			glow2Object.layer = 0;
		}

	}

    void Update () {
		// The glow follows the Sun if its surface is visible, otherwise the selected planet when
		// it is a star. With neither visible, all glow objects are hidden.
		bool isStarVisible = ss.sun.SurfaceTransform.GetComponent<Renderer>().isVisible;
		bool isBackStarVisible = ss.SelectedPlanet.IsStar && ss.SelectedPlanet.SurfaceTransform.gameObject.GetComponent<Renderer>().isVisible;
		
		if (!isStarVisible && !isBackStarVisible)
        {
						
            if (glow1Object.activeSelf)
            {
                glow1Object.SetActive(false);
                glow2Object.SetActive(false);
				if (glow1ObjectR)
				{
				    glow1ObjectR.SetActive(false);
				    glow2ObjectR.SetActive(false);													
				}
            }
            return;
        }
		
        if (!glow1Object.activeSelf)
        {
            glow1Object.SetActive(true);
            glow2Object.SetActive(true);
			if (glow1ObjectR)
			{
                glow1ObjectR.SetActive(true);
                glow2ObjectR.SetActive(true);
			}
        }
		
		Planet target = isStarVisible ? ss.sun : ss.SelectedPlanet;		
		Vector3 target_position = target.LastPosition;
		float target_radius = target.Radius;
		Transform glow1Transform = glow1Object.transform;
		Transform glow2Transform = glow2Object.transform;
        Material material1 = glow1Object.GetComponent<Renderer>().sharedMaterial;
        Material material2 = glow2Object.GetComponent<Renderer>().sharedMaterial;

        // Swings between -0.002 and 0.002, so glow2 turns back and forth by at most 0.72 degrees
        // around its Y axis.
        float rotation_factor = Mathf.Sin(Time.time) * 0.002f;
		float screenSize = Mathf.Clamp(target.PlanetScreenSize, 0, 0.8f);
        // Scaling by 0.9 dims the colour channels; alpha is replaced below.
        Color materialColor = target.TargetColor * 0.9f;

		// glow1 alpha pulses from screenSize up to screenSize + 0.2 and back every 1.2 seconds,
		// while glow2 stays at the top value. A screen size of 0.5 gives 0.5 to 0.7 for glow1 and
		// 0.7 for glow2.
		materialColor.a = screenSize + Mathf.PingPong(Time.time / 3.0f, 0.2f);
		material1.color = materialColor;
		materialColor.a = screenSize + 0.2f;
		material2.color = materialColor;
					
		Vector3 cameraPosition;
		float cameraDistance;
		// Right-eye copies exist only in anaglyph mode, so each eye's camera gets its own
		// placement.
		if (glow1ObjectR != null)
		{			
			cameraPosition = ss.SolarCameraManager.LeftAnaglyphMainCamera.transform.position;

			Vector3 relativeCameraPosition = cameraPosition - target_position;
			cameraDistance = relativeCameraPosition.magnitude;
			
			PlaceObjectBeforeCamera (glow1Transform, target_radius * 0.915f, target_radius * 0.4f, cameraPosition, cameraDistance, target_position);
			PlaceObjectBeforeCamera (glow2Transform, target_radius * 0.91f, target_radius * 0.4f, cameraPosition, cameraDistance, target_position);
			
			glow1Transform.rotation = Quaternion.LookRotation(target_position - cameraPosition, ss.SolarCameraManager.LeftAnaglyphMainCamera.transform.up) * Quaternion.AngleAxis(90, Vector3.right);
			glow2Transform.rotation = glow1Transform.rotation * Quaternion.AngleAxis(360 * rotation_factor, Vector3.up);
			
			cameraPosition = ss.SolarCameraManager.RightAnaglyphMainCamera.transform.position;

			relativeCameraPosition = cameraPosition - target_position;
			cameraDistance = relativeCameraPosition.magnitude;
			
			PlaceObjectBeforeCamera (glow1ObjectR.transform, target_radius * 0.915f, target_radius * 0.4f, cameraPosition, cameraDistance, target_position);
			PlaceObjectBeforeCamera (glow2ObjectR.transform, target_radius * 0.91f, target_radius * 0.4f, cameraPosition, cameraDistance, target_position);
			
			glow1ObjectR.transform.rotation = Quaternion.LookRotation(target_position - cameraPosition, ss.SolarCameraManager.RightAnaglyphMainCamera.transform.up) * Quaternion.AngleAxis(90, Vector3.right);
			glow2ObjectR.transform.rotation = glow1ObjectR.transform.rotation * Quaternion.AngleAxis(360 * rotation_factor, Vector3.up);
			
			// The right copies take the left-eye positions, so only their scale and rotation come
			// from the right camera.
			glow1ObjectR.transform.position = glow1Transform.position;
			glow2ObjectR.transform.position = glow2Transform.position;
			
			// The right copies have separate materials, so the colours must be copied every frame.
			glow1ObjectR.GetComponent<Renderer>().sharedMaterial.color = material1.color;
			glow2ObjectR.GetComponent<Renderer>().sharedMaterial.color = material2.color;
		}
		else
		{	
			// Without anaglyph, only the main camera is used.
			cameraPosition = ss.SolarCameraManager.MainCameraTransform.position;
			
			Vector3 relativeCameraPosition = cameraPosition - target_position;
			cameraDistance = relativeCameraPosition.magnitude;
			
			PlaceObjectBeforeCamera (glow1Transform, target_radius * 0.915f, target_radius * 0.4f, cameraPosition, cameraDistance, target_position);
			PlaceObjectBeforeCamera (glow2Transform, target_radius * 0.91f, target_radius * 0.4f, cameraPosition, cameraDistance, target_position);
			
			glow1Transform.rotation = Quaternion.LookRotation(target_position - cameraPosition, ss.SolarCameraManager.MainCamera.transform.up) * Quaternion.AngleAxis(90, Vector3.right);
			glow2Transform.rotation = glow1Transform.rotation * Quaternion.AngleAxis(360 * rotation_factor, Vector3.up);
		}
    }

    public void OnDestroy()
    {
        ss = null;      
    }
}
