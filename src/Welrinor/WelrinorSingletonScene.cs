/*
 * Scene-scoped singleton base. The first instance to run Awake claims the static slot and any
 * later one destroys its own GameObject. Nothing calls DontDestroyOnLoad, so the instance lives
 * only as long as its scene. Instance never creates an object: on a miss it searches the scene and
 * logs an error if none is found, unless an instance has already been destroyed or the app is
 * quitting.
 */
using UnityEngine;
using Welrinor;

namespace Welrinor
{
	/// <summary>
	/// 1. Access the class by WelrinorSingleton.Instance.XXX
	/// 2. Life of this singleton is 1 scene. If you switch the scene , new instance would be created.
	/// </summary>
	/// <typeparam name="T"></typeparam>
	public class WelrinorSingletonScene<T> : MonoBehaviour where T : MonoBehaviour
	{
		private static T _instance;
		private static object _lock = new object();
		private static bool applicationIsQuitting = false;
		
		static public bool HasInstance
		{
			get 
			{ 				
				return _instance != null;
			}
		}
		
		public static T Instance
		{
			get
			{
				if (_instance != null)
					return _instance;
				
				lock(_lock) 
				{
					_instance = (T)FindObjectOfType(typeof(T));
				}
				
				if (_instance == null && !applicationIsQuitting)
					WelrinorLog.Error ("[SingletonScene] Please initialized the instance of " + typeof(T) + 
					              " by dragging prefab in first scene. Child class must call base Awake, OnDestroy and onApplicationQuit");				
				
				return _instance;
			}
		}
		
		public virtual void Awake() 
		{
			if (_instance && this != _instance) 
			{		
				GameObject.Destroy(this.gameObject);
			}
			else
			{
				_instance = this as T;
			}
		}		
		
		public virtual void OnDestroy() 
		{
			WelrinorLog.Dbg("Singleton is OnDestroy, " + typeof(T));
			// The flag is never reset, so once any instance of T is destroyed the missing-instance
			// error stays silent for the rest of the run, including later scenes.
			applicationIsQuitting = true;
		}
		
		public virtual void OnApplicationQuit() 
		{
			WelrinorLog.Dbg("Singleton is OnApplicationQuit, " + typeof(T));
			applicationIsQuitting = true;	
		}
	}
}
