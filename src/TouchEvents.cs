/*
 * Turns raw touches, and mouse input on desktop platforms, into gesture messages. These are sent
 * with SendMessageUpwards so any parent component may handle OnGestureMove, OnGestureSlide,
 * OnGestureMove2, OnGestureZoom or OnGestureSwirl. One finger reports a move each frame and is
 * tracked as a possible swipe, which is sent as a slide when it lifts. Two fingers go through
 * OnMove2, which sorts their motion into a drag, a pinch or a twist and keeps that kind for 0.2
 * seconds. With the mouse, the wheel zooms, a drag moves, and Left Alt or Left Control turn the
 * drag into a two-point gesture.
 */
using UnityEngine;

using Evrerel.Interface;

public class TouchEvents : MonoBehaviour
{
    /// <summary>
    /// Swipe state for one finger: the start point, the start time and the last accepted direction.
    /// The direction stays zero until a frame is fast and far enough.
    /// </summary>
    Vector2 swipeStart = Vector2.zero;
    bool isSwipping;
    Vector2 swipeDirection = Vector2.zero;
    double swipeStartTime;

    /// <summary>
    /// Message payload made of parallel arrays with one entry per finger or point.
    /// </summary>
    public struct MoveInfo
    {
        public Vector2[] positions;
        public Vector2[] deltaPositions;
        public float[] deltaTime;

        public MoveInfo(Vector2[] p, Vector2[] d, float[] deltaTime)
        {
            positions = p;
            deltaPositions = d;
            this.deltaTime = deltaTime;
        }

        public MoveInfo(Vector2 p, Vector2 d, float deltaTime)
        {
            positions = new Vector2[1] {p};
            deltaPositions = new Vector2[1] {d};
            this.deltaTime = new float[1] { deltaTime };
        }
    }

	/// <summary>
	/// The kind of the last two-finger message. Together with moveTime it locks that kind for 0.2
	/// seconds.
	/// </summary>
	enum MoveType {Zoom, Swirl, Move2};
    MoveType moveType;
    Vector2 lastMousePosition;
    float lastMousePositionTime;
    bool mouseOnMove;
	float moveTime;
    public float mouseWheelSensetivity = 10;
    void OnBegin(Vector2 pos)
    {
    }

    void OnClick(Vector2 pos)
    {
    }

    void OnEnd()
    {
    }

    static void OnSlide(Vector2 pos, Vector2 deltaPos, float deltaTime)
    {
    }

    static void OnSlide2(Vector2[] pos, Vector2[] speed)
    {
    }

