/*
 * Sets the death line speed, its growth and the start delay from how many times levels have been
 * played, easing early games and tightening later ones.
 */
using Welrinor;
using RoadCrossing;

using UnityEngine;

public class GameDifficulty : MonoBehaviour
{
    #region MonoBehaviour

    private void Awake()
    {
        var controller = GetComponent<RCGGameController>();
        // Difficulty    ---
        controller.deathLineSpeed = 0.28f;
        controller.deathLineSpeedIncrease = 0.09f;
        controller.deathLineSpeedMax = 1.5f;
        controller.initialDelay = 2f;
        // Order matters, because more than 25 is tested before more than 10. Example: 2 plays give
        // speed 0.224 and delay 5; 30 plays give 0.35 and 0.5; 3 to 10 plays keep the base; the
        // 1.5 cap never changes.
        if (WelrinorSingleton<LocalAnalytics>.Instance.GetAppNumTimesLevelPlayed() < 3) {
            controller.deathLineSpeed *= 0.8f;
            controller.deathLineSpeedIncrease *= 0.8f;
            controller.initialDelay *= 2.5f;
        }
        else if (WelrinorSingleton<LocalAnalytics>.Instance.GetAppNumTimesLevelPlayed() > 25) {
            controller.deathLineSpeed *= 1.25f;
            controller.deathLineSpeedIncrease *= 1.25f;
            controller.initialDelay *= 0.25f;
        }
        else if (WelrinorSingleton<LocalAnalytics>.Instance.GetAppNumTimesLevelPlayed() > 10) {
            controller.deathLineSpeed *= 1.1f;
            controller.deathLineSpeedIncrease *= 1.1f;
            controller.initialDelay *= 0.5f;
        }
    }
    #endregion
    
}
