/*
 * Checks the coin economy and its UI: CoinManager's balance rules and saving, CoinEventsManager's
 * timed bonuses and rising-price purchases, the chosen character feeding sprite, name and sound,
 * and the displays that count, fill or fly coins into the balance. The tests expect a fresh
 * balance of 1000. Engine runs frames and seconds for the timed parts, and Quit followed by Reset
 * with the same persistentDataPath acts as a restart that keeps saved data.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Welrinor;
using Xunit;
using Bonus = CoinEventsManager.BonusEvents;
using Play = CoinEventsManager.PlayEvents;

public class CoinTests : HostTest
{
    static CoinManager Coins { get { return CoinManager.Instance; } }

    [Fact]
    public void SetCharacterIsSavedAndFollowedByImageNameAndClip() {
        // The path is taken before Quit so that Reset reopens the same saved data.
        string path = Application.persistentDataPath;
        var frog = new Sprite();
        var go = new GameObject("Hero");
        go.AddComponent<Image>();
        go.AddComponent<SetCharacterImage>().froggy = frog;
        var name = Add<SetCharacterNameText>().GetComponent<Text>();
        var sound = new GameObject("Sound");
        sound.AddComponent<AudioSource>();
        var audio = sound.AddComponent<AudioManager>();
        audio.piggy = new AudioClip { name = "oink" };
        audio.doggy = new AudioClip { name = "woof" };
        int changed = 0;
        AppData.Instance.CharacterChanged += () => changed++;

        // No Froggy clip is set here, and PlayPiggyClip plays the piggy clip, oink, as the output
        // shows.
        AppData.Instance.SetCharacter((int)Characters.FROGGY);
        audio.PlayPiggyClip();

        Assert.Equal(1, changed);
        Assert.Same(frog, go.GetComponent<Image>().sprite);
        Assert.Equal("Freddy the Froggy", name.text);
        // Froggy's name colour is red 36, green 255 and blue 79 out of 255.
        Assert.Equal(new Color(36 / 255f, 1f, 79 / 255f, 1f), name.color);
        Assert.Contains("[Audio] Sound plays clip oink", Output);

        AppData.Instance.SetCharacter((int)Characters.DOGGY);
        audio.PlayPiggyClip();
        Assert.Contains("[Audio] Sound plays clip woof", Output);

        // After the restart the saved choice, Doggy, is read back.
        Engine.Quit();
        Engine.Reset(path);
        Assert.Equal(Characters.DOGGY, AppData.Instance.myCharacter);
    }

    [Fact]
    public void UnknownCharacterFallsBackToPiggyWithWhite() {
        var pig = new Sprite();
        var go = new GameObject("Hero");
        // With only a SpriteRenderer on the hero, the sprite is set there instead of on an Image.
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<SetCharacterImage>().piggy = pig;
        var name = Add<SetCharacterNameText>().GetComponent<Text>();

        // A value of 7 gets the piggy sprite, the piggy name and a white colour.
        AppData.Instance.SetCharacter(7);

        Assert.Same(pig, go.GetComponent<SpriteRenderer>().sprite);
        Assert.Equal("Pooh the Piggy", name.text);
        Assert.Equal(Color.white, name.color);
    }

    [Fact]
    public void BalanceStartsAt1000AndIsSavedAcrossRuns() {
        string path = Application.persistentDataPath;
        Assert.Equal(1000, Coins.GetCoins());
        Coins.Add(250);
        // 1000 + 250 - 50 = 1200. Adding a second CoinManager and running a frame leaves the
        // balance untouched.
        Assert.True(Coins.Subtract(50));
        Add<CoinManager>();
        Engine.Frame();
        Assert.Equal(1200, Coins.GetCoins());

        Engine.Quit();
        Engine.Reset(path);
        Assert.Equal(1200, Coins.GetCoins());
    }

    [Fact]
    public void AddSetIgnoreNonPositiveAndSubtractNeedsEnough() {
        int changes = 0;
        Coins.NumCoinsChanged += () => changes++;
        // Zero and negative amounts change nothing, an overdraw of 1001 is refused, and no change
        // event fires.
        Coins.Add(0);
        Coins.Add(-5);
        Coins.Set(0);
        Coins.Set(-5);
        Assert.False(Coins.Subtract(1001));
        Assert.Equal(1000, Coins.GetCoins());
        Assert.Equal(0, changes);

        // Set(40) and Subtract(40) fire one change each, and taking the whole balance down to 0 is
        // allowed.
        Coins.Set(40);
        Assert.True(Coins.Subtract(40));
        Assert.Equal(0, Coins.GetCoins());
        Assert.Equal(2, changes);
    }

    [Fact]
    public void InfiniteCoinsShowMaxIgnoreChangesAndAlwaysPay() {
        Coins.hasInfiniteCoins = true;
        // After CheckCoins with the infinite flag, the balance reads INFINITE, Add and Set have no
        // effect, and even twice INFINITE can be subtracted.
        Coins.CheckCoins();
        Coins.Add(10);
        Coins.Set(5);
        Assert.True(Coins.Subtract(BaseCoinManager.INFINITE * 2));
        Assert.Equal(BaseCoinManager.INFINITE, Coins.GetCoins());
    }

    [Fact]
    public void StartBonusIsPaidOnceThenWaits() {
        string path = Application.persistentDataPath;
        CultureInfo culture = CultureInfo.CurrentCulture;
        // Under German formatting dates are written differently. The culture is switched to en-US
        // before the restart to show that the saved time reads back unchanged.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        int added = 0;
        Coins.BonusEventAdded += e => added++;
        int bonus = CoinEventsManager.BonusEventInfo[(int)Bonus.StartBonus].numCoins;
        Assert.Contains(bonus, new[] { 80, 100, 120 });

        // The second call pays nothing and raises no event, and the bonus stays hidden until its
        // next time, about half a minute ahead.
        Coins.AddBonusEvent(Bonus.StartBonus);
        Coins.AddBonusEvent(Bonus.StartBonus);

        Assert.Equal(1000 + bonus, Coins.GetCoins());
        Assert.Equal(1, added);
        Assert.False(CoinEventsManager.CheckVisibility(Bonus.StartBonus));
        DateTime next = CoinEventsManager.GetNextFireTime(Bonus.StartBonus);
        Assert.InRange((next - DateTime.UtcNow).TotalSeconds, 30, 37);

        CultureInfo.CurrentCulture = new CultureInfo("en-US");
        Engine.Quit();
        Engine.Reset(path);
        Assert.Equal(next, CoinEventsManager.GetNextFireTime(Bonus.StartBonus));
        CultureInfo.CurrentCulture = culture;
    }

    [Fact]
    public void SavedStartBonusTimeStillAheadPaysNothing() {
        // A saved time an hour ahead, written with the current culture's ToString, means the bonus
        // pays nothing.
        PlayerPrefs.SetString(CoinEventsManager.PlayerPrefsKeys.START_BONUS_TIME_KEY, DateTime.UtcNow.AddHours(1).ToString());
        Coins.AddBonusEvent(Bonus.StartBonus);
        Assert.Equal(1000, Coins.GetCoins());
    }

    [Fact]
    public void IncBuyPriceRisesWithCounterAndRefusesTooFew() {
        var bought = new System.Collections.Generic.List<int>();
        Coins.IncBuyEventSubtracted += (e, n) => bought.Add(n);
        var cont = CoinEventsManager.IncBuyEvents.Continue;

        // Counters 0, 1, 9 and 2 cost 50, 100, 400 and 200, which leaves 1000 - 750 = 250. Counter
        // 3 costs more than 250, so it is refused, the balance stays 250 and no event is recorded.
        foreach (int n in new[] { 0, 1, 9, 2 }) {
            Assert.True(Coins.SubtractIncBuyEvent(cont, n));
        }
        Assert.Equal(1000 - 50 - 100 - 400 - 200, Coins.GetCoins());
        Assert.False(Coins.SubtractIncBuyEvent(cont, 3));
        Assert.Equal(250, Coins.GetCoins());
        Assert.Equal(new[] { 0, 1, 9, 2 }, bought);
    }

    [Fact]
    public void PlayBonusesPayAndRestartTheirTimers() {
        // The video ad bonus pays 5 at once.
        Coins.AddPlayBonus(Play.VideoAdBonus);
        Assert.Equal(1005, Coins.GetCoins());

        // The play-time bonus becomes visible after 5 s. Claiming it with false restarts its timer
        // but pays nothing, so the balance stays 1005.
        Assert.False(CoinEventsManager.CheckVisibility(Play.PlayTimeBonus, Time.realtimeSinceStartup));
        Engine.RunSeconds(5);
        Assert.True(CoinEventsManager.CheckVisibility(Play.PlayTimeBonus, Time.realtimeSinceStartup));
        Coins.AddPlayBonus(Play.PlayTimeBonus, false);
        Assert.False(CoinEventsManager.CheckVisibility(Play.PlayTimeBonus, Time.realtimeSinceStartup));
        Assert.Equal(1005, Coins.GetCoins());
    }

    static UpdateCoinsUI Display(out Text text, out PrefabSpawner spawner) {
        var t = Add<Text>("Coins");
        var s = Scene<PrefabSpawner>(p => p.prefabToSpawn = new[] { Engine.Prefab("CoinFx") });
        text = t;
        spawner = s;
        // The display writes the count to the text, sends triggers to the animator and spawns coin
        // effects through the spawner.
        return Scene<UpdateCoinsUI>(u => { u.uiText = t; u.itemAnimator = t.gameObject.AddComponent<Animator>(); u.coinUISpawner = s; });
    }

    [Fact]
    public void DisplayCountsToNewBalanceWithTriggersAndEffects() {
        Coins.Set(900);
        Display(out Text text, out PrefabSpawner spawner);
        Assert.Equal("900", text.text);

        // The drop from 900 to 400 is counted over about a second. After one frame an intermediate
        // value shows with the Decrease trigger, and a decrease spawns no effect.
        Coins.Subtract(500);
        Engine.Frame();
        Assert.InRange(int.Parse(text.text), 401, 899);
        Assert.Contains("[Animator] Coins trigger Decrease", Output);
        Assert.Null(spawner.GetComponentInChildren<SelfDestroy>());
        Engine.RunSeconds(1);
        Assert.Equal("400", text.text);

        // A rise sends the Increase trigger and spawns an effect, seen as a SelfDestroy under the
        // spawner.
        Coins.Add(100);
        Engine.RunSeconds(1);
        Assert.Equal("500", text.text);
        Assert.Contains("[Animator] Coins trigger Increase", Output);
        Assert.NotNull(spawner.GetComponentInChildren<SelfDestroy>());
    }

    [Fact]
    public void DisplayWithAnimationsOffOnlyCounts() {
        // With animations off, the display only counts: no triggers and no effects.
        WelrinorSetting.Instance.userSetting.animationOn = false;
        Coins.Set(200);
        Display(out Text text, out PrefabSpawner spawner);
        Coins.Add(100);
        Engine.RunSeconds(1);
        Assert.Equal("300", text.text);
        Assert.DoesNotContain("[Animator]", Output);
        Assert.Null(spawner.GetComponentInChildren<SelfDestroy>());
    }

    /// <summary>
    /// The reward prefab carries CoinsUI, a CanvasGroup for fading and a Label text. The flight
    /// ends at the slot at (100, 50), and defaultPosition is the flyer's own transform.
    /// </summary>
    static GlobalCoinsUI Flyer(out GameObject canvas, out Transform slot) {
        var prefab = Engine.Prefab("Reward");
        prefab.AddComponent<CoinsUI>();
        prefab.AddComponent<CanvasGroup>();
        Engine.Prefab("Label", prefab.transform).AddComponent<Text>();
        var c = new GameObject("Canvas");
        var s = new GameObject("Slot").transform;
        s.SetParent(c.transform);
        s.position = new Vector3(100, 50, 0);
        canvas = c;
        slot = s;
        return Scene<GlobalCoinsUI>(g => {
            Set(g, "coinsUIPrefab", prefab.GetComponent<CoinsUI>());
            Set(g, "finalPosition", s);
            g.defaultPosition = g.transform;
        });
    }

    [Fact]
    public void FlyingRewardFadesInMovesCreditsAtEndAndGoes() {
        // Timeline: the reward fades in by 0.5 s and reaches the slot by 2 s without paying, the
        // 30 coins are credited by 2.15 s, and the reward is destroyed by 2.4 s. The comparison
        // uses ==, so a destroyed object counts as null, as with Unity's overloaded equality.
        Flyer(out GameObject canvas, out Transform slot).AddCoins(Vector3.zero, 30);
        CoinsUI ui = canvas.GetComponentInChildren<CoinsUI>();
        Assert.Equal("30", ui.GetComponentInChildren<Text>().text);
        Assert.Equal(0f, ui.GetComponent<CanvasGroup>().alpha);

        Engine.RunSeconds(0.5f);
        Assert.Equal(1f, ui.GetComponent<CanvasGroup>().alpha);
        Engine.RunSeconds(1.5f);
        Assert.InRange((ui.transform.position - slot.position).magnitude, 0f, 1f);
        Assert.Equal(1000, Coins.GetCoins());
        Engine.RunSeconds(0.15f);
        Assert.Equal(1030, Coins.GetCoins());
        Assert.True(ui != null);
        Engine.RunSeconds(0.25f);
        Assert.True(ui == null);
    }

    [Fact]
    public void SaleCoinsFlyAsSecondRewardAndZeroIsRefused() {
        GlobalCoinsUI g = Flyer(out GameObject canvas, out Transform slot);
        // A zero amount is refused with a log line, and no reward object is made.
        g.AddCoins(Vector3.zero, 0);
        Assert.Contains("asking me to add zero coins", Output);
        Assert.Null(canvas.GetComponentInChildren<CoinsUI>());

        // The second amount flies 1.3 s after the first and shows 20. By 5.3 s both are credited,
        // 30 + 20 = 50, and both objects are gone.
        g.AddCoinsDefault(30, 20);
        Assert.Single(canvas.GetComponentsInChildren<CoinsUI>());
        Engine.RunSeconds(1.3f);
        CoinsUI[] two = canvas.GetComponentsInChildren<CoinsUI>();
        Assert.Equal(2, two.Length);
        Assert.Equal("20", two[1].GetComponentInChildren<Text>().text);
        Engine.RunSeconds(4);
        Assert.Equal(1050, Coins.GetCoins());
        Assert.Empty(canvas.GetComponentsInChildren<CoinsUI>());
    }

    [Fact]
    public void BonusFillGrowsShowsTimeLeftThenReady() {
        var img = Add<Image>();
        var text = Add<Text>();
        int done = 0;
        var fill = Scene<BonusFillUI>(b => {
            b.playBonusEvent = Play.PlayTimeBonus;
            b.image = img;
            b.text = text;
            b.onCompletion = new UnityEvent();
            b.onCompletion.AddListener(() => done++);
        });

        // 1.5 s of the 5 s wait gives a fill near 0.3. The 3.5 s left is shown as 03 s, with the
        // part second dropped.
        Engine.RunSeconds(1.5f);
        Assert.InRange(img.fillAmount, 0.25f, 0.35f);
        Assert.Equal("03 s", text.text);
        Assert.Equal(0, done);

        // Once full, the text reads Ready and onCompletion fires exactly once.
        Engine.RunSeconds(4);
        Assert.Equal(1f, img.fillAmount);
        Assert.Equal("Ready", text.text);
        Assert.Equal(1, done);
    }

    [Fact]
    public void BonusFillShowsObjectsAtEndAndNeedsExactlyOneEvent() {
        var star = new GameObject("Star");
        var text = Add<Text>();
        Scene<BonusFillUI>(b => {
            b.playBonusEvent = Play.PlayTimeBonus;
            b.text = text;
            b.animatedObjToActivate = new System.Collections.Generic.List<GameObject> { star };
        });
        // The star is hidden from the start and switched on when the wait ends, and this setup
        // leaves the text empty at the end.
        Engine.Frame();
        Assert.False(star.activeSelf);
        Engine.RunSeconds(5);
        Assert.True(star.activeSelf);
        Assert.Equal("", text.text);

        // The fill disables itself with no event set, and also with both a play and a bonus event
        // set.
        Assert.False(Scene<BonusFillUI>(b => { }).enabled);
        Assert.False(Scene<BonusFillUI>(b => { b.playBonusEvent = Play.PlayTimeBonus; b.bonusEvent = Bonus.StartBonus; }).enabled);
    }

    [Fact]
    public void CoinsUIShowsItsBonusAmount() {
        // The text shows the StartBonus amount from BonusEventInfo.
        var ui = Scene<CoinsUI>(c => { c.gameObject.AddComponent<Text>(); c.bonusEvent = Bonus.StartBonus; });
        Assert.Equal(CoinEventsManager.BonusEventInfo[(int)Bonus.StartBonus].numCoins.ToString(), ui.GetComponent<Text>().text);
    }

    [Fact]
    public void IncBuyPriceShowsCurrentThenNextStep() {
        // The price starts at 50. After one buy at counter 0, disabling and enabling the object
        // refreshes it to the next step, 100.
        var price = Scene<UseIncBuyCoins>(p => p.incBuyEventValue = CoinEventsManager.IncBuyEvents.Continue);
        Text text = price.GetComponent<Text>();
        Assert.Equal("50", text.text);
        Engine.Frame();

        Assert.True(Coins.SubtractIncBuyEvent(CoinEventsManager.IncBuyEvents.Continue, 0));
        price.gameObject.SetActive(false);
        price.gameObject.SetActive(true);
        Assert.Equal("100", text.text);
    }
}
