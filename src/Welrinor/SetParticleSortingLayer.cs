/*
 * At Start, moves this object's own particle renderer onto one named sorting layer. Depending on
 * two flags, it also moves all child renderers and child particle system renderers.
 */
using UnityEngine;

namespace Welrinor{
	/// <summary>
	/// Sets the particle sorting layer of an game object and it's children
	/// </summary>
	public class SetParticleSortingLayer : MonoBehaviour {
		public bool
			setAllChildPs;
		public string
			sortingLayerName = "Animations";
		public bool
			setAllChildRenderer = true;
		public SetParticleSortingLayer() {
		}
		void Start () {
			if (particleSystem != null)
				particleSystem.renderer.sortingLayerName = sortingLayerName;
			
			if (setAllChildRenderer) {
				foreach (Renderer r in GetComponentsInChildren<Renderer> ()) {
					r.sortingLayerName = sortingLayerName;
				}
			}
			if(setAllChildPs){
				// GetComponentsInChildren also returns this object's own particle system.
				foreach(ParticleSystem p in GetComponentsInChildren<ParticleSystem>()){
					p.renderer.sortingLayerName = sortingLayerName;
				}
			}
		}
	}
}
