// Stand-in for the UniRate rating-prompt plug-in (not the plug-in): counts app uses and keeps the rated/declined flags in PlayerPrefs.
using UnityEngine;

public class UniRate
{
    public const string UsesCountKey = "UniRateUsesCount";
    public const string RatedKey = "UniRateRated";
    public const string DeclinedKey = "UniRateDeclined";
    const int UsesUntilPrompt = 3;

    static UniRate instance;

    // Created on first use; each creation counts one use of the app.
    public static UniRate Instance {
        get {
            if (instance == null) {
                instance = new UniRate();
            }
            return instance;
        }
    }

    UniRate() {
        PlayerPrefs.SetInt(UsesCountKey, PlayerPrefs.GetInt(UsesCountKey, 0) + 1);
        PlayerPrefs.Save();
    }

    public bool ShouldPromptForRating() {
        return PlayerPrefs.GetInt(UsesCountKey, 0) >= UsesUntilPrompt
            && PlayerPrefs.GetInt(RatedKey, 0) == 0
            && PlayerPrefs.GetInt(DeclinedKey, 0) == 0;
    }

    public void PromptIfNetworkAvailable() {
        Debug.Log("UniRate: showing the rating prompt");
    }

    // Opens the store page; the player counts as having rated.
    public void RateIfNetworkAvailable() {
        Debug.Log("UniRate: opening the store page");
        PlayerPrefs.SetInt(RatedKey, 1);
        PlayerPrefs.Save();
    }
}
