// Stand-in for the sprite kit's SimpleSprite: a sprite component that draws nothing.
using UnityEngine;

public class SimpleSprite : MonoBehaviour
{
}
