/*
 * Wraps Unity Ads for two placement zones, an interstitial and a rewarded video. Start initializes
 * the SDK on supported platforms. Each Show method first checks readiness, then calls
 * AdvManager.ShowingAd before the ad and DismissedAd in the result callback, whatever the result.
 */
using UnityEngine;
using Welrinor;
using UnityEngine.Advertisements;

public class UnityAdsState : WelrinorSingletonSafe<UnityAdsState>
{
	public const string INTERSTITIAL_ZONE = "defaultVideoAndPictureZone";
	public const string REWARDED_VIDEO_ZONE = "rewardedVideoZone";
	public bool testMode = false;

	void Start()
	{
		// On unsupported platforms the SDK is never initialized and both readiness checks return
		// false, so every show call only logs.
		if (Advertisement.isSupported) {
			// Initialize Unity Ads. Second param for Test Mode
			if(testMode){
				Advertisement.debugLevel = Advertisement.DebugLevel.DEBUG;
			}else{
				Advertisement.debugLevel = Advertisement.DebugLevel.ERROR;
			}
			Advertisement.allowPrecache = true;
			// testMode also picks the debug level set above: full debug output in test mode,
			// errors only otherwise.
			Advertisement.Initialize("UNITY_ADS_GAME_ID", testMode);
		} else {
			WelrinorLog.Warn("UnityAds: Platform not supported", null);
		}
	}
	
	public bool IsInterstitialReady()
	{
        return (Advertisement.isSupported && Advertisement.isReady(INTERSTITIAL_ZONE));
	}
	
	public bool IsRewardedVideoReady()
	{
		return (Advertisement.isSupported && Advertisement.isReady(REWARDED_VIDEO_ZONE));
	}
		
	public void ShowInterstitial()
	{
		if (IsInterstitialReady())
		{
			// Pause the game and sound here
			AdvManager.Instance.ShowingAd();
			// Show the Unity Ads (VIDEO and RICH ADS)
			Advertisement.Show (UnityAdsState.INTERSTITIAL_ZONE, new ShowOptions
            {
                pause = false,
                resultCallback = result =>
                {
					WelrinorLog.Info("UnityAdsState.ShowAdvertisement: Result: " + result.ToString(), null);
					// Unpause the game and sound here
					AdvManager.Instance.DismissedAd();
                }
            });
			// Runs right after Show returns, not when the ad closes; the close is reported only
			// through resultCallback.
			WelrinorLog.Dbg("UnityAdsState.ShowAdvertisement: Hiding Game: ", null);
		}
		else
		{
            WelrinorLog.Info("[" + Advertisement.isSupported + "] Unity Interstitial is not ready : " + Advertisement.isReady(INTERSTITIAL_ZONE), null);
		}
	}

	public void ShowRewardedVideo(System.Action reward = null)
	{
		if (IsRewardedVideoReady())
		{
			// Pause the game and sound here
			AdvManager.Instance.ShowingAd();
			// Show the Unity Ads (VIDEO and RICH ADS)
			Advertisement.Show (UnityAdsState.REWARDED_VIDEO_ZONE, new ShowOptions
            {
                pause = false,
                resultCallback = result =>
                {
					WelrinorLog.Info("UnityAdsState.ShowAdvertisement: Result: " + result.ToString(), null);
					// Unpause the game and sound here
					AdvManager.Instance.DismissedAd();

                    // Only a finished view sends the analytics hit and calls reward. A skipped ad
                    // gives nothing and logs nothing past the result line, and a failed one is
                    // logged with this object's name.
                    if (result == ShowResult.Finished)
			        {
				        GoogleAnalytics.Client.SendEventHit("Video", "Complete", "UnityAds"); 
				        if (reward != null)
				            reward();
			        }
			        else if (result == ShowResult.Failed)
			        {
				        WelrinorLog.Warn (name + " Unity Ads failed to display: " + result.ToString(), null);
			        }
                }
            });
			WelrinorLog.Dbg("UnityAdsState.ShowAdvertisement: Hiding Game: ", null);
		}
		else
		{
            WelrinorLog.Info("[" + Advertisement.isSupported + "] Unity Rewarded video is not ready: " + Advertisement.isReady(REWARDED_VIDEO_ZONE), null);
		}
	}
}
