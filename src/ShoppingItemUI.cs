/*
 * Fills one store entry from shoppingItem and marks it as the best offer when its sku matches the
 * shopping panel's bestItemSku. A click starts a purchase of that sku through BillingManager.
 */
using UnityEngine;
using UnityEngine.UI;
using Welrinor;

public class ShoppingItemUI : MonoBehaviour {

	[SerializeField]
	private Image icon;
	[SerializeField]
	private Text title;
	[SerializeField]
	private Text description;
	[SerializeField]
	private Button priceButton;
	[SerializeField]
	private Text priceValue;
	[SerializeField]
	private Image bestImage;
	[SerializeField]
	private GameObject bestAnimation;

	public ShoppingItem shoppingItem { get; set; }

	public void Refresh(){
		if(shoppingItem == null){
			WelrinorLog.Error(gameObject.name + " : ShoppingItem must be set before refresh.");
			return;
		}
		icon.sprite = WelrinorUILib.spriteFromTexture2d(shoppingItem.icon);
		title.text = shoppingItem.title;
		description.text = shoppingItem.description;
		priceValue.text = shoppingItem.GetPriceDisplayString();
		// Without a panel instance, the best marker keeps whatever state it had.
		if(WelrinorSingletonSafe<ShoppingPanelUI>.HasInstance){
			this.SetBest(shoppingItem.sku == WelrinorSingletonSafe<ShoppingPanelUI>.Instance.bestItemSku);
		}else{
			WelrinorLog.Error("shopping panel is null");
		}

		// Owned items stay buyable only if they are consumable.
		if(shoppingItem.isOwned && !shoppingItem.isConsumable){
			priceButton.interactable = false;
		}else{
			priceButton.interactable = true;
		}
	}

	private void SetBest(bool amBest){
		if (amBest) {
			bestImage.gameObject.SetActive(true);
			// With animations on and an animation object present, the animated marker replaces the
			// static image.
			if(WelrinorSetting.Instance.userSetting.animationOn && bestAnimation != null){
				bestImage.enabled = false;
				bestAnimation.SetActive(true);
			}else{
				bestImage.enabled = true;
				if (bestAnimation != null) {
					bestAnimation.SetActive(false);
				}
			}
		} else {
			bestImage.gameObject.SetActive(false);
		}
	}

	public void ButtonClicked(){
		WelrinorSingleton<BillingManager>.Instance.Purchase(shoppingItem.sku);
	}

	void OnEnable(){
		// Items assigned while disabled appear on enable; items assigned while enabled need an
		// explicit Refresh.
		if(shoppingItem != null){
			this.Refresh();
		}
	}
}
