using UnityEngine;

namespace Evrerel.Interface
{
	/// <summary>
	/// Base of the interface: a rect laid out in its parent Control's rect (the screen for a root Control),
	/// and the touches that MouseManager delivers to it. A Control that does not handle a click or a move
	/// passes it on to its parent Control, so a drag over a list's row scrolls the list.
	/// </summary>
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

		internal Rect screenRect;
		float shownAlpha = 1;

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

		internal Control ParentControl
		{
			get
			{
				for (Transform t = transform.parent; t != null; t = t.parent)
				{
					Control c = t.GetComponent<Control>();
					if (c != null)
						return c;
				}
				return null;
			}
		}

		public virtual void Awake()
		{
		}

		/// A root Control lays out itself and everything under it each frame.
		public virtual void Update()
		{
			if (ParentControl == null)
				Layout();
		}

		void OnEnable()
		{
			MouseManager.Register(this);
			OnEnableImplEvrerel();
		}

		void OnDisable()
		{
			MouseManager.Unregister(this);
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

		/// The component T on the child called name: a direct child, or at any depth when recursive.
		public T GetChild<T>(string name, bool recursive = true)
		{
			Transform child = recursive ? FindDeep(transform, name) : transform.Find(name);
			return child != null ? child.GetComponent<T>() : default(T);
		}

		static Transform FindDeep(Transform root, string name)
		{
			foreach (Transform child in root)
				if (child.name == name)
					return child;
			foreach (Transform child in root)
			{
				Transform found = FindDeep(child, name);
				if (found != null)
					return found;
			}
			return null;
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
			LayoutIn(new Rect(x, y, width, height), parent);
		}

		/// Takes the rect, moves the object to its centre (interface space: screen pixels from the screen's
		/// centre), shows its alpha times its parent's, then lays out the Controls under it.
		internal void LayoutIn(Rect rect, Control parent)
		{
			screenRect = rect;
			transform.position = new Vector3(rect.x + rect.width / 2 - Screen.width / 2, rect.y + rect.height / 2 - Screen.height / 2, transform.position.z);
			shownAlpha = alpha * (parent != null ? parent.shownAlpha : 1);
			Renderer r = GetComponent<Renderer>();
			if (r != null && r.sharedMaterial != null && r.sharedMaterial.color.a != shownAlpha)
			{
				Color c = r.material.color;
				c.a = shownAlpha;
				r.material.color = c;
			}
			OnLayout();
			LayoutChildren();
		}

		protected virtual void LayoutChildren()
		{
			LayoutUnder(transform);
		}

		void LayoutUnder(Transform t)
		{
			foreach (Transform child in t)
			{
				if (!child.gameObject.activeSelf)
					continue;
				Control c = child.GetComponent<Control>();
				if (c != null)
					c.Layout(this);
				else
					LayoutUnder(child);
			}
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
			if (ParentControl != null)
				ParentControl.OnClick(clickPos);
		}

		public virtual void OnEnd()
		{
		}

		public virtual void OnMove(Vector2 pos, Vector2 deltaPos)
		{
			if (ParentControl != null)
				ParentControl.OnMove(pos, deltaPos);
		}

		public virtual void OnMove2(Vector2[] pos, Vector2[] deltaPos)
		{
			if (ParentControl != null)
				ParentControl.OnMove2(pos, deltaPos);
		}

		public virtual void OnMoveRight(Vector2 pos, Vector2 delta)
		{
			if (ParentControl != null)
				ParentControl.OnMoveRight(pos, delta);
		}

		public virtual void OnSlide(Vector2 pos, Vector2 deltaPos, float deltaTime)
		{
			if (ParentControl != null)
				ParentControl.OnSlide(pos, deltaPos, deltaTime);
		}

		public virtual void OnWheel(float dy)
		{
			if (ParentControl != null)
				ParentControl.OnWheel(dy);
		}
	}
}
