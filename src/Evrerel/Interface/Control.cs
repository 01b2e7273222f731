using UnityEngine;

namespace Evrerel.Interface
{
	public class Control : MonoBehaviour
	{
		public enum anchor
		{
			MIN_SIDE,
			MAX_SIDE,
			BOTH_SIDE,
			CENTER
		}

		public float alpha = 1;
		public anchor[] Anchor = { anchor.BOTH_SIDE, anchor.BOTH_SIDE };
		public Vector2 BorderMin;
		public Vector2 BorderMax;
		public Vector2 DesignSize;
		public bool mouseControl = true;

		Rect screenRect;

		public bool MouseControl
		{
			get { return mouseControl; }
			set { mouseControl = value; }
		}

		/// Screen pixels per design unit: 1 at 160 dpi.
		public float PixelScale
		{
			get { return global::Utils.PixelScale(0); }
		}

		/// The laid-out size in design units.
		public Vector2 size
		{
			get { return new Vector2(screenRect.width, screenRect.height) / PixelScale; }
		}

		public virtual void Awake()
		{
		}

		public virtual void Update()
		{
		}

		void OnEnable()
		{
			OnEnableImplEvrerel();
		}

		void OnDisable()
		{
			OnDisableImplEvrerel();
		}

		public virtual void OnEnableImplEvrerel()
		{
		}

		public virtual void OnDisableImplEvrerel()
		{
		}

		public void SetActive(bool active)
		{
			gameObject.SetActive(active);
		}

		/// Places the control in its parent's rect (the screen when there is none): along each axis,
		/// BOTH_SIDE stretches between the borders, the other anchors keep DesignSize.
		public void Layout(Control parent = null)
		{
			Rect area = parent != null ? parent.screenRect : new Rect(0, 0, Screen.width, Screen.height);
			float scale = PixelScale;
			float x, y, width, height;
			Place(Anchor[0], area.x, area.width, BorderMin.x * scale, BorderMax.x * scale, DesignSize.x * scale, out x, out width);
			Place(Anchor[1], area.y, area.height, BorderMin.y * scale, BorderMax.y * scale, DesignSize.y * scale, out y, out height);
			screenRect = new Rect(x, y, width, height);
			OnLayout();
		}

		static void Place(anchor side, float start, float length, float min, float max, float design, out float position, out float extent)
		{
			extent = design;
			switch (side)
			{
				case anchor.MIN_SIDE:
					position = start + min;
					break;
				case anchor.MAX_SIDE:
					position = start + length - max - design;
					break;
				case anchor.CENTER:
					position = start + (length - design) / 2 + min - max;
					break;
				default:
					position = start + min;
					extent = length - min - max;
					break;
			}
		}

		public virtual void OnLayout()
		{
		}

		public virtual void OnBegin(Vector2 pos)
		{
		}

		public virtual void OnClick(Vector2 clickPos)
		{
		}

		public virtual void OnEnd()
		{
		}

		public virtual void OnMove(Vector2 pos, Vector2 deltaPos)
		{
		}

		public virtual void OnMove2(Vector2[] pos, Vector2[] deltaPos)
		{
		}

		public virtual void OnMoveRight(Vector2 pos, Vector2 delta)
		{
		}

		public virtual void OnSlide(Vector2 pos, Vector2 deltaPos, float deltaTime)
		{
		}

		public virtual void OnWheel(float dy)
		{
		}
	}
}
