/*
 * Builds and maintains a cached polyline of a body's orbit around the current Julian date for a
 * GLLine renderer, sampling positions through a SplineD that in turn calls the body's IBodyMath.
 * Uniform orbits use a fixed grid of OrbitPeriod/SEGMENTS steps in an 800-slot buffer whose valid
 * span is extended or shifted as the date moves. Irregular orbits use an adaptive per-period date
 * pattern repeated across a three-period cache, part of which is reused on each shift.
 * CalculateOrbitData refreshes the data and UpdateOrbitRenderer then sets the drawn range and
 * colors. UpdateOrbitVisibility fades the orbit out while simulated time runs faster than one
 * orbit per second.
 */
using UnityEngine;

using Evrerel;
using Evrerel.MathLib;
using Evrerel.Astronomy;

public class PlanetTrajectory
{
  public GLLine OrbitRenderer;

  /// <summary>
  /// Caps the spline step, in days, for irregular orbits whose period exceeds it; shorter irregular
  /// orbits use a sixteenth of their period.
  /// </summary>
  private const double MAX_ORBIT_PERIOD = 365250.0;

  public int SEGMENTS = 256; // order of 2, drawing step
  /// <summary>
  /// Uniform mode: length of _orbitData. Irregular mode: after PrepareBaseJD, the number of grid
  /// dates per orbit period, which is a third of the cache length.
  /// </summary>
  private int _bufferLength = 800;

  private IBodyMath _objectMath;
  private SplineD spline;
  private Vector3[] _orbitData;
  /// <summary>
  /// Positions taken out of the head and tail slots when those slots are overwritten with the exact
  /// current position; they are put back at the start of the next recompute, so the cache stays a
  /// pure grid sample.
  /// </summary>
  private Vector3 _realHead;
  private Vector3 _realTail;
  private Vector3 _realNear;
  private long _indexTail; // hard data (sgp4), index 0 of array
  private long _indexHead; // hard data (sgp4), index 255 in 512
  /// <summary>
  /// Uniform mode only: the grid index held by _orbitData[0], counted in units of _orbitDrawStep
  /// from JD 0.
  /// </summary>
  private long _orbitStart;

  /// <summary>
  /// In uniform mode these are the first slot and the count of valid cached positions, so slots
  /// [_orbitB0, _orbitB0 + _orbitBC) hold spline values.
  /// </summary>
  private long _orbitB0; // soft data(for spline), index 0 of array
  private long _orbitBC; // soft data(for spline), index 255 in 512
  private double _orbitDrawStep;
  private string _objectName;
  public float OrbitAlphaInv {
    get { return _orbitAlphaInv; }
  }
  /// <summary>
  /// Orbit visibility, from 0 (hidden) to 1 (fully shown), moved by UpdateOrbitVisibility.
  /// </summary>
  private float _orbitAlphaInv = 1f;
  /// <summary>
  /// -1 while fading out, 1 while fading in, 0 when steady.
  /// </summary>
  private int _orbitAlphaInvDir = 0;
  /// <summary>
  /// Irregular mode: fractions of one period, starting at 0, at which the orbit is sampled; the
  /// same pattern repeats in every period.
  /// </summary>
  private double[] jdBase;
  /// <summary>
  /// Ascending absolute Julian dates of the cached points, parallel to _orbitData.
  /// </summary>
  private double[] jdData;

  private ColorByte[] colors;

  private int lastDataIndex;

  private long _borderLeft;
  private long _borderRight;

  public Vector3D Normal {
    get;
    private set;
  }

  private bool _firstCall = true;

  private bool _hasUniformOrbit = true;
  // Get a _orbitData structure ready to use, call it before use any other public routine
  // for relatively fast and reliableorbit data - small regular orbits i.e PE, MO, LU, JU, SA, UR, NJ, PL
  // for irregular and bigger orbits we recalculate orbit accurately and slower
  public PlanetTrajectory(string name, IBodyMath t, bool simpleOrbit) {
    _objectName = name;
    _hasUniformOrbit = simpleOrbit;

    if (_hasUniformOrbit) {
      SEGMENTS = 256;
      _bufferLength = 800;
      _orbitData = new Vector3[_bufferLength];
    } else {
      // _orbitData stays unallocated here; CalculateOrbitDataDetailed allocates it and recomputes
      // _bufferLength on the first call.
      SEGMENTS = 256;
      _bufferLength = 3 * SEGMENTS;
    }

    SetBodyMath(t);
  }

