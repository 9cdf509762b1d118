/*
 * Keeps this component's object alive across scene loads once Start has run.
 */
using UnityEngine;

public class DontDestroy : MonoBehaviour
{
	private void Start()
	{
		Object.DontDestroyOnLoad(this);
	}
}
