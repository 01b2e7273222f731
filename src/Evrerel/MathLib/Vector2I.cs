/*
 * A plain pair of integer x and y values; both default to zero.
 */
namespace Evrerel.MathLib
{
	public struct Vector2I
	{
		public int x;
		public int y;
	}
}
