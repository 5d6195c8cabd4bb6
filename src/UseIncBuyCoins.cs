/*
 * Shows the current price of one incremental-buy event. After each successful purchase of that
 * event, it moves counter to one past the step that was bought.
 */
using UnityEngine;
using UnityEngine.UI;
using Welrinor;

[RequireComponent (typeof(Text))]
public class UseIncBuyCoins : WelrinorEventsBehaviour {

	public CoinEventsManager.IncBuyEvents incBuyEventValue;

	private int counter;
	private Text uiText;

	protected void Start()
	{
		base.Start ();
		uiText = gameObject.GetComponent<Text>();
		counter = 0;
	}

	protected override void AddEvents()
	{
		base.AddEvents ();
		if(CoinManager.HasInstance )
		{
			CoinManager.Instance.IncBuyEventSubtracted += HandleIncBuyEventSubtracted;
		}
		else
		{
			WelrinorLog.Error("CoinManager is null in UpdateCoinsUI.");
		}
	}
	
	protected override void RemoveEvents()
	{
		base.RemoveEvents ();
		if(CoinManager.HasInstance )
		{
			CoinManager.Instance.IncBuyEventSubtracted -= HandleIncBuyEventSubtracted;
		}
	}

	void OnEnable(){
		// Initial text
		uiText = gameObject.GetComponent<Text>();
		// The price text is rebuilt only here, so a new counter shows on the next enable.
		if(uiText != null){
			uiText.text = WelrinorStringLib.getNumberString(CoinEventsManager.IncBuyEventInfo[(int)incBuyEventValue].getCoins(counter), true);
		}
	}

	private void HandleIncBuyEventSubtracted(CoinEventsManager.IncBuyEvents eventValue, int counter){
		if(eventValue == incBuyEventValue){
			// Example: buying at step 0 sets counter to 1.
			this.counter =counter + 1;
		}
	}
}
