/*
 * Keeps one planet's HUD marker: a "target" child with an optional TextMesh caption, placed at the
 * planet's screen position. Construct must run first to find the children and set the owner, and
 * it sets usePoints to false. FixUpdate then fades and positions the marker and caption each
 * frame. UpdateVisibility switches it on or off. SetStereoModeTV adds or removes left and right
 * copies on the HudL and HudR layers. FixUpdate and UpdateVisibility keep those copies in step
 * with the main target.
 */
using UnityEngine;
using Evrerel.MathLib;

public class HudObject: MonoBehaviour
{
	public bool usePoints = true;
	
	GameObject _hudTargetObject;
	
	GameObject _hudTargetObjectL;
	GameObject _hudTargetObjectR;
	
	Transform _captionTransformL;
	Transform _captionTransformR;

	Vector3 _lastHudPosition;
	
	float _hudFadeTarget = 1;
	float _hudFade = 1;

    /// <summary>
    /// -1 means no entry in the shared point data; FixUpdate then skips the point color and
    /// position updates.
    /// </summary>
    int _pointIndex = -1;
	
	Planet _owner;

	/// <summary>
	/// While true, FixUpdate does nothing at all.
	/// </summary>
	bool _hidden;

	public void Construct(Planet owner)
	{
		usePoints = false;
		// The null checks mean repeated Construct calls reuse the children found the first time.
		if (_hudTargetObject == null)
			_hudTargetObject = transform.Find("target").gameObject;

		if (_captionTransform == null)
		{
			_captionTransform = transform.Find("target/caption");
			if (_captionTransform)
			{
				GameObject captionObject = _captionTransform.gameObject;
				_captionMaterial = captionObject.GetComponent<Renderer>().material;
				_caption = captionObject.GetComponent<TextMesh>();
				
				// Rescales the caption by its font size and the screen pixel scale. For example,
				// size 1, font 20 and pixel scale 2 give 1 / 20 * 10 * 2 = 1. The null guard above
				// keeps this from compounding on later calls.
				_caption.characterSize = _caption.characterSize / _caption.fontSize * 10f * Utils.PixelScale(1);
				
				// The authored caption height is the highest the caption may sit; FixUpdate only
				// moves it lower.
				_captionOffsetY = _captionTransform.localPosition.y;
			}
		}

		if (_caption != null)
		{
			_caption.text = owner.Title;
		}
		
		_owner = owner;

        if (usePoints) {
            
            _pointIndex = PlanetLoader.Points.Count;
            PlanetLoader.Points.Add(_owner.LastPosition);
            Color color = _owner.TargetColor; color.a = 0;
            PlanetLoader.Colors.Add(new ColorByte(color));
            PlanetLoader.Sizes.Add(100000f);
            
            if (_hudTargetObject)
	            _hudTargetObject.SetActive(false);
            
            if (_hudTargetObjectL)
            {
                _hudTargetObjectL.SetActive(false);
                _hudTargetObjectR.SetActive(false);
            }
            _hidden = true;
        }
    }

	/// <summary>
	/// The copy shares the original's parent and starts inactive if the original is inactive.
	/// </summary>
	GameObject CloneTarget()
	{
		if (_hudTargetObject == null)
			return null;
		
		GameObject go = Instantiate(_hudTargetObject);
		go.transform.parent = _hudTargetObject.transform.parent;
        if (!_hudTargetObject.activeSelf)
			go.SetActive(false);

		return go;
	}
	
	/// <summary>
	/// Enabling clones the target twice, finds each clone's caption, and moves the clones to the
	/// HudL and HudR layers. Disabling destroys both clones and clears the references. In points
	/// mode it does nothing.
	/// </summary>
	public void SetStereoModeTV(bool enabled) 
	{
		if (usePoints)
			return;
		if (enabled)
		{
			if (_hudTargetObject != null)
			{
				_hudTargetObjectL = CloneTarget();
				_hudTargetObjectR = CloneTarget();
				
				_hudTargetObjectL.name = _hudTargetObject.name + "L";
				_hudTargetObjectR.name = _hudTargetObject.name + "R";
				
				_captionTransformL = _hudTargetObjectL.transform.Find("caption");
				_captionTransformR = _hudTargetObjectR.transform.Find("caption");
				
				Utils.SetLayerRecursively(_hudTargetObjectL, LayerMask.NameToLayer("HudL"));
				Utils.SetLayerRecursively(_hudTargetObjectR, LayerMask.NameToLayer("HudR"));
			}
		}
		else
		{
			if (_hudTargetObject != null)
			{
				_captionTransformL = null;
				_captionTransformR = null;
				
				Object.Destroy(_hudTargetObjectL);
				_hudTargetObjectL = null;

				Object.Destroy(_hudTargetObjectR);
				_hudTargetObjectR = null;
			}
		}
	}

    /// <summary>
    /// Maps z from the range -1..1 onto near..far. For example, near 1 and far 101 give half 50 and
    /// addition 51. Then z 0 becomes 51, and z 1 becomes 101, clamped to 100 (far - near). Any
    /// negative z becomes -1.
    /// </summary>
    private Vector3 ConvertZ(Camera c, Vector3 v)
    {
        float near = c.nearClipPlane;
        float far = c.farClipPlane;

        float half = (far - near) * 0.5f;
        float addition = (far + near) * 0.5f;


        if (v.z < 0)
            v.z = -1;
        else
        {
            v.z = half * v.z + addition;
            if (v.z > (far - near))
                v.z = (far - near);
        }

        return v;
    }