    void LateUpdate()
    {
        if (Input.touchCount != 0)
        {
            int begin = 0, end = 0;
            foreach (var t in Input.touches)
            {
                if (t.phase == TouchPhase.Began)
                    begin++;
                if (t.phase == TouchPhase.Ended)
                    end++;
            }
            // When every touch began this frame, nothing is reported.
            if (begin == Input.touchCount)
            {
                // трехпалые касания и прочая балда
                return;
            }
            if (end == Input.touchCount)
            {
                if (Input.touchCount == 1)
                {
                    var pos = Input.GetTouch(0).position;
                    // клик или свайп
                    if (isSwipping && swipeDirection != Vector2.zero)
                    {
                        // A slide needs an accepted direction and a distance of more than a
                        // fortieth of the screen width in integer division, e.g. 27 pixels on a
                        // 1080-wide screen. It carries the total displacement and the time since
                        // the swipe started.
                        var diff = (pos - swipeStart);
                        var deltaTime = (float)(Time.time - swipeStartTime);
                        if (diff.magnitude > Screen.width / 40)
                        {
                            gameObject.SendMessageUpwards("OnGestureSlide", new MoveInfo(pos, diff, deltaTime), SendMessageOptions.DontRequireReceiver);
                        }
                    }
                    // Swipe state is cleared on every one-finger lift, whether or not a slide was
                    // sent.
                    isSwipping = false;
                    OnEnd();
                }
                if (Input.touchCount == 2)
                {
                    // масштабирование/вращение камеры
                    OnEnd();
                }
                return;
            }
            else
            {
                if (Input.touchCount == 1)
                {
                    Touch touch = Input.GetTouch(0);
                    if (touch.phase == TouchPhase.Moved)
                    {
                        // Every moved frame is sent as OnGestureMove, whatever the swipe state is.
                        gameObject.SendMessageUpwards("OnGestureMove", new MoveInfo(touch.position, touch.deltaPosition, touch.deltaTime), SendMessageOptions.DontRequireReceiver);
                    }

                    if (isSwipping == false)
                    {
                        isSwipping = true;
                        // The start is moved back by this frame's delta so that the first movement
                        // counts toward the distance.
                        swipeStart = touch.position - touch.deltaPosition;
                        swipeStartTime = Time.time;
                        swipeDirection = Vector2.zero;
                    }
                    else
                    {
                        float distance = Vector2.Distance(swipeStart, touch.position);
                        // Under that distance the touch can still be a tap, so the swipe stays
                        // open without being checked.
                        if (distance < Screen.width / 40)
                        {
                            // одиночное касание
                            return;
                        }
                        double elapsed = Time.time - swipeStartTime;
                        float averageSpeed = (float)(distance / elapsed);
                        // The average speed must reach a tenth of the screen width per second,
                        // e.g. 108 pixels per second on a 1080-wide screen, or the swipe is
                        // dropped.
                        if (averageSpeed < Screen.width / 10)
                        {
                            isSwipping = false;
                            return;
                        }
                        // The speed of this frame alone must also reach that threshold.
                        float speed = touch.deltaPosition.magnitude / touch.deltaTime;
                        if (speed < Screen.width / 10)
                        {
                            isSwipping = false;
                            return;
                        }

                        Vector2 swipeNext = (touch.position - swipeStart).normalized;
                        // The direction runs from the start to the current point. Once a direction
                        // is set, a turn of more than about 37° (dot below 0.8) ends the swipe.
                        if (swipeNext == Vector2.zero || (swipeDirection != Vector2.zero && Vector2.Dot(swipeDirection, swipeNext) < 0.8f))
                        {
                            // свайп прерван или сделан в противоположном направлении
                            isSwipping = false;
                            return;
                        }
                        // The stored direction is replaced each frame, so the next check compares
                        // against the latest direction, not the first one.
                        swipeDirection = swipeNext;
                    }
                    return;
                }
                else if (Input.touchCount == 2)
                {
                    Touch t0 = Input.GetTouch(0);
                    Touch t1 = Input.GetTouch(1);
                    // Reported when either finger moved; a finger that stayed still adds a zero
                    // delta.
                    if (t0.phase == TouchPhase.Moved || t1.phase == TouchPhase.Moved)
                    {
                       OnMove2(new Vector2[] { t0.position, t1.position }, new Vector2[] { t0.deltaPosition, t1.deltaPosition }, new float[] { t0.deltaTime, t1.deltaTime } );
                    }
                    return;
                }
            }
        }
        {
			{
				// для десктопа и отладки
				if (Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.Android)
				{
					// зум колесиком мышки

					if (Input.GetAxis("Mouse ScrollWheel") != 0.0f)
					{
						// The scroll axis is scaled by the sensitivity, e.g. 0.1 becomes a zoom of
						// 1.
						gameObject.SendMessageUpwards("OnGestureZoom", mouseWheelSensetivity * Input.GetAxis("Mouse ScrollWheel"), SendMessageOptions.DontRequireReceiver);
					}
					if (mouseOnMove)
					{
						Vector2 pos = Input.mousePosition;
						Vector2 delta = pos - lastMousePosition;
						float deltaTime = Time.time - lastMousePositionTime;

						if (Input.GetKey(KeyCode.LeftAlt))
						{
							// The second point sits one pixel to the right and gets the same
							// delta. Identical deltas make OnMove2 treat a moving mouse as a
							// two-finger drag.
							OnMove2 (new Vector2[] {pos, pos + Vector2.right }, new Vector2[] {delta,  delta}, new float[] {deltaTime, deltaTime});
						}
						else if (Input.GetKey(KeyCode.LeftControl))
						{
							// The second point is fixed at the screen centre with zero delta, so
							// dragging around the centre reads as a zoom or a swirl.
							OnMove2 (new Vector2[] { pos, new Vector2(Screen.width/2, Screen.height/2)  }, new Vector2[] {delta,  Vector2.zero}, new float[] {deltaTime, deltaTime});
						}
						else
						{
							gameObject.SendMessageUpwards("OnGestureMove", new MoveInfo(pos, delta, deltaTime), SendMessageOptions.DontRequireReceiver);
						}
						// Stored after each report, so the next delta and deltaTime cover only one
						// frame.
						lastMousePosition = Input.mousePosition;
						lastMousePositionTime = Time.time;
					}
					if (mouseOnMove == false && Input.GetMouseButton(0))
					{
						// The first frame with the button pressed only records the position and
						// time; movement is reported from the next frame.
						lastMousePosition = Input.mousePosition;
						lastMousePositionTime = Time.time;
						mouseOnMove = true;
					}
					// Releasing the button ends tracking; the next press again records a position
					// before any report.
					if (mouseOnMove == true && !Input.GetMouseButton(0))
					{
						mouseOnMove = false;
					}
				}
			}
        }
    }
    
