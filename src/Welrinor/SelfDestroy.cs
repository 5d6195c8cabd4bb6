using UnityEngine;

namespace Welrinor {
	/// <summary>
	/// This script automatically destroys a gameobject after a certain time, if instruction passed at the instance of Spawn
	/// </summary>
	public class SelfDestroy : MonoBehaviour {
		public enum KillType {
			DESTROY,
			DEACTIVATE
		};
		public float
			life;
		public SelfDestroy.KillType
			killType;
		private bool
			isStarted = false;	// Flag to check whether the object has been Started once. If yes, it needs to be Re-started on Enable
		public SelfDestroy() {
		}
		/// <summary>
		/// The first kickoff waits for Start so fields set right after AddComponent are already
		/// applied.
		/// </summary>
		void Start() {
			isStarted = true;
			Kickoff ();
		}
		/// <summary>
		/// Every later enable schedules a new kill using the current life.
		/// </summary>
		void OnEnable(){
			if(isStarted)
				Kickoff ();
		}
		void OnDisable(){
			StopAllCoroutines ();
			CancelInvoke ();
		}
		/// <summary>
		/// Based on the KillType, either Destroy the gameobject or Re-use it later with Deactivation
		/// </summary>
		private void Kickoff(){
			if(killType==KillType.DESTROY){
				Destroy (gameObject, life);
			}
			else if(killType==KillType.DEACTIVATE){
				// Invoked by name; the string must match DeActivateMe.
				Invoke ("DeActivateMe", life);
			}
		}
		private void DeActivateMe(){
			gameObject.SetActive (false);
		}
	}
}
