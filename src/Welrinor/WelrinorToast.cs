using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Welrinor
{
	/// <summary>
	/// Shows a short message on its text for a few seconds. Lives in the scene.
	/// </summary>
	public class WelrinorToast : WelrinorSingletonSafe<WelrinorToast>
	{
		public Text toastText;
		public float showSeconds = 2f;

		public void ShowWelrinor(string message)
		{
			StopAllCoroutines();
			toastText.text = message;
			toastText.gameObject.SetActive(true);
			StartCoroutine(HideCoroutine());
		}

		IEnumerator HideCoroutine()
		{
			yield return new WaitForSeconds(showSeconds);
			toastText.gameObject.SetActive(false);
		}
	}
}
