/*
 * Keeps a coin counter in step with CoinManager. On each NumCoinsChanged it plays an Increase or
 * Decrease trigger, spawns a coin effect on gains, and tweens the shown number from the last
 * displayed value to the new balance. currentCoins holds that last displayed value.
 */
using UnityEngine;
using UnityEngine.UI;
using Welrinor;

public class UpdateCoinsUI : MonoBehaviour
{
    private const float SCORE_ANIM_TIME = 1f;

    public Text uiText;
    public Animator itemAnimator;

    public PrefabSpawner coinUISpawner;

    private BaseCoinManager coinManager;
    private int currentCoins;

	void Awake ()
	{
	    if (uiText == null)
	    {
	        uiText = gameObject.GetComponent<Text>();
	    }
	    if (uiText == null)
	    {
	        WelrinorLog.Error(gameObject.name + " : uiText is null in UpdateCoinsUI.");
	    }
	    if (itemAnimator == null)
	    {
	        itemAnimator = gameObject.GetComponent<Animator>();
	    }
	    if (itemAnimator == null)
	    {
	        WelrinorLog.Error(gameObject.name + " : itemAnimator is null in UpdateCoinsUI.");
	    }

        coinManager = CoinManager.Instance;
        // Seeds the displayed value, so the first OnEnable sees no change and plays no animation.
        currentCoins = coinManager.GetCoins();
    }

    void OnEnable ()
	{
	    // Runs before subscribing, so changes made while the component was disabled show on
	    // enable.
	    HandleNumCoinsChanged();

        if (coinManager != null)
        {
            coinManager.NumCoinsChanged += HandleNumCoinsChanged;
        }
        else
        {
            WelrinorLog.Error("CoinManager is null in UpdateCoinsUI.");
        }
    }

    void OnDisable()
    {
        if (coinManager != null)
        {
            // Unsubscribing here stops the manager from calling into a disabled or destroyed
            // component.
            coinManager.NumCoinsChanged -= HandleNumCoinsChanged;
        }
    }

    void HandleNumCoinsChanged()
    {
        if(coinManager != null)
        {
            ShowAnimation(currentCoins, coinManager.GetCoins());
            SetValue(coinManager.GetCoins());
        }
        else
        {
            WelrinorLog.Error("Coin manager instance is null in UpdateCoinsUI.");
        }
    }

    void SetValue(int value)
    {
        if (uiText != null)
        {
            LeanTween.value(uiText.gameObject, ((float val) => { uiText.text = WelrinorStringLib.getNumberString((long)val, true); }), currentCoins, value, SCORE_ANIM_TIME).setEase(LeanTweenType.linear);
            // Example: if 100 is shown and the balance becomes 150, the text counts from 100 to
            // 150 over one second, and the next change tweens from 150.
            currentCoins=value;

            //Worry Not: This will be overwriten by the LeanTween update! (just incase the tweening is turned off above)
            uiText.text = WelrinorStringLib.getNumberString(value, true);
        }
    }

    void ShowAnimation(int currentCoins, int newCoins)
    {
        // Animations are skipped only when settings exist and turn them off; the number tween in
        // SetValue still runs.
        if (WelrinorSetting.HasInstance && !WelrinorSetting.Instance.userSetting.animationOn) 
        {
            return;
        }

        // Equal values play nothing.
        if (currentCoins < newCoins)
        {
            if (itemAnimator != null)
            {
                itemAnimator.SetTrigger("Increase");
            }

            coinUISpawner.Spawn();
        }
        else if (currentCoins > newCoins)
        {
            if (itemAnimator != null)
            {
                itemAnimator.SetTrigger("Decrease");
            }
        }
    }
}