  public IBodyMath ObjectMath {
    get { return _objectMath; }
    set {
      _objectMath = value;
      // _orbitDrawStep is derived only here, from the period at the current NowJD; for example,
      // 365.25 days / 256 gives about 1.43 days per grid step.
      _orbitDrawStep = OrbitPeriod / SEGMENTS;
    }
  }

  public void SetBodyMath(IBodyMath t) {
    ObjectMath = t;
    Recalculate();
  }

  public void Recalculate() {
    // Drops all cached state, so the next CalculateOrbitData rebuilds from scratch; the new spline
    // samples the body through GetOriginalPosition.
    _firstCall = true;
    _indexTail = 0;
    _indexHead = 0;

    _orbitStart = 0;
    _orbitB0 = 0;
    _orbitBC = 0;

    spline = new SplineD();
    spline.CalcVal = this.GetOriginalPosition;
    spline.GetName = () => _objectName;

    spline.Regular = _hasUniformOrbit;
    SetAccuracy(1.0);
    spline.SetHashLimit(3000);
  }

  private double _accuracy;

  public void SetAccuracy(double value) {
    _accuracy = value;
    // Example: a 1000-day irregular orbit at accuracy 1 gets a 62.5-day step, while an 800000-day
    // orbit gets 365250 days.
    double period = OrbitPeriod;
    // To save memory during rebuilding big objects,
    // we reduce accuracy for big orbit objects
    if (_hasUniformOrbit)
      spline.Step = period / 16;
    else
      spline.Step =
        _accuracy 
          * (period <= MAX_ORBIT_PERIOD ? period / 16 : MAX_ORBIT_PERIOD);
    spline.SetEpsilon(0.001 * _accuracy);
  }

  private static double JDSTART = 2451545.0;

  private static ColorByte[] _staticColors = CreateStaticColors();

  /// <summary>
  /// Builds the 768-entry color table shared by uniform orbits: 256 opaque entries, then 256 whose
  /// alpha argument rises linearly from 0 to 1, then 256 opaque. UpdateOrbitRenderer slides
  /// colors_start over this table.
  /// </summary>
  private static ColorByte[] CreateStaticColors() {
    int SEGMENTS = 256;
    ColorByte[] arr = new ColorByte[3 * SEGMENTS];

    for (int i = 0; i != SEGMENTS; ++i) {
      arr[i] = new ColorByte(1, 1, 1, 1);
    }
    for (int i = 0; i != SEGMENTS; i++) {
      float f = (float)i / ((float)SEGMENTS - 1); 
      arr[SEGMENTS + i] = new ColorByte(1, 1, 1, f);
    }
    for (int i = 0; i != SEGMENTS; ++i) {
      arr[2*SEGMENTS + i] = new ColorByte(1, 1, 1, 1);
    }
    return arr;
  }

  // FindJDBorders returns jd (left, right) borders.
  // it uses bisection to find it with assumption
  // that jdArray is an ordered set of doubles
  private void FindJDBorders(double jd, out int left, out int right) {
    // Outside the cache it returns (-1, 0) before jdData[0] and (n-1, n) past the end. Inside, it
    // bisects; with jdData {10, 20, 30}, jd 25 gives (1, 2), and jd 20 gives (1, 1) because an
    // exact hit sets left to right.
    int right_border = jdData.Length;
    if (jd < jdData[0]) {
      left = -1;
      right = 0;
      return;
    }
    if (jd > jdData[right_border - 1]) {
      left = right_border - 1;
      right = right_border;
      return;
    }

    left = 0;
    right = right_border - 1;
    while (((right - left) > 1) ) {
      int m = left + (right - left) / 2;
      if (jdData[m] < jd) {
        left = m;
      } else {
        right = m;
      }
    }
    if (jdData[right] == jd) {
      left = right;
    }
  }

