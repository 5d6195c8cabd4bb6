/*
 * Supplies share text by picking one of a fixed set of messages at random. The Facebook, Twitter
 * and photo share getters all return the same kind of pick.
 */
using System;
using Welrinor;

public class Communicator : WelrinorSingleton<Communicator> {
    public const string GAME_NAME = "Piggy Bank - Crossy Piggy Game";

    public const string GAME_NAME_SHORT = "Piggy Bank";
    public const string GAME_HASH_TAG = "#PiggyBank";
    /// <summary>
    /// Read from the downloaded config on each access, so the config must be loaded before this is
    /// used.
    /// </summary>
    public static string GAME_LINK {
        get { return ConfigDownloader.Config.GameLink; }
    }

    /// <summary>
    /// The format calls run when the instance is created, so every message holds GAME_LINK as it
    /// was then; a later config change does not reach them.
    /// </summary>
    private string[] messages = new string[] {
        string.Format("I love {0} by Tin Lantern Studio - {1}", GAME_NAME, GAME_LINK),
        string.Format("Wooohooo I just made money with my {0} - {1}", GAME_HASH_TAG, GAME_LINK),
        string.Format("Get Rich, Put your money in {0} - {1}", GAME_HASH_TAG, GAME_LINK),
        string.Format("{0} is getting fatter and fatter - {1}", GAME_HASH_TAG, GAME_LINK),
        string.Format("We love, we love {0} - {1}", GAME_HASH_TAG, GAME_LINK),
        string.Format("OMG, I just got lucky with this {0} - {1}", GAME_HASH_TAG, GAME_LINK),
        string.Format("{0} is the way to make money- {1}", GAME_HASH_TAG, GAME_LINK),
        string.Format("Crossy Piggy Game {0} available on #PlayStore and #AppStore - {1}", GAME_HASH_TAG, GAME_LINK),
        string.Format("Pooh the Piggy - is the #cutest {0} available. Get it now - {1}", GAME_HASH_TAG, GAME_LINK),
        string.Format("Double your money, deposit coins in {0} - {1}", GAME_HASH_TAG, GAME_LINK),
        string.Format("Piggy, Froggy, Puppy - cutest {0} ever. Collect some coins - {1}", GAME_HASH_TAG, GAME_LINK),
        string.Format("C.U.T.E.S.T. {0} ever - {1}", GAME_HASH_TAG, GAME_LINK)
    };

    public string GetFbMessage() {
        return GetMessage();
    }

    public string GetTwitterMessage() {
        return GetMessage();
    }

    /// <summary>
    /// The score and play values do not appear in the text; the result is the same random pick as
    /// GetMessage.
    /// </summary>
    public string GetPhotoShareMessage(int score, int coins, int jump, float timeOfPlay) {
        return GetMessage();
    }

    public string GetMessage() {
        return WelrinorRandom.pickRandom(messages);
    }
}
