using System;
using System.Globalization;
using UnityEngine;

namespace Evrerel.SolarWalk
{
	/// The app's saved settings, kept in PlayerPrefs; Save writes them out with the current date.
	public static class States
	{
		public enum DisplayMode
		{
			Plain,
			Anaglyph,
			StereoTV,
			Normal = Plain,
			Stereo3D = StereoTV
		}

		public static event Action OnDisplayModeChanged;
		public static event Action OnSoundChanged;
		public static event Action OnMusicChanged;
		public static event Action OnOrreryChanged;
		public static event Action OnScreenStatusChanged;

		public static DisplayMode displayMode
		{
			get { return (DisplayMode)PlayerPrefs.GetInt("displayMode", (int)DisplayMode.Plain); }
			set
			{
				if (value == displayMode)
					return;
				PlayerPrefs.SetInt("displayMode", (int)value);
				OnDisplayModeChanged.Raise();
			}
		}

		public static bool IsAnaglyphDisplayMode
		{
			get { return displayMode == DisplayMode.Anaglyph; }
		}

		public static bool IsStereoTv
		{
			set
			{
				if (value)
					displayMode = DisplayMode.StereoTV;
				else if (displayMode == DisplayMode.StereoTV)
					displayMode = DisplayMode.Plain;
			}
		}

		public static bool ShowStereoInfo
		{
			get { return true; }
		}

		public static bool isOrreryMode
		{
			get { return PlayerPrefs.GetInt("isOrreryMode", 0) != 0; }
			set
			{
				PlayerPrefs.SetInt("isOrreryMode", value ? 1 : 0);
				OnOrreryChanged.Raise();
			}
		}

		public static bool isSounds
		{
			get { return PlayerPrefs.GetInt("isSounds", 1) != 0; }
			set
			{
				PlayerPrefs.SetInt("isSounds", value ? 1 : 0);
				OnSoundChanged.Raise();
			}
		}

		public static bool isMusic
		{
			get { return PlayerPrefs.GetInt("isMusic", 1) != 0; }
			set
			{
				PlayerPrefs.SetInt("isMusic", value ? 1 : 0);
				OnMusicChanged.Raise();
			}
		}

		/// What a second display shows; mirroring is chosen on or off, off showing the content on both.
		public static ScreenStatus screenStatus
		{
			get { return (ScreenStatus)PlayerPrefs.GetInt("screenStatus", (int)ScreenStatus.Both); }
		}

		public static bool IsMirroring
		{
			set
			{
				PlayerPrefs.SetInt("screenStatus", (int)(value ? ScreenStatus.Mirroring : ScreenStatus.Both));
				OnScreenStatusChanged.Raise();
			}
		}

		public static bool isNow
		{
			get { return PlayerPrefs.GetInt("isNow", 1) != 0; }
			set { PlayerPrefs.SetInt("isNow", value ? 1 : 0); }
		}

		/// The body of a single-planet launch, "none" for the whole system.
		public static string PlanetFixedName
		{
			get { return PlayerPrefs.GetString("planetaryMode", "none"); }
		}

		/// The edition: 0 is the full one, with every body and the whole time range.
		public static int GetVersionType
		{
			get { return 0; }
		}

		public static string GetVersionPlanet
		{
			get { return string.Empty; }
		}

		public static void Save()
		{
			double jd = TimeMachineManager.JD;
			// The time manager reads 0 until it is initialised; that is no date to keep.
			if (jd > 0)
				PlayerPrefs.SetString("JD", jd.ToString("R", CultureInfo.InvariantCulture));
			PlayerPrefs.Save();
		}

		public static double LoadJD()
		{
			double jd;
			return double.TryParse(PlayerPrefs.GetString("JD"), NumberStyles.Float, CultureInfo.InvariantCulture, out jd) ? jd : TimeUtils.GetNowJD();
		}
	}
}