  private int GetJDLeftBorder(double jd) {
    int left, right;
    FindJDBorders(jd, out left, out right);
    return left;
  }

  private int GetJDRightBorder(double jd) {
    int left, right;
    // Returns 0 when jd precedes the cache and jdData.Length when jd follows it.
    FindJDBorders(jd, out left, out right);
    return right;
  }

  private void PrepareSimpleNextPoint(Vector3D curPos, 
                                      double curJD, double stepJD,
                                      out Vector3D newPos, out double newJD)


  {
    // Halves the step until the chord midpoint between curPos and the point one step ahead lies
    // within 0.5% of the spline value at the half step, relative to that value's magnitude. It
    // then returns that half-step point, so each returned step is at most half of stepJD.
    Vector3D c0 = curPos;
    Vector3D c1 = spline.GetValue(curJD + stepJD);
    Vector3D mPos = spline.GetValue(curJD + stepJD/2);

    double eps;
    do {
      Vector3D c2 = (c0 + c1) / 2;
      var diff = (c2 - mPos);
      // The 1e-5 keeps the ratio finite when the midpoint position is at the origin.
      eps = diff.magnitude / (mPos.magnitude + 1e-5);
      c1 = mPos;

      stepJD /= 2;
      if (eps < 5e-3) {
        newPos = c1;
        newJD = curJD + stepJD;
        return;
      }
      mPos = spline.GetValue(curJD + stepJD/2);
    } while (true);
  }

  // Simply arrange progression of dates, 
  // so that distance between adjacient dates
  // is smaller or equal to the estimated distance between 
  // corresponding positions of an object
  static double[] jdtmp = new double[1000];

  private void PrepareBaseJD() {
    // Walks one period from JDSTART with adaptive steps that start at OrbitPeriod/32, so each step
    // is at most a sixty-fourth of the period and curved stretches are sampled more densely. The
    // date past JDSTART + OrbitPeriod and the one before it are dropped, leaving i - 1 fractions
    // in [0, 1). jdtmp is static, shared by every instance, and holds 1000 dates.
    int i = 0;

    double startJD = JDSTART;
    double endJD = startJD + OrbitPeriod;
    Vector3D p0, p1;
    double stepJD = OrbitPeriod / 32;

    p0 = spline.GetValue(startJD);
    jdtmp[0] = startJD;
    while (true ) {
      ++i;
      PrepareSimpleNextPoint(p0, jdtmp[i-1], stepJD, out p1, out jdtmp[i]);
      if (jdtmp[i] > endJD)
        break;
      p0 = p1;
    }
    _bufferLength = i - 1;
    jdBase = new double[_bufferLength];
    for (int l = 0; l < _bufferLength; ++l)
      jdBase[l] = (jdtmp[l] - startJD) / OrbitPeriod;
  }

  // FindDispInJDBase returns index of the minimum approximation
  // for a jd value on a interval [jdBase[0], jdBase[n-1])
  private int FindDispInJDBase(double disp) {
    // Linear scan returning the last index whose fraction is at most disp. With jdBase {0, 0.1,
    // 0.25}, disp 0.2 returns 1; a disp past every entry returns _bufferLength - 1, and one below
    // 0 returns -1.
    int index = 0;
    for ( ; index < _bufferLength; ++index) {
      if (disp < jdBase[index]) {
        break;
      }
    }
    index--;

    return index;
  }

  private int FindAccDispInJDBase(double disp) {
    // Exact lookup within 1e-6, for dates already on the grid; it returns _bufferLength when
    // nothing matches.
    int index = 0;
    for ( ; index < _bufferLength; ++index) {
      if (System.Math.Abs(disp - jdBase[index]) < 1e-6)
        break;
    }

    return index;
  }

