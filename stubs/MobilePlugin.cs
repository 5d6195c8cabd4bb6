// Stand-in for the cross-platform mobile plug-in the game calls (the UM_*, SA_*, Android* and AN_*
// types): the app store, the sign-in and game services, local notifications, sharing, immersive
// mode and the Android +1 button. None of them talks to a real store, service or device: each keeps
// plain in-memory state and prints (Debug.Log) what it does, so a run shows it.
// No static readonly fields: the engine stand-in's reset zeroes every static field and re-runs the
// static initializers.

using System;
using System.Collections.Generic;
using UnityEngine;

// ---------------------------------------------------------------------------------------------
// Singleton base
// ---------------------------------------------------------------------------------------------

/// <summary>
/// Plug-in singleton: the manager is created on first use (a new GameObject named after T holding
/// the component T, kept across scenes), found again while it lives, and made anew once destroyed.
/// </summary>
public abstract class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour {
    private static T current = null;

    public static T instance {
        get {
            if (current == null) {
                current = (T)FindObjectOfType(typeof(T));
            }
            if (current == null) {
                GameObject host = new GameObject(typeof(T).Name);
                current = host.AddComponent<T>();
                DontDestroyOnLoad(host);
            }
            return current;
        }
    }
}

// ---------------------------------------------------------------------------------------------
// Billing (an app store)
// ---------------------------------------------------------------------------------------------

/// <summary>A product of the store's settings: id, price and look.</summary>
public class UM_InAppProduct {
    public string id;
    public bool IsConsumable;
    public string Title;
    public string Description;
    public string CurrencyCode;
    public float ActualPrice;
    public Texture2D Texture;

    public UM_InAppProduct() {
    }

    public UM_InAppProduct(string id, bool isConsumable, string title, string description, string currencyCode, float actualPrice) {
        this.id = id;
        IsConsumable = isConsumable;
        Title = title;
        Description = description;
        CurrencyCode = currencyCode;
        ActualPrice = actualPrice;
        Texture = new Texture2D(64, 64);
    }

    public override string ToString() {
        return id;
    }
}

/// <summary>The answer of a purchase flow.</summary>
public class UM_PurchaseResult {
    public bool isSuccess;
    public UM_InAppProduct product;
    public string TransactionId;

    public UM_PurchaseResult(bool isSuccess, UM_InAppProduct product, string transactionId) {
        this.isSuccess = isSuccess;
        this.product = product;
        TransactionId = transactionId;
    }

    public override string ToString() {
        return "[UM_PurchaseResult " + (isSuccess ? "success" : "failed") + " product=" + product + " transaction=" + TransactionId + "]";
    }
}

/// <summary>The answer of a billing connection (or of a restore).</summary>
public class UM_BillingConnectionResult {
    public bool isSuccess;

    public UM_BillingConnectionResult(bool isSuccess) {
        this.isSuccess = isSuccess;
    }
}

/// <summary>
/// The app store. It answers unpaid: a purchase succeeds only when the private <c>paid</c> flag is
/// true, which nothing in the game sets (tests may, by reflection). What the player owns lives in
/// the private <c>owned</c> set of product ids.
/// </summary>
public class UM_InAppPurchaseManager : SA_Singleton<UM_InAppPurchaseManager> {
    public static event Action<UM_BillingConnectionResult> OnBillingConnectFinishedAction;
    public static event Action<UM_PurchaseResult> OnPurchaseFlowFinishedAction;

    // The store account: ids of the products owned, and whether a payment goes through.
    private static HashSet<string> owned = new HashSet<string>();
    private static bool paid = false;
    private static int nextTransaction = 1;

    private List<UM_InAppProduct> products;

    /// <summary>The store's settings data: the game's three non-consumable products.</summary>
    public List<UM_InAppProduct> InAppProducts {
        get {
            if (products == null) {
                products = new List<UM_InAppProduct>();
                products.Add(new UM_InAppProduct("RemoveAds", false, "Remove Ads", "Removes all advertisements from the game", "USD", 0.99f));
                products.Add(new UM_InAppProduct("Froggy", false, "Froggy", "Play as Freddy the Froggy", "USD", 1.99f));
                products.Add(new UM_InAppProduct("Puppy", false, "Puppy", "Play as Puff the Puppy", "USD", 1.99f));
            }
            return products;
        }
    }

    public void Init() {
        Debug.Log("[Store] Billing connected (" + InAppProducts.Count + " products)");
        FireConnectFinished(new UM_BillingConnectionResult(true));
    }

    public bool IsProductPurchased(string id) {
        return id != null && owned.Contains(id);
    }

    public bool IsProductPurchased(UM_InAppProduct product) {
        return product != null && IsProductPurchased(product.id);
    }

