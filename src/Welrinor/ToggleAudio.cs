using UnityEngine;

namespace Welrinor {
	/// <summary>
	/// Toggle music and sfx when a generic function is called with true or false
	/// </summary>
	public class ToggleAudio : MonoBehaviour {
		private AudioSource
			audio;
		public bool
			initialValue = true;
		public ToggleAudio() {
		}
		void Awake() {
			// Without an AudioSource, Toggle does nothing.
			audio = GetComponent<AudioSource>();
			// Applied in Awake so the initial state holds before other scripts call Toggle.
			Toggle (initialValue);
		}
		public void Toggle(bool value) {
			if (audio != null) {
				// Toggle audio settings if needed
				if(audio.enabled ^ value)
					audio.enabled = value;
				// Start playback if not already playing
				if(value && !audio.isPlaying) {
					audio.Play ();
				}
			}
		}
	}
}