  // [index1;index2] is an interval to be fulfilled with data
  private void RecalcOrbitData(int index1, int index2, long period, int step) {
    // Writes the grid dates (period + jdBase[step]) * OrbitPeriod + JDSTART and their spline
    // positions into consecutive slots. Step wraps to 0 and the period advances after the last
    // fraction, so every cached date follows the same pattern anchored at JDSTART. Example: with
    // _bufferLength 100, step 99 of period 3 is followed by step 0 of period 4.
    for (int jdIndex = index1; jdIndex <= index2; ++jdIndex) {
      if (step == _bufferLength) {
        step = 0;
        ++period;
      }

      if (step >= jdBase.Length || step < 0) {
        Debug.Log("Shit happens again: " + step + " " + jdBase.Length);
      }

      jdData[jdIndex] = (period + jdBase[step]) * OrbitPeriod + JDSTART;
      _orbitData[jdIndex] = spline.GetValue(jdData[jdIndex]);
      ++step;
    }
  }

  private void RecalcOrbitData(double jd1, double jd2, double jd) {
    // Only jd1 is used: the whole cache is refilled from the grid date at or before it. Example:
    // OrbitPeriod 100 and jd1 = JDSTART + 250 give period 2 and fraction 0.5.
    jd1 -= JDSTART;
    jd2 -= JDSTART;
    long leftPeriod = (long)System.Math.Floor(jd1 / OrbitPeriod);
    double leftDisp = (jd1 - leftPeriod * OrbitPeriod) / OrbitPeriod;
    int leftStep = FindDispInJDBase(leftDisp);

    RecalcOrbitData(0, jdData.Length - 1, leftPeriod, leftStep);
  }

  private void RecalcColors(int b, int e) {
    if (_firstCall)
      return;

    // Alpha falls with age behind the head date jdData[e]: 255 at the head and 0 one period back,
    // so a point half a period older gets 127. Nothing is done on the first call.
    long startHeadIndex = _indexHead;

    // During a fade, startHeadIndex sits behind the head by _orbitAlphaInv, or by its complement
    // when SliderSpeed is not positive, times one period's worth of slots. Slots on one side of it
    // are forced opaque.
    if (_orbitAlphaInvDir != 0) {
      if (TimeMachineManager.SliderSpeed > 0) {
        startHeadIndex = _indexHead - (int)(_orbitAlphaInv * _bufferLength);
      }
      else {
        startHeadIndex = _indexHead - (int)((1f - _orbitAlphaInv) * _bufferLength);
      }
    }

    for (int i = e; i >= b; --i) {
      double diffJD = jdData[e] - jdData[i];
      byte alpha = (byte)(Mathf.Clamp01((float)(1 - diffJD / OrbitPeriod)) * 255);
      if (_orbitAlphaInvDir == -1) {
        if (TimeMachineManager.SliderSpeed > 0) {
          if (i <= startHeadIndex) {
            alpha = 255;
          }
        }
        else {
          if (i >= startHeadIndex) {
            alpha = 255;
          }
        }
      } 
      else if (_orbitAlphaInvDir == 1) {
        if (i > startHeadIndex)
          alpha = 255;
      }
      colors[i].a = alpha;
    }
  }

  private long DistanceBetween(long p1, int s1, long p2, int s2) {
    // Counts grid steps between two (period, step) positions, with _bufferLength steps per period:
    // for _bufferLength 100, going from (3, 90) to (4, 10) is 100 - 80 = 20.
    long d = 0;
    d += (p2 - p1) * _bufferLength;
    d += (s2 - s1);
    return d;
  }

  // recalculates period and step to match jd
  private void CalculateStepAndPeriod(double jd, out long period, out int step) {
    // jdBase represents points on unit interval, but is base for all
    double d = (jd - JDSTART) / OrbitPeriod;
    // If floor rounding leaves the fraction above the last jdBase entry, the date belongs to the
    // next period, so the period is incremented and the fraction recomputed. jd is expected to be
    // a grid date, so the exact lookup finds it.
    period = (long)System.Math.Floor(d);

    double disp = 0;
    while (true) {
      disp = (jd - JDSTART - period * OrbitPeriod) / OrbitPeriod;
      if (disp > jdBase[jdBase.Length - 1] + 1e-8) {
        disp--;
        period++;
      } else {
        step = FindAccDispInJDBase(disp);
        if (step < 0 || step >= _bufferLength) {
          Debug.Log("Shit happens 2: " + disp);
        }
        break;
      }
    }
  }   

