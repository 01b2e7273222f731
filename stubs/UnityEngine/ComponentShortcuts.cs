// Stand-in for the Unity engine 4 shortcut Component.camera (UnityEngine): the Camera on the same GameObject.
namespace UnityEngine
{
	public static class ComponentShortcuts
	{
		extension(Component component)
		{
			public Camera camera
			{
				get { return component.GetComponent<Camera>(); }
			}
		}
	}
}
