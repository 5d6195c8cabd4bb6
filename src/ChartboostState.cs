using ChartboostSDK;
using UnityEngine;

/// <summary>
/// The Chartboost counterpart of UnityAdsState: caches an interstitial at Start and pauses the game while it shows.
/// </summary>
public class ChartboostState : MonoBehaviour {
    private void Start() {
        Chartboost.didDismissInterstitial += HandleDismissInterstitial;
        Chartboost.cacheInterstitial(CBLocation.Default);
    }

    private void OnDestroy() {
        Chartboost.didDismissInterstitial -= HandleDismissInterstitial;
    }

    public bool IsInterstitialReady() {
        return Chartboost.hasInterstitial(CBLocation.Default);
    }

    public void ShowInterstitial() {
        // Pause the game and sound here
        AdvManager.Instance.ShowingAd();
        Chartboost.showInterstitial(CBLocation.Default);
    }

    private void HandleDismissInterstitial(CBLocation location) {
        // Unpause the game and sound here
        AdvManager.Instance.DismissedAd();
    }
}
