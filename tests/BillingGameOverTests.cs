/*
 * Exercises billing, the shop list, the game-over panel, score merging and achievement rules,
 * checking what lands in the recorded analytics hits, the logged output, the obscured prefs and
 * the game service's scores and progress. Each test arranges state on the static singletons, fills
 * private fields through reflection or the Set helper, calls the code and then advances Engine by
 * frames or seconds so that deferred work runs. A hit is a pipe-joined record whose first field
 * names its kind: event, transaction or item.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using Welrinor;
using Xunit;

public class BillingGameOverTests : HostTest
{
    /// <summary>
    /// The analytics records, in order, that most assertions below compare whole or by their last
    /// entry.
    /// </summary>
    static List<string> Hits { get { return GoogleAnalytics.Client.Hits; } }
    static UM_GameServiceManager Gs { get { return UM_GameServiceManager.instance; } }

    /// <summary>
    /// Writes a private static field of UM_InAppPurchaseManager by reflection. A misspelt name
    /// makes GetField return null, and the SetValue call then throws.
    /// </summary>
    static void Store(string field, object value) {
        typeof(UM_InAppPurchaseManager).GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, value);
    }

    /// <summary>
    /// Replaces the store's owned set with exactly these ids, and duplicates collapse into one.
    /// </summary>
    static void Own(params string[] ids) { Store("owned", new HashSet<string>(ids)); }

    /// <summary>
    /// In these cases PetLover reaches 100 only for a pet item (Froggy or Puppy) while signed in.
    /// Signing out or owning only RemoveAds leaves it at 0.
    /// </summary>
    [Theory]
    [InlineData("Froggy", true, 100f)]
    [InlineData("Puppy", true, 100f)]
    [InlineData("Puppy", false, 0f)]
    [InlineData("RemoveAds", true, 0f)]
    public void BillingConnectAwardsOwnedAndUnlocksPetLover(string id, bool signedIn, float petLover) {
        Own(id);
        if (signedIn) Gs.Connect();
        int loaded = 0;
        BillingManager.Instance.BillingLoaded += () => loaded++;
        BillingManager.Instance.Initialize();
        // An item already owned at Initialize is logged once as an Award at price 0 with the fixed
        // RewardTransaction id, under the product's title.
        string title = UM_InAppPurchaseManager.instance.InAppProducts.Find(p => p.id == id).Title;
        Assert.Equal(new[] { "item|RewardTransaction|" + title + "|" + id + "|0|1|Award|USD" }, Hits);
        Assert.Equal(1, loaded);
        Assert.Equal(petLover, Gs.GetAchievementProgress("PetLover"));
    }

    [Fact]
    public void UnpaidPurchaseIsLoggedAsFailed() {
        BillingManager.Instance.Initialize();
        // Without the paid flag the purchase logs only its Started event with value -1, and the
        // output reports a failure.
        BillingManager.Instance.Purchase("Froggy");
        Assert.Equal(new[] { "event|Purchase|Started|Froggy|-1" }, Hits);
        Assert.Contains("Product Froggy purchase Failed", Output);
    }

    [Fact]
    public void PaidNonConsumableIsRestoredThenAwardedWithItsTransaction() {
        // With paid set the purchase completes. The hits show a 1.99 transaction, a Purchase item
        // at 0, and then the Award carrying the 1.99 under the same TX-0001 id.
        Store("paid", true);
        BillingManager.Instance.Initialize();
        BillingManager.Instance.Purchase("Puppy");
        Assert.Equal(new[] { "event|Purchase|Started|Puppy|-1", "transaction|TX-0001|Android|USD|1.99|0|0",
            "item|TX-0001|Puppy|Puppy|0|1|Purchase|USD", "item|TX-0001|Puppy|Puppy|1.99|1|Award|USD" }, Hits);
        // A non-consumable gets its award through a restore of the owned purchases, which the
        // output lists.
        Assert.Contains("Restore purchases: owned [Puppy]", Output);
    }

    [Fact]
    public void OnlyTheBoughtItemCarriesTheTransaction() {
        // RemoveAds is owned from the start, so Initialize logs its Award first, and the Skip(1)
        // below drops it. Only the bought Froggy carries TX-0001 and 1.99. Every other award here,
        // including Froggy's on Reload, comes back at price 0.
        Own("RemoveAds");
        Store("paid", true);
        BillingManager.Instance.Initialize();
        BillingManager.Instance.Purchase("Froggy");
        BillingManager.Instance.Reload();
        // the purchase's restore, then a later reload: only the bought item is revenue, once
        Assert.Equal(new[] { "item|RewardTransaction|Remove Ads|RemoveAds|0|1|Award|USD", "item|TX-0001|Froggy|Froggy|1.99|1|Award|USD",
            "item|RewardTransaction|Remove Ads|RemoveAds|0|1|Award|USD", "item|RewardTransaction|Froggy|Froggy|0|1|Award|USD" },
            Hits.Where(h => h.Contains("|Award|")).Skip(1));
    }

    [Fact]
    public void PaidConsumableIsAwardedAtOnce() {
        Store("paid", true);
        // InAppProducts[0] is RemoveAds at 0.99. As a consumable it is awarded at once, with no
        // restore step.
        UM_InAppPurchaseManager.instance.InAppProducts[0].IsConsumable = true;
        BillingManager.Instance.Initialize();
        BillingManager.Instance.Purchase("RemoveAds");
        Assert.Equal(new[] { "event|Purchase|Started|RemoveAds|-1", "transaction|TX-0001|Android|USD|0.99|0|0",
            "item|TX-0001|Remove Ads|RemoveAds|0|1|Purchase|USD", "item|TX-0001|Remove Ads|RemoveAds|0.99|1|Award|USD" }, Hits);
        Assert.DoesNotContain("Restore purchases", Output);
    }

    /// <summary>
    /// Builds one shop row. Each child part is created under the row and stored in the row's
    /// private field of the same name, and the price button's click is wired to ButtonClicked so
    /// that Press reaches the row.
    /// </summary>
    static ShoppingItemUI ItemPrefab() {
        var row = Engine.Prefab("Item").AddComponent<ShoppingItemUI>();
        T Part<T>(string field) where T : Component {
            var c = Engine.Prefab(field, row.transform).AddComponent<T>();
            Set(row, field, c);
            return c;
        }
        Part<Image>("icon");
        Part<Text>("title");
        Part<Text>("description");
        Part<Text>("priceValue");
        Part<Image>("bestImage");
        Part<Button>("priceButton").onClick.AddListener(row.ButtonClicked);
        Set(row, "bestAnimation", Engine.Prefab("bestAnimation", row.transform));
        return row;
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void ShopListsProductsMarksBestAndBuys(bool animations) {
        WelrinorSetting.Instance.userSetting.animationOn = animations;
        BillingManager.Instance.Initialize();
        Transform content = new GameObject("Content").transform;
        // The setup marks Froggy as best and gives the panel its row prefab and content parent.
        // The panel then puts one row per product under that parent, in the store's order.
        Scene<ShoppingPanelUI>(s => { s.bestItemSku = "Froggy"; Set(s, "itemPrefab", ItemPrefab()); Set(s, "content", content); });
        ShoppingItemUI[] rows = content.GetComponentsInChildren<ShoppingItemUI>();
        Assert.Equal(new[] { "Remove Ads", "Froggy", "Puppy" }, rows.Select(r => Get<Text>(r, "title").text));
        Assert.Equal("Play as Freddy the Froggy", Get<Text>(rows[1], "description").text);
        Assert.Equal("1.99 USD", Get<Text>(rows[1], "priceValue").text);
        Assert.Same(UM_InAppPurchaseManager.instance.InAppProducts[1].Texture, Get<Image>(rows[1], "icon").sprite.texture);
        // Only the best row's badge is active. With animations on, its static image is disabled
        // and bestAnimation is shown instead, and with animations off it is the other way round.
        Assert.Equal(new[] { false, true, false }, rows.Select(r => Get<Image>(r, "bestImage").gameObject.activeSelf));
        Assert.Equal(!animations, Get<Image>(rows[1], "bestImage").enabled);
        Assert.Equal(animations, Get<GameObject>(rows[1], "bestAnimation").activeSelf);

        // After Froggy becomes owned and billing reloads, a frame passes and the rows are fetched
        // again. Only the owned row's button stops being interactable.
        Own("Froggy");
        BillingManager.Instance.Reload();
        Engine.Frame();
        rows = content.GetComponentsInChildren<ShoppingItemUI>();
        Assert.Equal(new[] { true, false, true }, rows.Select(r => Get<Button>(r, "priceButton").interactable));
        // Puppy's button starts a purchase, but paid is not set here, so no transaction hit
        // follows.
        Get<Button>(rows[2], "priceButton").Press();
        Assert.Equal("event|Purchase|Started|Puppy|-1", Hits.Last());
        Assert.DoesNotContain(Hits, h => h.StartsWith("transaction"));
    }

    /// <summary>
    /// Builds the game-over panel inactive, with every text and image slot filled and the watermark
    /// also hidden.
    /// </summary>
    static GameOverUI Panel() {
        var go = new GameObject("GameOver");
        go.SetActive(false);
        var ui = go.AddComponent<GameOverUI>();
        ui.coinText = Add<Text>();
        ui.timeText = Add<Text>();
        ui.jumpText = Add<Text>();
        ui.scoreText = Add<Text>();
        ui.bestScoreValueText = Add<Text>();
        ui.screenShot = Add<Image>();
        ui.waterMarkUI = Add<WaterMarkUI>();
        ui.waterMarkUI.scoreText = Add<Text>();
        ui.waterMarkUI.gameObject.SetActive(false);
        return ui;
    }

    [Fact]
    public void GameOverScoresSavesReportsAndShowsScreenshot() {
        Gs.Connect();
        GameOverUI ui = Panel();
        // The arguments come out as 12 coins, 150.9 seconds shown truncated as 02:30 m, and 45
        // jumps.
        ui.Show(12, 150.9f, 45);
        Assert.True(ui.waterMarkUI.gameObject.activeSelf);
        Assert.Equal("24", ui.waterMarkUI.scoreText.text);
        Assert.Equal(1, LocalAnalytics.Instance.GetAppNumTimesLevelPlayed());
        Assert.Equal(new long[] { 24, 45, 12 }, new[] { "HighScore", "Jumps", "Coins" }.Select(k => ObscuredPrefs.GetLong(k, 0)));
        // Richest is submitted scaled by 10000, so 12 coins become 120000, just as SubmitCurrency
        // turns 25 into 250000 further down.
        Assert.Equal(new long[] { 24, 45, 120000 }, new[] { "HighScore", "Jumper", "Richest" }.Select(Gs.GetCurrentPlayerScore));
        // Prosperous is total coins over 1000 (12 gives 0.012) and Jumper is jumps over 10000 (45
        // gives 0.0045).
        Assert.Equal(new[] { 100f, 0f, 100f, 0.012f, 0.0045f },
            new[] { "Sweet", "Runner", "Survivor", "Prosperous", "Jumper" }.Select(Gs.GetAchievementProgress));
        Assert.Equal("Coins: 12|Time: 02:30 m|Jumps: 45|Score: 0|24",
            string.Join("|", new[] { ui.coinText, ui.timeText, ui.jumpText, ui.scoreText, ui.bestScoreValueText }.Select(t => t.text)));
        // Right after Show the watermark is up and the panel still hidden. One frame later the
        // 800-pixel screenshot exists and the watermark is gone, and only on the second frame does
        // the panel appear. So the capture happens while the watermark shows and the panel does
        // not.
        Assert.False(ui.gameObject.activeSelf);
        Engine.Frame();
        Assert.False(ui.waterMarkUI.gameObject.activeSelf);
        Assert.Equal(800, ui.screenShot.sprite.texture.width);
        Assert.False(ui.gameObject.activeSelf);
        Engine.Frame();
        Assert.True(ui.gameObject.activeSelf);
    }

    [Fact]
    public void GameOverOfflineKeepsHigherBestAddsTotalsSubmitsNothing() {
        // ScoreManager reads these saved values before the round. Afterwards the best of 50 is
        // kept, jumps add up to 7 + 10 = 17, coins go from 0 to 5, and with no sign-in nothing
        // reaches the game service.
        ObscuredPrefs.SetLong("HighScore", 50);
        ObscuredPrefs.SetLong("Jumps", 7);
        ScoreManager.Instance.Initialize();
        GameOverUI ui = Panel();
        ui.Show(5, 10f, 10);
        Assert.Equal(new long[] { 50, 17, 5 }, new[] { "HighScore", "Jumps", "Coins" }.Select(k => ObscuredPrefs.GetLong(k, 0)));
        Assert.Equal("50", ui.bestScoreValueText.text);
        Assert.DoesNotContain("[GameServices]", Output);
    }

    [Theory]
    [InlineData(2, true)]
    [InlineData(0, false)]
    public void ScoreCounterThenRecordingStopsThenPromptOrInterstitial(int uses, bool prompt) {
        // A uses count of 2 leads to the rating prompt, while 0 leads to an interstitial video ad
        // instead.
        PlayerPrefs.SetInt(UniRate.UsesCountKey, uses);
        Add<AdvManager>();
        Add<UnityAdsState>();
        Everyplay.StartRecording();
        GameOverUI ui = Panel();
        ui.Show(100, 0f, 0);
        // Two frames let the panel finish showing before the counter starts.
        Engine.Frames(2);
        ui.StartScoreCounter();
        float start = Time.time;
        var shown = new List<string>();
        // Samples the score text every frame until the recording stops, which the next line
        // expects 4.4 to 4.7 s after the counter started.
        Engine.RunUntil(() => { shown.Add(ui.scoreText.text); return !Everyplay.IsRecording(); });
        Assert.InRange(Time.time - start, 4.4f, 4.7f);
        Assert.Equal("Score: 100", shown.Last());
        Assert.Contains(shown, s => s != "Score: 0" && s != "Score: 100");
        // Substring(7) strips "Score: ". Being equal to its own sorted copy shows that the count
        // never went down.
        Assert.Equal(shown.Select(s => int.Parse(s.Substring(7))).OrderBy(n => n), shown.Select(s => int.Parse(s.Substring(7))));
        // Nothing follows within 1.4 s of the recording stopping, but by 3.4 s either the prompt
        // or the ad has run.
        Engine.RunSeconds(1.4f);
        Assert.DoesNotContain("UniRate: showing", Output);
        Engine.RunSeconds(2f);
        Assert.Equal(prompt, Output.Contains("UniRate: showing the rating prompt"));
        Assert.Equal(!prompt, Output.Contains("[Unity Ads] shows defaultVideoAndPictureZone"));
    }

    [Fact]
    public void ShareCopiesToastsAndSharesScreenshotReplayPlays() {
        var toast = Scene<WelrinorToast>(t => t.toastText = Add<Text>());
        GameOverUI ui = Panel();
        // With no screenshot yet, sharing only copies text containing the game link, and nothing
        // is shared.
        ui.ShareImageClicked();
        Assert.Contains(ConfigDownloader.Config.GameLink, UniPasteBoard.GetClipBoardString());
        Assert.DoesNotContain("[Share]", Output);
        ui.Show(1, 0f, 0);
        Engine.Frames(2);
        // Once Show and two frames have produced the 800x600 capture, sharing copies the message,
        // toasts that it was copied and shares the image with that same message.
        ui.ShareImageClicked();
        string message = UniPasteBoard.GetClipBoardString();
        Assert.Equal("Message copied, paste in facebook textbox", toast.toastText.text);
        Assert.Contains("[Share] Media \"Piggy Bank - Crossy Piggy Game\": " + message + " (image 800x600)", Output);
        ui.EveryplayPlayClicked();
        Assert.Contains("Everyplay: playing the last recording", Output);
        Assert.Contains("event|Goal|ShareImage|Start|", Hits);
        Assert.Equal("event|Goal|EveryplayVideo|Start|", Hits.Last());
    }

    [Fact]
    public void ScoresReadThenCloudMergedOnFirstSignInOnly() {
        ObscuredPrefs.SetLong("HighScore", 30);
        ObscuredPrefs.SetLong("Jumps", 500);
        ObscuredPrefs.SetLong("Coins", 20);
        ScoreManager s = ScoreManager.Instance;
        s.Initialize();
        Assert.Equal(new long[] { 30, 500, 20 }, new[] { s.HighScore, s.TotalJumps, s.TotalCoins });
        // The service holds 50, 100 and 250000. The first sign-in through LoginManager keeps the
        // larger value on each side: best 50 over 30, jumps 500 over 100, and coins 250000 / 10000
        // = 25 over 20. It also writes them back to the prefs.
        Gs.SubmitScore("HighScore", 50);
        Gs.SubmitScore("Jumper", 100);
        Gs.SubmitScore("Richest", 250000);
        LoginManager.Instance.Connect();
        Assert.Equal(new long[] { 50, 500, 25 }, new[] { s.HighScore, s.TotalJumps, s.TotalCoins });
        Assert.Equal(new long[] { 50, 500, 25 }, new[] { "HighScore", "Jumps", "Coins" }.Select(k => ObscuredPrefs.GetLong(k, 0)));
        // A higher cloud best followed by a direct reconnect of the service leaves the local best
        // at 50.
        Gs.SubmitScore("HighScore", 90);
        Gs.Connect();
        Assert.Equal(50, s.HighScore);
    }

    [Fact]
    public void ButtonsSignInFirstThenShowUIs() {
        Button leaderboard = Add<LeaderboardButton>().GetComponent<Button>();
        Button achievements = Add<AchievementsButton>().GetComponent<Button>();
        // While signed out, a press only signs in, and neither button's first press opens
        // anything.
        leaderboard.Press();
        Assert.True(LoginManager.Instance.IsConnected);
        // Forces the service back to signed out through its private field.
        Set(Gs, "connected", false);
        achievements.Press();
        Assert.True(LoginManager.Instance.IsConnected);
        Assert.DoesNotContain("[GameServices] Showing", Output);
        // Pressed while signed in, the buttons open achievements and the HighScore leaderboard.
        // ShowLeaderboardsUI opens all leaderboards.
        achievements.Press();
        Engine.RunSeconds(1.1f);
        leaderboard.Press();
        GameServiceManager.Instance.ShowLeaderboardsUI();
        Assert.Contains("[GameServices] Showing achievements", Output);
        Assert.Contains("[GameServices] Showing leaderboard HighScore", Output);
        Assert.Contains("[GameServices] Showing all leaderboards", Output);
    }

    [Fact]
    public void AchievementRulesAndScaledCoins() {
        GameServiceManager g = GameServiceManager.Instance;
        Gs.SubmitScore("HighScore", 77);
        // Before sign-in GetHighScore gives 0 and reports are refused. ShowAchievementUI then
        // signs in without showing anything, after which the service's 77 is read.
        Assert.Equal(0, g.GetHighScore());
        Assert.False(g.ReportSweet(50));
        g.ShowAchievementUI();
        Assert.DoesNotContain("[GameServices] Showing", Output);
        Assert.Equal(77, g.GetHighScore());
        // Each threshold must be exceeded, not just met: Sweet above 10, Runner above 100 and
        // Survivor above 100. A second Sweet of 11 gives false, so each achievement reports once.
        Assert.Equal(new[] { false, true, false, true, false, true, false }, new[] { g.ReportSweet(10), g.ReportSweet(11),
            g.ReportRunner(100), g.ReportRunner(101), g.ReportSurvivor(100f), g.ReportSurvivor(100.5f), g.ReportSweet(11) });
        // Coins unlock at 1000 and jumps at 10000. The two coin reports add up, 250 + 1000 = 1250,
        // which gives progress 1.25.
        Assert.Equal(new[] { false, true, false, true },
            new[] { g.ReportTotalCoins(250), g.ReportTotalCoins(1000), g.ReportTotalJumps(0), g.ReportTotalJumps(10000) });
        Assert.Equal(new[] { 1.25f, 1f }, new[] { "Prosperous", "Jumper" }.Select(Gs.GetAchievementProgress));
        g.SubmitCurrency("Richest", 25);
        Assert.Equal(250000, Gs.GetCurrentPlayerScore("Richest"));
        Assert.Equal(25, g.GetCurrency("Richest"));
    }
}
