using UnityEngine;
using Welrinor;

namespace Welrinor {
	/// <summary>
	/// Rotate the player gameobject during movements in the X and Y axis
	/// </summary>
	public class RotateOnPlayerMoment : MonoBehaviour {
		private	InputMonoBehaviour 
			input;
		public float 
			smooth = 2f;
		public float 
			tiltAngle = 90.0f;
		public RotateOnPlayerMoment() {
		}
		void Awake() {
			// Needs an InputMonoBehaviour on the same object; Update uses it every frame.
			input =transform.GetComponent<InputMonoBehaviour>();		
		}
		void Update() {
			// The larger input wins: vertical 0.5 and horizontal -1.0 with tiltAngle 90 give 45
			// degrees.
			float tiltAroundZ = Mathf.Max(input.GetVertical(), input.GetHorizontal()) * tiltAngle;
			Quaternion target = Quaternion.Euler (0, 0, tiltAroundZ);
			// A higher smooth turns faster toward the target each frame.
			transform.rotation = Quaternion.Slerp(transform.rotation, target, Time.deltaTime * smooth);
		}
	}
}
