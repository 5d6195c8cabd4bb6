using System;
using System.Collections;
using UnityEngine;

namespace Welrinor
{
	/// <summary>
	/// Runs an action later: after some seconds of game time, or on the next frame.
	/// </summary>
	public class WelrinorQuick : WelrinorSingleton<WelrinorQuick>
	{
		public void DelayAction(float seconds, Action action)
		{
			StartCoroutine(DelayActionCoroutine(seconds, action));
		}

		public void DelayFrame(Action action)
		{
			StartCoroutine(DelayActionCoroutine(0, action));
		}

		IEnumerator DelayActionCoroutine(float seconds, Action action)
		{
			if(seconds > 0)
			{
				yield return new WaitForSeconds(seconds);
			}
			else
			{
				yield return null;
			}
			action();
		}
	}
}
