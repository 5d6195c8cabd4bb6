using System.Collections;
using UnityEngine;
using Welrinor;

/// <summary>
/// Shows interstitials, Chartboost's first, and pauses the game and its sound while an ad is up.
/// </summary>
public class AdvManager : WelrinorSingletonSafe<AdvManager> {
    public bool CBInited = false;

    public void ShowingAd() {
        Time.timeScale = 0;
        AudioListener.pause = true;
    }

    public void DismissedAd() {
        Time.timeScale = 1;
        AudioListener.pause = false;
    }

    public void ShowInterstitial(float delay) {
        StartCoroutine(ShowInterstitialCoroutine(delay));
    }

    /// <summary>
    /// The delay runs in real time; nothing shows once RemoveAds is owned or the game-over threshold says no.
    /// </summary>
    private IEnumerator ShowInterstitialCoroutine(float delay) {
        float start = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup - start < delay) {
            yield return null;
        }

        if (SA_Singleton<UM_InAppPurchaseManager>.instance.IsProductPurchased(BillingManager.Ids.REMOVE_ADS)) {
            WelrinorLog.Info("Ads removed: no interstitial");
        } else if (ConfigDownloader.Config.Advertisements.CanShowInterstitial(ConfigDownloader.Config.Advertisements.INTERSTITIAL_THRESHOLD.GAMEOVER)) {
            ChartboostState chartboost = (ChartboostState)FindObjectOfType(typeof(ChartboostState));
            if (CBInited && chartboost != null && chartboost.IsInterstitialReady()) {
                chartboost.ShowInterstitial();
            } else if (WelrinorSingletonSafe<UnityAdsState>.HasInstance) {
                WelrinorSingletonSafe<UnityAdsState>.Instance.ShowInterstitial();
            }
        }
    }
}