	public Vector3 HudPosition
	{ 
		get { return _lastHudPosition; } 
	}

	/// <summary>
	/// Acts only when the state changes. Without points, the target, the caption and any stereo
	/// copies follow showTarget. In points mode, a change updates _hidden and sets the point's
	/// alpha to 0. FixUpdate writes the faded color again on later frames while the marker is not
	/// hidden.
	/// </summary>
	public void UpdateVisibility(bool showTarget)
	{
		if (_hudTargetObject != null)
		{
			if (!usePoints)
			{
				if (_hudTargetObject.activeSelf != showTarget)
				{
					_hudTargetObject.SetActive(showTarget);
					if (_caption)
						_caption.gameObject.SetActive(_hudTargetObject.activeSelf);
					
					if (_hudTargetObjectL)
					{
						_hudTargetObjectL.SetActive(_hudTargetObject.activeSelf);
						_hudTargetObjectR.SetActive(_hudTargetObject.activeSelf);
					}
				}
			}
			else if (_hidden == showTarget)
			{
				_hidden = !showTarget;
				Color c = _owner.TargetColor;
				c.a = 0;
				SolarSystem.Instance.pointsManager.hudPointsData.SetPointColor(_pointIndex, c);
			}
		}
	}

	float _captionFade = 0;
	TextMesh _caption;
	Transform _captionTransform;
	Material _captionMaterial;
	float _captionOffsetY;
	
	public void FixUpdate(float visibility)
	{
		if (_hudTargetObject != null && !_hidden)
		{
			{
				float v = visibility;
				
				float size = _owner.PlanetScreenSize;
				Color color = _owner.TargetColor;
			
				// The marker fades out once the planet's screen size reaches LOD[0]. The fade-in
				// step (4) is twice the fade-out step (2) per second of deltaTime.
				_hudFadeTarget = (size >= Planet.LOD[0]) ? 0 : 1;
	       		if (_hudFade != _hudFadeTarget)
				{
					float rise = (_hudFadeTarget == 1) ? 4 : 2;
					MathEx.go_to(ref _hudFade, _hudFadeTarget, rise * Time.deltaTime);
				}
	        	// Final alpha is visibility times the fade, e.g. 0.8 * 0.5 = 0.4.
	        	v = visibility * _hudFade;

				Color c = new Color(color.r, color.g, color.b, v);
				_hudTargetObject.GetComponent<Renderer>().material.color = c;
				
				if (_hudTargetObjectL)
				{
					_hudTargetObjectL.GetComponent<Renderer>().material.color = c;
					_hudTargetObjectR.GetComponent<Renderer>().material.color = c;
				}
				
				if (SolarSystem.Instance != null && SolarSystem.Instance.pointsManager != null && SolarSystem.Instance.pointsManager.hudPointsData != null) {

                    if (_pointIndex != -1)
                    {
                        SolarSystem.Instance.pointsManager.hudPointsData.SetPointColor(_pointIndex, c);
						SolarSystem.Instance.pointsManager.hudPointsData.SetPointPosition(_pointIndex, _owner.LastPosition);
                    }
				
					CameraManager cameraManager = SolarSystem.Instance.SolarCameraManager;
				
					_lastHudPosition = cameraManager.MainToScreen(_owner.LastPosition);
					
					_hudTargetObject.transform.localPosition = _lastHudPosition;
					
					if (_hudTargetObjectL)
					{
						// The limit is a squared distance of 4e16, i.e. 2e8 units from the origin.
						// Beyond it, both eye copies reuse the main screen position.
						if (cameraManager.Main.Left.transform.position.sqrMagnitude <= 40000f * 1000000f * 1000000f) {
						
							_hudTargetObjectL.transform.localPosition = cameraManager.LeftToScreen(_owner.LastPosition);
							_hudTargetObjectR.transform.localPosition = cameraManager.RightToScreen(_owner.LastPosition);
						
						} else {
							_hudTargetObjectL.transform.localPosition = _lastHudPosition;
							_hudTargetObjectR.transform.localPosition = _lastHudPosition;
						}

					}
				}
				
				if (_caption)
				{
					float f = visibility;
					Color cap = _owner.CaptionColor;
					// For the selected planet, the caption also hides when the planet is large
					// enough to hide the marker.
					if (_owner.Selected)
						f = Mathf.Min(_hudFadeTarget, f);
					
					if (!SolarSystem.Instance || !SolarSystem.Instance.IsPlanetMode)
						f = 0;
					
					MathEx.go_to(ref _captionFade, f, 2f * Time.deltaTime);
					_captionMaterial.color = new Color(cap.r, cap.g, cap.b, cap.a * _captionFade);
					
					float captionOffsetY = _captionOffsetY;
					
					if (_owner.LODIndex >= 0)
					{
						float h = Screen.height;
						if (SolarSystem.Instance)
						{
							CameraManager cameraManager = SolarSystem.Instance.SolarCameraManager;
							h = Mathf.Min(cameraManager.HudCameraPixelHeight, cameraManager.HudCameraPixelWidth);
						}

						// Pushes the caption below the planet's disk by half its screen height.
						// For example, size 0.2 on a 1000-pixel side gives -100, which wins over
						// an authored -30.
						captionOffsetY = Mathf.Min(-size * h / 2f, captionOffsetY);
					}
					
					_captionTransform.localPosition = Vector3.up * captionOffsetY;
					if (_captionTransformL)
					{
						_captionTransformL.localPosition = Vector3.up * captionOffsetY;
						_captionTransformR.localPosition = Vector3.up * captionOffsetY;
					}
				}
			}
		}
	}
	
}
