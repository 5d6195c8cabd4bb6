/*
 * Waits for the remote config download, then adds the ad components to this object unless the
 * config's KillCB flag is set.
 */
using ChartboostSDK;

using Welrinor;

using UnityEngine;

public class ChartboostInitializer : MonoBehaviour
{
    #region MonoBehaviour

    private void Awake() {
        WelrinorSingleton<ConfigDownloader>.Instance.ConfigDownloaded += HandleConfigDownloaded;
    }

    /// <summary>
    /// Unsubscribes only while a downloader exists, so Instance is not touched during teardown.
    /// </summary>
    private void OnDestroy()
    {
        if (WelrinorSingleton<ConfigDownloader>.HasInstance) {
            WelrinorSingleton<ConfigDownloader>.Instance.ConfigDownloaded -= HandleConfigDownloaded;
        }
    }

    #endregion

    #region Private Methods

    private void HandleConfigDownloaded() {
        if (ConfigDownloader.Config.Advertisements.KillCB) {
            Debug.Log("--- Not initialzing Cboost ---");
        }
        else {
            Debug.Log("---Initializing Cboost ---");
            // Flagged on the ad manager before the components are added; it stays false when
            // KillCB is set.
            WelrinorSingletonSafe<AdvManager>.Instance.CBInited = true;
            gameObject.AddComponent<Chartboost>();
            gameObject.AddComponent<ChartboostState>();    
        }
    }

    #endregion
}