  private void CalculateOrbitDataDetailed(double jd) {
    // The cache spans numSegments periods behind jd and one period ahead: three periods of
    // _bufferLength slots each.
    int numSegments = 2; // in number of planet orbits
    if (_firstCall) {
      PrepareBaseJD();

      jdData = new double[3 * _bufferLength]; // -1 year; point of view; +1 year
      _orbitData = new Vector3[3 * _bufferLength];
      colors = new ColorByte[3 * _bufferLength];
      for (int i = 0; i != colors.Length; ++i)
        colors[i] = new ColorByte(Color.white);

      // fill backward and forward
      RecalcOrbitData(jd - numSegments*OrbitPeriod
                      , jd + OrbitPeriod, jd);

      _indexHead = GetJDRightBorder(jd);
      _indexTail = GetJDRightBorder(jd - OrbitPeriod);
    } else {
      // Restores the positions displaced at the end of the previous call before any data is reused
      // or copied.
      _orbitData[_indexHead] = _realHead;
      _orbitData[_indexTail] = _realTail;

      // determine [jd-ORBIT_PERIOD; jd] positions
      if ((jd - OrbitPeriod >= jdData[0]) && (jd <= jdData[jdData.Length-1])) {
        // jd belongs to current cache
        _indexHead = GetJDRightBorder(jd);
        _indexTail = GetJDRightBorder(jdData[_indexHead] - OrbitPeriod);
      } else {
        // forward-backward recalc
        int backLeft, backRight;
        // Locates both ends of the wanted window [jd - 2P, jd + P] in the current cache. A
        // forwardLeft of -1 means the window ends before the cache; a backRight of jdData.Length
        // means it starts after it.
        FindJDBorders(jd - numSegments*OrbitPeriod, out backLeft, out backRight);
        int forwardLeft, forwardRight;
        FindJDBorders(jd + OrbitPeriod, out forwardLeft, out forwardRight);
        if ((forwardLeft == -1) || (backRight == jdData.Length)) {
          // jd range does not intersect with cache
          RecalcOrbitData(jd - numSegments*OrbitPeriod, jd + OrbitPeriod,
                          jd);
        } else {
          // jd range intersects with cache
          // left index of known data
          int l = System.Math.Max(0, backLeft);

          // right index of known data
          int r = System.Math.Min(jdData.Length - 1, forwardRight);

          // Cached dates l..r sit on the same grid as the new window, so old slot l moves to slot
          // lDist, the step count from the window's first grid date to jdData[l]. Moving back in
          // time gives l = 0 and lDist equal to the number of new front slots. Moving forward,
          // jdData[l] is the grid date at or before the window start, so lDist is 0.
          double lJD = jd - numSegments*OrbitPeriod;
          double lKnownJD = jdData[l];
          double rJD = jdData[r];

          long lperiod, rperiod;
          int lstep, rstep;
          double lDisp =
            (lJD - JDSTART -
                System.Math.Floor((lJD - JDSTART) / OrbitPeriod) * OrbitPeriod) /
              OrbitPeriod;
          int lModStep = FindDispInJDBase(lDisp);

          CalculateStepAndPeriod(lKnownJD, out lperiod, out lstep);
          CalculateStepAndPeriod(rJD, out rperiod, out rstep);

          long lDist = DistanceBetween((long)System.Math.Floor((lJD - JDSTART) / OrbitPeriod), lModStep,
                                       lperiod, lstep);
          long rDist = DistanceBetween(lperiod, lstep, rperiod, rstep) + 1;

          if (rDist != (r - l + 1))
            Debug.Log("Shit happens 1");

          // Slots before cachedShift are refilled from the window's first grid date; slots from
          // lDist + rDist onward continue from the grid step after jdData[r].
          long leftData = 0;
          long cachedShift = lDist;
          long rightData = lDist + rDist;

          // The copy length is clipped so a backward shift cannot write past the end; Array.Copy
          // preserves the data when source and destination overlap.
          long numLeftData = System.Math.Min(jdData.Length - cachedShift, rDist);

          // copy known data 
          System.Array.Copy(_orbitData, l, _orbitData, cachedShift, numLeftData);
          System.Array.Copy(jdData, l, jdData, cachedShift, numLeftData);

          // recalculate unknowns
          RecalcOrbitData((int)leftData, (int)(cachedShift - 1),
                          (int)System.Math.Floor((lJD - JDSTART) / OrbitPeriod), lModStep);
          RecalcOrbitData((int)rightData, (int)(jdData.Length - 1),
                          rperiod, rstep+1);

          _indexHead = GetJDRightBorder(jd);
          _indexTail = GetJDRightBorder(jdData[_indexHead] - OrbitPeriod);

          if ((_indexHead < 0) || _indexHead >= jdData.Length) {
            Debug.Log("Great shit happened");
          }
        }
      }
    }

    // Saves the grid positions at head and tail, then writes the exact position at jd into both,
    // so the drawn line begins and ends on the body.
    _realHead = _orbitData[_indexHead];
    _realTail = _orbitData[_indexTail];

    _orbitData[_indexHead] = _orbitData[_indexTail] = spline.GetValue(jd);
  }

