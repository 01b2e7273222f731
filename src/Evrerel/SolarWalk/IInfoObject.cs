namespace Evrerel.SolarWalk
{
	/// <summary>
	/// What the info screen shows about an object: a planet or a 3D scene.
	/// </summary>
	public interface IInfoObject
	{
		string Title { get; set; }

		string GalleryTag { get; }

		bool AtlasAvailability { get; }

		string[] GetFactsIdentifiers();
	}
}
