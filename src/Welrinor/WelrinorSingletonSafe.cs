using UnityEngine;
using Welrinor;

namespace Welrinor
{
	/// <summary>
	/// 1. Access the class by WelrinorSingleton.Instance.XXX using WelrinorSingletonSafe.Instance
	/// 2. It wont create the singleton. Make sure singleton is already there from the Awake
	/// 3. It wont get destroyed once, if you ever use singleton in your ondestroy of other classes, because it will destroy itself once everything Implements OnDestroy
	/// </summary>
	/// <typeparam name="T"></typeparam>
	public class WelrinorSingletonSafe<T> : MonoBehaviour where T : MonoBehaviour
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
				// Never creates an instance; the object must already be in a scene, otherwise this
				// logs and returns null.
				if (_instance != null)
					return _instance;

				lock(_lock) 
				{
					_instance = (T)FindObjectOfType(typeof(T));
				}

				if (_instance == null && !applicationIsQuitting)
					WelrinorLog.Error ("[Singleton] Please initialized the instance of " + typeof(T) + 
					              " by dragging prefab in first scene. Child class must call base Awake, OnDestroy and onApplicationQuit");				
								
				return _instance;
			}
		}
		
		public void Awake() 
		{
			if (_instance && this != _instance) 
			{		
				GameObject.Destroy(this.gameObject);
			}
			else
			{
				_instance = this as T;
				DontDestroyOnLoad(this.gameObject);
			}
		}		

		/// <summary>
		/// Destruction of the instance is treated like quitting, so AppIsQuiting also runs when it is
		/// destroyed for any other reason; a destroyed duplicate leaves it in place.
		/// </summary>
		public void OnDestroy() 
		{
			if(_instance == this && !applicationIsQuitting)
			{
				applicationIsQuitting = true;
				AppIsQuiting();
			}
		}
		
		public void OnApplicationQuit() 
		{
			if(!applicationIsQuitting)
			{
				applicationIsQuitting = true;
				AppIsQuiting();
			}
		}

		virtual protected void AppIsQuiting()
		{
			
		}
	}
}
