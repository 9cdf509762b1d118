/*
 * Moves the object forward every frame and steers it toward waypoint children of posObject, one
 * after another. It advances to the next waypoint once it is within distanceRange. After the last
 * waypoint it wraps to the first, and stays enabled only if loop is set. Every target change is
 * reported through onChangeTarget.
 */
using System;
using UnityEngine;

namespace Zensano
{
	public class AutoRunning : MonoBehaviour
	{
		public float speed = 1f;

		public float speedOffset = 1f;

		public float rotateSpeed = 10f;

		public float distanceRange = 10f;

		public Animator animator;

		public bool loop;

		public LoopMode loopMode;

		public Transform posObject;

		protected Vector3 startPos;

		[HideInInspector]
		public Action<int> onChangeTarget;

		/// <summary>
		/// Index of the waypoint being approached, looked up as the child of posObject named by
		/// this number, such as "0", "1" and so on.
		/// </summary>
		protected int curTarget;

		private void Start()
		{
			startPos = base.transform.localPosition;
			if (null != animator)
			{
				animator.SetFloat("speed", speed);
			}
			OnChangeTarget();
		}

		private void Update()
		{
			// Lerping by deltaTime toward a point one full step ahead moves
			// forward*speed*speedOffset*deltaTime, so speed 1 at 60 fps covers about 0.017 units a
			// frame.
			base.transform.position = Vector3.Lerp(base.transform.position, base.transform.position + base.transform.forward * speed * speedOffset, Time.deltaTime);
			Vector3 position = posObject.Find(curTarget.ToString()).position;
			Vector3 direction = Vector3.Normalize(position - base.transform.position);
			if (!direction.Equals(base.transform.forward))
			{
				Quaternion rotation = Quaternion.Lerp(Quaternion.Euler(base.transform.forward), Quaternion.Euler(direction), Time.deltaTime * rotateSpeed);
				base.transform.forward = Function.Deg2Rad(rotation.eulerAngles);
			}
			if (Vector3.Distance(base.transform.position, position) <= distanceRange)
			{
				curTarget++;
				// With 3 waypoint children, reaching child "2" makes curTarget 3, which wraps to
				// 0. Repart also puts the object back at its starting local position.
				if (posObject.childCount <= curTarget)
				{
					curTarget = 0;
					base.enabled = loop;
					if (loopMode == LoopMode.Repart)
					{
						base.transform.localPosition = startPos;
					}
				}
				// Fires on every advance, including the wrap back to index 0.
				OnChangeTarget();
			}
		}

		protected void OnChangeTarget()
		{
			if (onChangeTarget != null)
			{
				onChangeTarget(curTarget);
			}
		}
	}
}
