/*
 * Static facade over the time manager of the SolarWalkUI singleton, forwarding reads, writes and
 * commands for the JD value, playback speed, selected mode and date limits. Every member first
 * checks SolarWalkUI.Instance. Without it, getters return fallbacks: TimeUtils.GetNowJD for JD,
 * true for Now, -1 for MaxJDPerSec and 0 for the rest. Setters and commands do nothing in that
 * case. NowJD is the only member that ignores the UI; it caches TimeUtils.GetNowJD once per frame.
 */
using UnityEngine;

using Evrerel;

public class TimeMachineManager
{
    /// <summary>
    /// Starts at -1 so the first NowJD read misses the cache, since Time.frameCount is never
    /// negative.
    /// </summary>
    private static int cacheNowFrame = -1;
    /// <summary>
    /// Holds the TimeUtils.GetNowJD result taken during frame cacheNowFrame.
    /// </summary>
    private static double cacheNowJD = 0;

    /// <summary>
    /// Returns the UI time manager's clamping result. Without the UI, newJD goes through the JD
    /// setter, which stores nothing then, and the method returns false.
    /// </summary>
    public static bool ClampJD(double newJD)
    {
        if (SolarWalkUI.Instance)
        {
            return SolarWalkUI.Instance.timeManager.ClampJD(newJD);
        }
        else
        {
            JD = newJD;
            return false;
        }
    }

    /// <summary>
    /// Without the UI a written value is dropped, and reads give the current time instead, so a
    /// value written then is not read back.
    /// </summary>
    public static double JD
    {
        get
        {
            if (SolarWalkUI.Instance)
            {
                return SolarWalkUI.Instance.timeManager.JD;
            }
            else
            {
                return TimeUtils.GetNowJD();
            }
        }
        set
        {
            if (SolarWalkUI.Instance)
            {
                SolarWalkUI.Instance.timeManager.JD = value;
            }
        }
    }

    /// <summary>
    /// Gives every caller in one frame the same value: two reads in frame 120 both return the value
    /// taken at the first read, and frame 121 takes a new one.
    /// </summary>
    public static double NowJD
    {
        get
        {
            if (Time.frameCount != cacheNowFrame)
            {
                cacheNowFrame = Time.frameCount;
                cacheNowJD = TimeUtils.GetNowJD();
            }
            return cacheNowJD;
        }
    }

    public static double JDPerSec
    {
        get
        {
            if (SolarWalkUI.Instance)
            {
                return SolarWalkUI.Instance.timeManager.timeSpinner.getJDPerSec();
            }
            else
            {
                return 0;
            }
        }
    }

    /// <summary>
    /// Reads the same picker mode as SelectedTimeUnit, but has no setter.
    /// </summary>
    public static int JDMode
    {
        get
        {
            if (SolarWalkUI.Instance)
            {
                return SolarWalkUI.Instance.timeManager.timePicker.GetSelectedMode();
            }
            else
            {
                return 0;
            }
        }
    }

    /// <summary>
    /// Falls back to -1 rather than the 0 the other speed getters return, so callers can tell when
    /// there is no UI limit.
    /// </summary>
    public static float MaxJDPerSec
    {
        get
        {
            if (SolarWalkUI.Instance)
            {
                return SolarWalkUI.Instance.timeManager.MaxJDPerSecond;
            }
            else
            {
                return -1;
            }
        }
        set
        {
            if (SolarWalkUI.Instance) SolarWalkUI.Instance.timeManager.MaxJDPerSecond = value;
        }
    }

    public static double TouchJDPerSec
    {
        get
        {
            if (SolarWalkUI.Instance)
            {
                return SolarWalkUI.Instance.timeManager.timeSpinner.getTouchJDPerSec();
            }
            else
            {
                return 0;
            }
        }
    }

    public static int SelectedTimeUnit
    {
        get
        {
            if (SolarWalkUI.Instance)
            {
                return SolarWalkUI.Instance.timeManager.timePicker.GetSelectedMode();
            }
            else
            {
                return 0;
            }
        }
        set
        {
            if (SolarWalkUI.Instance) SolarWalkUI.Instance.timeManager.timePicker.SetSelectedMode(value);
        }
    }

    public static float SliderSpeed
    {
        get
        {
            if (SolarWalkUI.Instance)
            {
                return SolarWalkUI.Instance.timeManager.timeSpinner.SliderSpeed;
            }
            else
            {
                return 0;
            }
        }
        set
        {
            if (SolarWalkUI.Instance) SolarWalkUI.Instance.timeManager.timeSpinner.SliderSpeed = value;
        }
    }

    /// <summary>
    /// Defaults to true without the UI, matching JD's fallback to the current time.
    /// </summary>
    public static bool Now
    {
        get
        {
            if (SolarWalkUI.Instance)
                return SolarWalkUI.Instance.timeManager.Now;
            return true;
        }
        set
        {
            if (SolarWalkUI.Instance) SolarWalkUI.Instance.timeManager.Now = value;
        }
    }

    public static void SetDateLimits(double minDate, double maxDate)
    {
        if (SolarWalkUI.Instance)
        {
            SolarWalkUI.Instance.timeManager.SetDateLimits(minDate, maxDate);
        }
    }
    /// <summary>
    /// Pause and Resume only act on the UI's time spinner and are ignored without the UI.
    /// </summary>
    public static void Pause()
    {
        if (SolarWalkUI.Instance)
        {
            SolarWalkUI.Instance.timeManager.timeSpinner.Pause();
        }
    }
    public static void Resume()
    {
        if (SolarWalkUI.Instance)
        {
            SolarWalkUI.Instance.timeManager.timeSpinner.Resume();
        }
    }

    /// <summary>
    /// Sets the picker to jdmode through SelectedTimeUnit before SetJDPerSec receives the same
    /// mode, so both agree when the speed is applied.
    /// </summary>
    public static void SetJDSpeedAndMode(double jdPerSec, int jdmode)
    {
        if (SolarWalkUI.Instance)
        {
            SelectedTimeUnit = jdmode;
            SolarWalkUI.Instance.timeManager.SetJDPerSec(jdPerSec, jdmode);
        }
    }
}
