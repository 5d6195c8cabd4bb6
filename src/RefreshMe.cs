/*
 * Hides a given object at once, then a coroutine on the singleton shows it again once the current
 * frame has finished rendering.
 */
using UnityEngine;
using System.Collections;
using Welrinor;

/// <summary>
/// Refresh me.
/// </summary>
public class RefreshMe : WelrinorSingleton<RefreshMe>{
	
	public RefreshMe(){
	}
	
	public void Refresh (GameObject go) {
		go.SetActive(false);
		StartCoroutine("RefreshMyselfCoroutine", go);
	}
	
	IEnumerator RefreshMyselfCoroutine (GameObject go) {
		WelrinorLog.Dbg("RefreshGridCoroutine is called.");
		// Waiting here keeps the object inactive for the rest of this frame.
		yield return new WaitForEndOfFrame();
		go.SetActive(true);
		yield return null;
		WelrinorLog.Dbg("RefreshGridCoroutine is finished.");
	}
	
	void Start () {
	
	}
	
	
		
	// Update is called once per frame
	void Update () {
	
	}
}
