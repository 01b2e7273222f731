/*
 * Draggable horizontal slider. A child button is placed along a ruler centred on the control, and
 * its x is interpolated between -_rulerWidth and +_rulerWidth by _progress. Dragging (OnMove) sets
 * progress at once from a camera raycast. A tap without movement only sets a target, which Update
 * then eases toward using speed * Time.deltaTime as the step. Setting Progress through the
 * property jumps straight there, and OnUserAction is raised when a touch begins.
 */
using UnityEngine;
using Evrerel;

public class MovieSlider : Evrerel.Interface.Control 
{
	public delegate void OnUserActionDelegate(MovieSlider slider);
	public OnUserActionDelegate OnUserAction;
	
	public float speed;
	
	public Camera interfaceCamera;
		
	public float RulerInset = 32;
	Transform _buttonTransform;
	Evrerel.Interface.Button _buttonScript;
	float _rulerWidth;
	float _progress;
	float _targetProgress;
	
	Vector3 _clickPos;
	bool _moved;
	
	public void SetTargetProgress(float progress)
	{
		_targetProgress = progress;
	}
	
	public float Progress
	{
		get {return _progress;}
		set 
		{ 
			_progress = _targetProgress = Mathf.Clamp01(value);
			UpdatePosition();
		}
	}

	// Use this for initialization
	public override void Awake () 
	{
		base.Awake();
		
		_buttonTransform = transform.Find("MovieSliderButton");
		_buttonScript = _buttonTransform.GetComponent<Evrerel.Interface.Button>();
		
		_buttonTransform.transform.localPosition = new Vector3(0, _buttonTransform.transform.localPosition.y, _buttonTransform.transform.localPosition.z);
		
		// Half the collider's world width minus the inset, so progress 0..1 spans 2 * _rulerWidth;
		// for example, extents 132 and inset 32 give a ruler of -100..100.
		_rulerWidth = GetComponent<Collider>().bounds.extents.x - RulerInset;
		
		UpdatePosition();
	}
	
	void UpdatePosition()
	{
		Vector3 local = _buttonTransform.transform.localPosition;
		local.x = Mathf.Lerp(-_rulerWidth, _rulerWidth, _progress);
		_buttonTransform.transform.localPosition = local;		
	}
	
	void Update()
	{
		// Nothing to animate once the target is reached; a speed of zero or less snaps straight to
		// the target.
		if(_targetProgress == _progress)
		{
			return;
		}
		if(speed <= 0.0)
		{
			_progress = _targetProgress;
		}
		else
		{
			Evrerel.MathLib.MathEx.go_to(ref _progress, _targetProgress, speed * Time.deltaTime);
		}
		UpdatePosition();
	}

	
	float ProgressAtHitPoint(Vector2 pos)
	{
		Ray ray = interfaceCamera.ScreenPointToRay(new Vector3(pos.x, pos.y, 0));
		RaycastHit hit = new RaycastHit();
		if(GetComponent<Collider>().Raycast(ray, out hit, 10000000000.0f))
		{
			// Maps the world hit x, taken relative to the slider centre, onto 0..1; with
			// _rulerWidth 100, a hit 50 to the right of centre gives (50 + 100) / 200 = 0.75.
			// Clamp01 keeps real hits from ever equalling the -1 miss value.
			return Mathf.Clamp01((hit.point.x - transform.position.x + _rulerWidth) / (_rulerWidth * 2));
		}
		return -1;
	}
	
	public override void OnBegin(Vector2 pos)
	{
		_clickPos = pos;
		_buttonScript.OnBegin(pos);

		if(OnUserAction != null)
		{
			OnUserAction(this);
		}
	}
	
	public override void OnMove(Vector2 pos, Vector2 deltaPos)
	{
		_moved = true;
		float progressAtHit = ProgressAtHitPoint(pos);
		if(progressAtHit != -1)
		{
			_targetProgress = _progress = progressAtHit;
			UpdatePosition();
		}
	}
	
	public override void OnEnd()
	{
		_buttonScript.OnEnd();
		// A tap with no drag animates toward the tapped spot instead of jumping there.
		if(!_moved)
		{
			float progressAtHit = ProgressAtHitPoint(_clickPos);
			if(progressAtHit != -1)
			{
				SetTargetProgress(progressAtHit);
			}
			
		}
		
		_moved = false;
	}
		

}
