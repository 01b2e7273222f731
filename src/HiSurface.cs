using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The tiled high-resolution surface of a planet: layers of tiles (surface, clouds), each with its
/// own material, lit from the sun. The tiles are the purchased HD surface data; until they are
/// loaded the surface is not ready and the planet keeps its normal surface. Nothing is drawn here,
/// so the level limits and the layers' rotation are not kept.
/// </summary>
public class HiSurface : MonoBehaviour
{
	readonly List<Material> _layers = new List<Material>();

	public Camera objCamera;
	public Transform objLight;
	public float distanceValue;

	public bool IsReady { get; private set; }

	public void Init(string planetName, int levels, int resolution)
	{
	}

	public int AddLayer(List<string> textureProperties, string shader, string layerName)
	{
		_layers.Add(new Material(Shader.Find(shader)));
		return _layers.Count - 1;
	}

	public void SetColorForLayer(int layer, Color color)
	{
		_layers[layer].color = color;
	}

	public void SetAngleRotForLayer(float angle, int layer)
	{
	}

	public void SetDrawLevelLimit(int level)
	{
	}

	public void ResetDrawLevelLimit()
	{
	}

	public void SetLightDir(Vector4 direction)
	{
		foreach (Material layer in _layers)
		{
			layer.SetVector("_SunDirection", direction);
		}
	}

	public void SetLightPos(Color position)
	{
		foreach (Material layer in _layers)
		{
			layer.SetColor("_LightPos", position);
		}
	}
}
