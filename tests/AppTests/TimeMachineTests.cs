/*
 * Tests the clock kept by TimeMachineManager, driven both by direct calls and by taps and drags
 * that Player replays from an input file. Booted gives each test a booted Start with an empty
 * MouseManager registry. Play runs input lines up to an absolute frame, and Advance measures the
 * Julian days that pass. DateShown reads the time picker's Date text, which several asserts check.
 */
using System;
using System.IO;
using System.Linq;
using Evrerel.Astronomy;
using Evrerel.Interface;
using Evrerel.SolarWalk;
using UnityEngine;
using Xunit;

namespace AppTests
{
	/// The time controls as a user drives them: the ruler at the bottom of the screen (screen y 25), the Clock
	/// button (312, 120) that opens the unit tabs (y 75, Years at x 320 ... Minutes at x 704) and the Now button
	/// (712, 120).
	public class TimeMachineTests
	{
		static Start Booted()
		{
			Start start = new Start();
			// Cleared before Boot so that controls still registered by an earlier test's scene
			// take none of the taps.
			MouseManager.UnregisterAll();
			start.Boot();
			start.Frames(150);
			return start;
		}

		/// Runs the start's input file up to the frame given.
		static void Play(int untilFrame, params string[] lines)
		{
			Directory.CreateDirectory(Application.DataRoot);
			// Lines carry absolute frame numbers; naming the file by the current frame gives each
			// call in a test its own file.
			string path = Path.Combine(Application.DataRoot, "input" + Time.frameCount + ".txt");
			File.WriteAllLines(path, lines);
			Player.Run(new[] { "--frames", untilFrame.ToString(), "--input", path });
		}

		static double Advance(Start start)
		{
			double jd = TimeMachineManager.JD;
			start.Frames(30);
			// Returns the Julian days passed over 30 frames. The tests compare this with a
			// per-second rate, so 30 frames count as one second.
			return TimeMachineManager.JD - jd;
		}

		static string DateShown
		{
			get { return SolarWalkUI.Instance.timeManager.timePicker.GetChild<SpriteText>("Date").Text; }
		}

		/// <summary>
		/// Each rate scales the Days rate of 0.1. Months is 32 times it (3.2), Years is 12 times
		/// Months (38.4), and Hours and Minutes divide it by 24 and 1440. The mode is the tab's
		/// index.
		/// </summary>
		[Theory]
		[InlineData("Years", 0, 38.4)]
		[InlineData("Months", 1, 3.2)]
		[InlineData("Days", 2, 0.1)]
		[InlineData("Hours", 3, 0.1 / 24)]
		[InlineData("Minutes", 4, 0.1 / 1440)]
		public void EachUnitRunsTheRulerSpeedAtItsScale(string unit, int mode, double jdPerSec)
		{
			using (Start start = Booted())
			{
				TimeMachineManager.Now = false;
				SolarWalkUI.Instance.timeManager.timePicker.GetChild<CheckBox>(unit).OnClick(Vector2.zero);
				TimeMachineManager.SliderSpeed = -1;
				Assert.Equal(mode, TimeMachineManager.SelectedTimeUnit);
				Assert.InRange(TimeMachineManager.JDPerSec, jdPerSec * 0.999, jdPerSec * 1.001);
				Assert.InRange(Advance(start), jdPerSec * 0.99, jdPerSec * 1.01);
			}
		}

		[Fact]
		public void DraggingTheRulerRunsTimeFasterInTheUnitPickedAndMovesTheBodies()
		{
			using (Start start = Booted())
			{
				Play(200, "160 drag 700 25 400 25 10");
				Assert.False(TimeMachineManager.Now);
				Assert.False(States.isNow);
				// The expected advance is 900/14400, about 0.0625 days, within 10%.
				Assert.InRange(Advance(start), 0.9 * 900 / 14400, 1.1 * 900 / 14400);

				// The tabs sit 96 pixels apart from x 320, so x 512 is the third tab: index 2,
				// which is Days in the theory above.
				Play(240, "231 tap 312 120", "235 tap 512 75");
				Assert.Equal(2, TimeMachineManager.SelectedTimeUnit);
				Planet saturn = SolarSystem.Instance.saturn, sun = SolarSystem.Instance.sun;
				Vector3 before = saturn.LastPosition - sun.LastPosition;
				Assert.InRange(Advance(start), 85, 95);
				Vector3 after = saturn.LastPosition - sun.LastPosition;
				// Saturn's position from the Sun must match PrimaryPlanets at the new JD within
				// 0.1 degrees, and the roughly 90 days must turn it by 2.5 to 3.5 degrees.
				Assert.True(Vector3.Angle(after, PrimaryPlanets.saturn.GetPosition(TimeMachineManager.JD)) < 0.1f);
				Assert.InRange(Vector3.Angle(before, after), 2.5f, 3.5f);
				int year, month;
				double day;
				TimeUtils.JDToCalendar(TimeMachineManager.JD, out year, out month, out day);
				Assert.Contains(" " + year + " ", DateShown);
			}
		}

