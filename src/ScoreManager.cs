/*
 * Holds the high score and the lifetime jump and coin totals, stored through ObscuredPrefs.
 * Initialize loads the local values and waits for a game-services connection. On connect, the
 * cloud values are merged in by taking the larger of each, and the result is saved.
 */
using Welrinor;
using CodeStage.AntiCheat.ObscuredTypes;

public class ScoreManager : WelrinorSingleton<ScoreManager> {
    public const string HIGH_SCORE_PP = "HighScore";
    public const string TOTAL_JUMPS_PP = "Jumps";
    public const string TOTAL_COINS_PP = "Coins";
    public long HighScore;
    public long TotalJumps;
    public long TotalCoins;
    public void Initialize() {
        WelrinorLog.Info("Initializing: "+gameObject.name);
        // The handler removes itself when it runs, so the cloud merge happens once per Initialize.
        UM_GameServiceManager.OnPlayerConnected += GameServiceDataLoaded;
        ReadScore();
    }

    public void GameServiceDataLoaded() {
        UM_GameServiceManager.OnPlayerConnected -= GameServiceDataLoaded;
        var score = SA_Singleton<UM_GameServiceManager>.instance.GetCurrentPlayerScore(GameServiceManager.SCORE_LEADERBOARD_ID);
        var jumps = SA_Singleton<UM_GameServiceManager>.instance.GetCurrentPlayerScore(GameServiceManager.JUMPER_LEADERBOARD_ID);
        var coins = WelrinorSingleton<GameServiceManager>.Instance.GetCurrency(GameServiceManager.RICHEST_LEADERBOARD_ID);
        WelrinorLog.Warn(string.Format("Cloud High Score: {0}, Jumps:{1}, Coins:{2}", score, jumps, coins));

        // Each value keeps the larger side, so a local high score of 40 and a cloud one of 55 give
        // 55. The merge never lowers a value.
        if(HighScore < score) {
            HighScore = score;
        }

        if(TotalJumps < jumps) {
            TotalJumps = jumps;
        }

        if(TotalCoins < coins) {
            TotalCoins = coins;
        }
        SaveScores();
    }

    public void ReadScore() {
        // Missing keys read as 0.
        HighScore = ObscuredPrefs.GetLong(HIGH_SCORE_PP, 0);
        TotalJumps = ObscuredPrefs.GetLong(TOTAL_JUMPS_PP, 0);
        TotalCoins = ObscuredPrefs.GetLong(TOTAL_COINS_PP, 0);
    }

    public void SaveScores() {
        ObscuredPrefs.SetLong(HIGH_SCORE_PP, HighScore);
        ObscuredPrefs.SetLong(TOTAL_JUMPS_PP, TotalJumps);
        ObscuredPrefs.SetLong(TOTAL_COINS_PP, TotalCoins);
    }
}
