/*
 * Tests the config downloader, ad manager, Unity Ads state, local notifications and share messages
 * by stepping frames through Engine. Each test checks what ends up in the static
 * ConfigDownloader.Config, PlayerPrefs, Time.timeScale, AudioListener.pause, printed Output and
 * analytics hits. Downloads are read from a file written under persistentDataPath, or, in one
 * test, from a local HttpListener. Await switches to real-time frames so those downloads can
 * complete. The fired counter, hooked up in Downloader, counts ConfigDownloaded events, so a
 * cached apply and a downloaded apply can be told apart.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using ChartboostSDK;
using UnityEngine;
using UnityEngine.Advertisements;
using Welrinor;
using Xunit;

public class ConfigAdsTests : HostTest
{
    /// <summary>
    /// A config as saved by an earlier run: version 1, link .../a and gameover threshold 2,3,90.
    /// Tests that seed PlayerPrefs with it expect a failed or unusable download to leave exactly
    /// these values applied.
    /// </summary>
    const string Cached = """{"config":{"version":1,"link":"http://store.test/a","recordingAndroid":"true","advertisement":{"interstitial":{"android":{"gameover":"2,3,90"}}}}}""";
    /// <summary>
    /// Counts ConfigDownloaded events. xUnit builds a new instance per test, so it starts at 0 in
    /// each test.
    /// </summary>
    int fired;

    /// <summary>
    /// Builds a full config by token replacement. "!K" must be replaced before "K", or the ios
    /// field would become "!true"; with kill=true the result is "android":true,"ios":false. The
    /// link is inserted before the K replacements run over the whole string, so it must not contain
    /// a capital K.
    /// </summary>
    static string Json(int v, string link, bool kill = false) {
        return """{"config":{"version":V,"link":"L","recordingAndroid":"true","recordingIos":"false","advertisement":{"cb":{"android":K,"ios":!K},"interstitial":{"android":{"home":"4,5,60","gameover":"2,3,90"},"ios":{"home":"9,9,9","gameover":"9,9,9"}}}}}"""
            .Replace("V", v.ToString()).Replace("L", link).Replace("!K", (!kill).ToString().ToLower()).Replace("K", kill.ToString().ToLower());
    }

    /// <summary>
    /// Every call overwrites the same config.txt and returns its file URI, which the downloader's
    /// testUrl reads as if it were a download.
    /// </summary>
    static string FileUrl(string text) {
        string p = Path.Combine(Application.persistentDataPath, "config.txt");
        File.WriteAllText(p, text);
        return new Uri(p).AbsoluteUri;
    }

    /// <summary>
    /// Scene sets the inspector values before the component wakes. The handler is attached only
    /// after that, and each later raise of ConfigDownloaded bumps fired.
    /// </summary>
    ConfigDownloader Downloader(Action<ConfigDownloader> inspector) {
        var d = Scene(inspector);
        d.ConfigDownloaded += () => fired++;
        return d;
    }

    // Frames in real time, so that downloads on other threads can finish.
    static bool Await(Func<bool> done, int frames = 400) {
        // Real time is switched off again afterwards so later frame steps in the same test are
        // simulated. The result is whether done became true within the frame limit.
        Engine.realTime = true;
        bool ok = Engine.RunUntil(done, frames);
        Engine.realTime = false;
        return ok;
    }

    /// <summary>
    /// Packs a threshold into one tuple so a single Assert.Equal compares all three parts. For
    /// example "4,5,60" is expected as (minSession 4, minLevelPlayed 5, percentProbability 60).
    /// </summary>
    static (int, int, int) Values(ConfigDownloader.Config.Advertisements.Threshold t) {
        return (t.minSession, t.minLevelPlayed, t.percentProbability);
    }

    [Fact]
    public void ConfigIsDownloadedAppliedAndSaved() {
        // kill=true here, so KillCB must come out true.
        string text = Json(3, "http://store.test/piggy", true);
        Downloader(d => d.testUrl = FileUrl(text));
        Assert.True(Await(() => fired > 0));

        Assert.Equal(3, ConfigDownloader.Config.Version);
        Assert.Equal("http://store.test/piggy", ConfigDownloader.Config.GameLink);
        Assert.True(ConfigDownloader.Config.RecordingAndroid);
        Assert.False(ConfigDownloader.Config.RecordingIos);
        Assert.True(ConfigDownloader.Config.Advertisements.KillCB);
        // The android thresholds are expected, not the ios 9,9,9 ones.
        Assert.Equal((4, 5, 60), Values(ConfigDownloader.Config.Advertisements.INTERSTITIAL_THRESHOLD.HOME));
        Assert.Equal((2, 3, 90), Values(ConfigDownloader.Config.Advertisements.INTERSTITIAL_THRESHOLD.GAMEOVER));
        // The raw downloaded text is what gets saved under the prefs key.
        Assert.Equal(text, PlayerPrefs.GetString(ConfigDownloader.PLAYER_PREFS_CONFIG_KEY));
        Assert.InRange((DateTime.UtcNow - WelrinorPlayerPrefs.GetDate("ConfigDate")).TotalMinutes, 0, 1);
        // Five more frames must not raise the event again: one download gives one
        // ConfigDownloaded.
        Engine.Frames(5);
        Assert.Equal(1, fired);
    }

    [Fact]
    public void EncryptedConfigFromHttpUrlIsApplied() {
        // Binding to port 0 makes the OS pick a free port. The listener is stopped straight away
        // so HttpListener can take that port.
        var tcp = new TcpListener(IPAddress.Loopback, 0);
        tcp.Start();
        string url = "http://127.0.0.1:" + ((IPEndPoint)tcp.LocalEndpoint).Port + "/";
        tcp.Stop();
        using var http = new HttpListener();
        http.Prefixes.Add(url);
        http.Start();
        using var aes = Aes.Create();
        aes.Key = Encoding.UTF8.GetBytes("Welrinor-config-key-0123456789ab");
        // The payload is the IV followed by the AES-CBC ciphertext of a version-5 config. It is
        // served as base64 text.
        byte[] data = aes.IV.Concat(aes.EncryptCbc(Encoding.UTF8.GetBytes(Json(5, "http://store.test/secret")), aes.IV)).ToArray();
        // Answers exactly one request.
        http.GetContextAsync().ContinueWith(t => {
            t.Result.Response.OutputStream.Write(Encoding.UTF8.GetBytes(Convert.ToBase64String(data)));
            t.Result.Response.Close();
        });

        // isTest=false makes the downloader use url. testUrl holds a version-6 config, so reading
        // version 5 proves the HTTP url was used.
        Downloader(d => { d.isTest = false; d.isEncrypted = true; d.url = url + "config.txt"; d.testUrl = FileUrl(Json(6, "http://store.test/test")); });
        Assert.True(Await(() => fired > 0));

        Assert.Equal(5, ConfigDownloader.Config.Version);
        Assert.Equal("http://store.test/secret", ConfigDownloader.Config.GameLink);
        // The stored value is the base64 text as received, not the decrypted JSON.
        Assert.Equal(Convert.ToBase64String(data), PlayerPrefs.GetString(ConfigDownloader.PLAYER_PREFS_CONFIG_KEY));
    }

    [Fact]
    public void FailedDownloadKeepsTheCachedConfig() {
        PlayerPrefs.SetString(ConfigDownloader.PLAYER_PREFS_CONFIG_KEY, Cached);
        // Points at a file that is never written, so the read fails.
        Downloader(d => d.testUrl = new Uri(Path.Combine(Application.persistentDataPath, "missing.txt")).AbsoluteUri);
        Assert.True(Await(() => Output.Contains("failed")));

        // The single event comes from applying the cached config, since the download failed.
        Assert.Equal(1, fired);
        Assert.Equal("http://store.test/a", ConfigDownloader.Config.GameLink);
        Assert.Equal(Cached, PlayerPrefs.GetString(ConfigDownloader.PLAYER_PREFS_CONFIG_KEY));
        // No ConfigDate is stamped on failure, so the refresh window has not started.
        Assert.False(PlayerPrefs.HasKey("ConfigDate"));
    }

    [Theory]
    [InlineData(23, false)]
    [InlineData(25, true)]
    public void CachedConfigIsRefreshedAfter24Hours(int hoursAgo, bool download) {
        PlayerPrefs.SetString(ConfigDownloader.PLAYER_PREFS_CONFIG_KEY, Cached);
        // Rows: 23 hours ago must not trigger a download, while 25 hours ago must.
        WelrinorPlayerPrefs.SetDate("ConfigDate", DateTime.UtcNow.AddHours(-hoursAgo));
        Downloader(d => d.testUrl = FileUrl(Json(2, "http://store.test/b")));
        // After one frame the cached version 1 is already applied, before any download could land.
        Engine.Frame();
        Assert.Equal(1, ConfigDownloader.Config.Version);

        // Only 40 frames are allowed, so in the 23-hour row Await times out and returns false.
        Assert.Equal(download, Await(() => ConfigDownloader.Config.Version == 2, 40));
        // When a download happens the event fires twice, once for the cache and once for the
        // download.
        Assert.Equal(download ? 2 : 1, fired);
    }

    /// <summary>
    /// Cases: malformed JSON, an array, no config key, a config without advertisement, and version
    /// 7 with a two-part gameover threshold.
    /// </summary>
    [Theory]
    [InlineData("not json {", 1)]
    [InlineData("[1, 2]", 1)]
    [InlineData("""{"app":{"version":4}}""", 1)]
    [InlineData("""{"config":{"version":1,"link":"http://store.test/b"}}""", 1)]
    [InlineData("""{"config":{"version":7,"advertisement":{"interstitial":{"android":{"gameover":"5,5"}}}}}""", 7)]
    public void UnusableDownloadLeavesTheConfig(string text, int version) {
        PlayerPrefs.SetString(ConfigDownloader.PLAYER_PREFS_CONFIG_KEY, Cached);
        Downloader(d => d.testUrl = FileUrl(text));
        // The raw download is saved even when it cannot be used, so the wait ends when the pref
        // matches.
        Assert.True(Await(() => PlayerPrefs.GetString(ConfigDownloader.PLAYER_PREFS_CONFIG_KEY) == text));

        Assert.Empty(Engine.exceptions);
        // The first four cases keep version 1 and fire only for the cache. The last applies
        // version 7 and fires again, but link, recording and the gameover threshold stay as
        // cached.
        Assert.Equal(version, ConfigDownloader.Config.Version);
        Assert.Equal(version == 1 ? 1 : 2, fired);
        Assert.Equal("http://store.test/a", ConfigDownloader.Config.GameLink);
        Assert.True(ConfigDownloader.Config.RecordingAndroid);
        Assert.Equal((2, 3, 90), Values(ConfigDownloader.Config.Advertisements.INTERSTITIAL_THRESHOLD.GAMEOVER));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void DownloadedConfigStartsChartboostUnlessKilled(bool kill) {
        Downloader(d => d.testUrl = FileUrl(Json(1, "http://store.test/a", kill)));
        // AdvManager and ChartboostInitializer are added after the download was started. The extra
        // frame after Await lets them act on the applied config.
        var adv = Add<AdvManager>();
        var init = Add<ChartboostInitializer>();
        Assert.True(Await(() => fired > 0));
        Engine.Frame();

        Assert.Equal(!kill, adv.CBInited);
        Assert.Equal(!kill, init.GetComponent<Chartboost>() != null);
        Assert.Equal(!kill, init.GetComponent<ChartboostState>() != null);
        Assert.Equal(!kill, Chartboost.hasInterstitial(CBLocation.Default));
    }

    [Fact]
    public void InterstitialShowsChartboostsAfterTheRealDelayWhilePaused() {
        var adv = Add<AdvManager>();
        Add<UnityAdsState>();
        // Marks Chartboost as initialised and adds its components by hand, so no download is
        // needed.
        adv.CBInited = true;
        adv.gameObject.AddComponent<Chartboost>();
        adv.gameObject.AddComponent<ChartboostState>();
        Engine.Frame();
        // At timeScale 0.5 a delay counted in scaled time would take 3 s. The 1.5–1.56 real-second
        // window therefore shows the delay is counted in real time.
        Time.timeScale = 0.5f;
        float start = Time.realtimeSinceStartup;

        adv.ShowInterstitial(1.5f);
        Assert.True(Engine.RunUntil(() => Output.Contains("Chartboost: showing"), 100));
        Assert.InRange(Time.realtimeSinceStartup - start, 1.5f, 1.56f);
        // While the ad shows, time and audio are paused.
        Assert.Equal(0f, Time.timeScale);
        Assert.True(AudioListener.pause);
        Assert.DoesNotContain("[Unity Ads] shows", Output);

        // Dismissal restores timeScale to 1, not to the 0.5 set before, and unpauses audio.
        Assert.True(Engine.RunUntil(() => Output.Contains("interstitial dismissed"), 5));
        Assert.Equal(1f, Time.timeScale);
        Assert.False(AudioListener.pause);
    }

    [Theory]
    [InlineData(1, 1, false, true)]
    [InlineData(2, 1, false, false)]
    [InlineData(1, 2, false, false)]
    [InlineData(0, 0, true, false)]
    public void InterstitialFallsBackToUnityAdsWithinTheGameOverThreshold(int sessions, int games, bool removeAds, bool shown) {
        var adv = Add<AdvManager>();
        // CBInited is set but no Chartboost components exist, so any ad shown comes from Unity
        // Ads.
        adv.CBInited = true;
        Add<UnityAdsState>();
        Engine.Frame();
        // One completed game is recorded. With that count only the rows whose minimums are both at
        // most 1 pass, and the (2,1) row shows the session count is below 2.
        LocalAnalytics.Instance.getEvent(LocalAnalytics.ProfilerEventType.GAME_COMPLETED).Increment();
        ConfigDownloader.Config.Advertisements.INTERSTITIAL_THRESHOLD.GAMEOVER.minSession = sessions;
        ConfigDownloader.Config.Advertisements.INTERSTITIAL_THRESHOLD.GAMEOVER.minLevelPlayed = games;
        if (removeAds) {
            // Reaches the private static owned set by reflection to mark REMOVE_ADS as bought.
            // That blocks the ad even with 0,0 minimums.
            var owned = typeof(UM_InAppPurchaseManager).GetField("owned", BindingFlags.NonPublic | BindingFlags.Static);
            ((HashSet<string>)owned.GetValue(null)).Add(BillingManager.Ids.REMOVE_ADS);
        }

        adv.ShowInterstitial(0);
        // Pausing happens inside ShowInterstitial. One frame later the ad is closed and the state
        // is restored.
        Assert.Equal(shown ? 0f : 1f, Time.timeScale);
        Assert.Equal(shown, AudioListener.pause);
        Engine.Frame();
        Assert.Equal(shown, Output.Contains("[Unity Ads] " + UnityAdsState.INTERSTITIAL_ZONE + " closed"));
        Assert.Equal(1f, Time.timeScale);
        Assert.False(AudioListener.pause);
    }

    [Theory]
    [InlineData(ShowResult.Finished)]
    [InlineData(ShowResult.Skipped)]
    [InlineData(ShowResult.Failed)]
    public void RewardedVideoRewardsOnlyWhenFinished(ShowResult result) {
        Add<AdvManager>();
        var ads = Add<UnityAdsState>();
        Engine.Frame();
        // Sets the outcome that the next Unity Ads show reports.
        Advertisement.result = result;
        int rewards = 0;

        ads.ShowRewardedVideo(() => rewards++);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(AudioListener.pause);
        Engine.Frame();
        Assert.Equal(1f, Time.timeScale);
        Assert.False(AudioListener.pause);
        bool finished = result == ShowResult.Finished;
        Assert.Equal(finished ? 1 : 0, rewards);
        // Only a finished video grants the reward and sends the Video Complete analytics hit.
        Assert.Equal(finished ? new[] { "event|Video|Complete|UnityAds|" } : new string[0], GoogleAnalytics.Client.Hits);
    }

    [Theory]
    [InlineData(false, true)]
    [InlineData(true, false)]
    public void RewardedVideoNotReadyIsOnlyLogged(bool started, bool supported) {
        Add<AdvManager>();
        var ads = Add<UnityAdsState>();
        // Without this frame UnityAdsState has not started, which is the (false, true) case. The
        // (true, false) case is started but unsupported.
        if (started) {
            Engine.Frame();
        }
        Advertisement.isSupported = supported;
        int rewards = 0;

        ads.ShowRewardedVideo(() => rewards++);
        Engine.Frame();
        Assert.Contains("Unity Rewarded video is not ready", Output);
        Assert.DoesNotContain("[Unity Ads] shows", Output);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(0, rewards);
        Assert.Empty(GoogleAnalytics.Client.Hits);
    }

    [Theory]
    [InlineData(false, true, new[] { 86400, 172800, 252000, 432000, 864000 })]
    [InlineData(true, true, new[] { 24, 48, 70, 120, 240 })]
    [InlineData(false, false, new int[0])]
    public void NotificationsReplaceRemindersAtTheHourGaps(bool test, bool on, int[] seconds) {
        // An earlier reminder that Initialize must cancel in every row, including the one that
        // schedules nothing.
        UM_NotificationController.instance.ScheduleLocalNotification("Old", "old", 5);
        WelrinorSetting.Instance.userSetting.notificationOn = on;

        Scene<LocalNotifications>(n => n.isTest = test).Initialize();
        List<LocalNotificationTemplate> pending = AndroidNotificationManager.instance.LoadPendingNotifications(true);
        // The non-test gaps are 24, 48, 70, 120 and 240 hours in seconds (86400 = 24×3600). Test
        // mode uses the same numbers as plain seconds.
        Assert.Equal(seconds, pending.Select(n => n.seconds));
        Assert.All(pending, n => Assert.NotEqual("Old", n.title));
        Assert.All(pending, n => Assert.False(string.IsNullOrEmpty(n.message)));
    }

    [Fact]
    public void LaunchFromANotificationIsReported() {
        var notifications = Add<LocalNotifications>();
        notifications.Initialize();
        // Picks the third pending reminder as the one the app is launched from.
        LocalNotificationTemplate sent = AndroidNotificationManager.instance.LoadPendingNotifications(true)[2];
        AndroidNotificationManager.LaunchNotificationId = sent.id;

        // The second Initialize sees the launch id and reports exactly one event with that
        // reminder's title, message and value 1.
        notifications.Initialize();
        Assert.Equal(new[] { "event|Notifications|" + sent.title + "|" + sent.message + "|1" }, GoogleAnalytics.Client.Hits);
    }

    [Fact]
    public void ShareMessagesCarryTheConfigsGameLink() {
        Downloader(d => d.testUrl = FileUrl(Json(2, "http://store.test/piggy")));
        Assert.True(Await(() => fired > 0));

        // GetMessage is called repeatedly because every text it returns, not just the first, must
        // end with the downloaded link.
        for (int i = 0; i < 30; i++) {
            Assert.EndsWith("http://store.test/piggy", Communicator.Instance.GetMessage());
        }
    }
}