  private void CalculateOrbitDataStandart(double jd) {
    // Uniform grid index k stands for date k * _orbitDrawStep from JD 0, and the drawn orbit is
    // the 256 grid points ending at floor(jd / step). Example: a 256-day period gives a 1-day
    // step, and jd 1000.5 draws indices 745 to 1000.
    long jdCacheIndex = (long)System.Math.Floor(jd / _orbitDrawStep);

    long startIndex = jdCacheIndex - SEGMENTS + 1; // start of the orbit
    long fromRebuildCache = startIndex - _orbitStart;
    long toRebuildCache = jdCacheIndex - _orbitStart;

    // restore real coordinates
    _orbitData[_indexTail] = _realTail;
    _orbitData[_indexHead] = _realHead;

    // check whether the whole orbit is in cache
    if (fromRebuildCache < 0 || toRebuildCache >= _bufferLength) {
      // cache miss, we need to refill cache up to _bufferLength period

      long cache_b0 = _orbitStart;
      // On a miss the buffer is re-anchored so the orbit's first point lands at slot (800 - 256) /
      // 2 = 272. In the example above, _orbitStart becomes 745 - 272 = 473 and the orbit fills
      // slots 272 to 527.
      long sp_b0 = _orbitB0;
      long sp_bc = _orbitB0 + _orbitBC;

      long pos1 = (_bufferLength - SEGMENTS) / 2;
      long pos2 = pos1 + SEGMENTS;

      long spBorderMove = startIndex - pos1;
      // Old slot k holds the grid index that now belongs at slot k + spo1. The still-valid range
      // is therefore shifted by spo1 and clipped to the new orbit span [pos1, pos2) before being
      // copied.
      long spo1 = cache_b0 - spBorderMove;
      long so1 = sp_b0 + spo1;
      long so2 = sp_bc + spo1; // inclusive
      if (pos2 > so2) pos2 = so2;
      if (pos1 < so1) pos1 = so1;
      if (pos2 > pos1) {
        // there are still data in splined cache
        System.Array.Copy(_orbitData, (int)(pos1 - spo1),
                          _orbitData, (int)pos1, (int)(pos2 - pos1));
        _orbitB0 = pos1;
        _orbitBC = pos2 - pos1;
      } else {
        _orbitB0 = (_bufferLength - SEGMENTS) / 2;
        _orbitBC = 0;
      }

      _orbitStart = spBorderMove;
      fromRebuildCache = startIndex - _orbitStart;
      toRebuildCache = jdCacheIndex - _orbitStart;
    }
    // complete spline. Before that, we should check if
    // if (b0,b1) belongs to spline segment and recalc
    while (_orbitB0 > fromRebuildCache) {
      _orbitB0--;
      _orbitData[_orbitB0] = spline.GetValue((_orbitStart + _orbitB0) * _orbitDrawStep);
    }
    while (_orbitB0 + _orbitBC <= toRebuildCache) {
      _orbitData[_orbitB0 + _orbitBC] = spline.GetValue((_orbitStart + _orbitB0 + _orbitBC) * _orbitDrawStep);
      _orbitBC++;
    }

    // reset indexes
    _indexTail = fromRebuildCache;
    _indexHead = toRebuildCache;

    // Keeps the grid positions for the next restore, then places the exact current position at
    // both ends, closing the loop on the body.
    _realTail = _orbitData[_indexTail];
    _realHead = _orbitData[_indexHead];

    _orbitData[_indexTail] = _orbitData[_indexHead] = spline.GetValue(jd);
  }

