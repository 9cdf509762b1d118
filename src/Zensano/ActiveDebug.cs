/*
 * Logs a marker line each time this component is enabled or disabled, to trace activation.
 */
using UnityEngine;

namespace Zensano
{
	public class ActiveDebug : MonoBehaviour
	{
		public void OnEnable()
		{
			Debug.Log("ActiveDebug.OnEnable+++++++++++++++++++++");
		}

		public void OnDisable()
		{
			Debug.Log("ActiveDebug.OnDisable--------------------");
		}
	}
}
