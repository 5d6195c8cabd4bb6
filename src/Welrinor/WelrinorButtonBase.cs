using UnityEngine;
using UnityEngine.UI;

namespace Welrinor
{
	/// <summary>
	/// Calls OnClick when its Button is clicked.
	/// </summary>
	[RequireComponent(typeof(Button))]
	public class WelrinorButtonBase : MonoBehaviour
	{
		void Awake()
		{
			GetComponent<Button>().onClick.AddListener(OnClick);
		}

		protected virtual void OnClick()
		{
		}
	}
}