		[Fact]
		public void ADateBeyondTheLimitIsHeldThere()
		{
			using (Start start = Booted())
			{
				TimeMachineManager.Now = false;
				// ClampJD returns true when it moved the date. Year 8000 lies past Saturn's
				// MaxValidDate, so JD is held there.
				Assert.True(TimeMachineManager.ClampJD(TimeUtils.CalendarToJD(8000, 1, 1)));
				Assert.Equal(SolarSystem.Instance.saturn.MaxValidDate, TimeMachineManager.JD);
				Assert.Equal("6 Feb 7000 12:00", DateShown);

				// With these limits the range runs from 1 Jan 999 BC to 1 Jan 6000, as the asserts
				// below show. The date 2451545 lies inside it, so ClampJD returns false and still
				// sets JD.
				TimeMachineManager.SetDateLimits(-1, -1);
				Assert.True(TimeMachineManager.ClampJD(TimeUtils.CalendarToJD(6500, 1, 1)));
				Assert.Equal("1 Jan 6000 00:00", DateShown);
				Assert.True(TimeMachineManager.ClampJD(TimeUtils.CalendarToJD(-1500, 1, 1)));
				Assert.Equal("1 Jan 999 BC 00:00", DateShown);
				Assert.False(TimeMachineManager.ClampJD(2451545));
				Assert.Equal("1 Jan 2000 12:00", DateShown);

				TimeMachineManager.JD = TimeUtils.CalendarToJD(5999, 12, 31);
				// At speed 30 from 31 Dec 5999, the limit is reached within 30 frames; JD stops on
				// it and the speed drops to 0.
				TimeMachineManager.SetJDSpeedAndMode(30, 2);
				start.Frames(30);
				Assert.Equal(TimeUtils.CalendarToJD(6000, 1, 1), TimeMachineManager.JD);
				Assert.Equal(0, TimeMachineManager.JDPerSec);
			}
		}

		[Fact]
		public void ASatelliteNarrowsTheLimitsAndTheSpeed()
		{
			using (Start start = Booted())
			{
				Planet iss = SolarSystem.Instance.AllPlanets.First(p => p.name == "25544");
				TimeMachineManager.Now = false;
				SolarSystem.Instance.SetSelectedPlanet(iss, false, false);
				start.Frames(30);
				TimeManager timeManager = SolarWalkUI.Instance.timeManager;
				Assert.Equal(iss.MinValidDate, timeManager.MinJD());
				Assert.Equal(iss.MaxValidDate, timeManager.MaxJD());
				Assert.True(iss.MaxValidDate - iss.MinValidDate < 1000);
				Assert.True(TimeMachineManager.ClampJD(iss.MaxValidDate + 100));
				Assert.Equal(iss.MaxValidDate, TimeMachineManager.JD);

				// A requested -10 in mode 2 reads back as -0.005 JD per second while the satellite
				// is selected.
				TimeMachineManager.SetJDSpeedAndMode(-10, 2);
				start.Frames(2);
				Assert.Equal(-0.005, TimeMachineManager.JDPerSec, 6);

				SolarSystem.Instance.SetSelectedPlanet(SolarSystem.Instance.saturn, false, false);
				Assert.Equal(SolarSystem.Instance.saturn.MaxValidDate, timeManager.MaxJD());
			}
		}

		[Fact]
		public void NowReturnsTheDateToTodayAndIsSaved()
		{
			using (Start start = Booted())
			{
				Play(200, "160 drag 400 25 700 25 10");
				// Dragging the other way moves the date at least 0.01 days before now, and isNow
				// is saved as 0.
				Assert.True(TimeMachineManager.JD < TimeUtils.GetNowJD() - 0.01);
				Assert.Equal(0, PlayerPrefs.GetInt("isNow"));

				Play(220, "201 tap 712 120");
				Assert.True(TimeMachineManager.Now);
				Assert.Equal(1, PlayerPrefs.GetInt("isNow"));
				start.Frames(30);
				// The date must be within 1e-5 days, under a second, of the current Julian date.
				Assert.InRange(TimeMachineManager.JD - TimeUtils.GetNowJD(), -1e-5, 1e-5);

				Play(260, "251 tap 712 120");
				// A second tap while Now is already on leaves start.Count for TimeMachine Now at
				// 1.
				Assert.Equal(1, start.Count("TimeMachine Now"));
			}
		}

		[Fact]
		public void CalendarDatesAndJulianDatesConvertBothWays()
		{
			Assert.Equal(2436116.31, TimeUtils.CalendarToJD(1957, 10, 4.81), 6);
			Assert.Equal(1842713.0, TimeUtils.CalendarToJD(333, 1, 27.5), 6);
			// Julian 4 Oct 1582 is followed by Gregorian 15 Oct, so these two dates are one day
			// apart.
			Assert.Equal(1.0, TimeUtils.CalendarToJD(1582, 10, 15) - TimeUtils.CalendarToJD(1582, 10, 4), 6);
			int year, month;
			double day;
			// Julian days begin at noon, so .5 is midnight and the day comes back as 1.0. Year
			// -998 is shown as 999 BC, since a year 0 is counted.
			TimeUtils.JDToCalendar(1356538.5, out year, out month, out day);
			Assert.Equal((-998, 1, 1.0), (year, month, day));
			TimeUtils.JDToCalendar(TimeUtils.GetNowJD(), out year, out month, out day);
			Assert.Equal(DateTime.UtcNow.Year, year);
		}
	}
}
