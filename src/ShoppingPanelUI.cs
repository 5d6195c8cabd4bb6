/*
 * Builds the shop list from the store's products: one row for each product, and each row gets a
 * ShoppingItem. Refresh runs when the panel is enabled and again each time BillingManager raises
 * BillingLoaded. The panel stays subscribed only while it is enabled.
 */
using System.Collections.Generic;
using UnityEngine;
using Welrinor;

/// <summary>
/// The shop: a row for each billing product, made again when billing loads so that a bought item shows as owned.
/// </summary>
public class ShoppingPanelUI : WelrinorSingletonSafe<ShoppingPanelUI> {
    public string bestItemSku;
    [SerializeField]
    private ShoppingItemUI itemPrefab;
    [SerializeField]
    private Transform content;

    private List<ShoppingItemUI> rows = new List<ShoppingItemUI>();

    /// <summary>
    /// The first Refresh runs at once, so the rows show the current store state even when billing
    /// loaded earlier.
    /// </summary>
    private void OnEnable() {
        WelrinorSingleton<BillingManager>.Instance.BillingLoaded += Refresh;
        Refresh();
    }

    /// <summary>
    /// The handler is removed only when a BillingManager instance exists.
    /// </summary>
    private void OnDisable() {
        if (WelrinorSingleton<BillingManager>.HasInstance) {
            WelrinorSingleton<BillingManager>.Instance.BillingLoaded -= Refresh;
        }
    }

    /// <summary>
    /// The old rows are destroyed and the list is cleared before rebuilding, so repeated refreshes
    /// never stack duplicate rows.
    /// </summary>
    private void Refresh() {
        foreach (ShoppingItemUI row in rows) {
            Destroy(row.gameObject);
        }
        rows.Clear();

        UM_InAppPurchaseManager store = SA_Singleton<UM_InAppPurchaseManager>.instance;
        foreach (UM_InAppProduct product in store.InAppProducts) {
            ShoppingItemUI row = (ShoppingItemUI)Instantiate(itemPrefab);
            // Passing false keeps the prefab's local layout under content instead of its world
            // position.
            row.transform.SetParent(content, false);
            row.shoppingItem = new ShoppingItem {
                icon = product.Texture,
                title = product.Title,
                description = product.Description,
                sku = product.id,
                price = product.ActualPrice,
                currencyCode = product.CurrencyCode,
                isOwned = store.IsProductPurchased(product),
                isConsumable = product.IsConsumable
            };
            // The row redraws only after its ShoppingItem is assigned.
            row.Refresh();
            rows.Add(row);
        }
    }
}
