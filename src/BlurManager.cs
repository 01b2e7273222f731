using UnityEngine;

/// <summary>
/// The blur behind panels, on the scene object PanelManager/BlurManager. SolarSystem only keeps a
/// reference to it; the panel manager drives it.
/// </summary>
public class BlurManager : MonoBehaviour
{
}
