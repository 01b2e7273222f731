/*
 * Holds the current Julian date for the time controls and keeps a TimePicker and an
 * OriginalSpinner in step with it. The spinner reads and writes the date through the
 * IValueProvider methods, and every write is clamped to the valid range. The picker's mode picks
 * the spinner's scale from a table. Init must run before use: it wires the callbacks, scales that
 * table and restores either now mode or a date saved in States.
 */
using UnityEngine;
using Evrerel.Interface;

namespace Evrerel.SolarWalk
{
    public class TimeManager : MonoBehaviour, IValueProvider  {

    /// <summary>
    /// -1 means no limit is set, so MinJD and MaxJD fall back to FromJD and ToJD. Passing -1 to
    /// SetDateLimits therefore restores the default bound.
    /// </summary>
    double MaxValidDate = -1;
    double MinValidDate = -1;

    private float SLIDER_SCALE_MONTH = 10;
    /// <summary>
    /// Indexed by picker mode, 0 to 4. Init multiplies each entry by SLIDER_SCALE_MONTH in place,
    /// so -1440 becomes -14400, and a second Init call would scale the entries again.
    /// </summary>
    private float[] _sliderScaleArray = { -0.0026041667f, -0.0312500f, -1f, -24f, -1440f };

    public delegate void OnTimePickerClickDelegate(TimePicker who, string id);

    public OnTimePickerClickDelegate OnTimePickerClick;

    public TimePicker timePicker;
    public OriginalSpinner timeSpinner;

    private const double FromJD = 1356538.5;
    private const double ToJD = 3912514.5;

    public event System.Action NowChanged;

    double jd = 0;
    public double JD
    {
        get { return jd; }
        set
        {
            jd = value;
            if (timePicker != null)
                timePicker.JD = jd;
        }
    }

    float maxJDPerSecond = 0;
    public float MaxJDPerSecond
    {
        get { return maxJDPerSecond; }
        set
        {
            maxJDPerSecond = value;
        }
    }

    // Материал скейлерной шкалы. Для передачи в TimelinePanel.
    public Material GetSpinnerMaterial()
    {
        // Returns null when the spinner has no Renderer.
        if (timeSpinner.GetComponent<Renderer>() == null)
            return null;
        return timeSpinner.GetComponent<Renderer>().sharedMaterial;
    }

    bool now = false;
    public bool Now
    {
        get { return now; }
        set
        {
            now = value;
            // The event is raised before JD is refreshed, so handlers that read JD still see the
            // old date.
            NowChanged.Raise();
            if (now)
            {
                // Если now, то JD пересчитывается сразу,
                // чтобы задний план успел проскейлиться по текущей дате

                JD = TimeUtils.GetNowJD();
            }

            States.isNow = now;

            timePicker.NowOpened = !now;
            timeSpinner.TurnNowMode(now);

            // Leaving now mode restores the spinner scale of the mode currently selected in the
            // picker.
            if (!now)
                timeSpinner.UpdateSliderScale(_sliderScaleArray[timePicker.GetSelectedMode()]);
        }
    }

    public bool PickerOpened
    {
        get { return timePicker.Opened; }
        set
        {
            timePicker.OpenImmediately(value);
        }
    }


    void OnTimePickerModeChanged(TimePicker who, int mode)
    {
        Audio.PlayClick();
        timeSpinner.UpdateSliderScale( _sliderScaleArray[mode] );
    }

    void OnTimePickerButtonClick(TimePicker who, string id)
    {
        Audio.PlayClick();
        // Only "now" changes state here; "clock" is only logged. Every id, these two included, is
        // then passed on to OnTimePickerClick.
        if (id == "now")
        {
            Analytics.LogEvent("Button", "TimeMachine", "Now", true);
            Now = true;
        }
        else if (id == "clock")
        {
            Analytics.LogEvent("Button", "TimeMachine", "Clock", true);
        }

        if (OnTimePickerClick != null)
            OnTimePickerClick(who, id);
    }

    public bool ClampJD(double newJD)
    {
        // True when newJD is at or beyond either bound. With default limits, 4000000 returns true
        // and stores ToJD, while a value exactly equal to MinJD also returns true but is stored
        // unchanged.
        bool result = ((newJD <= MinJD()) || (newJD >= MaxJD()));            
        if (result)
            JD = Evrerel.MathLib.Mathfx.Clamp(newJD, MinJD(), MaxJD());
        else
            JD = newJD;
        
        return result;
    }

    public double MinJD()
    {
        if (MinValidDate == -1)
            return FromJD;
        return MinValidDate;
    }

    public double MaxJD()
    {
        if (MaxValidDate == -1)
            return ToJD;
        return MaxValidDate;
    }


    public void SetJDPerSec(double jdPerSec, int jdmode)
    {
        // jdmode indexes _sliderScaleArray, so it must be 0 to 4.
        timeSpinner.setJDPerSec(jdPerSec, _sliderScaleArray[jdmode] );
    }

    public void SetDateLimits(double minDate, double maxDate)
    {
        MaxValidDate = maxDate;
        MinValidDate = minDate;
        // Re-clamps the current date at once so it stays inside the new limits.
        ClampJD(JD);
    }


    public void Init()
    {
        timeSpinner.valueProvider = this;

        for (int i = 0; i < _sliderScaleArray.Length; i++)
        {
            _sliderScaleArray[i] *= SLIDER_SCALE_MONTH;
        }
        // The spinner starts with the scale of mode 4.
        timeSpinner.UpdateSliderScale( _sliderScaleArray[4] );

        timePicker.OnModeChanged = OnTimePickerModeChanged;
        timePicker.OnButtonClick = OnTimePickerButtonClick;
        // Any change made on the spinner leaves now mode.
        timeSpinner.OnChanged = delegate { Now = false; };

        // Now is assigned in both branches, so the picker and spinner modes are always refreshed.
        // The saved date is loaded only after leaving now mode.
        if (States.isNow)
            Now = true;
        else
        {
            Now = false;
            JD = States.LoadJD();
        }
        timePicker.JD = JD;
    }

    public double GetValue()
    {
        return JD;
    }

    public bool UpdateValue(double newValue)
    {
        // Returns true when the spinner's value had to be clamped.
        return ClampJD(newValue);
    }

    public float GetMaxSpeed()
    {
        return MaxJDPerSecond;
    }
    public void OnDestroy()
    {
    }

}
}
