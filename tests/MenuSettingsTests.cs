/*
 * Tests for the menu, settings screen, sharing handlers, Everyplay visibility, Plus One button,
 * difficulty bands, help screen and score destroyer, run on the host engine that HostTest provides
 * through Add, Scene and Engine. The helpers build MenuUI and SettingUI inactive, with their
 * toggles and TweenMe attached, so a test decides when they show. Sound adds an AudioManager whose
 * clips are named, so Output reveals which clip played. Session and the reset-based tests restart
 * the engine on the same persistent data path, so saved prefs carry over into the next launch.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using RoadCrossing;
using UnityEngine;
using UnityEngine.UI;
using Welrinor;
using Xunit;

public class MenuSettingsTests : HostTest
{
    /// <summary>
    /// Clips are named "open" and "close" because the tests find them in Output as "plays clip
    /// open" and "plays clip close".
    /// </summary>
    static void Sound() {
        var a = Add<AudioSource>("Audio").gameObject.AddComponent<AudioManager>();
        a.popupOpen = new AudioClip { name = "open" };
        a.popupClose = new AudioClip { name = "close" };
    }

    /// <summary>
    /// All four toggles and the TweenMe are set inside the Scene callback, before the object is
    /// returned. It is then deactivated so it stays hidden until ShowMe or SettingClicked activates
    /// it.
    /// </summary>
    static SettingUI Settings() {
        SettingUI s = Scene<SettingUI>(u => {
            u.soundToggle = Add<Toggle>();
            u.animationToggle = Add<Toggle>();
            u.notificationToggle = Add<Toggle>();
            u.recordingToggle = Add<Toggle>();
            u.myTweens = u.gameObject.AddComponent<TweenMe>();
        });
        s.gameObject.SetActive(false);
        return s;
    }

    static MenuUI Menu() {
        Sound();
        // Sound runs first so the AudioManager exists before MenuUI is built. The settings screen
        // is nested into settingUI.
        MenuUI m = Scene<MenuUI>(u => { u.myTweens = u.gameObject.AddComponent<TweenMe>(); u.settingUI = Settings(); });
        m.gameObject.SetActive(false);
        return m;
    }

    static List<LocalNotificationTemplate> Pending() {
        return AndroidNotificationManager.instance.LoadPendingNotifications(true);
    }

    /// <summary>
    /// Quit followed by Reset on the same path acts as a fresh launch that keeps saved data. The
    /// single Frame lets the new PlusOneButton start before a test reads AN_PlusButton.Buttons.
    /// </summary>
    static PlusOneButton Session(string path) {
        Engine.Quit();
        Engine.Reset(path);
        var p = Add<PlusOneButton>();
        Engine.Frame();
        return p;
    }

    [Fact]
    public void MenuButtonOpensOnceWithTweenAndSoundAndCloseWaitsForTween() {
        MenuUI m = Menu();
        var g = m.GetComponent<CanvasGroup>();
        var b = Add<MenuOpenButton>().GetComponent<Button>();
        b.Press();
        // The second press must not reopen the menu: exactly one "plays clip open" may appear.
        b.Press();
        Assert.True(m.gameObject.activeSelf);
        Assert.Single(Regex.Matches(Output, "plays clip open"));
        // One frame in, the fade is partway, so alpha lies strictly between 0 and 1. After 0.4
        // seconds it is fully 1.
        Engine.Frame();
        Assert.InRange(g.alpha, 0.01f, 0.99f);
        Engine.RunSeconds(0.4f);
        Assert.Equal(1f, g.alpha);
        m.CloseClicked();
        // Closing keeps the object active during the fade-out and deactivates it only once alpha
        // reaches 0.
        Engine.Frame();
        Assert.True(m.gameObject.activeSelf);
        Assert.InRange(g.alpha, 0.01f, 0.99f);
        Engine.RunSeconds(0.4f);
        Assert.False(m.gameObject.activeSelf);
        Assert.Equal(0f, g.alpha);
        Assert.Contains("plays clip close", Output);
    }

    [Fact]
    public void MenuHandlersOpenSettingsServicesFeedShareAndRate() {
        MenuUI m = Menu();
        m.SettingClicked();
        Assert.True(m.settingUI.gameObject.activeSelf);
        Assert.True(m.settingUI.soundToggle.isOn);
        // With no sign-in yet, the first AchievementsClicked only signs in. After
        // LeaderboardClicked, a second call shows the achievements.
        m.AchievementsClicked();
        Assert.Contains("Signed in", Output);
        Assert.DoesNotContain("Showing achievements", Output);
        m.LeaderboardClicked();
        m.AchievementsClicked();
        Assert.Contains("Showing all leaderboards", Output);
        Assert.Contains("Showing achievements", Output);
        m.EveryplayClicked();
        Assert.Contains("Everyplay: showing /feed/game", Output);
        m.FacebookClicked();
        m.TwitterClicked();
        // The link is escaped because it is matched as a regex, and each share line must carry it
        // after its prefix.
        string link = Regex.Escape(ConfigDownloader.Config.GameLink);
        Assert.Matches("Facebook: .+" + link, Output);
        Assert.Matches("Twitter: .+" + link, Output);
        m.RateUsClicked();
        Assert.Equal(1, PlayerPrefs.GetInt(UniRate.RatedKey));
    }

    [Fact]
    public void SettingScreenChangesEachSettingAndWhatFollowsIt() {
        Sound();
        // With checkListener set and both an AudioSource and an AudioListener present, turning
        // sound off mutes the source and disables the listener after one frame.
        var v = Scene<AudioVisibility>(a => {
            a.checkListener = true;
            a.gameObject.AddComponent<AudioSource>();
            a.gameObject.AddComponent<AudioListener>();
        });
        SettingUI s = Settings();
        s.ShowMe();
        var u = WelrinorSetting.Instance.userSetting;
        // A toggle change writes to userSetting at once, with no frame needed.
        s.soundToggle.isOn = false;
        Assert.False(u.soundOn);
        Engine.Frame();
        Assert.True(v.GetComponent<AudioSource>().mute);
        Assert.False(v.GetComponent<AudioListener>().enabled);
        s.notificationToggle.isOn = false;
        Assert.False(u.notificationOn);
        // Turning notifications off cancels every pending one. Turning them back on schedules 5
        // again.
        Assert.Empty(Pending());
        s.notificationToggle.isOn = true;
        Assert.Equal(5, Pending().Count);
        s.recordingToggle.isOn = true;
        Assert.True(u.recordingOn);
        s.animationToggle.isOn = false;
        s.CloseMe();
        Assert.False(u.animationOn || s.gameObject.activeSelf);
    }

    [Fact]
    public void SettingsDefaultThenSavedOnPauseAndQuitAndReadOnNextStart() {
        // The path is kept so the restart below reads the same storage.
        string path = Application.persistentDataPath;
        var u = WelrinorSetting.Instance.userSetting;
        Assert.True(u.animationOn && u.soundOn && u.notificationOn);
        Assert.False(u.recordingOn || u.swipeControlOn);
        u.soundOn = false;
        // Pause(false) saves nothing. Pause(true) writes the settings as XML under "SETTING".
        Engine.Pause(false);
        Assert.False(PlayerPrefs.HasKey("SETTING"));
        Engine.Pause(true);
        Assert.Contains("<soundOn>false</soundOn>", PlayerPrefs.GetString("SETTING"));
        // This change comes after the pause save, so only the save on Quit can carry recordingOn
        // into the next start.
        u.recordingOn = true;
        Engine.Quit();
        Engine.Reset(path);
        u = WelrinorSetting.Instance.userSetting;
        Assert.False(u.soundOn);
        Assert.True(u.recordingOn && u.animationOn);
    }

    [Fact]
    public void ToggleAudioPlaysOrStops() {
        // With initialValue false, the source starts disabled and silent.
        var t = Scene<ToggleAudio>(a => { a.initialValue = false; a.gameObject.AddComponent<AudioSource>(); });
        var s = t.GetComponent<AudioSource>();
        Assert.False(s.enabled || s.isPlaying);
        t.Toggle(true);
        Assert.True(s.enabled && s.isPlaying);
        t.Toggle(false);
        Assert.False(s.enabled);
    }

    [Fact]
    public void EveryplayVisibilityFollowsSupportSettingAndRecording() {
        // View builds an EveryplayVisibility that needs the given setting and recording status.
        // ANY accepts either value.
        GameObject View(EveryplayVisibility.ToggleValue setting, EveryplayVisibility.ToggleValue status) {
            return Scene<EveryplayVisibility>(e => { e.recordingSetting = setting; e.recordingStatus = status; }).gameObject;
        }
        var any = EveryplayVisibility.ToggleValue.ANY;
        GameObject on = View(EveryplayVisibility.ToggleValue.ON, any);
        GameObject rec = View(any, EveryplayVisibility.ToggleValue.ON);
        GameObject idle = View(any, EveryplayVisibility.ToggleValue.OFF);
        Assert.False(on.activeSelf || rec.activeSelf || idle.activeSelf);
        Everyplay.SetRecordingSupported(true);
        // Once supported, "on" stays hidden because recordingOn defaults to false. "rec" stays
        // hidden because nothing is recording, so only "idle" shows.
        Assert.False(on.activeSelf || rec.activeSelf);
        Assert.True(idle.activeSelf);
        Everyplay.StartRecording();
        Assert.True(rec.activeSelf);
        Assert.False(idle.activeSelf);
        Everyplay.StopRecording();
        Assert.True(idle.activeSelf && !rec.activeSelf);
        // Setting recordingOn does not by itself show "on", so the test activates it. Dropping
        // support then hides it.
        WelrinorSetting.Instance.userSetting.recordingOn = true;
        on.SetActive(true);
        Assert.True(on.activeSelf);
        Everyplay.SetRecordingSupported(false);
        Assert.False(on.activeSelf || idle.activeSelf);
    }

    [Fact]
    public void PlayNowLoadsGame() {
        Add<PlayNowButton>().GetComponent<Button>().Press();
        Engine.Frame();
        Assert.Equal("Game", Application.loadedLevelName);
    }

    [Fact]
    public void PlusOneShownFromSecondSessionUntilClickedTenTimes() {
        string path = Application.persistentDataPath;
        Add<PlusOneButton>();
        Engine.Frame();
        // In the first session no Plus One button is created. From the second session on there is
        // one, and it shows or hides with its GameObject.
        Assert.Empty(AN_PlusButton.Buttons);
        GameObject p = Session(path).gameObject;
        AN_PlusButton b = Assert.Single(AN_PlusButton.Buttons);
        Assert.True(b.IsShowing);
        p.SetActive(false);
        Assert.False(b.IsShowing);
        p.SetActive(true);
        Assert.True(b.IsShowing);
        // Nine clicks in this session; the last analytics hit carries the count 9. The tenth click
        // in the next session means no button is created after that.
        for (int i = 0; i < 9; i++) {
            b.Click();
        }
        Assert.Equal("event|PlusOne|Click||9", GoogleAnalytics.Client.Hits.Last());
        Session(path);
        Assert.Single(AN_PlusButton.Buttons).Click();
        Session(path);
        Assert.Empty(AN_PlusButton.Buttons);
    }

    [Fact]
    public void DifficultyFollowsLevelsPlayed() {
        // Each tuple is games completed, then the expected deathLineSpeed, deathLineSpeedIncrease
        // and initialDelay. The pairs 3 and 10 and 11 and 25 test the edges of the same band, and
        // deathLineSpeedMax is 1.5 in every band.
        var bands = new[] { (2, 0.224f, 0.072f, 5f), (3, 0.28f, 0.09f, 2f), (10, 0.28f, 0.09f, 2f),
            (11, 0.308f, 0.099f, 1f), (25, 0.308f, 0.099f, 1f), (26, 0.35f, 0.1125f, 0.5f) };
        foreach (var (played, speed, increase, delay) in bands) {
            PlayerPrefs.SetInt("ProfilerEvent_GAME_COMPLETED", played);
            var c = Add<RCGGameController>();
            c.gameObject.AddComponent<GameDifficulty>();
            Assert.Equal(speed, c.deathLineSpeed, 4);
            Assert.Equal(increase, c.deathLineSpeedIncrease, 4);
            Assert.Equal(delay, c.initialDelay, 4);
            Assert.Equal(1.5f, c.deathLineSpeedMax);
        }
    }

    /// <summary>
    /// A factory for the "Game" level is registered that creates a "Pause" canvas and a HelpScreen
    /// pointing at it. Two frames let the level load and the help decide whether to stay, and the
    /// canvas comes back through pause.
    /// </summary>
    static HelpScreen Help(long high, out Canvas pause) {
        WelrinorSingleton<ScoreManager>.Instance.HighScore = high;
        HelpScreen h = null;
        Canvas c = null;
        Engine.levels["Game"] = () => { c = Add<Canvas>("Pause"); h = Scene<HelpScreen>(x => x.pauseCanvas = c); };
        Application.LoadLevel("Game");
        Engine.Frames(2);
        pause = c;
        return h;
    }

    [Theory]
    [InlineData(30, true)]
    [InlineData(31, false)]
    public void HelpUpToHighScore30HidesPauseCanvasUntilExit(long high, bool shown) {
        // At high score 30 the help survives and hides the pause canvas. At 31 it is destroyed, so
        // Unity's null check holds and the canvas stays active. Exit destroys the help and
        // reactivates the canvas.
        HelpScreen h = Help(high, out Canvas c);
        Assert.Equal(shown, h != null);
        Assert.Equal(shown, !c.gameObject.activeSelf);
        if (shown) {
            h.Exit();
            Engine.Frames(2);
            Assert.True(h == null && c.gameObject.activeSelf);
        }
    }

    [Fact]
    public void ScoreDestroyerRemovesItsObjectAboveItsMax() {
        // The destroyer survives at 20 but, re-enabled at 21, removes its object. Its check runs
        // on enable and its max lies from 20 up to below 21.
        WelrinorSingleton<ScoreManager>.Instance.HighScore = 20;
        var d = Add<ScoreDestroyer>();
        Engine.Frame();
        Assert.True(d != null);
        d.gameObject.SetActive(false);
        WelrinorSingleton<ScoreManager>.Instance.HighScore = 21;
        d.gameObject.SetActive(true);
        Engine.Frame();
        Assert.True(d == null);
    }
}
