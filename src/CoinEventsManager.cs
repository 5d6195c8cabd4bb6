/*
 * Keeps the coin-reward rules for three kinds of events as static tables. Play events are timed
 * against a play clock the caller passes in, purchase prices climb with each use, and bonus events
 * are timed by the UTC wall clock and saved in PlayerPrefs. Each table is indexed by casting its
 * enum to int, so index 0 holds a dummy entry for None and the array order must match the enum
 * order. The play and purchase tables are built on first read. The bonus table is built by
 * Initilize, ReInitializeBonusEvents or the first read of BonusEventInfo, and ResetTime needs it
 * to exist already.
 */
using System;
using System.Globalization;
using UnityEngine;
using Welrinor;
using CodeStage.AntiCheat.ObscuredTypes;

public class CoinEventsManager
{
    public enum PlayEvents
    {
        None,
        VideoAdBonus,
        BalloonPopperBonus,
        PlayTimeBonus
    }

    public enum IncBuyEvents
    {
        None,
        Continue
    }

    public enum BonusEvents
    {
        None,
        StartBonus
    }

    public class Coins
    {
        public static ObscuredInt DEFAULT_STARTING_COINS = 100;

        public static ObscuredInt VIDEO_AD_COINS()
        {
            return 5;
        }

        public static ObscuredInt DAILY_BONUS_COINS()
        {
            // Drawn when a BonusEventState is built, so the start bonus amount stays fixed until
            // ReInitializeBonusEvents runs again.
            return WelrinorRandom.pickRandom(new[] { 80, 100, 120 });
        }
    }

    public class PlayerPrefsKeys
    {
        public const string BALLOON_POPPER_TIME_KEY = "BALLOON_POPPER_TIME_KEY";
        public const string START_BONUS_TIME_KEY = "START_BONUS_TIME_KEY";
    }

    public class RefreshTime
    {
        public const float START_BONUS_REFRESH_HOURS = (0.01f);

		// They MUST be relative to app opened time. So it cannot be a proper date type variable.
		public const float VIDEO_AD_REFRESH_SECONDS = (0);
		public const float PLAY_BONUS_REFRESH_SECONDS = (5);
		public const float BALLOON_POPPER_REFRESH_SECONDS = (15);
    }

    public enum ConnectState
    {
        DONT_CARE,
        YES,
        NO
    }

    public class PlayEventState
    {
        public PlayEvents eventName;
        public int numCoins;
        public float totalPlayTimeSec;
        /// <summary>
        /// Play-clock time of the last trigger; the remaining time counts down from here.
        /// </summary>
        private float lastEventTime;
        public int? addAfterSeconds;

        public PlayEventState(PlayEvents eventName, int numCoins, float totalPlayTimeSec)
        {
            this.eventName = eventName;
            this.numCoins = numCoins;
            this.totalPlayTimeSec = totalPlayTimeSec;
            ResetTime(0);
        }

        public void ResetTime(float currentPlayTime)
        {
            this.lastEventTime = currentPlayTime;
        }

        public float RemainingSeconds(float currentPlayTime)
        {
            // Example: totalPlayTimeSec 15, lastEventTime 10 and currentPlayTime 20 give 10
            // seconds passed and 5 remaining; a negative result means the event is overdue.
            float passedTimeSinceLastEvent = currentPlayTime - this.lastEventTime;
            // A clock reading earlier than the last event restarts the countdown from now, so the
            // result is never more than totalPlayTimeSec.
            if (passedTimeSinceLastEvent < 0)
            {
                WelrinorLog.Warn(" currentBonusTotalTime < 0 in: " + eventName.ToString(), null);
                ResetTime(currentPlayTime);
                passedTimeSinceLastEvent = 0;
            }
            return totalPlayTimeSec - passedTimeSinceLastEvent;
        }
    }

    public class IncBuyEventState
    {
        public IncBuyEvents eventName;
        int[] numCoins;

        public IncBuyEventState(IncBuyEvents eventName, int[] numCoins)
        {
            this.eventName = eventName;
            this.numCoins = numCoins;
        }

        /// <summary>
        /// A null table, as in the None dummy, gives 0. An index outside the table logs an error
        /// and returns the last price, so with {50, 100, 200, 400} both index 4 and index -1 give
        /// 400.
        /// </summary>
        public int getCoins(int index)
        {
            if (numCoins == null)
            {
                return 0;
            }
            if (index < 0 || index >= numCoins.Length)
            {
                Debug.LogError("Index = " + index + " for event: " + eventName);
                return numCoins[numCoins.Length - 1];
            }
            return numCoins[index];
        }
    }

    public class BonusEventState
    {
        public BonusEvents eventName;
        public ObscuredInt numCoins;
        public DateTime nextTime;
        public string key;
        public float refreshDelayInHours;
        public ConnectState needFbLogin;
        public bool playEventOnly;

        public BonusEventState(BonusEvents eventName, ObscuredInt numCoins, string key, float refreshDelayInHours, 
			ConnectState needFbLogin = ConnectState.DONT_CARE, bool playEventOnly = false)
        {
            this.eventName = eventName;
            this.numCoins = numCoins;
            this.key = key;
            // With no saved time the next time is UtcNow, so a new player can claim the start
            // bonus right away. The time is saved in the round-trip form, which reads the same in
            // every language and region; a time saved earlier in the current culture's form still reads.
            string savedTime = PlayerPrefs.GetString(key, DateTime.UtcNow.ToString("o"));
            if (!DateTime.TryParseExact(savedTime, "o", CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out this.nextTime))
                this.nextTime = DateTime.Parse(savedTime);
            this.refreshDelayInHours = refreshDelayInHours;
            this.needFbLogin = needFbLogin;
        }
    }

