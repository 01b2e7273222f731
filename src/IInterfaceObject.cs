/// <summary>
/// The overlay of a scene.
/// </summary>
public interface IInterfaceObject
{
}
