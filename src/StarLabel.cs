using UnityEngine;

/// <summary>
/// The name label of a star: its text in color over a shadow in shColor, shown as much as Hide
/// says (1 shown, 0 hidden).
/// </summary>
public class StarLabel : MonoBehaviour
{
	public Color color = Color.white;
	public Color shColor = Color.black;
	public float Hide = 1f;

	public string Text { get; set; }
}
