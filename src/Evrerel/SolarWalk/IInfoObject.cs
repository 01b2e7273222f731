namespace Evrerel.SolarWalk
{
	/// <summary>
	/// What the info screen shows about an object: a planet or a 3D scene.
	/// </summary>
	public interface IInfoObject
	{
		string ObjectTag { get; }

		string Title { get; set; }

		string ParentName { get; }

		bool AtlasAvailability { get; }

		string GalleryTag { get; }

		string[] GetFactsIdentifiers();

		string GetFiguresKind();

		string GetValueForKey(string key);
	}
}
