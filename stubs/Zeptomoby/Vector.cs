// Stand-in for the Zeptomoby OrbitTools library's Vector: a position.
namespace Zeptomoby.OrbitTools
{
	public class Vector
	{
		public Vector(double x, double y, double z)
		{
			X = x;
			Y = y;
			Z = z;
		}

		public double X { get; private set; }
		public double Y { get; private set; }
		public double Z { get; private set; }

		public void Mul(double factor)
		{
			X *= factor;
			Y *= factor;
			Z *= factor;
		}
	}
}
