/*
 * Runs the game-over screen. Show scores the run, updates analytics and the saved totals, and
 * submits leaderboards and achievements when signed in. It then requests a screenshot, and the
 * panel only becomes active after HandleScreenCaptured receives that capture, shows it as a sprite
 * and waits one frame. StartScoreCounter counts the label up from zero and then hands off to
 * recording stop, rating or ads. The score field is shared by Show and StartScoreCounter, so Show
 * must run first.
 */
using UnityEngine;
using System;
using Welrinor;

public class GameOverUI : MonoBehaviour {
    #region Public Data Members
    public WaterMarkUI waterMarkUI;
    public UnityEngine.UI.Text coinText;
    public UnityEngine.UI.Text jumpText;
    public UnityEngine.UI.Text timeText;
    public UnityEngine.UI.Text scoreText;
    public UnityEngine.UI.Text bestScoreValueText;
    public UnityEngine.UI.Image screenShot;
    public GameObject particleEffects;
    #endregion

    #region Private Data Members
    /// <summary>
    /// Result of the last Show; StartScoreCounter counts up to this value.
    /// </summary>
    private long score = 0;
    /// <summary>
    /// Latest captured screenshot, kept for sharing and destroyed before the next capture replaces
    /// it.
    /// </summary>
    private Texture2D refTexture;
    #endregion

    #region Private Methods
    /// <summary>
    /// Coins count in full, while time and jumps are weighted, and the sum is truncated to int.
    /// Example: 12 coins, 60.5 s and 40 jumps give 12 + 3.025 + 4 = 19.025, so 19.
    /// </summary>
    private int GetScore(int coins, float time, int jumps){
        // Our magic formula
        return (int) ( (1*coins) +  (0.05f * time) + (0.1f * jumps));
    }
    #endregion

    #region Public Methods
    public void Show(int coins, float timeOfPlay, int jumps){
        WelrinorLog.Info(string.Format("Game over with: Coins: {0}, Time: {1}, Jumps: {2}", coins, timeOfPlay, jumps));
        WelrinorSingleton<LocalAnalytics>.Instance.getEvent(LocalAnalytics.ProfilerEventType.GAME_COMPLETED).Increment();
        GoogleAnalytics.Client.SendEventHit("Goal", "LevelComplete", string.Empty);
        // Calculate the score
        score = GetScore(coins, timeOfPlay, jumps);
        waterMarkUI.Show(score);
        // The handler is attached before the capture is requested, so an event raised right away
        // is not missed; HandleScreenCaptured detaches it again.
        WelrinorSingleton<Screenshot>.Instance.ScreenCaptured+= HandleScreenCaptured;
        WelrinorSingleton<Screenshot>.Instance.CaptureScreen(0);
        Everyplay.SetMetadata("score", score);
        Everyplay.SetMetadata("coins", coins);
        Everyplay.SetMetadata("time", (int)timeOfPlay);
        Everyplay.SetMetadata("jump", jumps);

        // Set when this run brings a new high score or any achievement report returns true; it
        // turns on the particle effects further down.
        bool submitted = false;
        ScoreManager scoreManager = WelrinorSingleton<ScoreManager>.Instance;

        // Lifetime totals grow every run, before the save and before they feed the jumper and
        // richest leaderboards.
        scoreManager.TotalJumps += jumps;
        scoreManager.TotalCoins += coins;

        // Update the high score if the earned score is more than the high score
        if (scoreManager.HighScore < score) {
            scoreManager.HighScore = score;
            submitted = true;
        }

        scoreManager.SaveScores();
        // Submit all to the game services
        if (WelrinorSingleton<LoginManager>.Instance.IsConnected) {
            // Leaderboards and achievements are only sent when signed in. Each report below sits
            // in its own if, so all of them run even after one returns true.
            SA_Singleton<UM_GameServiceManager>.instance.SubmitScore(GameServiceManager.SCORE_LEADERBOARD_ID, score);
            SA_Singleton<UM_GameServiceManager>.instance.SubmitScore(GameServiceManager.JUMPER_LEADERBOARD_ID, scoreManager.TotalJumps);
            // The coin total goes through SubmitCurrency, which scales it on Android.
            WelrinorSingleton<GameServiceManager>.Instance.SubmitCurrency(GameServiceManager.RICHEST_LEADERBOARD_ID, scoreManager.TotalCoins);
            // Report achievements
            if( WelrinorSingleton<GameServiceManager>.Instance.ReportSweet(score)) {
                submitted = true;
            }

            if( WelrinorSingleton<GameServiceManager>.Instance.ReportRunner(score)) {
                submitted = true;
            }

            if( WelrinorSingleton<GameServiceManager>.Instance.ReportSurvivor(timeOfPlay)) {
                submitted = true;
            }

            if( WelrinorSingleton<GameServiceManager>.Instance.ReportTotalCoins(scoreManager.TotalCoins)) {
                submitted = true;
            }

            if( WelrinorSingleton<GameServiceManager>.Instance.ReportTotalJumps(scoreManager.TotalJumps)) {
                submitted = true;
            }
        }

        if(submitted && particleEffects!=null) {
            particleEffects.SetActive(true);
        }

        bestScoreValueText.text = WelrinorStringLib.getNumberString(scoreManager.HighScore);

        coinText.text = "Coins: " + WelrinorStringLib.getNumberString(coins);
        timeText.text = "Time: " + WelrinorStringLib.GetTimeString(new TimeSpan(0,0,(int)timeOfPlay));
        jumpText.text = "Jumps: " + WelrinorStringLib.getNumberString(jumps);
        // The label starts at zero; StartScoreCounter later animates it up to the real score.
        SetScore(0);
    }

