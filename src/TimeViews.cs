using Evrerel.Interface;
using Evrerel.SolarWalk;
using UnityEngine;

/// <summary>
/// The time controls of SolarWalkUI: the ruler along the bottom of the screen and the picker above it, with the
/// date on top, the Clock and Now buttons at its sides and the unit tabs under it. Sizes are in design units.
/// </summary>
public static class TimeViews
{
	public static TimeManager BuildTimeControls(Transform parent)
	{
		TimeManager timeManager = Views.Child(parent.gameObject, "TimeManager").AddComponent<TimeManager>();
		GameObject picker = Views.Child(timeManager.gameObject, "TimePicker");
		Place(Views.Child(picker, "Date").AddComponent<SpriteText>(), Control.anchor.CENTER, Control.anchor.MAX_SIDE, 0, 0, 300, 40);
		Place(Views.Child(picker, "Clock").AddComponent<Button>(), Control.anchor.MIN_SIDE, Control.anchor.MAX_SIDE, 0, 0, 80, 40);
		Place(Views.Child(picker, "Now").AddComponent<Button>(), Control.anchor.MAX_SIDE, Control.anchor.MAX_SIDE, 0, 0, 80, 40);
		GameObject modes = Views.Child(picker, "Modes");
		for (int i = 0; i < TimePicker.ModeNames.Length; i++)
			Place(Views.Child(modes, TimePicker.ModeNames[i]).AddComponent<CheckBox>(), Control.anchor.MIN_SIDE, Control.anchor.BOTH_SIDE, i * 96, 0, 96, 0);
		Place(modes.AddComponent<TabControl>(), Control.anchor.BOTH_SIDE, Control.anchor.MIN_SIDE, 0, 0, 0, 50);
		timeManager.timePicker = Place(picker.AddComponent<TimePicker>(), Control.anchor.CENTER, Control.anchor.MIN_SIDE, 0, 50, 480, 90);
		timeManager.timeSpinner = Place(Views.Child(timeManager.gameObject, "TimeSpinner").AddComponent<OriginalSpinner>(),
			Control.anchor.BOTH_SIDE, Control.anchor.MIN_SIDE, 0, 0, 0, 50);
		return timeManager;
	}

	/// The control's anchors, its offset from the min sides and its size.
	static T Place<T>(T control, Control.anchor h, Control.anchor v, float x, float y, float width, float height) where T : Control
	{
		control.Anchor = new[] { h, v };
		control.BorderMin = new Vector2(x, y);
		control.DesignSize = new Vector2(width, height);
		return control;
	}
}
