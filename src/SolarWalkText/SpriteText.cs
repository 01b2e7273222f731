using System;
using UnityEngine;

namespace SolarWalkText
{
	/// <summary>
	/// A line of text as a flat mesh of one quad per character, for labels laid on a surface.
	/// </summary>
	public class SpriteText : MonoBehaviour
	{
		public float characterWidth = 0.6f;
		public float lineHeight = 1f;
		public Color textColor = Color.white;
		public bool isPlaneMesh;
		public event Action OnUpdateMesh;
		Mesh textMesh;
		string text = "";

		public Mesh mesh
		{
			get
			{
				if (textMesh == null)
					textMesh = new Mesh();
				return textMesh;
			}
		}

		public string Text
		{
			get { return text; }
			set
			{
				text = value ?? "";
				float half = text.Length * characterWidth / 2;
				Vector3[] vertices = new Vector3[(text.Length + 1) * 2];
				for (int i = 0; i <= text.Length; i++)
				{
					vertices[i * 2] = new Vector3(i * characterWidth - half, -lineHeight / 2, 0);
					vertices[i * 2 + 1] = new Vector3(i * characterWidth - half, lineHeight / 2, 0);
				}
				mesh.vertices = vertices;
				isPlaneMesh = true;
				if (OnUpdateMesh != null)
					OnUpdateMesh();
			}
		}

		public void SetColor(Color color)
		{
			textColor = color;
		}
	}
}