    public void Purchase(string id) {
        UM_InAppProduct product = FindProduct(id);
        if (product == null) {
            Debug.LogWarning("[Store] Purchase " + id + ": no such product in the store settings");
            product = new UM_InAppProduct { id = id };
            FirePurchaseFinished(new UM_PurchaseResult(false, product, null));
            return;
        }
        if (!paid) {
            Debug.Log("[Store] Purchase " + id + " (" + product.ActualPrice + " " + product.CurrencyCode + "): not paid, purchase failed");
            FirePurchaseFinished(new UM_PurchaseResult(false, product, null));
            return;
        }
        string transactionId = "TX-" + nextTransaction.ToString("D4");
        nextTransaction++;
        if (!product.IsConsumable) {
            owned.Add(product.id);
        }
        Debug.Log("[Store] Purchase " + id + " (" + product.ActualPrice + " " + product.CurrencyCode + "): paid, transaction " + transactionId);
        FirePurchaseFinished(new UM_PurchaseResult(true, product, transactionId));
    }

    public void RestorePurchases() {
        List<string> ids = new List<string>(owned);
        ids.Sort(StringComparer.Ordinal);
        Debug.Log("[Store] Restore purchases: owned [" + string.Join(", ", ids) + "]");
        FireConnectFinished(new UM_BillingConnectionResult(true));
    }

    private UM_InAppProduct FindProduct(string id) {
        foreach (UM_InAppProduct product in InAppProducts) {
            if (product.id == id) {
                return product;
            }
        }
        return null;
    }

    private static void FireConnectFinished(UM_BillingConnectionResult result) {
        Action<UM_BillingConnectionResult> handler = OnBillingConnectFinishedAction;
        if (handler != null) {
            handler(result);
        }
    }

    private static void FirePurchaseFinished(UM_PurchaseResult result) {
        Action<UM_PurchaseResult> handler = OnPurchaseFlowFinishedAction;
        if (handler != null) {
            handler(result);
        }
    }
}

/// <summary>The Android side of the store: reloads the product details.</summary>
public class AndroidInAppPurchaseManager : SA_Singleton<AndroidInAppPurchaseManager> {
    public void retrieveProducDetails() {
        List<string> ids = new List<string>();
        foreach (UM_InAppProduct product in UM_InAppPurchaseManager.instance.InAppProducts) {
            ids.Add(product.id);
        }
        Debug.Log("[Store] Reloading product details: [" + string.Join(", ", ids) + "]");
    }
}

// ---------------------------------------------------------------------------------------------
// Game services (a sign-in service)
// ---------------------------------------------------------------------------------------------

/// <summary>
/// The sign-in and game services: a local player signs in at once; scores (best per leaderboard)
/// and achievement progress (0..100) are kept in memory on the instance.
/// </summary>
public class UM_GameServiceManager : SA_Singleton<UM_GameServiceManager> {
    public static event Action OnPlayerConnected;

    private bool connected;
    private Dictionary<string, long> scores = new Dictionary<string, long>();
    private Dictionary<string, float> achievements = new Dictionary<string, float>();

    public bool IsConnected {
        get { return connected; }
    }

    public void Connect() {
        connected = true;
        Debug.Log("[GameServices] Signed in as LocalPlayer");
        Action handler = OnPlayerConnected;
        if (handler != null) {
            handler();
        }
    }

    public void SubmitScore(string leaderboardId, long score) {
        long best;
        if (scores.TryGetValue(leaderboardId, out best) && best >= score) {
            Debug.Log("[GameServices] Score " + score + " on " + leaderboardId + " (best stays " + best + ")");
            return;
        }
        scores[leaderboardId] = score;
        Debug.Log("[GameServices] Score " + score + " on " + leaderboardId + " (new best)");
    }

    public long GetCurrentPlayerScore(string leaderboardId) {
        long best;
        if (leaderboardId != null && scores.TryGetValue(leaderboardId, out best)) {
            return best;
        }
        return 0;
    }

    public void UnlockAchievement(string id) {
        achievements[id] = 100f;
        Debug.Log("[GameServices] Achievement " + id + " unlocked");
    }

    public void IncrementAchievement(string id, float amount) {
        float progress = GetAchievementProgress(id) + amount;
        if (progress > 100f) {
            progress = 100f;
        }
        achievements[id] = progress;
        Debug.Log("[GameServices] Achievement " + id + " +" + amount + " -> " + progress);
    }

    public float GetAchievementProgress(string id) {
        float progress;
        if (id != null && achievements.TryGetValue(id, out progress)) {
            return progress;
        }
        return 0f;
    }

    public void ShowLeaderBoardsUI() {
        Debug.Log("[GameServices] Showing all leaderboards");
    }

    public void ShowLeaderBoardUI(string id) {
        Debug.Log("[GameServices] Showing leaderboard " + id + " (your best: " + GetCurrentPlayerScore(id) + ")");
    }

    public void ShowAchievementsUI() {
        Debug.Log("[GameServices] Showing achievements (" + achievements.Count + " with progress)");
    }
}

// ---------------------------------------------------------------------------------------------
// Local notifications (the device)
// ---------------------------------------------------------------------------------------------

/// <summary>A scheduled local notification.</summary>
public class LocalNotificationTemplate {
    public int id;
    public string title;
    public string message;
    public int seconds;