    private static IncBuyEventState[] purchaseIncreasingEventInfo;
    private static BonusEventState[] bonusEventInfo;
    private static PlayEventState[] playEventState = null;

    public static void Initilize()
    {
        // Re-reads the saved bonus times and redraws the start bonus coins; reading the two
        // properties in the check below builds the play and purchase tables.
        ReInitializeBonusEvents();

        if (PlayEventStateInfo == null || IncBuyEventInfo == null)
        {
            WelrinorLog.Error("Initilize error.");
        }
    }

    public static void AddPlayBonus(float secondsTillLastSession, float currentTime)
    {
        foreach (var state in PlayEventStateInfo)
        {
            // Only states with addAfterSeconds set, and only when the time since the last session
            // exceeds it, are made due at once. lastEventTime becomes currentTime −
            // totalPlayTimeSec − 1, so with a total of 15 and currentTime 100 it is 84, and
            // RemainingSeconds(100) returns −1.
            if (state.addAfterSeconds != null && state.addAfterSeconds.Value < secondsTillLastSession)
                state.ResetTime(currentTime - state.totalPlayTimeSec - 1);
        }
    }

    public static PlayEventState[] PlayEventStateInfo
    {
        get
        {
            if (playEventState == null)
            {
                playEventState = new PlayEventState[]
                {
                    new PlayEventState(PlayEvents.None, 0, 0), // Dummy
                    new PlayEventState(PlayEvents.VideoAdBonus, Coins.VIDEO_AD_COINS(), 0),  // Video Ad
                    new PlayEventState(PlayEvents.BalloonPopperBonus, 0, (RefreshTime.BALLOON_POPPER_REFRESH_SECONDS)), // Balloon bonus
                    new PlayEventState(PlayEvents.PlayTimeBonus, 0, RefreshTime.PLAY_BONUS_REFRESH_SECONDS)   // Play time
                };
            }
            return playEventState;
        }
    }

    public static void SetPlayBonusRefreshTime(float newTime)
    {
        // Changes only the interval; lastEventTime stays, so the next check measures the time
        // already passed against the new length.
        PlayEventStateInfo[(int)PlayEvents.PlayTimeBonus].totalPlayTimeSec = newTime;
    }

    public static IncBuyEventState[] IncBuyEventInfo
    {
        get
        {
            if (purchaseIncreasingEventInfo == null)
            {
                purchaseIncreasingEventInfo = new IncBuyEventState[] 
                {
                    new IncBuyEventState(IncBuyEvents.None, null), // Dummy
                    new IncBuyEventState(IncBuyEvents.Continue, new int[] { 50, 100, 200, 400 })  // Continue
                };
            }
            return purchaseIncreasingEventInfo;
        }
    }

    public static BonusEventState[] BonusEventInfo
    {
        get
        {
            if (bonusEventInfo == null)
            {
                ReInitializeBonusEvents();
            }
            return bonusEventInfo;
        }
    }

    public static void ReInitializeBonusEvents()
    {
        // Index 0 is the None dummy with a null key, which ResetTime skips when saving.
        bonusEventInfo = new BonusEventState[]
        {
            new BonusEventState(BonusEvents.None, 0, null, 0),  // Dummy
            new BonusEventState(BonusEvents.StartBonus, Coins.DAILY_BONUS_COINS(), PlayerPrefsKeys.START_BONUS_TIME_KEY, RefreshTime.START_BONUS_REFRESH_HOURS)
        };
    }

    public static DateTime GetNextFireTime(BonusEvents bonusEventValue)
    {
        BonusEventState info = BonusEventInfo[(int)bonusEventValue];
        return info.nextTime;
    }

    public static bool CheckVisibility(PlayEvents playBonusEventValue, float sessionStartedTime)
    {
        PlayEventState info = PlayEventStateInfo[(int)playBonusEventValue];
        // VideoAdBonus has a zero interval, so it is visible on every check. This call can also
        // reset the event's time when the clock reads earlier than its last event.
        return info.RemainingSeconds(sessionStartedTime) <= 0;
    }

    public static bool CheckVisibility(BonusEvents bonusEventValue)
    {
        BonusEventState info = BonusEventInfo[(int)bonusEventValue];
        // None always counts as visible; other events become visible once nextTime is no later
        // than UtcNow.
        if (bonusEventValue != BonusEvents.None && info.nextTime > DateTime.UtcNow)
            return false;
        return true;
    }

    public static void ResetTime(BonusEvents eventName)
    {
        ResetTime((int)eventName);
    }

    /// <summary>
    /// Uses the field directly, so the bonus table must already be built. Example:
    /// START_BONUS_REFRESH_HOURS of 0.01 puts nextTime 36 seconds ahead and saves it in round-trip
    /// form, the form the BonusEventState constructor parses first.
    /// </summary>
    public static void ResetTime(int index)
    {
        bonusEventInfo[index].nextTime = DateTime.UtcNow.AddHours(bonusEventInfo[index].refreshDelayInHours);
        if (bonusEventInfo[index].key != null)
        {
        	PlayerPrefs.SetString(bonusEventInfo[index].key, bonusEventInfo[index].nextTime.ToString("o"));
        }
    }
}
