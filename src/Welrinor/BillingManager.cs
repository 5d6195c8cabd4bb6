/*
 * Connects to the in-app purchase manager, reports purchases and awards to analytics, and tracks
 * one pending non-consumable purchase. Initialize must run first; on a successful connection it
 * awards every already purchased non-consumable, then raises BillingLoaded. Purchase registers
 * PurchaseFinished for one flow. A successful consumable is awarded at once. A non-consumable is
 * kept in pendingAward and the inventory is reloaded, so a later AwardNonConsumable for that
 * product reports the real transaction.
 */
using System;
using Welrinor;
using UnityEngine;

namespace Welrinor
{
    public class BillingManager : WelrinorSingleton<BillingManager>
    {
        /// <summary>
        /// Product ids passed to the purchase manager; DOGGY maps to the id "Puppy", so lookups use
        /// that string.
        /// </summary>
        public class Ids
        {
            public const string REMOVE_ADS = "RemoveAds";
            public const string FROGGY     = "Froggy";
            public const string DOGGY      = "Puppy";
        }

        public Action BillingLoaded = () => { };
        /// <summary>
        /// Holds a successful non-consumable purchase until AwardNonConsumable sees a product with
        /// the same id. Only one is kept, so a second such purchase before then replaces it.
        /// </summary>
        private UM_PurchaseResult pendingAward;

        public void Initialize() {
            // Subscribed before Init, so the connection result is not missed if it arrives during
            // that call.
            UM_InAppPurchaseManager.OnBillingConnectFinishedAction += (UM_BillingConnectionResult result) => {
                if (result.isSuccess) {
                    WelrinorLog.Info(gameObject.name + " Billing Data Loaded");
                    // Automatically awarding all non-consumables that have been purchased before
                    foreach (var product in SA_Singleton<UM_InAppPurchaseManager>.instance.InAppProducts) {
                        if (product.IsConsumable) {
                            WelrinorLog.Error("Consumable product is present in inventory on Billing Loaded");
                        } else if (SA_Singleton<UM_InAppPurchaseManager>.instance.IsProductPurchased(product)) {
                            AwardNonConsumable(product);
                        }
                    }

                    // Raised only on success and after the award loop; on failure neither
                    // BillingLoaded nor the pet unlock happens.
                    BillingLoaded();

                    WelrinorSingleton<GameServiceManager>.Instance.UnlockPetLover();
                }
                else {
                    WelrinorLog.Warn("Failed to get Billing connection");
                }
            };
            
            SA_Singleton<UM_InAppPurchaseManager>.instance.Init();
        }

        public void Purchase(string id)
        {
            WelrinorLog.Info(gameObject.name + "Purchasing: " + id);
            
            GoogleAnalytics.Client.SendEventHit("Purchase", "Started", id, -1);
            
            // Subscribed per purchase and removed first thing in PurchaseFinished, so each flow
            // runs the handler once.
            UM_InAppPurchaseManager.OnPurchaseFlowFinishedAction += PurchaseFinished;

            SA_Singleton<UM_InAppPurchaseManager>.instance.Purchase(id);
        }

        private void PurchaseFinished(UM_PurchaseResult result)
        {
            WelrinorLog.Info(gameObject.name + "PurchaseFinished: " + result.product);
            UM_InAppPurchaseManager.OnPurchaseFlowFinishedAction -= PurchaseFinished;
            if (result.isSuccess) {
                WelrinorLog.Info(gameObject.name + "[Success] Product " + result.product.id + " purchased and consumed.");
                GoogleAnalytics.Client.SendTransactionHit(result.TransactionId, Application.platform.ToString(), result.product.CurrencyCode, result.product.ActualPrice, 0f, 0f);
                GoogleAnalytics.Client.SendItemHit(result.TransactionId, result.product.Title, result.product.id, 0f, 1, "Purchase", result.product.CurrencyCode);
                
                if (result.product.IsConsumable) {
                    AwardConsumable(result);
                }
                else {
                    // The award is deferred: Reload refreshes the inventory, and the sale is
                    // reported when AwardNonConsumable matches this product.
                    pendingAward = result;
                    Reload();
                }
            }
            else {
                WelrinorLog.Info(gameObject.name + "Product " + result.product.id + " purchase Failed" );
            }
        }

        public void Reload()
        {
            WelrinorLog.Info(gameObject.name + "Reloading inventory ");
            // Product details are requested through the Android manager, then purchases are
            // restored through UM_InAppPurchaseManager.
            SA_Singleton<AndroidInAppPurchaseManager>.instance.retrieveProducDetails();
            SA_Singleton<UM_InAppPurchaseManager>.instance.RestorePurchases();
        }

        private void AwardNonConsumable(UM_InAppProduct product) {
            if (product.IsConsumable) {
                WelrinorLog.Error("There is no pending purchase for consumable product in billing init " + product);
                return;
            }
            
            WelrinorLog.Info(gameObject.name + " Awarding: " + product);
            // Without a pending purchase of this product this is logged as "RewardTransaction" at
            // price 0, which keeps restores out of revenue; the pending purchase is reported once.
            bool pending = pendingAward != null && pendingAward.product.id == product.id;
            GoogleAnalytics.Client.SendItemHit(pending ? pendingAward.TransactionId : "RewardTransaction", product.Title, product.id, pending ? product.ActualPrice : 0f, 1, "Award", product.CurrencyCode);
            if (pending) {
                pendingAward = null;
            }
            
        }
        
        private void AwardConsumable(UM_PurchaseResult purchase) {
            // Guards against being handed a non-consumable; those go through pendingAward and
            // AwardNonConsumable instead.
            if(!purchase.product.IsConsumable)
            {
                WelrinorLog.Error("Awarding consumable product directly after purchase for: " + purchase);
                return;
            }
            
            WelrinorLog.Warn(gameObject.name + "Awarding: " + purchase.product.id);

            GoogleAnalytics.Client.SendItemHit(purchase.TransactionId, purchase.product.Title, purchase.product.id, purchase.product.ActualPrice, 1, "Award", purchase.product.CurrencyCode);
        }
    }
}
