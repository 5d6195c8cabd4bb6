/*
 * Wraps the game-services plugin. It opens leaderboard and achievement screens, stores coin totals
 * on a leaderboard with Android scaling, and unlocks or increments achievements against fixed
 * thresholds. Every report goes through Check, so nothing is sent while signed out or once an
 * achievement is complete. The bool results tell GameOverUI whether to celebrate. Each show method
 * goes through PromptConnect first.
 */
using Welrinor;

public class GameServiceManager : WelrinorSingleton<GameServiceManager> {
    public const string SCORE_LEADERBOARD_ID = "HighScore";
    public const string JUMPER_LEADERBOARD_ID = "Jumper";
    public const string RICHEST_LEADERBOARD_ID = "Richest";

	/// <summary>
	/// Android coin scores are stored multiplied by this factor: SubmitCurrency multiplies and
	/// GetCurrency divides, so 37 coins is sent as 370000 and read back as 37.
	/// </summary>
	const long ANDROID_CURRENCY_MULTI = 10000;
    private const int SWEET_SCORE = 10;
    private const int RUNNER_SCORE = 100;
    private const float SURVIVAL_TIME = 100;
    private const long PROSPEROUS_COINS = 1000;
    private const long JUMPER_JUMPS = 10000;
    // Score is is under the score plugin
    public void ShowLeaderboardsUI() {
        if(PromptConnect()) {
			SA_Singleton<UM_GameServiceManager>.instance.ShowLeaderBoardsUI();
        }
    }

    public void ShowLeaderboardHighScoreUI() {
        if(PromptConnect()) {
            SA_Singleton<UM_GameServiceManager>.instance.ShowLeaderBoardUI(SCORE_LEADERBOARD_ID);
        }
    }

    /// <summary>
    /// Returns 0 while signed out instead of asking the plugin.
    /// </summary>
    public long GetHighScore() {

        if(WelrinorSingleton<LoginManager>.Instance.IsConnected) {
            return SA_Singleton<UM_GameServiceManager>.instance.GetCurrentPlayerScore(SCORE_LEADERBOARD_ID);
        }

        return 0;
    }
		
	public void SubmitCurrency(string leaderboardId, long score) {
		if( UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android ) {
			score *= ANDROID_CURRENCY_MULTI;
		}

		SA_Singleton<UM_GameServiceManager>.instance.SubmitScore(leaderboardId, score);
	}
			
	public long GetCurrency(string leaderboardId) {
		var score = SA_Singleton<UM_GameServiceManager>.instance.GetCurrentPlayerScore(leaderboardId);
		if( UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android ) {
			score /= ANDROID_CURRENCY_MULTI;
		}

		return score;
	}

    // Achievements are in the achievement plugin
    public void ShowAchievementUI() {
        if(PromptConnect()) {
            SA_Singleton<UM_GameServiceManager>.instance.ShowAchievementsUI();
        }
    }

    /// <summary>
    /// The thresholds are strict: a score of 11 unlocks Sweet, but 10 does not. Returns true only
    /// when an unlock was sent.
    /// </summary>
    public bool ReportSweet(long score) {
        if(score > SWEET_SCORE && Check("Sweet")) {
            SA_Singleton<UM_GameServiceManager>.instance.UnlockAchievement("Sweet");
            return true;
        }
        
        return false;
    }

    public bool ReportRunner(long score) {
        if(score > RUNNER_SCORE && Check("Runner")) {
            SA_Singleton<UM_GameServiceManager>.instance.UnlockAchievement("Runner");
            return true;
        }
        
        return false;
    }

    public bool ReportSurvivor(float timeOfPlay) {
        if(timeOfPlay > SURVIVAL_TIME && Check("Survivor")) {
            SA_Singleton<UM_GameServiceManager>.instance.UnlockAchievement("Survivor");
            return true;
        }
        
        return false;
    }

    /// <summary>
    /// Progress is sent as a fraction of 1000 coins, so 250 coins gives 0.25. The result is true
    /// only once the total reaches 1000, and zero or negative totals send nothing.
    /// </summary>
    public bool ReportTotalCoins(long totalCoins) {
        if( Check("Prosperous") && totalCoins > 0) {
            SA_Singleton<UM_GameServiceManager>.instance.IncrementAchievement("Prosperous", totalCoins/(float)PROSPEROUS_COINS);
            return totalCoins >= PROSPEROUS_COINS;
        }
        
        return false;
    }

    /// <summary>
    /// Works like ReportTotalCoins against 10000 jumps, using the jumper leaderboard id as the
    /// achievement id.
    /// </summary>
    public bool ReportTotalJumps(long totalJumps) {
        if( Check(JUMPER_LEADERBOARD_ID) && totalJumps > 0 ) {
            SA_Singleton<UM_GameServiceManager>.instance.IncrementAchievement(JUMPER_LEADERBOARD_ID, totalJumps/(float)JUMPER_JUMPS);
            return totalJumps >= JUMPER_JUMPS;
        }
        
        return false;
    }

    /// <summary>
    /// Needs either the froggy or the doggy purchase.
    /// </summary>
    public bool UnlockPetLover() {
        if( Check("PetLover")) {
            if(WelrinorSingleton<AppData>.Instance.froggyPurchased || WelrinorSingleton<AppData>.Instance.doggyPurchased) {
                SA_Singleton<UM_GameServiceManager>.instance.UnlockAchievement("PetLover");
                return true;
            }
        }
        
        return false;
    }

    /// <summary>
    /// Every achievement report is gated on this: it needs a connection and an achievement that is
    /// not yet complete (progress 100).
    /// </summary>
    private bool Check(string id) {
        return WelrinorSingleton<LoginManager>.Instance.IsConnected && SA_Singleton<UM_GameServiceManager>.instance.GetAchievementProgress(id) != 100f; 
    }

    /// <summary>
    /// When signed out, it starts a connection and returns false, so the requested screen does not
    /// open on that click.
    /// </summary>
    private bool PromptConnect() {
        if(!WelrinorSingleton<LoginManager>.Instance.IsConnected) {
            WelrinorSingleton<LoginManager>.Instance.Connect();
            return false;
        }
        return true;
    }
}
