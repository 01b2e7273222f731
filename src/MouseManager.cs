using System.Collections.Generic;
using System.Linq;
using Evrerel.Interface;
using UnityEngine;

/// <summary>
/// Turns the touches (the mouse on desktop) into the callbacks of the active Controls. A gesture runs from
/// the first finger down to the last one up and belongs to the topmost Control under the first finger: those
/// of the latest opened Panel there come before the Panels beneath, then the deepest in the hierarchy, and of
/// those the latest enabled; a list's rows count only inside the list.
/// A finger that stays within a few points of where it began makes a click; beyond that it moves; a second
/// finger makes the moves two-finger ones and the gesture is then neither a click nor a slide. A finger
/// still moving fast when it lifts makes a slide.
/// </summary>
public static class MouseManager
{
	const float ClickRadius = 8;
	const float SlideSpeed = 200;
	const float SlideWindow = 0.1f;

	static readonly List<Control> controls = new List<Control>();
	static Dictionary<int, Vector2> down = new Dictionary<int, Vector2>();
	static Control target;
	static Vector2 start;
	static bool moved;
	static bool multi;
	static Vector2 lastDelta;
	static float lastMoveTime;
	static Control rightTarget;
	static Vector2 rightPosition;

	internal static void Register(Control control)
	{
		if (!controls.Contains(control))
			controls.Add(control);
	}

	internal static void Unregister(Control control)
	{
		controls.Remove(control);
	}

	public static void UnregisterAll()
	{
		controls.Clear();
		down.Clear();
		target = rightTarget = null;
	}

	public static void Update()
	{
		bool desktop = Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer;
		Dictionary<int, Vector2> now = new Dictionary<int, Vector2>();
		if (desktop)
		{
			if (Input.GetMouseButton(0))
				now[0] = Input.mousePosition;
			UpdateWheelAndRight();
		}
		else
		{
			foreach (Touch touch in Input.touches.Where(t => t.phase != TouchPhase.Ended))
				now[touch.fingerId] = touch.position;
		}

		foreach (int id in now.Keys.Where(id => !down.ContainsKey(id)).OrderBy(id => id))
		{
			if (down.Count == 0 && target == null)
			{
				target = HitTest(now[id]);
				start = now[id];
				moved = multi = false;
				if (target != null)
					target.OnBegin(start);
			}
			else
				multi = true;
		}

		if (target)
			Move(now);

		if (now.Count == 0 && down.Count > 0)
		{
			Vector2 pos = down.Values.Last();
			if (target && !moved && !multi)
				target.OnClick(pos);
			else if (target && moved && !multi && Time.time - lastMoveTime <= SlideWindow
				&& lastDelta.magnitude / Time.deltaTime >= SlideSpeed * target.PixelScale)
				target.OnSlide(pos, lastDelta, Time.deltaTime);
			if (target)
				target.OnEnd();
			target = null;
		}
		down = now;
	}

	static void Move(Dictionary<int, Vector2> now)
	{
		int[] ids = now.Keys.Where(down.ContainsKey).OrderBy(id => id).ToArray();
		if (ids.Length >= 2)
		{
			Vector2[] pos = { now[ids[0]], now[ids[1]] };
			Vector2[] delta = { pos[0] - down[ids[0]], pos[1] - down[ids[1]] };
			multi = true;
			if (delta[0] != Vector2.zero || delta[1] != Vector2.zero)
				target.OnMove2(pos, delta);
		}
		else if (ids.Length == 1)
		{
			Vector2 pos = now[ids[0]];
			Vector2 delta = pos - down[ids[0]];
			if (!moved && !multi)
			{
				if ((pos - start).magnitude <= ClickRadius * target.PixelScale)
					return;
				moved = true;
				delta = pos - start;
			}
			if (delta == Vector2.zero)
				return;
			lastDelta = delta;
			lastMoveTime = Time.time;
			target.OnMove(pos, delta);
		}
	}

	static void UpdateWheelAndRight()
	{
		Vector2 mouse = Input.mousePosition;
		float wheel = Input.GetAxis("Mouse ScrollWheel");
		if (wheel != 0)
		{
			Control under = HitTest(mouse);
			if (under != null)
				under.OnWheel(wheel);
		}
		if (!Input.GetMouseButton(1))
			rightTarget = null;
		else if (rightTarget == null)
		{
			rightTarget = HitTest(mouse);
			rightPosition = mouse;
		}
		else if (mouse != rightPosition)
		{
			rightTarget.OnMoveRight(mouse, mouse - rightPosition);
			rightPosition = mouse;
		}
	}

	static Control HitTest(Vector2 pos)
	{
		Control best = null;
		int bestDepth = -1, bestPanel = -1;
		foreach (Control c in controls.ToArray())
		{
			if (!c || !c.MouseControl || !c.isActiveAndEnabled || !c.screenRect.Contains(pos))
				continue;
			int depth = 0, panel = -1;
			bool clipped = false;
			for (Transform t = c.transform; t != null && !clipped; t = t.parent, depth++)
			{
				ListControl list = t.GetComponent<ListControl>();
				clipped = list != null && !list.screenRect.Contains(pos);
				if (t.GetComponent<Panel>() != null)
					panel = controls.IndexOf(t.GetComponent<Panel>());
			}
			if (!clipped && (panel > bestPanel || panel == bestPanel && depth >= bestDepth))
			{
				best = c;
				bestDepth = depth;
				bestPanel = panel;
			}
		}
		return best;
	}
}