    public LocalNotificationTemplate(int id, string title, string message, int seconds) {
        this.id = id;
        this.title = title;
        this.message = message;
        this.seconds = seconds;
    }
}

/// <summary>The device's notification store: one pending list shared by both managers.</summary>
internal static class MobileDeviceNotifications {
    internal static List<LocalNotificationTemplate> pending = new List<LocalNotificationTemplate>();
    internal static int nextId = 1;
}

/// <summary>Schedules and cancels the device's local notifications.</summary>
public class UM_NotificationController : SA_Singleton<UM_NotificationController> {
    private static bool wasDestroyed = false;

    /// <summary>True once the instance has been destroyed (until a new one is made).</summary>
    public static bool IsDestroyed {
        get { return wasDestroyed; }
    }

    private void Awake() {
        wasDestroyed = false;
    }

    private void OnDestroy() {
        wasDestroyed = true;
    }

    public void CancelAllLocalNotifications() {
        Debug.Log("[Notifications] Cancelled all " + MobileDeviceNotifications.pending.Count + " pending notifications");
        MobileDeviceNotifications.pending.Clear();
    }

    public int ScheduleLocalNotification(string title, string message, int seconds) {
        int id = MobileDeviceNotifications.nextId;
        MobileDeviceNotifications.nextId++;
        MobileDeviceNotifications.pending.Add(new LocalNotificationTemplate(id, title, message, seconds));
        Debug.Log("[Notifications] Scheduled #" + id + " in " + seconds + "s: " + title + " - " + message);
        return id;
    }
}

/// <summary>The Android side of the notifications: the launch notification and the pending list.</summary>
public class AndroidNotificationManager : SA_Singleton<AndroidNotificationManager> {
    /// <summary>Id of the notification that opened the app; -1 when none. The host may set it.</summary>
    public static int LaunchNotificationId = -1;

    public event Action<int> OnNotificationIdLoaded;

    public void LocadAppLaunchNotificationId() {
        int id = LaunchNotificationId;
        Debug.Log("[Notifications] App launch notification id: " + id);
        Action<int> handler = OnNotificationIdLoaded;
        if (handler != null) {
            handler(id);
        }
    }

    public List<LocalNotificationTemplate> LoadPendingNotifications(bool includeAll) {
        Debug.Log("[Notifications] Loaded " + MobileDeviceNotifications.pending.Count + " pending notifications");
        return new List<LocalNotificationTemplate>(MobileDeviceNotifications.pending);
    }
}

// ---------------------------------------------------------------------------------------------
// Sharing, immersive mode, +1 button
// ---------------------------------------------------------------------------------------------

/// <summary>The native share sheets: each call prints what it shares.</summary>
public static class UM_ShareUtility {
    public static void ShareMedia(string caption, string message, Texture2D image) {
        string picture = image == null ? "no image" : "image " + image.width + "x" + image.height;
        Debug.Log("[Share] Media \"" + caption + "\": " + message + " (" + picture + ")");
    }

    public static void FacebookShare(string message) {
        Debug.Log("[Share] Facebook: " + message);
    }

    public static void TwitterShare(string message) {
        Debug.Log("[Share] Twitter: " + message);
    }
}

/// <summary>Android immersive (full-screen) mode.</summary>
public class ImmersiveMode : SA_Singleton<ImmersiveMode> {
    public void EnableImmersiveMode() {
        Debug.Log("[Device] Immersive mode enabled");
    }
}

public enum AN_PlusBtnSize {
    SIZE_STANDARD
}

public enum AN_PlusBtnAnnotation {
    ANNOTATION_BUBBLE
}

/// <summary>
/// The Android +1 button. Every button created is listed in <see cref="Buttons"/> so the host can
/// find one and <see cref="Click"/> it.
/// </summary>
public class AN_PlusButton {
    public static List<AN_PlusButton> Buttons = new List<AN_PlusButton>();

    public event Action ButtonClicked;

    private string url;
    private TextAnchor gravity;
    private bool showing;

    public AN_PlusButton(string url, AN_PlusBtnSize size, AN_PlusBtnAnnotation annotation) {
        this.url = url;
        gravity = TextAnchor.UpperLeft;
        Buttons.Add(this);
        Debug.Log("[PlusOne] Created +1 button for " + url + " (" + size + ", " + annotation + ")");
    }

    public bool IsShowing {
        get { return showing; }
    }

    public void SetGravity(TextAnchor gravity) {
        this.gravity = gravity;
        Debug.Log("[PlusOne] Gravity " + gravity);
    }

    public void Show() {
        showing = true;
        Debug.Log("[PlusOne] Shown at " + gravity + " for " + url);
    }

    public void Hide() {
        showing = false;
        Debug.Log("[PlusOne] Hidden");
    }

    public void Refresh() {
        Debug.Log("[PlusOne] Refreshed for " + url);
    }

    /// <summary>Host hook: the player taps the button.</summary>
    public void Click() {
        Debug.Log("[PlusOne] Clicked " + url);
        Action handler = ButtonClicked;
        if (handler != null) {
            handler();
        }
    }
}
