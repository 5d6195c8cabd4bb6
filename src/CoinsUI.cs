/*
 * Shows a formatted coin amount in the first child Text; when a bonus event is chosen, enabling
 * shows that event's coin reward.
 */
using UnityEngine;
using UnityEngine.UI;
using Welrinor;

public class CoinsUI : MonoBehaviour {

	private Text text;

	public CoinEventsManager.BonusEvents bonusEvent;

	public void Set(int value){
		if(text != null){
			text.text = WelrinorStringLib.getNumberString(value, true);
		}
	}

	void Awake(){
		text = GetComponentInChildren<Text>();
	}

	void OnEnable(){
		// Based on enum setting, display the amount of coins.
		if(bonusEvent != CoinEventsManager.BonusEvents.None){
			this.Set((int)CoinEventsManager.BonusEventInfo[(int)bonusEvent].numCoins);
		}
	}
}
