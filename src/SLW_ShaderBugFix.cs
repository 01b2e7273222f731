/*
 * Adds an empty Start handler and does nothing else.
 */
using UnityEngine;

public class SLW_ShaderBugFix : MonoBehaviour
{
	void Start ()
	{
    }
}
