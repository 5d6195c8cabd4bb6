using UnityEngine.UI;

namespace Welrinor
{
	/// <summary>
	/// A button that stays off for a moment after each click, which stops repeated taps.
	/// </summary>
	public class WelrinorButtonInteractable : WelrinorButtonBase
	{
		protected override void OnClick()
		{
			base.OnClick();
			WelrinorTween.Instance.ButtonInteractable(GetComponent<Button>());
		}
	}
}
