/*
 * Declares OrbitCache, a class with no members of its own.
 */
namespace Evrerel.Astronomy
{
	public class OrbitCache
	{
	}
}
