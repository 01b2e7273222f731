using UnityEngine;

public class FormMovie : MonoBehaviour
{
	public static FormMovie Instance;

	void Awake()
	{
		Instance = this;
	}

	public void CloseForm()
	{
		Destroy(gameObject);
	}
}
