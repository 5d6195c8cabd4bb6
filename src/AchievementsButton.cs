/*
 * Plays a click sound if an audio manager exists, then opens achievements or, when not yet logged
 * in, starts a connection.
 */
using Welrinor;

using UnityEngine;
using UnityEngine.UI;


[RequireComponent(typeof(Button))]

public class AchievementsButton : WelrinorButtonBase
{
    protected override void OnClick()
    {
        base.OnClick();
        
        if(WelrinorSingletonSafe<AudioManager>.HasInstance)
        {
            WelrinorSingletonSafe<AudioManager>.Instance.Clicked();
        }

        // A press while logged out only connects; opening the achievements screen takes another
        // press after login.
        if(!WelrinorSingleton<LoginManager>.Instance.IsConnected)        
        {
            SA_Singleton<UM_GameServiceManager>.instance.Connect();
        }
        else
        {
            WelrinorSingleton<GameServiceManager>.Instance.ShowAchievementUI();
        }
        
    }
}