    /// <summary>
    /// Sorts one frame of two-point motion. Because pos holds current positions and delta holds
    /// this frame's motion, oldPos is the current separation and newPos is the one a frame earlier.
    /// So oldMag is the current distance and newMag the previous one.
    /// </summary>
    void OnMove2(Vector2[] pos, Vector2[] delta, float[] deltaTime)
    {
		// рассчитать размер предыдущего и текущего вектора, вращение вектора на угол 
		Vector2 oldPos = pos[0]-pos[1];
		Vector2 newPos = oldPos - delta[0]+delta[1];
		float oldMag = oldPos.magnitude;
		float newMag = newPos.magnitude;
		oldPos /= oldMag;
		newPos /= newMag;
		// The cross product of the unit vectors is the sine of the angle between them. The result
		// is twice its arcsine, with the sign set for a turn from previous to current, e.g. a 30°
		// counterclockwise turn gives about 1.047.
		float rotate = 2.0f * Mathf.Asin( - (oldPos.x * newPos.y - oldPos.y * newPos.x));
		// deltaScale is the change in finger distance. deltaRotate turns the angle into an arc
		// length at the current distance, e.g. 0.05 at 200 pixels gives 10.
		float deltaScale = Mathf.Abs(oldMag - newMag);
		float deltaRotate = Mathf.Abs(rotate * oldMag);

		Vector2[] nd = new Vector2[] { delta[0].normalized, delta[1].normalized };
		float dotProd = Vector2.Dot(nd[0], nd[1]);
		float[] deltaMag = new float[] { delta[0].magnitude, delta[1].magnitude };
		// The speed difference is relative to finger 0's speed, and the small constant prevents
		// division by zero.
		float deltaMagDiff = Mathf.Abs(deltaMag[0] - deltaMag[1]) / (deltaMag[0] + 0.00001f);

		// A drag needs the finger directions within 60° of each other (dot above 0.5) and a speed
		// difference smaller than finger 0's speed.
		if ((dotProd > 0.5f) && (deltaMagDiff < 1.0f))
		{
			// Within 0.2 seconds of a message of another kind, this frame is dropped, so the
			// gesture kind does not flip back and forth.
			if ( ((Time.time - moveTime) < 0.2f) && (moveType != MoveType.Move2) ) {
				return;
			}
			moveTime = Time.time;
			moveType = MoveType.Move2;
			gameObject.SendMessageUpwards("OnGestureMove2", new MoveInfo(pos, delta, deltaTime), SendMessageOptions.DontRequireReceiver);
		}
		else if (deltaScale > 0.5f * deltaRotate)
		{
			// fingers distance changed too much. probably zooming.
			if ( ((Time.time - moveTime) < 0.2f) && (moveType != MoveType.Zoom) ) {
				return;
			}
			moveTime = Time.time;
			moveType = MoveType.Zoom;
			// The value is current minus previous distance, so spreading the fingers gives a
			// positive zoom. Zoom is tested before swirl and wins whenever both conditions hold,
			// e.g. when deltaScale equals deltaRotate.
			gameObject.SendMessageUpwards("OnGestureZoom", oldMag - newMag, SendMessageOptions.DontRequireReceiver);
		}
		else if (deltaRotate > 0.5f * deltaScale)
		{
            // позиция пальцем не от центра
			if ( ((Time.time - moveTime) < 0.2) && (moveType != MoveType.Swirl) ) {
				return;
			}
			moveTime = Time.time;
			moveType = MoveType.Swirl;
			// Reached only when twisting clearly outweighs pinching, e.g. deltaRotate 10 against
			// deltaScale 3.
			gameObject.SendMessageUpwards("OnGestureSwirl", rotate, SendMessageOptions.DontRequireReceiver);
		}
    }
}
