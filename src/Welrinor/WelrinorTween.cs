/*
 * Persistent singleton for small UI animations. It re-enables a button after a real-time delay,
 * fades a CanvasGroup's alpha, and sets or cross-fades alpha on every Graphic under a GameObject.
 * Only one CanvasGroup fade runs at a time, because the latest is kept in fade and stopped when a
 * new one begins.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace Welrinor
{
	public class WelrinorTween : WelrinorSingleton<WelrinorTween>
	{
		private IEnumerator fade;

		public void ButtonInteractable(Button button, float time = 1f)
		{
			if(button != null)
			{
				button.interactable = false;
				StartCoroutine(ButtonInteractableCoroutine(button, time));
			}
		}

		IEnumerator ButtonInteractableCoroutine(Button button, float time)
		{ 
			// Make sure that we wont put deadlock despite of timescale being zero
			float start = Time.realtimeSinceStartup;
			while((Time.realtimeSinceStartup - start) < time)
			{
				yield return null;
			}

			if(button != null)
			{
				button.interactable = true;
			}
		}

		IEnumerator CrossFadeAlphaCoroutine(CanvasGroup cg, float targetAlpha, float time)
		{ 
			float start = Time.time;
			float startingAlpha = cg.alpha;

			do
			{
				// Interpolates from the alpha at the start, clamped so that the last step lands
				// exactly on the target and ends the loop: with time 1, the alpha is halfway there
				// after 0.5 seconds. Time.time does not advance while the timescale is zero.
				float normalisedTime = Mathf.Clamp((Time.time - start)/time, 0.0f, 1.0f);
				if(cg != null)
				{
					cg.alpha = Mathf.Lerp(startingAlpha, targetAlpha, normalisedTime);
				}
				yield return null;
			}
			while(cg != null && cg.alpha != targetAlpha);
		}

		public void CrossFadeAlpha(CanvasGroup cg, float target = 0f, float time = 1f)
		{
			if(cg != null)
			{
				// The running fade is kept so that Stop can end it before the new one starts.
				Stop();
				fade = CrossFadeAlphaCoroutine(cg, target, time);
				StartCoroutine(fade);
			}
		}

		public void SetAlpha(GameObject go, float target)
		{
			if(go == null)
			{
				return;
			}
			// Sets alpha at once and keeps each color's RGB. GetComponentsInChildren also includes
			// the GameObject itself.
			foreach(Graphic graphic in go.GetComponentsInChildren<Graphic>())
			{
				graphic.color = new Color(graphic.color.r, graphic.color.g, graphic.color.b, target);
			}
		}

		public void CrossFadeAlpha(GameObject gameObject, float target, float animationTime)
		{
			foreach(Graphic graphic in gameObject.GetComponentsInChildren <Graphic>())
			{
				graphic.CrossFadeAlpha(target, animationTime, false);
			}
		}

		public void Stop()
		{
			if(fade != null)
			{
				StopCoroutine(fade);
			}
		}
	}
}
