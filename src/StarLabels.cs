/*
 * Creates one label per star in PlanetLoader.StarInfos, then UpdateFix positions, fades and hides
 * them each frame around the currently selected star. The first UpdateFix call only caches the
 * SolarSystem and returns; later calls map each star's screen position into the labels camera's
 * depth range and set its active state. When the camera's distance from the origin changes by more
 * than 1%, SortStars reorders labels by camera distance, and the sorted order decides which labels
 * fade out behind nearer ones. HitTest picks the shown label nearest a click.
 */
using UnityEngine;
using System.Collections.Generic;

public class StarLabels : MonoBehaviour 
{
	public float InterfaceAlpha;
	public float timeForAnimation;
	public float animationSpeed;
	public float visibilityRadius;
	public float cameraSpeedLimit;
	public float alphaSpeedDown;
	public float alphaSpeedUp;
	public float alphaHideLimit;
	public List<StarLabel> _starLabels;
	public List<StarInfo> _starInfos; 
	/// <summary>
	/// Ascending breakpoints, in natural log of the star-camera distance, read by RemapToUnit4;
	/// below the first one UpdateFix can skip work when no label was visible last frame.
	/// </summary>
	private float[] _labelDistances = { 16.54f, 16.55f, 22.5f, 40f };
	
	private float   _lastZoomTime;
	private float   _lastCaptionUpdateTime;
	private float   _newCaptionUpdateTime;
	private float   _lastCaptionUpdateDistance;
	private Vector3 _oldCamPosition;
	private Vector3[] _screenPositions;
	/// <summary>
	/// The shColor alpha of this label is the shared fade value for every label except the
	/// reference star's.
	/// </summary>
	private int     _notSelectedStarIndex = 1;
	
	private List<Pair> _sortedStars;
	private SolarSystem _solarSystem;
	private bool _isAnyStarLabelVisible = true;
	
	private class Pair : System.IComparable<Pair>
	{
		public float Distance {get; private set;}
		public int Index {get; private set;}
		
		public Pair(float distance, int index)
		{	Distance = distance; Index = index; }
		/// <summary>
		/// Ties on distance fall back to index, so sorting gives a stable, repeatable order.
		/// </summary>
		int System.IComparable<Pair>.CompareTo(Pair other)
		{	return Distance != other.Distance ? Distance.CompareTo(other.Distance) : Index.CompareTo(other.Index); }
	}
	
	void Awake()
	{
		StarLabel labelSource = Resources.Load<GameObject>("_Labels/StarLabel").GetComponent<StarLabel>();
		
		_starInfos = PlanetLoader.StarInfos;
		
		_starLabels = new List<StarLabel>();
		
		foreach(StarInfo starInfo in _starInfos)
		{
			StarLabel starLabel = (StarLabel)Instantiate(labelSource);
			starLabel.name = starInfo.StarTag;
			starLabel.transform.parent = gameObject.transform;
			
			starLabel.Text = starInfo.Title;
            _starLabels.Add(starLabel);
		}
		_sortedStars = new List<Pair>();
		// Label 0 is the sun's; UpdateFix zeroes its alpha every frame while keeping this yellow.
		_starLabels[0].color = new Color(1f,1f,0f,1f);
		
		// Sized once, so the label count must not change after Awake.
		_screenPositions = new Vector3[NumLabels];
	}
	
	public int NumLabels {get {return _starLabels.Count;}}
	
