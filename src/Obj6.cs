using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The tiled high-resolution surface of a planet: layers of tiles (surface, clouds), each with its
/// own material, lit from the sun and drawn up to a level limit. The tiles are the purchased HD
/// surface data; until they are loaded the surface is not ready and the planet keeps its normal
/// surface.
/// </summary>
public class Obj6 : MonoBehaviour
{
	class Layer
	{
		public string name;
		public List<string> textureProperties;
		public Material material;
		public float angle;
	}

	readonly List<Layer> _layers = new List<Layer>();
	string _planetName;
	int _levels;
	int _resolution;
	int _drawLevelLimit;

	public Camera objCamera;
	public Transform objLight;
	public float distanceValue;

	public bool IsReady { get; private set; }

	public void Init(string planetName, int levels, int resolution)
	{
		_planetName = planetName;
		_levels = levels;
		_resolution = resolution;
		_drawLevelLimit = levels;
	}

	public int AddLayer(List<string> textureProperties, string shader, string layerName)
	{
		_layers.Add(new Layer { name = layerName, textureProperties = textureProperties, material = new Material(Shader.Find(shader)) });
		return _layers.Count - 1;
	}

	public void SetColorForLayer(int layer, Color color)
	{
		_layers[layer].material.color = color;
	}

	public void SetAngleRotForLayer(float angle, int layer)
	{
		_layers[layer].angle = angle;
	}

	public void SetDrawLevelLimit(int level)
	{
		_drawLevelLimit = Mathf.Min(level, _levels);
	}

	public void ResetDrawLevelLimit()
	{
		_drawLevelLimit = _levels;
	}

	public void SetLightDir(Vector4 direction)
	{
		foreach (Layer layer in _layers)
		{
			layer.material.SetVector("_SunDirection", direction);
		}
	}

	public void SetLightPos(Color position)
	{
		foreach (Layer layer in _layers)
		{
			layer.material.SetColor("_LightPos", position);
		}
	}
}
