/*
 * Startup tests boot a Loader with a progress image and debug logging, then step the engine until
 * the "Home" level loads. The first test checks startup side effects: analytics, notifications,
 * billing, immersive mode and the progress bar. The second restarts on the same storage and checks
 * that a prior sign-in reconnects silently, that the session count rises and that no device info
 * is sent again.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Welrinor;
using Xunit;

public class StartupTests : HostTest
{
    static Loader Boot() {
        var bar = Add<Image>("Progress");
        return Scene<Loader>(l => { l.progressImg = bar; l.logging = WelrinorLog.LoggingLevel.Debug; });
    }

    [Fact]
    public void LoaderStartsEverythingAndLoadsHome() {
        Loader loader = Boot();
        Image bar = loader.progressImg;
        var fills = new List<float>();
        // The fill is sampled on each step while the bar exists. The first sample is skipped, and
        // the rounded distinct values must run 0, 0.1, 0.4, 0.7.
        Engine.RunUntil(() => { if (bar) fills.Add(bar.fillAmount); return Application.loadedLevelName == "Home"; });

        Assert.Empty(Engine.exceptions);
        Assert.Equal(5, GoogleAnalytics.Client.Hits.FindAll(h => h.StartsWith("event|SystemInfo")).Count);
        Assert.Equal(1, LocalAnalytics.Instance.GetAppSessionCount());
        Assert.Equal(5, AndroidNotificationManager.instance.LoadPendingNotifications(true).Count);
        Assert.Contains("Immersive", Output);
        Assert.Contains("Billing connected", Output);
        Assert.Equal(new[] { 0, 0.1, 0.4, 0.7 }, fills.Skip(1).Select(f => System.Math.Round(f, 2)).Distinct());
        // The loader is destroyed by the time "Home" is loaded.
        Assert.True(loader == null);
    }

    [Fact]
    public void NextStartAfterSignInConnectsSilentlyAndSendsNoDeviceInfo() {
        Boot();
        Engine.RunUntil(() => Application.loadedLevelName == "Home");
        Assert.False(LoginManager.Instance.IsConnected);
        // Connecting here is what lets the next boot reconnect without a call.
        LoginManager.Instance.Connect();
        Engine.Quit();
        Engine.Reset(Application.persistentDataPath);

        Boot();
        Engine.RunUntil(() => Application.loadedLevelName == "Home");
        Assert.True(LoginManager.Instance.IsConnected);
        Assert.Equal(2, LocalAnalytics.Instance.GetAppSessionCount());
        Assert.DoesNotContain(GoogleAnalytics.Client.Hits, h => h.Contains("SystemInfo"));
    }
}