  private void CalculateOrbitSimple() {
    // Used for a zero period: a single point at the body's position at JD 0, marked as fading out
    // so that later CalculateOrbitData calls return at once.
    _firstCall = false;
    _hasUniformOrbit = true;
    _orbitAlphaInvDir = -1;
    _bufferLength = 1;
    _orbitData = new Vector3[_bufferLength];
    _orbitData[0] = GetOriginalPosition(0);
    _indexHead = 0;
    SEGMENTS = 0;
  }

  // Call this from renderer TLS to get orbit
  // data for current date
  public void CalculateOrbitData(double jd) {
    // While the orbit is fading out or hidden, the cached data stay frozen after the first call,
    // and NearestOrbitPoint walks along that frozen orbit.
    if (!_firstCall && _orbitAlphaInvDir == -1) {
      return;
    }
    if (OrbitPeriod == 0) {
      CalculateOrbitSimple();
      return;
    }

    if (_hasUniformOrbit)
      CalculateOrbitDataStandart(jd);
    else
      CalculateOrbitDataDetailed(jd);

    InitOrbitRenderer();

    if (_firstCall) {
      // calculate normal to the orbit plane
      var indexDiff = _indexTail - _indexHead;
      Vector3 a1 = _orbitData[_indexHead];
      Vector3 a2 = _orbitData[_indexHead + indexDiff/3];
      Vector3 a3 = _orbitData[_indexHead + 2*indexDiff/3];
      Normal = Vector3D.Cross((Vector3D)(a2 - a1), (Vector3D)(a3 - a1));
    }
    _firstCall = false;
  }

  public void UpdateOrbitVisibility(double jdPerSecond) {
    if (OrbitPeriod == 0) {
      return;
    }

    // ct is orbits per simulated second; a 365.25-day period at 500 days per second gives about
    // 1.37, which counts as fast.
    float ct = Mathf.Abs((float)(jdPerSecond / OrbitPeriod));
    bool fast = ct > 1f;

    // A fade-in starts only once the orbit is fully hidden and time is slow, the state becomes
    // steady once fully shown, and a fade-out starts only from fully shown. A speed change in the
    // middle of a fade lets that fade finish first.
    if (!fast && _orbitAlphaInv == 0) {
      _orbitAlphaInvDir = 1;
    }
    else if (!fast && _orbitAlphaInv == 1) {
      _orbitAlphaInvDir = 0;
    }
    else if (fast && _orbitAlphaInv == 1) {
      _orbitAlphaInvDir = -1;
    }

    if (_orbitAlphaInvDir == -1) {
      MathEx.go_to(ref _orbitAlphaInv, 0f, Time.deltaTime);
    }

    if (_orbitAlphaInvDir == 1) {
      // Fading in is driven with twice the Time.deltaTime step used for fading out.
      MathEx.go_to(ref _orbitAlphaInv, 1f, 2*Time.deltaTime);
    }
  }

  public Vector3D GetSplinedPosition(double jd) {
    return spline.GetValue(jd);
  }

  public Vector3D GetOriginalPosition(double jd) {
    return ObjectMath.GetPosition(jd);
  }

  public Vector3D GetPositionInNearestFuture(double jd) {
    // Looks one hundredth of a period ahead on the spline.
    return spline.GetValue(jd + OrbitPeriod / 100);
  }