	public void UpdateFix(float starCameraDistance, Camera mainCamera, Camera labelsCamera)
	{
		// Nothing is drawn until a SolarSystem exists; the call that finds it returns early.
		if(_solarSystem == null)
		{
			_solarSystem = (SolarSystem)(FindObjectOfType(typeof(SolarSystem)));
			return ;
		}
		float newStarCameraDistance = Mathf.Log(starCameraDistance);
		
		if (!_isAnyStarLabelVisible && newStarCameraDistance < _labelDistances[0]) return;
		
		Color sunColor = _starLabels[0].color;
		
		// Fades the shared alpha: InterfaceAlpha overrides it when not 1; otherwise a fast zoom
		// (log-distance change per second above cameraSpeedLimit) lowers it by
		// dtime*alphaSpeedDown, clamped at 0, and a still camera raises it, clamped at 1. Slow
		// zooms leave it unchanged.
		if(NumLabels > 1)
		{
			_newCaptionUpdateTime =  Time.time;
			float dtime = _newCaptionUpdateTime - _lastCaptionUpdateTime;
			float distChange = newStarCameraDistance - _lastCaptionUpdateDistance;
			_lastCaptionUpdateTime = _newCaptionUpdateTime;
			_lastCaptionUpdateDistance = newStarCameraDistance;
			
			Color color = _starLabels[_notSelectedStarIndex].shColor;

			if(InterfaceAlpha != 1.0f) color.a = InterfaceAlpha;
			else if(Mathf.Abs(distChange / dtime) > cameraSpeedLimit)
			{
				color.a = Mathf.Max(color.a - dtime*alphaSpeedDown, 0);
			}
			else if(distChange == 0)
			{
				color.a = Mathf.Min(color.a + dtime*alphaSpeedUp, 1);
			}
			_starLabels[_notSelectedStarIndex].shColor = color;
		}
		
		
		sunColor.a = 0.0f;
		_starLabels[0].color = sunColor;
		
		float alpha = RemapToUnit4(newStarCameraDistance, _labelDistances);
		
		Vector3 cameraPosition = mainCamera.transform.position;	

		Planet selectedPlanet = _solarSystem.SelectedPlanet;

		Vector3 starPosition = selectedPlanet.LastPosition;
        // The reference star is the selected planet if it is a star, otherwise star 0.
        int index = selectedPlanet.IsStar ? selectedPlanet.StarIndex : 0;
		
		Vector3 sunStarDiff = starPosition - cameraPosition;
		
		float sunStarLen = sunStarDiff.magnitude;
		
		Vector3 vDiff = new Vector3(sunStarDiff.y, -sunStarDiff.x, 0);
		vDiff /= vDiff.magnitude;
		
		float farClipPlane = labelsCamera.farClipPlane;
		float nearClipPlane = labelsCamera.nearClipPlane;

		float midClipPlane = 0.33333333f;
		// middepth lies a third of the way from near to far; depthDiff1 and depthDiff2 reach to
		// one unit inside each clip plane.
		float middepth = nearClipPlane + (farClipPlane - nearClipPlane) * midClipPlane;
		
		
		float depthDiff1 = middepth - nearClipPlane - 1f;
		float depthDiff2 = farClipPlane - middepth - 1f;
		
		_isAnyStarLabelVisible = false;
		for(int i=0; i < NumLabels; ++i)
		{
			Vector3 currentStarPosition = _starInfos[i].Position + _solarSystem.sun.LastPosition;
			Vector3 sunStarPosCurDiff = _starInfos[i].Position - _starInfos[index].Position;
		
		
			float projectionValue = Vector3.Dot(sunStarDiff, sunStarPosCurDiff) / sunStarLen;
			
			float projectedAlpha = (i != index) ? alpha : 0;
			// Dividing the projection by the offset length gives the cosine of the angle between
			// the star's offset and the view direction, in -1..1; the reference star gets 0.
			float planetProjectionValue = (i != index) ? projectionValue / sunStarPosCurDiff.magnitude : 0;
		
		    
			bool active = projectedAlpha != 0;
			Vector3 currentScreenStarPosition = new Vector3();

			if (active)
			{
                currentScreenStarPosition = mainCamera.WorldToScreenPoint(currentStarPosition);
			    _screenPositions[i] = currentScreenStarPosition;
			    _screenPositions[i].z = 0;
			}
			// A negative screen z means the star is behind the camera, so its label is
			// deactivated.
			active = active && currentScreenStarPosition.z >= 0;

			if (_starLabels[i].gameObject.activeSelf != active)
			    _starLabels[i].gameObject.SetActive(active);
			_isAnyStarLabelVisible |= active;

			// Maps the cosine to depth: with near 1 and far 100, middepth is 34, depthDiff2 is 65,
			// and a cosine of 0.5 gives 66.5; -1 gives 2.
			currentScreenStarPosition.z = middepth + (planetProjectionValue > 0 ? depthDiff2 : depthDiff1) * planetProjectionValue;
			if (_starLabels[i].Hide == 0)
			{
				// Fully hidden labels are pushed past the far plane so they are not drawn.
				currentScreenStarPosition.z = farClipPlane + 100;
			}

            //ignore if current and previous screen's labels are outside far clip plane
			if (currentScreenStarPosition.z > farClipPlane && _starLabels[i].transform.position.z > farClipPlane)
			{
				continue;
			}

			_starLabels[i].transform.position = labelsCamera.ScreenToWorldPoint(currentScreenStarPosition);
		}
		
        bool animateSorting = false;

        bool cameraSRMoved = false; // camera's rotation or scaling has significantly changed
	    Vector3 newCamPosition = mainCamera.transform.position;
	    // While _oldCamPosition is zero the ratio is infinite for any nonzero camera position, so
	    // the first such frame sorts.
	    if (Mathf.Abs(newCamPosition.magnitude/_oldCamPosition.magnitude-1) > 0.01f) 
	    { 
	        cameraSRMoved = true;
	        _oldCamPosition = newCamPosition;
	    }

	    cameraPosition = _oldCamPosition;
	    sunStarDiff = starPosition - cameraPosition;
		sunStarLen = sunStarDiff.magnitude;
		
	    // Movement resets _lastZoomTime; the first still frame records the time, and sorting
	    // animates for timeForAnimation seconds after it.
	    if (cameraSRMoved) 
		{
            SortStars(cameraPosition);    
            _lastZoomTime = 0;
		}
		else if (_lastZoomTime == 0)
		{
			_lastZoomTime = Time.time;
            animateSorting = true;
		}
		else
		{
            animateSorting = _lastZoomTime > 0 && (Time.time - _lastZoomTime < timeForAnimation);
		}

        Color shadowColor = _starLabels[_notSelectedStarIndex].shColor;
		for (int sortedId = 0; animateSorting && (sortedId < _sortedStars.Count); ++sortedId)
		{
			int id = _sortedStars[sortedId].Index;
			StarLabel starLabel = _starLabels[id];
			bool shouldHideShow = starLabel.gameObject.activeSelf;
			
			float deltaAlphaVal = 1; 
			float alphaVal = 1;
			// sunColor.a was zeroed above, so for the reference label curalpha is 0.
			float curalpha = (id != index) ? shadowColor.a : sunColor.a;
			
			if (curalpha < alphaHideLimit)
			{
				// Hides faster the lower the alpha: alphaHideLimit 0.2 and curalpha 0.1 give a
				// rate of -8; the tiny term avoids dividing by zero.
				deltaAlphaVal = -4 * (alphaHideLimit / (curalpha+1E-20f));
				alphaVal = 0;
				shouldHideShow = true;
			}
			else
			{
				// Hides the label if any nearer label, earlier in sorted order, lies within
				// visibilityRadius times the camera-to-reference distance.
				for (int i = 0; (id != index) && (i < sortedId) && (shouldHideShow != false); ++i)
				{
					int otherId = _sortedStars[i].Index;
					Vector3 currentSunStarPosCurDiff = _starInfos[id].Position - _starInfos[otherId].Position;
					float currentSunStarPosDiffMagnitude = currentSunStarPosCurDiff.magnitude;
					float ratio = currentSunStarPosDiffMagnitude / sunStarLen;
					if (ratio < visibilityRadius)
					{
						deltaAlphaVal = -1;
						alphaVal = 0;
					}
				}
				if (id != index)
				{
					int otherId = index;
					Vector3 currentSunStarPosCurDiff = _starInfos[id].Position - _starInfos[otherId].Position;
			        // middlePos is half the offset from the reference star, so the second test
			        // hides labels when the camera is close compared with that half offset.
			        Vector3 middlePos = (_starInfos[id].Position + _starInfos[otherId].Position)/2 - _starInfos[index].Position;

	                float currentSunStarPositionDiffdMagnitude = currentSunStarPosCurDiff.magnitude;
	                float middlePosMagnitude = middlePos.magnitude;

	                float currentSunStarRatio = currentSunStarPositionDiffdMagnitude/sunStarLen;
					float middleSunStarPlanetRatio = sunStarLen/middlePosMagnitude;

					if (currentSunStarRatio < visibilityRadius || middleSunStarPlanetRatio < visibilityRadius)
					{
						deltaAlphaVal = -1;
						alphaVal = 0;
					}
				}
			}
			if (shouldHideShow)
			{
				starLabel.Hide = starLabel.Hide + deltaAlphaVal*animationSpeed*Time.deltaTime;
				// Once Hide leaves 0..1 it snaps to the target, so Hide 0.95 stepping up by 0.1
				// becomes 1.
				if (Mathf.Abs(starLabel.Hide-0.5f) > 0.5f)
				{
					starLabel.Hide = alphaVal;
				}
			}
		}
	}
	
