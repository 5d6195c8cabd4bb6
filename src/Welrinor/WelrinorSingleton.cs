using UnityEngine;
using Welrinor;

namespace Welrinor
{
	/// <summary>
	/// 1. Access the class by WelrinorSingleton.Instance.XXX
	/// 2. Multiple instances will get destroyed, only one live at a time
	/// 3. Automatically create object if not present by attaching class itself
	/// 4. It will persist when it goes to a scene change
	/// </summary>
	/// <typeparam name="T"></typeparam>
	public class WelrinorSingleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		private static T _instance;
		private static object _lock = new object();
		private static bool applicationIsQuitting = false;

		/// <summary>
		/// Dont use this, better would be to use WelrinorSingletonScene
		/// If you have singleton to awake in each scene, you can always use this and instantiate new 
		/// singleton because there is always single instance in the game at any time.
		/// 
		/// Use WelrinorSingleton.HasInstance instead
		/// </summary>		
		/// <value><c>true</c> if this instance is exist; otherwise, <c>false</c>.</value>
		static public bool HasInstance
		{
			// Reading this calls Instance, which creates a new object when none exists, so it is
			// never false before quitting.
			get 
			{ 
				if (applicationIsQuitting) 
				{
					WelrinorLog.Dbg(typeof(T) + 
					                   " [Welrinor.Singleton] is already destroyed. Returning null:  ");
					return false;
				}
				
				return Instance != null;
			}
		}
		
		public static T Instance
		{
			get
			{
				// After quit, access returns null rather than re-creating an object that would
				// then leak past teardown.
				if (applicationIsQuitting) 
				{
					WelrinorLog.Error(typeof(T) + 
					                   " [Welrinor.Singleton] is already destroyed. Returning null. Please check HasInstance first before accessing instance in destructor.");
					return null;
				}
				
				lock(_lock) 
				{
					if (_instance == null) 
					{
						_instance = (T)FindObjectOfType(typeof(T));
					}
					
					// The check is repeated so that only a failed scene search leads to a new
					// GameObject with this component.
					if (_instance == null && !applicationIsQuitting) 
					{
                        GameObject singleton = new GameObject();
						_instance = singleton.AddComponent<T>();
                        singleton.name = typeof(T).ToString() + " [Welrinor.SingleTon]";
						
						WelrinorLog.Dbg(typeof(T) + 
						                   " [Welrinor.Singleton] instance created.");
						
						DontDestroyOnLoad(singleton);
					} 					
				}
								
				return _instance;
			}
		}

		/// <summary>
		/// A second copy destroys its own GameObject, so the first instance found or assigned
		/// always wins. Subclasses that hide this must call base.Awake.
		/// </summary>
		protected void Awake() 
		{
			if (_instance && _instance != this) 
			{
				WelrinorLog.Warn(typeof(T) + 
				                   " [Welrinor.Singleton] Destroying double instance.");
				GameObject.Destroy(this.gameObject);
			}
			else
			{
				_instance = this as T;
				DontDestroyOnLoad(this.gameObject);
			}
		}
		
		public void OnApplicationQuit() 
		{
			WelrinorLog.Dbg(typeof(T) + 
			                   " [Welrinor.Singleton] instance is OnApplicationQuit.");
			// The flag is static per T, so AppIsQuiting runs once even if several objects receive
			// the quit message.
			if(!applicationIsQuitting)
			{
				AppIsQuiting();
				applicationIsQuitting = true;
			}
		}

		virtual protected void AppIsQuiting()
		{

		}
	}
}
