/*
 * Smooths the device accelerometer every frame and turns the smoothed vector into scaled
 * horizontal and vertical input values.
 */
using UnityEngine;

namespace Welrinor {
	/// <summary>
	/// Reads the device accelerometer through a low pass filter and exposes horizontal and vertical input
	/// </summary>
	public class InputMonoBehaviour : MonoBehaviour {
		public float
			LowPassKernelWidthInSeconds = 1.0f / 30.0f;
		private Vector3
			lowPassValue = Vector3.zero;
		private float
			androidSpeedMultiplier = 2.2f,
			ySpeedMultiplier = 1.3f;
		public InputMonoBehaviour() {
		}
		void Start() {
			lowPassValue = Input.acceleration;
		}
		void Update() {
			// The blend factor is frame time over kernel width. At 60 fps with 1/30 s that is 0.5,
			// so half the gap to the raw reading closes each frame. Factors above 1 clamp to the
			// raw value.
			lowPassValue = Vector3.Lerp(lowPassValue, Input.acceleration, Time.deltaTime / LowPassKernelWidthInSeconds);
		}
		public Vector3 getAcceleration() {
			return lowPassValue;
		}
		public Vector3 getNormAcceleration() {
			return lowPassValue.normalized;
		}
		public void ResetX() {
			lowPassValue.x = 0f;
		}
		public void ResetY() {
			lowPassValue.y = 0f;
		}
		public void ResetZ() {
			lowPassValue.z = 0f;
		}
		public float GetHorizontal() {
			return androidSpeedMultiplier * getNormAcceleration().x;
		}
		public float GetVertical() {
			return ySpeedMultiplier * androidSpeedMultiplier * getNormAcceleration().y;
		}
	}
}
