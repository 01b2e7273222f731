// Stand-in for the Zeptomoby OrbitTools library's Eci: a position in the Earth-centred inertial (TEME) frame.
namespace Zeptomoby.OrbitTools
{
	public class Eci
	{
		/// <summary>
		/// The library's distance unit, the WGS-72 Earth radius in km.
		/// </summary>
		internal const double EarthRadiusKm = 6378.135;

		bool _km;

		internal Eci(Vector position)
		{
			Position = position;
		}

		public Vector Position { get; private set; }

		public void SetUnitsKm()
		{
			if (_km)
				return;
			Position.Mul(EarthRadiusKm);
			_km = true;
		}
	}
}
