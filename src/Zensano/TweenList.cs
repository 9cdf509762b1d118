/*
 * Plays forward, plays in reverse, or stops BCUITweener entries of tweenList by index. The play
 * methods take an optional one-shot completion callback. An index at or past Count logs an error
 * and does nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Zensano
{
	public class TweenList : MonoBehaviour
	{
		/// <summary>
		/// The order of this list defines the indices that callers pass.
		/// </summary>
		public List<BCUITweener> tweenList = new List<BCUITweener>();

		/// <summary>
		/// The wrapper runs callback and then removes every onFinished listener on the tweener,
		/// including ones added elsewhere, so it fires at most once. A null callback adds nothing
		/// and leaves earlier listeners attached.
		/// </summary>
		protected void AddListener(BCUITweener tweener, Action callback)
		{
			if (callback != null)
			{
				tweener.onFinished.AddListener(delegate
				{
					callback();
					tweener.onFinished.RemoveAllListeners();
				});
			}
		}

		public void PlayForward(int index, Action callback = null)
		{
			if (tweenList.Count <= index)
			{
				Debug.LogError("TweenList.PlayForward List Out og Range!");
			}
			else
			{
				BCUITweener tweener = tweenList[index];
				AddListener(tweener, callback);
				tweener.PlayForward();
			}
		}

		public void PlayForwardForce(int index, Action callback = null)
		{
			if (tweenList.Count <= index)
			{
				Debug.LogError("TweenList.PlayForward List Out og Range!");
			}
			else
			{
				BCUITweener tweener = tweenList[index];
				AddListener(tweener, callback);
				tweener.PlayForwardForce();
			}
		}

		public void PlayReverse(int index, Action callback = null)
		{
			if (tweenList.Count <= index)
			{
				Debug.LogError("TweenList.PlayReverse List Out og Range!");
			}
			else
			{
				BCUITweener tweener = tweenList[index];
				AddListener(tweener, callback);
				tweener.PlayReverse();
			}
		}

		public void PlayReverseForce(int index, Action callback = null)
		{
			if (tweenList.Count <= index)
			{
				Debug.LogError("TweenList.PlayReverse List Out og Range!");
			}
			else
			{
				BCUITweener tweener = tweenList[index];
				AddListener(tweener, callback);
				tweener.PlayReverseForce();
			}
		}

		/// <summary>
		/// Stop attaches no callback, so a callback added earlier stays until the tweener next
		/// finishes.
		/// </summary>
		public void Stop(int index)
		{
			if (tweenList.Count <= index)
			{
				Debug.LogError("TweenList.PlayReverse List Out og Range!");
			}
			else
			{
				tweenList[index].Stop();
			}
		}
	}
}
