/*
 * Shows progress toward one timed bonus: either a BonusEvent, timed by the wall clock against its
 * nextTime, or a PlayEvent, timed by session play time. Refresh runs on each enable and picks the
 * event and its full duration. Update then fills the image and shows a countdown. When time runs
 * out it invokes onCompletion, latched by bonusReady so this happens once. At completion the
 * listed objects are activated, or the text reads "Ready" when there are none.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using Welrinor;

// A bonus that fills up to get complete
public class BonusFillUI : MonoBehaviour {

	/// <summary>
	/// Exactly one of these two must be other than None; otherwise Refresh disables the component.
	/// </summary>
	public CoinEventsManager.PlayEvents playBonusEvent;
	public CoinEventsManager.BonusEvents bonusEvent;

    public Image image;
	public Text text;
    public List<GameObject> animatedObjToActivate;
    public bool CheckForDestroyedObjects = false;

    /// <summary>
    /// Captured in Refresh, so a later change to the event's nextTime is seen only after the next
    /// enable or Refresh.
    /// </summary>
    private DateTime fireTime;
	private CoinEventsManager.PlayEventState playEventState;
	private bool bonusReady;
    private float totalSeconds;

    [SerializeField]
    public UnityEvent onCompletion;

    void OnEnable() {
		this.Refresh();
	}

	void Start(){
        if (CheckForDestroyedObjects) {
            StartCoroutine(CheckNullListCoroutine());
        }
	}

    IEnumerator CheckNullListCoroutine() {
        yield return new WaitForEndOfFrame();
        if (animatedObjToActivate != null) {
            // Drops destroyed entries; a list left empty becomes null, so Update treats it as
            // absent.
            animatedObjToActivate.RemoveAll(item => item == null);
            if (animatedObjToActivate.Count == 0) {
                animatedObjToActivate = null;
            }
        }
    }

    public void Refresh(){
		// Ensure one of the events is valid only.
		if((playBonusEvent != CoinEventsManager.PlayEvents.None) ^ (bonusEvent != CoinEventsManager.BonusEvents.None)){
			if(bonusEvent != CoinEventsManager.BonusEvents.None){
				this.fireTime = CoinEventsManager.BonusEventInfo[(int)bonusEvent].nextTime;
				// Converts hours to seconds: a 2-hour delay gives 7200.
				this.totalSeconds = CoinEventsManager.BonusEventInfo[(int)bonusEvent].refreshDelayInHours * 60 * 60;
			}else if(playBonusEvent != CoinEventsManager.PlayEvents.None){
				this.playEventState = CoinEventsManager.PlayEventStateInfo[(int)playBonusEvent];
				this.totalSeconds = playEventState.totalPlayTimeSec;
			}
			if(this.totalSeconds < 0){
				WelrinorLog.Error(name + " totalSeconds <= 0.");
				this.enabled = false;
			}
		}else{
			WelrinorLog.Error(name + " Only one event should be set.");
			this.enabled = false;
		}
	}

	void Update(){
		float seconds = 0;
		if(bonusEvent != CoinEventsManager.BonusEvents.None){
			seconds = (float)fireTime.Subtract(DateTime.UtcNow).TotalSeconds;
		}else if(playBonusEvent != CoinEventsManager.PlayEvents.None){
			seconds = playEventState.RemainingSeconds (Welrinor.LocalAnalytics.Instance.GetSessionPlayTimeInSeconds ());
		}
		// Time is not up
		if (seconds > 0) {
			bonusReady = false;
            if (image != null) {
                // Example: with totalSeconds 3600 and 900 seconds left, the fill is 0.75.
                image.fillAmount = 1 - seconds/totalSeconds;
            }
            if(animatedObjToActivate != null){
                foreach(GameObject obj in animatedObjToActivate){
                    if (obj != null) {
                        obj.SetActive(false);
                    }else{
                        StartCoroutine(CheckNullListCoroutine());
                        bonusReady = true;
                    }
                }
            }
            if(text != null){
				// Fractions are truncated: 59.8 seconds left shows as 59.
				text.text = Welrinor.WelrinorStringLib.GetTimeString(new TimeSpan(0, 0, (int)seconds));
			}
		// Time is up
		}else if(!bonusReady){
			bonusReady = true;
            if (image != null) {
                image.fillAmount = 1;
            }
            if (onCompletion != null) {
                onCompletion.Invoke();
            }
            if (animatedObjToActivate != null) {
                if (text != null) {
                    text.text = string.Empty;
                }
                foreach (GameObject obj in animatedObjToActivate) {
                    if (obj != null) {
                        obj.SetActive(true);
                    }else{
                        StartCoroutine(CheckNullListCoroutine());
                        // Resetting the latch makes the completion branch, onCompletion included,
                        // run again on a later frame.
                        bonusReady = false;
                    }
                }
            } else if (text != null) {
				text.text = "Ready";
			}
		}
	}
}
