using UnityEngine;

namespace Welrinor{
	/// <summary>
	/// Destroys the game object when the application is playing
	/// </summary>
	public class IosOnly : MonoBehaviour {
		public IosOnly() {
		}
		// Use this for initialization
		void Awake() {
			// Only removes the object in play mode, so it stays in the scene while editing.
			if(Application.isPlaying && gameObject!=null) {
				WelrinorLog.Dbg("Destroying: "+gameObject.name);
				Destroy(gameObject);
			}
		}
	}
}
