/*
 * Button that plays the click sound if an audio manager exists. It then either starts sign-in or,
 * when already signed in, opens the high-score leaderboard.
 */
using UnityEngine;
using Welrinor;

[RequireComponent(typeof(UnityEngine.UI.Button))]
public class LeaderboardButton : WelrinorButtonInteractable {

    protected override void OnClick() {
        base.OnClick();
        if(WelrinorSingletonSafe<AudioManager>.HasInstance) {
            WelrinorSingletonSafe<AudioManager>.Instance.Clicked();
        }

        if(!WelrinorSingleton<LoginManager>.Instance.IsConnected) {
            WelrinorSingleton<LoginManager>.Instance.Connect();
            return;
        }

        WelrinorSingleton<GameServiceManager>.Instance.ShowLeaderboardHighScoreUI();
    }
}