	/// <summary>
	/// Sorts by squared distance from the camera, which gives the same order as true distance.
	/// </summary>
	private void SortStars(Vector3 cameraPosition)
	{
        _sortedStars.Clear();
		for (int i = 0; i < NumLabels; ++i)
		{
			Vector3 currentStarPosition = _starInfos[i].Position + _solarSystem.sun.LastPosition;
			_sortedStars.Add(new Pair((currentStarPosition-cameraPosition).sqrMagnitude, i));
		}
		_sortedStars.Sort();       
	}
	
	/// <summary>
	/// Returns the index of the nearest active, not fully hidden label within an eighth of the
	/// screen size on each axis, or -1 if none is close enough.
	/// </summary>
	public int HitTest(Vector2 clickPosition, Camera camera)
	{
		int resultStarIndex = -1;
		float shortestDistanceSoFar = 10000000000.0f;
		
		for (int i = 0; i < _starLabels.Count; ++i)
		{
			StarLabel starLabel = _starLabels[i];
			
			if (starLabel.gameObject.activeInHierarchy && starLabel.Hide != 0)
			{
                Vector3 screenPosition = camera.WorldToScreenPoint(starLabel.gameObject.transform.position);				
				float dx = screenPosition.x - clickPosition.x;				
				float dy = screenPosition.y - clickPosition.y;
				
				if (Mathf.Abs(dx) < Screen.width/8 && Mathf.Abs(dy) < Screen.height/8)
				{
		        	float currentDistance = (dx*dx + dy*dy);
		        	if (currentDistance < shortestDistanceSoFar)
		        	{
		        		shortestDistanceSoFar = currentDistance;
		        		resultStarIndex = i;
		        	}				
				}
			}
		}
		return resultStarIndex;
		
	}	
	
	/// <summary>
	/// Returns 0 below vals[0], a quartic ramp from 0 to 1 up to vals[1], 1 up to vals[2], a linear
	/// fall to 0 at vals[3], then 0.
	/// </summary>
	private static float RemapToUnit4(float val, float[] vals)
	{
		float resAlpha;
		if(val < vals[0]) { resAlpha = 0; }
		else if(val >= vals[0] && val < vals[1]) 
		{
			resAlpha = (val - vals[0]) / (vals[1] - vals[0]);
			resAlpha = resAlpha * resAlpha * resAlpha * resAlpha;
		}
		else if(val >= vals[1] && val < vals[2]) { resAlpha = 1; }
		else if(val >= vals[2] && val < vals[3]) { resAlpha = (vals[3] - val) / (vals[3] - vals[2]); }
		else { resAlpha = 0; }
		return resAlpha;
	}

    public void OnDestroy()
	{
		// Dropping the reference makes a later UpdateFix search for a SolarSystem again.
		_solarSystem = null;
	}

	~StarLabels()
	{
	}
}
