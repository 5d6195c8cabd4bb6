/*
 * Menu popup. ShowMe and CloseMe run its tweens with the popup sounds, and the button handlers
 * play a click sound before opening settings, game-service screens, the Everyplay feed, social
 * shares or the rating page.
 */
using Welrinor;
using UnityEngine;

public class MenuUI : WelrinorSingletonSafe<MenuUI> {
    public SettingUI settingUI;

    public TweenMe myTweens;

    /// <summary>
    /// Starts the show tween and activates the object in the same call.
    /// </summary>
    public void ShowMe() {
        myTweens.Show();
        WelrinorSingletonSafe<AudioManager>.Instance.PopupOpen();
        gameObject.SetActive(true);
    }

    /// <summary>
    /// The object stays active until the close tween's completion callback runs; that callback
    /// plays the close sound and deactivates it.
    /// </summary>
    public void CloseMe() {
        myTweens.Close(() => {
            WelrinorSingletonSafe<AudioManager>.Instance.PopupClose();
            gameObject.SetActive(false);
        });
    }

    public void SettingClicked() {
        WelrinorLog.Dbg("SettingClicked");
        WelrinorSingletonSafe<AudioManager>.Instance.PopupOpen();
        settingUI.ShowMe();
    }

    public void CloseClicked() {
        WelrinorLog.Dbg("CloseClicked");
        CloseMe();
    }

    public void LeaderboardClicked() {
        WelrinorLog.Dbg("LeaderboardClicked");
        WelrinorSingletonSafe<AudioManager>.Instance.Clicked();
        // When signed out, the game-services manager starts sign-in instead of opening the screen.
        WelrinorSingleton<GameServiceManager>.Instance.ShowLeaderboardsUI();
    }

    public void AchievementsClicked() {
        WelrinorLog.Dbg("AchievementsClicked");
        WelrinorSingletonSafe<AudioManager>.Instance.Clicked();
        WelrinorSingleton<GameServiceManager>.Instance.ShowAchievementUI();
    }

    public void EveryplayClicked() {
		WelrinorLog.Dbg("EveryplayClicked");
		WelrinorSingletonSafe<AudioManager>.Instance.Clicked();
        Everyplay.ShowWithPath("/feed/game");
    }

    /// <summary>
    /// Both share buttons post the same Communicator message.
    /// </summary>
    public void FacebookClicked() {
		WelrinorLog.Dbg("FacebookClicked");
		WelrinorSingletonSafe<AudioManager>.Instance.Clicked();
        UM_ShareUtility.FacebookShare(WelrinorSingleton<Communicator>.Instance.GetMessage());
    }

    public void TwitterClicked() {
		WelrinorLog.Dbg("TwitterClicked");
		WelrinorSingletonSafe<AudioManager>.Instance.Clicked();
        UM_ShareUtility.TwitterShare(WelrinorSingleton<Communicator>.Instance.GetMessage());
    }

    public void RateUsClicked() {
        WelrinorLog.Dbg("RateUsClicked");
        UniRate.Instance.RateIfNetworkAvailable();
    }
}