    /// <summary>
    /// Called once per capture request. It closes the watermark opened in Show and destroys any
    /// earlier capture. A null capture is only logged, which leaves the previous sprite in place.
    /// </summary>
    private void HandleScreenCaptured(Texture2D screenCapture) {

        WelrinorSingleton<Screenshot>.Instance.ScreenCaptured -= HandleScreenCaptured;
        // Close the water mark
        waterMarkUI.Close();
        CleanTexture();

        if (screenCapture != null) {
            WelrinorLog.Warn(string.Format("Got a texture of size: {0}x{1}", screenCapture.width, screenCapture.height));
            refTexture = screenCapture;
            screenShot.sprite = WelrinorUILib.spriteFromTexture2d(screenCapture);
        } else {
            WelrinorLog.Error("Unable to capture screenshot");
        }

        // One frame later the panel is activated, and the AudioSource on this object is played if
        // there is one.
        WelrinorSingleton<WelrinorQuick>.Instance.DelayFrame( () => {
            // Activate the panel
            gameObject.SetActive(true);
            if(audio!=null) {
                audio.Play();
            }

        });

    }

    private void SetScore(long score) {
        scoreText.text = "Score: " + WelrinorStringLib.getNumberString(score);
    }

    /// <summary>
    /// Runs a LeanTween value tween from 0 to score on the score label's object. Each step redraws
    /// the label with the truncated value and starts the label's AudioSource if it is not already
    /// playing.
    /// </summary>
    public void StartScoreCounter() {
        if(scoreText!=null) {
            AudioSource audioPlayer = scoreText.GetComponent<AudioSource>();
            long endScore = 0;
            SetScore(endScore);
            long prevScore = 0;
            // Tween length in seconds. score/25 is integer division on a long, with a floor of one
            // second: a score of 19 gives 0, so 1 s, and a score of 260 gives 10 s.
            float speed = Mathf.Max(1f, score/25);

            LeanTween.value(scoreText.gameObject, (float val) => {
                long currentVal = (long)val;
                if(currentVal != prevScore) {
                    SetScore(currentVal);
                    if(audioPlayer!=null) {
                        if(!audioPlayer.isPlaying) {
                            audioPlayer.Play();
                        }
                    }
                }

            }, endScore, score, speed)
            .setEase(LeanTweenType.easeOutSine)
            .setOnComplete(() => {
                SetScore(score);
                if(audioPlayer!=null) {
                    audioPlayer.Stop();
                }

                // After 0.5 s the Everyplay recording stops. After another 1.5 s, UniRate prompts
                // for a rating if it wants to, otherwise an interstitial is shown if an ad manager
                // exists.
                WelrinorSingleton<WelrinorQuick>.Instance.DelayAction(0.5f, () => {
                    Everyplay.StopRecording();
                    WelrinorSingleton<WelrinorQuick>.Instance.DelayAction( 1.5f, () => {
                        if(UniRate.Instance.ShouldPromptForRating()) {
                            UniRate.Instance.PromptIfNetworkAvailable();
                        }else if(WelrinorSingletonSafe<AdvManager>.HasInstance) {
                            WelrinorSingletonSafe<AdvManager>.Instance.ShowInterstitial(1.5f);
                        }

                    });

                });

            }
            );

        }
    }

    /// <summary>
    /// Also switches off the particle effects that Show may have turned on.
    /// </summary>
    private void OnDestroy() {
        StopAllCoroutines();
        if(particleEffects!=null) {
            particleEffects.SetActive(false);
        }
    }

    private void CleanTexture() {
        if( refTexture!=null ) {
            Destroy (refTexture);
        }
    }

    /// <summary>
    /// The share message is always copied to the clipboard, but the share sheet with the screenshot
    /// only opens when a capture has been stored.
    /// </summary>
    public void ShareImageClicked() {
        GoogleAnalytics.Client.SendEventHit("Goal","ShareImage","Start");
        var message = WelrinorSingleton<Communicator>.Instance.GetMessage();

        UniPasteBoard.SetClipBoardString(message);

        if (refTexture != null) {
            WelrinorSingletonSafe<WelrinorToast>.Instance.ShowWelrinor("Message copied, paste in facebook textbox");
            UM_ShareUtility.ShareMedia(Communicator.GAME_NAME, message, refTexture);
        }
    }

    public void EveryplayPlayClicked() {
        GoogleAnalytics.Client.SendEventHit("Goal","EveryplayVideo","Start");
        Everyplay.PlayLastRecording();
    }
    #endregion
}
