/*
 * Holds the player's coin balance in an ObscuredInt and saves it with ObscuredPrefs under
 * LOCAL_NUM_COINS_KEY. Every successful change goes through Save, which writes the balance and
 * then raises NumCoinsChanged. The bonus helpers read reward amounts and cooldowns from
 * CoinEventsManager tables, credit coins through Add, restart the event's timer and raise their
 * own event. With hasInfiniteCoins set, Add and Set do nothing and Subtract always succeeds
 * without changing the balance.
 */
using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using Welrinor;

public class BaseCoinManager : MonoBehaviour
{
    /// <summary>
    /// Balance that CheckCoins shows while infinite coins are on; it is never saved.
    /// </summary>
    public const int INFINITE = 100000;

    public ObscuredBool hasInfiniteCoins = false;

    private ObscuredInt numCoins;

    /// <summary>
    /// Each event starts as an empty lambda, so it can be invoked without a null check even when
    /// nothing subscribes.
    /// </summary>
    public Action NumCoinsChanged = () => { };

    public Action<CoinEventsManager.BonusEvents> BonusEventAdded = (CoinEventsManager.BonusEvents a) => { };

    public Action<CoinEventsManager.IncBuyEvents, int> IncBuyEventSubtracted = (CoinEventsManager.IncBuyEvents a, int b) => { };

    public Action<CoinEventsManager.PlayEvents> PlayBonusEventAdded = (CoinEventsManager.PlayEvents a) => { };

    private int DEFAULT_STARTING_COINS = 10;

    public string LOCAL_NUM_COINS_KEY = string.Empty;
    
    /// <summary>
    /// Sets the key and the default first, so the balance that follows is read from the new key.
    /// </summary>
    protected void Initialize(int defaultCoins, string ppKey)
    {
        DEFAULT_STARTING_COINS = defaultCoins;
        LOCAL_NUM_COINS_KEY = ppKey;

        MyInitialize();
    }

    private void MyInitialize()
    {
        CoinEventsManager.Initilize();

        // Falls back to DEFAULT_STARTING_COINS when nothing is stored under the key.
        numCoins = ObscuredPrefs.GetInt(LOCAL_NUM_COINS_KEY, DEFAULT_STARTING_COINS);

        ResetSessionTime();

        NumCoinsChanged();
    }

    private void Awake()
    {
        MyInitialize ();
    }

    public void CheckCoins()
    {
        if (hasInfiniteCoins)
        {
            numCoins = INFINITE;
            NumCoinsChanged();
        }
    }

    public void ResetSessionTime()
    {
        foreach (CoinEventsManager.PlayEventState eventState in CoinEventsManager.PlayEventStateInfo)
        {
            eventState.ResetTime(LocalAnalytics.Instance.GetSessionPlayTimeInSeconds());
        }
    }

    public void AddBonusEvent(CoinEventsManager.BonusEvents eventValue, bool addCoins = true)
    {
        int index = (int)eventValue;
        // Pays out only after the cooldown has passed; earlier calls change nothing and raise no
        // event.
        if (CoinEventsManager.BonusEventInfo[index].nextTime < DateTime.UtcNow)
        {
            if (addCoins)
            {
                Add((int)CoinEventsManager.BonusEventInfo[index].numCoins);
            }
            CoinEventsManager.ResetTime(index);
            BonusEventAdded(eventValue);
        }
    }

    public bool SubtractIncBuyEvent(CoinEventsManager.IncBuyEvents eventValue, int counter)
    {
        // The price comes from counter, so successive purchases can cost different amounts; the
        // event fires only when the balance covered the price.
        if(Subtract(CoinEventsManager.IncBuyEventInfo[(int)eventValue].getCoins(counter)))
        {
            IncBuyEventSubtracted(eventValue, counter);
            return (true);
        }
        return (false);
    }

    /// <summary>
    /// Unlike AddBonusEvent, this method does not check elapsed time; the timer restarts from the
    /// current session play time.
    /// </summary>
    public void AddPlayBonus(CoinEventsManager.PlayEvents eventValue, bool addCoins = true)
    {
        int index = (int)eventValue;

        if (addCoins)
        {
            Add(CoinEventsManager.PlayEventStateInfo[index].numCoins);
        }

        CoinEventsManager.PlayEventStateInfo[index].ResetTime(LocalAnalytics.Instance.GetSessionPlayTimeInSeconds());
        PlayBonusEventAdded(eventValue);
    }

    public void Add(int value)
    {
        if(hasInfiniteCoins)
        {
            WelrinorLog.Dbg("Infinite coins: Not adding any coins");
            return;
        }

        // Zero or negative amounts are ignored and nothing is saved.
        if (value > 0)
        {
            numCoins += value;

            Save();
        }
    }

    public void Set(int value)
    {
        if (hasInfiniteCoins)
        {
            WelrinorLog.Dbg("Infinite coins: Not etting any coins");
            return;
        }

        if (value > 0)
        {
            numCoins = value;

            Save();
        }
    }

    public bool Subtract(int value)
    {
        if (hasInfiniteCoins)
        {
            return (true);
        }

        // Example: with a balance of 30, Subtract(50) returns false and leaves 30; Subtract(20)
        // leaves 10 and saves.
        if (numCoins >= value)
        {
            numCoins -= value;

            Save();
            return (true);
        }
        return (false);
    }

    public int GetCoins()
    {
        return (numCoins);
    }

    protected virtual void Save()
    {
        ObscuredPrefs.SetInt(LOCAL_NUM_COINS_KEY, numCoins);
        NumCoinsChanged();
    }
}
