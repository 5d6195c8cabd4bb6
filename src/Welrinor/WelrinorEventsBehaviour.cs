using UnityEngine;

namespace Welrinor
{
	/// <summary>
	/// Adds its event handlers at Start and removes them when destroyed.
	/// </summary>
	public class WelrinorEventsBehaviour : MonoBehaviour
	{
		protected void Start()
		{
			AddEvents();
		}

		protected void OnDestroy()
		{
			RemoveEvents();
		}

		protected virtual void AddEvents()
		{
		}

		protected virtual void RemoveEvents()
		{
		}
	}
}
