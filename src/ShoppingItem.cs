using UnityEngine;
using Welrinor;

/// <summary>
/// One product as the shop shows it.
/// </summary>
public class ShoppingItem {
    public Texture2D icon;
    public string title;
    public string description;
    public string sku;
    public float price;
    public string currencyCode;
    public bool isOwned;
    public bool isConsumable;

    public string GetPriceDisplayString() {
        return WelrinorStringLib.getCurrencyString(price) + " " + currencyCode;
    }
}
