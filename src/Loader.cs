/*
 * Boot-scene controller. It sets the log level, sends device info to analytics once, and
 * initializes the core singletons. A coroutine then fills a progress image while it waits briefly,
 * tries a silent sign-in and loads the Home scene asynchronously.
 */
using Welrinor;
using UnityEngine;
using System.Collections;

public class Loader : MonoBehaviour {
    private const string LEVEL_NAME = "Home";
    public WelrinorLog.LoggingLevel logging;
    /// <summary>
    /// PlayerPrefs flag that limits SubmitSystemInfo to sending the device report once per install.
    /// </summary>
    private const string ppKey = "GaSubmitSystemInfo";

    public UnityEngine.UI.Image progressImg;
    /// <summary>
    /// When true, the extra one-second wait is added on every launch, not only the first.
    /// </summary>
    public bool forceAddDelay = true;

    /// <summary>
    /// Runs before Start, so the logging level is set before any initialization logs.
    /// </summary>
    private void Awake() {
        WelrinorLog.SetLoggingLevel(logging);
    }

    public void SubmitSystemInfo() {
        if(WelrinorPlayerPrefs.GetBool(ppKey)==false) {
            GoogleAnalytics.Client.SendEventHit("SystemInfo","Device", string.Format("Model={0}, Name={1},Type={2}, OS={3}, Processor={4}", 
            SystemInfo.deviceModel, SystemInfo.deviceName, SystemInfo.deviceType.ToString(), SystemInfo.operatingSystem, SystemInfo.processorCount));
            GoogleAnalytics.Client.SendEventHit("SystemInfo","graphicsMemorySize", SystemInfo.graphicsMemorySize.ToString()+"MB", SystemInfo.graphicsMemorySize);
            GoogleAnalytics.Client.SendEventHit("SystemInfo","systemMemorySize", SystemInfo.systemMemorySize.ToString()+"MB", SystemInfo.systemMemorySize);
            GoogleAnalytics.Client.SendEventHit("SystemInfo","systemLanguage", Application.systemLanguage.ToString());
            GoogleAnalytics.Client.SendEventHit("SystemInfo","screen", Screen.currentResolution.ToString(), 1);
            WelrinorPlayerPrefs.SetBool(ppKey, true);
        }
    }

    private void Start() {
        SubmitSystemInfo();
		// Set immersive mode
		SA_Singleton<ImmersiveMode>.instance.EnableImmersiveMode();
        // Initialize all singletons
        WelrinorLog.Info(string.Format("Initializing : {0}, {1}, {2}", WelrinorSingleton<LocalAnalytics>.Instance.name, WelrinorSingleton<AppData>.Instance.name, WelrinorSingleton<WelrinorSetting>.Instance.name));

        // Read the scores
        WelrinorSingleton<ScoreManager>.Instance.Initialize();

        // Billing things
        WelrinorSingleton<BillingManager>.Instance.Initialize();

        // Notifications
        WelrinorSingleton<LocalNotifications>.Instance.Initialize();

        Everyplay.SetDisableSingleCoreDevices(false);
        Everyplay.SetMaxRecordingMinutesLength(10);//Maximum 10 minutes record video
        // The coroutine method named StartCoroutine is called here, and its enumerator is passed
        // to MonoBehaviour.StartCoroutine.
        StartCoroutine(StartCoroutine());
    }

    private IEnumerator StartCoroutine() {
        progressImg.fillAmount = 0;
        yield return new WaitForSeconds( 0.1f );

        // Try to authenticate silently here
        if(WelrinorSingleton<LoginManager>.Instance.CanAutoConnect()) {
            WelrinorSingleton<LoginManager>.Instance.Connect();
        }

        // Without the force flag, the extra second only applies when no "Config" key is stored.
        // With it, about 2.1 s pass before loading starts; without it, 1.1 s.
        if(forceAddDelay || PlayerPrefs.HasKey("Config")==false) {
            // Add an extra delay when forced or on the first launch
            yield return new WaitForSeconds( 1 );
        }

        yield return new WaitForSeconds( 0.5f );
        progressImg.fillAmount = 0.1f;
        yield return new WaitForSeconds( 0.5f );

        AsyncOperation levelLoading = Application.LoadLevelAsync(LEVEL_NAME);
        // Wait till the level loads
        while(!levelLoading.isDone) {
            yield return null;
            // The bar is offset by 0.1 so it continues from the earlier 0.1 step instead of
            // dropping back.
            progressImg.fillAmount = levelLoading.progress+0.1f;
        }
    }
}
