using Welrinor;
using UnityEngine;

/// <summary>
/// Scene singleton for the coin balance; it creates itself on first access if none is in the scene.
/// </summary>
public class CoinManager : BaseCoinManager
{
    private static CoinManager _instance;

    /** This defines a static instance property that attempts to find the manager object in the scene and
         returns it to the caller.*/


    #region Welrinor.Singleton<CoinManager>

    // This is a Welrinor Singleton from http://wiki.unity3d.com/index.php/Singleton
    // I needed to define this here to get it to work with inheritance and I did a find/replace of the class name.
    private static object _lock = new object();
    private static bool applicationIsQuitting = false;

    /// <summary>
    /// Reports false after quit or destroy instead of logging an error, so teardown code can check
    /// it safely.
    /// </summary>
    public static bool HasInstance
    {
        get
        {
            if (applicationIsQuitting)
            {
                return false;
            }
            return Instance != null;
        }
    }

    public static CoinManager Instance
    {
        get
        {
            // After shutdown, access returns null rather than spawning a new manager while the
            // scene is torn down.
            if (applicationIsQuitting)
            {
                WelrinorLog.Error(typeof(CoinManager) + " [Welrinor.Singleton] is already destroyed. Returning null. Please check HasInstance first before accessing instance in destructor.");
                return null;

            }

            lock (_lock)
            {
                if (_instance == null)
                {
                    _instance = (CoinManager)FindObjectOfType(typeof(CoinManager));

                    //handle the case where there is no CoinManager and we are in playmode
                    if (_instance == null && !applicationIsQuitting)
                    {
						// A manager made here runs Awake inside AddComponent, before the instance
						// field is set, and Awake stores it.
						GameObject gameObject = new GameObject();
                        _instance = gameObject.AddComponent<CoinManager>();
						gameObject.name = typeof(CoinManager).ToString() + " [Welrinor.SingleTon]";
                        
                        DontDestroyOnLoad(gameObject);
                    }

                }
                return _instance;
            }
        }
    }

    #endregion

    /// <summary>
    /// This hides the base Awake, so initialization runs through Initialize with this class's key
    /// and default.
    /// </summary>
    protected void Awake()
    {
        // A second manager destroys its own object, so only the first one keeps the saved balance.
        if (_instance && _instance != this)
        {
            WelrinorLog.Info(gameObject.name + " : Destroying double instance.");
            Destroy(gameObject);
			return;
        }
        else
        {
            _instance = this;
            /* The very first time our singleton is being referenced (usually by the CoinManager property) this context will execute.  We want to register ourselves
            as the singleton in this context and then mark the property as dont destroy on load.*/
            DontDestroyOnLoad(gameObject);

            //Initialize the singleton and any variables here
            Initialize();
        }
    }

    /// <summary>
    /// Destroying the live manager marks the application as quitting, so Instance returns null from
    /// then on; a destroyed duplicate leaves it in place.
    /// </summary>
    public void OnDestroy()
    {
        if (_instance == this && !applicationIsQuitting)
        {
            AppIsQuiting();
            applicationIsQuitting = true;
        }
    }

    public void OnApplicationQuit()
    {
        if (!applicationIsQuitting)
        {
            AppIsQuiting();
            applicationIsQuitting = true;
        }
    }

    // Called when its time to shutdown or UnloadLevel is called. This avoids scene changes. Do the major cleanup in OnDestroy
    protected virtual void AppIsQuiting()
    {
    }

    private void Initialize()
    {
        Initialize (1000, "SampleCoinManagerKey");
	}
}