  public Vector3D NearestOrbitPoint {
    get {
      // During a fade-out, the point moves along the frozen orbit with _orbitAlphaInv, and the
      // sign of SliderSpeed sets the direction; otherwise it is the head, the body's current
      // position. Uniform example: tail 272, head 527, _orbitAlphaInv 0.25 and positive speed give
      // slot 272 + 191 = 463. Irregular orbits offset from the head by a fraction of
      // _bufferLength.
      if (_firstCall)
        return (Vector3D)Vector3.zero;
      if (_hasUniformOrbit) {
        if (_orbitAlphaInvDir == -1) {
          if (TimeMachineManager.SliderSpeed > 0f) {
            return (Vector3D)_orbitData[_indexTail + (long)((_indexHead - _indexTail) * (1 - _orbitAlphaInv))];
          }
          else {
            return (Vector3D)_orbitData[_indexTail + (long)((_indexHead - _indexTail) * _orbitAlphaInv)];
          }
        }
        else {
          return (Vector3D)_orbitData[_indexHead];
        } 
      }
      else {
        if (_orbitAlphaInvDir == -1) {
          if (TimeMachineManager.SliderSpeed > 0f) {
            return (Vector3D)_orbitData[_indexHead - (int)(_orbitAlphaInv * _bufferLength)];
          }
          else {
            return (Vector3D)_orbitData[_indexHead - (int)((1f - _orbitAlphaInv) * _bufferLength)];
          }
        }
        else {
          return (Vector3D)_orbitData[_indexHead];
        }
      }
    }
  }

  public bool IsValid(double jd) {
    return ObjectMath.Validate(jd);
  }

  public double OrbitPeriod {
    // Evaluated at TimeMachineManager.NowJD on every read, whereas _orbitDrawStep and the spline
    // step keep the value from when they were set.
    get { return ObjectMath.OrbitPeriod(TimeMachineManager.NowJD); }
  }

  public float OrbitSize {
    get { return (float)ObjectMath.OrbitSize(TimeMachineManager.NowJD); }
  }

  public double RotationPeriod {
    get { return ObjectMath.RotationPeriod; }
  }

  // rotation in a-zero
  public Quaternion GetLocalRotation(double jd) {
    // The spin quaternion is applied after the equator orientation, and the product goes through
    // Mathfx.Rh2LhAndConjugate; bodies without rotation get identity.
    if (ObjectMath.HasRotation()) {
      Quaternion lq = (Quaternion)ObjectMath.GetEquatorOrientation(jd);
      Quaternion qrot = (Quaternion)ObjectMath.GetSpin(jd);
      Quaternion qrotn = qrot * lq;

      return Mathfx.Rh2LhAndConjugate(qrotn);
    }
    return Quaternion.identity;
  }

  public void InitOrbitRenderer() {
    if (OrbitRenderer != null) {
      // Irregular orbits draw with their own per-point alpha array; uniform orbits share the
      // static table.
      if (!_hasUniformOrbit) {
        OrbitRenderer.Data = _orbitData;
        OrbitRenderer.Colors = colors;
      } else {
        OrbitRenderer.Data = _orbitData;
        OrbitRenderer.Colors = _staticColors;
      }
    }
  }

  public void UpdateOrbitRenderer(float initialVisibility) {
    if (OrbitRenderer == null)
      return;
    // Irregular: color slots line up with data slots, so colors_start equals start and alphas are
    // recomputed for tail..head. Uniform: colors_start picks a window in the static table. A value
    // of 256 shows the ramp; fading out moves it from 256 toward 0, and fading in moves it from
    // 512 back to 256.
    if (!_hasUniformOrbit) {
      OrbitRenderer.colors_start = (int)_indexTail;
      OrbitRenderer.start = (int)_indexTail;
      RecalcColors((int)_indexTail, (int)_indexHead);
      OrbitRenderer.count = (initialVisibility == 0) ? 0 : (_indexHead - _indexTail + 1);
    } else {
      OrbitRenderer.start = _indexTail;
      OrbitRenderer.count = (initialVisibility == 0) ? 0 : (_indexHead - _indexTail + 1);
      if (_orbitAlphaInvDir == 0) {
        OrbitRenderer.colors_start = SEGMENTS;
      } else if (_orbitAlphaInvDir == -1) {
        OrbitRenderer.colors_start = (int)(SEGMENTS * _orbitAlphaInv);
      } else if (_orbitAlphaInvDir == 1) {
        OrbitRenderer.colors_start = SEGMENTS + (int)(SEGMENTS * (1f - _orbitAlphaInv));
      }
    }
  }
}
