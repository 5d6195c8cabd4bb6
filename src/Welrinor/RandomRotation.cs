using UnityEngine;

namespace Welrinor {
	/// <summary>
	/// Randomly rotate a game object by a random angle about the Z axis
	/// </summary>
	public class RandomRotation : MonoBehaviour {
		/// <summary>
		/// When false, the angle drawn in Start is kept across later disable and enable cycles.
		/// </summary>
		public bool resetEveryEnable = true;
		public RandomRotation() {
		}
		void Start() {
			transform.rotation = Quaternion.Euler(0, 0, Random.Range(-180f, 180f));
		}
		void OnEnable(){
			if (resetEveryEnable)
				transform.rotation = Quaternion.Euler(0, 0, Random.Range(-180f, 180f));
		}
	}
}
