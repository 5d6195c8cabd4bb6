/*
 * Tests utility components and static helpers: screen capture, shared best-fit text, layout
 * fitters, canvas and colour setup, motion, looping display animation, drag icons, the prefab
 * spawner, timers, toast, tween, and the string, random, serializer and UI libraries. Each test
 * builds objects in the fresh HostTest world and steps frames or seconds through Engine. It then
 * asserts on sizes, transforms, activity, alpha or the printed Output. Some expected values are
 * worked numbers, such as 810×610 for a 5-pixel border around the 800×600 screen.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RoadCrossing;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Welrinor;
using Xunit;

public class LibraryTests : HostTest
{
    /// <summary>
    /// Serializable so both the binary and the XML serializer can round-trip it. Its field order
    /// fixes the XML element order checked below.
    /// </summary>
    [Serializable]
    public class Save { public int coins; public string name; }

    /// <summary>
    /// The sprite covers the whole texture, so its aspect ratio is w/h, for example 200×100 gives
    /// 2.
    /// </summary>
    static Sprite Sprite(int w, int h) {
        return UnityEngine.Sprite.Create(new Texture2D(w, h), new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f), 100);
    }

    /// <summary>
    /// Counts how often "plays Coin (StopAll)" was printed: the number of split pieces minus one.
    /// </summary>
    int Coins() {
        return Output.Split("plays Coin (StopAll)").Length - 1;
    }

    [Fact]
    public void ScreenshotCapturesRectPlusBorderAndFile() {
        var got = new List<Texture2D>();
        Screenshot.Instance.ScreenCaptured += got.Add;
        Screenshot.Instance.CaptureScreen(5);
        Screenshot.Instance.CaptureScreenPixels(new Rect(0, 0, 100, 50), 2);
        // Captures are delivered only when a frame is stepped, not during the calls.
        Assert.Empty(got);
        Engine.Frame();
        // 810×610 is the 800×600 screen plus 5 on every side, and 104×54 is the 100×50 rect plus 2
        // on every side.
        Assert.Equal(new[] { 810, 610, 104, 54 }, got.SelectMany(t => new[] { t.width, t.height }));
        got.Clear();
        // Capture uses the current screen size, so a width of 320 gives 320×600.
        Screen.width = 320;
        Screenshot.Instance.Capture();
        Assert.True(Engine.RunUntil(() => got.Count > 0, 100));
        Assert.Equal(new[] { 320, 600 }, new[] { got[0].width, got[0].height });
        // No .jpg is left in persistentDataPath after Capture.
        Assert.Empty(Directory.GetFiles(Application.persistentDataPath, "*.jpg"));
    }

    [Fact]
    public void ScreenshotCaptureWithoutFileGivesNull() {
        string dir = Application.persistentDataPath;
        // Redirects persistentDataPath to a folder that does not exist, so Capture's file step
        // cannot succeed and delivers null.
        Application.persistentDataPath = Path.Combine(dir, "missing");
        var got = new List<Texture2D>();
        Screenshot.Instance.ScreenCaptured += got.Add;
        Screenshot.Instance.Capture(1f);
        Engine.RunSeconds(2);
        // Restored before asserting, because Dispose deletes Application.persistentDataPath
        // recursively.
        Application.persistentDataPath = dir;
        Assert.Null(Assert.Single(got));
    }

    /// <summary>
    /// Adds a Text to a TextGroup with the given group name, with best fit on in a 200×50 box.
    /// </summary>
    static Text Member(string text, string group = "Default") {
        var t = Scene<TextGroup>(g => g.groupName = group).GetComponent<Text>();
        t.text = text;
        t.resizeTextForBestFit = true;
        ((RectTransform)t.transform).sizeDelta = new Vector2(200, 50);
        return t;
    }

    [Fact]
    public void TextGroupMembersShareSmallestBestFit() {
        Add<TextGroupGlobal>();
        Text a = Member("abcd"), b = Member("abcdefghij"), c = Member("abcdefghijklmnopqrst", "Other");
        Engine.Frames(2);
        // a and b share group Default and both get 40, the smaller best fit of the two. c is alone
        // in Other and keeps its own 20.
        Assert.Equal(new[] { 40, 40, 20 }, new[] { a, b, c }.Select(t => t.fontSize));
        // Once the shared size is applied, best fit is turned off on members.
        Assert.False(a.resizeTextForBestFit);
        b.gameObject.SetActive(false);
        // Disabling a member hands best fit back to it.
        Assert.True(b.resizeTextForBestFit);
    }

    [Fact]
    public void LayoutFittersFollowSpritesImagesAndBorders() {
        var ar = Add<SetAspectRatio>();
        ar.GetComponent<Image>().sprite = Sprite(200, 100);
        var border = Add<SetBorder>();
        var target = Add<Image>();
        ((RectTransform)target.transform).sizeDelta = new Vector2(300, 100);
        var tr = Scene<SetTargetAspectRatio>(c => { c.targetImage = target; c.borderValueObj = border; });
        var header = Scene<SetBorder>(c => { c.setHeaderOnly = true; c.border = 30; });
        border.SetNewBorder(50);
        Engine.Frame();
        Assert.Equal(2f, ar.GetComponent<AspectRatioFitter>().aspectRatio);
        Assert.Equal(2f, tr.GetComponent<AspectRatioFitter>().aspectRatio);
        var rt = (RectTransform)border.transform;
        // A border of 50 insets all four sides by 50.
        Assert.Equal(new[] { new Vector2(50, 50), new Vector2(-50, -50) }, new[] { rt.offsetMin, rt.offsetMax });
        rt = (RectTransform)header.transform;
        // Header-only mode insets just the top by 30.
        Assert.Equal(new[] { new Vector2(0, 0), new Vector2(0, -30) }, new[] { rt.offsetMin, rt.offsetMax });
        // overrideSprite takes precedence over sprite. QueueRefresh is needed for the 50×100 ratio
        // of 0.5 to be applied on the next frame.
        ar.GetComponent<Image>().overrideSprite = Sprite(50, 100);
        ar.QueueRefresh();
        Engine.Frame();
        Assert.Equal(0.5f, ar.GetComponent<AspectRatioFitter>().aspectRatio);
    }

    [Fact]
    public void LayoutSetsCanvasColoursAndRemovesObjects() {
        var cs = Add<SetCanvasSetting>();
        var sc = cs.GetComponent<CanvasScaler>();
        var cv = cs.GetComponent<Canvas>();
        Assert.Equal((CanvasScaler.ScaleMode.ScaleWithScreenSize, new Vector2(800, 600), 100f, RenderMode.ScreenSpaceCamera, true),
            (sc.uiScaleMode, sc.referenceResolution, sc.referencePixelsPerUnit, cv.renderMode, cv.pixelPerfect));
        // Every ImageColor value plus ButtonBackground once more, so imgs[5] is that appended
        // duplicate.
        var kinds = Enum.GetValues<SetImageColor.ImageColor>().Append(SetImageColor.ImageColor.ButtonBackground);
        Image[] imgs = kinds.Select(k => Scene<SetImageColor>(c => c.imageColor = k).GetComponent<Image>()).ToArray();
        // The default mode deactivates during wake. START mode stays active until the first frame.
        var awake = Scene<SetInActive>(c => { });
        var start = Scene<SetInActive>(c => c.mode = SetInActive.Mode.START);
        var ios = Add<IosOnly>();
        Assert.False(awake.gameObject.activeSelf);
        Assert.True(start.gameObject.activeSelf);
        Engine.Frame();
        Assert.False(start.gameObject.activeSelf);
        // IosOnly is destroyed on this platform. Unity's overloaded == makes the destroyed
        // component compare equal to null.
        Assert.True(ios == null);
        Assert.Equal(new[] { "RGBA(0.882, 0.882, 0.882, 1.000)", "RGBA(0.976, 0.918, 0.878, 1.000)", "RGBA(1.000, 1.000, 1.000, 1.000)" },
            imgs.Take(3).Select(i => i.color.ToString()));
        Assert.Equal(imgs[3].color, imgs[5].color);
    }

    [Fact]
    public void MotionSwingsTurnsAndTilts() {
        // Starting at 30° with speed 40 and lifeTime 2, the pendulum is expected to swing between
        // 20° and 40° and disable itself after about 2 s.
        var p = Scene<RotatePendulum>(c => { c.rotationSpeed = 40; c.lifeTime = 2; });
        p.transform.rotation = Quaternion.Euler(0, 0, 30);
        var zs = new List<float>();
        Engine.RunUntil(() => { zs.Add(p.transform.eulerAngles.z); return !p.enabled; });
        Assert.Equal(20f, zs.Min(), 3);
        Assert.Equal(40f, zs.Max(), 3);
        Assert.InRange(Time.time, 2f, 2.11f);

        var r = Add<RandomRotation>();
        // With resetEveryEnable off, re-enabling keeps x at 5. The expected 0 appears only after a
        // frame is stepped.
        r.resetEveryEnable = false;
        r.transform.rotation = Quaternion.Euler(5, 0, 0);
        r.gameObject.SetActive(false);
        r.gameObject.SetActive(true);
        Assert.Equal(5f, r.transform.eulerAngles.x, 3);
        Engine.Frame();
        Assert.Equal(0f, r.transform.eulerAngles.x);

        // Tilt comes from the x acceleration of 0.8. With tiltAngle 10, z is expected to settle
        // near 17.6 after 5 s.
        Input.acceleration = new Vector3(0.8f, 0.6f, 0);
        var go = new GameObject("Player");
        go.AddComponent<InputMonoBehaviour>();
        go.AddComponent<RotateOnPlayerMoment>().tiltAngle = 10;
        Engine.RunSeconds(5);
        Assert.Equal(17.6f, go.transform.eulerAngles.z, 1);
    }

    [Fact]
    public void DisplayAnimationLoopsUntilDisabled() {
        var d = Add<PlayDisplayAnimation>();
        var pl = d.GetComponent<RCGPlayer>();
        pl.animationMove = new AnimationClip { name = "Move" };
        pl.animationCoin = new AnimationClip { name = "Coin" };
        d.gameObject.AddComponent<Animation>();
        // After 3.5 s one Coin has played, Move has played and the object has turned to 60° around
        // y.
        Engine.RunSeconds(3.5f);
        Assert.Equal(1, Coins());
        Assert.Contains("plays Move", Output);
        Assert.Equal(60f, d.transform.eulerAngles.y, 2);
        Engine.RunSeconds(1);
        Assert.Equal(2, Coins());
        // Disabling and re-enabling stops the loop: no further Coin plays in the next 4 s.
        d.enabled = false;
        d.enabled = true;
        Engine.RunSeconds(4);
        Assert.Equal(2, Coins());
    }

    [Fact]
    public void DragIconFollowsPointerAndGoes() {
        var canvas = Add<Canvas>();
        var d = Scene<DragGameObj>(c => ((RectTransform)c.transform).sizeDelta = new Vector2(100, 40), canvas.transform);
        // Begin drag creates one icon under the canvas. It does not block raycasts, is half the
        // source's 100×40 size and sits at the pointer.
        d.OnBeginDrag(new PointerEventData { position = new Vector2(30, 40) });
        CanvasGroup icon = Assert.Single(canvas.GetComponentsInChildren<CanvasGroup>());
        Assert.False(icon.blocksRaycasts);
        Assert.Equal(new Vector2(50, 20), ((RectTransform)icon.transform).sizeDelta);
        Assert.Equal(new Vector3(30, 40, 0), icon.transform.position);
        d.OnDrag(new PointerEventData { position = new Vector2(70, 80) });
        Assert.Equal(new Vector3(70, 80, 0), icon.transform.position);
        d.OnEndDrag(new PointerEventData());
        Engine.Frame();
        // The icon is destroyed at frame end, so it compares equal to null only after the frame.
        Assert.True(icon == null);
    }

    /// <summary>
    /// Collects SelfDestroy components under each parent in parent order. GetComponentsInChildren
    /// skips inactive objects by default, so deactivated clones drop out.
    /// </summary>
    static SelfDestroy[] Kids(params Transform[] ps) {
        return ps.SelectMany(p => p.GetComponentsInChildren<SelfDestroy>()).ToArray();
    }

    [Fact]
    public void SpawnerSpawnsAllAndKillsAfterLife() {
        GameObject a = Engine.Prefab("A"), b = Engine.Prefab("B");
        a.AddComponent<SpriteRenderer>();
        b.AddComponent<ParticleSystem>();
        Transform p1 = new GameObject("P1").transform, p2 = new GameObject("P2").transform;
        var s = Scene<PrefabSpawner>(c => { c.prefabToSpawn = new[] { a, b }; c.spawnPositions = new[] { p1, p2 }; c.maxLife = 1; });
        s.Spawn();
        SelfDestroy[] kids = Kids(p1, p2);
        // The default spawn type puts every prefab at every position: 2 prefabs × 2 positions = 4
        // clones, A then B under each parent.
        Assert.Equal(new[] { "A(Clone)", "B(Clone)", "A(Clone)", "B(Clone)" }, kids.Select(k => k.name));
        Engine.Frame();
        // Both the sprite renderer and the particle renderer are set to the "Animations" sorting
        // layer.
        Assert.All(kids.Select(k => k.GetComponent<Renderer>()), r => Assert.Equal("Animations", r.sortingLayerName));
        // maxLife 1: clones still exist at 0.9 s and are gone by 1.1 s.
        Engine.RunSeconds(0.9f);
        Assert.All(kids, k => Assert.True(k != null));
        Engine.RunSeconds(0.2f);
        Assert.All(kids, k => Assert.True(k == null));
    }

    [Fact]
    public void SpawnerReusesDeactivatedObjectsWithEnable() {
        GameObject[] prefabs = { Engine.Prefab("A"), Engine.Prefab("B") };
        Transform p1 = new GameObject("P1").transform, p2 = new GameObject("P2").transform;
        var s = Scene<PrefabSpawner>(c => {
            c.spawnType = PrefabSpawner.SpawnType.ANY; c.prefabToSpawn = prefabs; c.spawnPositions = new[] { p1, p2 };
            c.killType = SelfDestroy.KillType.DEACTIVATE; c.maxLife = 1; c.autoSpawnStopWithEnable = true;
        });
        SelfDestroy[] first = Kids(p1, p2);
        // ANY picks one prefab for both positions, so both names match.
        Assert.Equal(new[] { first[0].name, first[0].name }, first.Select(k => k.name));
        Engine.RunSeconds(1.2f);
        // DEACTIVATE leaves the clones inactive rather than destroyed, so they drop out of Kids.
        Assert.Empty(Kids(p1, p2));
        s.Spawn();
        Engine.RunSeconds(0.5f);
        // Spawn reuses the same deactivated objects instead of making new ones.
        Assert.Equal(first, Kids(p1, p2));
        // With autoSpawnStopWithEnable, disabling deactivates the clones at once and enabling
        // spawns them again.
        s.enabled = false;
        Assert.Empty(Kids(p1, p2));
        s.enabled = true;
        Engine.RunSeconds(0.7f);
        Assert.Equal(first, Kids(p1, p2));
        // Once one pooled object is destroyed, Spawn yields two active clones, and the surviving
        // old one is destroyed too.
        GameObject.Destroy(first[0].gameObject);
        Engine.Frame();
        s.Spawn();
        Engine.Frame();
        Assert.Equal(2, Kids(p1, p2).Length);
        Assert.True(first[1] == null);
    }

    [Fact]
    public void HelpersRefreshCooldownDelayToastTimeAndFade() {
        var go = new GameObject("Grid");
        // Refresh deactivates the object at once and reactivates it on the next frame.
        RefreshMe.Instance.Refresh(go);
        Assert.False(go.activeSelf);
        Engine.Frame();
        Assert.True(go.activeSelf);

        var button = Add<WelrinorButtonInteractable>().GetComponent<Button>();
        button.Press();
        Assert.False(button.interactable);
        Time.timeScale = 0;
        float t0 = WelrinorTime.getTime(), r0 = WelrinorTime.getTime(true);
        // Frames here are 0.05 s of real time: 19 frames (0.95 s) keep the button locked and 21
        // (1.05 s) unlock it, even at timeScale 0.
        Engine.Frames(19);
        Assert.False(button.interactable);
        Engine.Frames(2);
        Assert.True(button.interactable);
        // Scaled time stays frozen at timeScale 0, while real time advances by 21 × 0.05 = 1.05.
        Assert.Equal(t0, WelrinorTime.getTime());
        Assert.Equal(r0 + 1.05f, WelrinorTime.getTime(true), 3);
        Time.timeScale = 1;

        var log = new List<string>();
        WelrinorQuick.Instance.DelayAction(0.5f, () => log.Add("action"));
        WelrinorQuick.Instance.DelayFrame(() => log.Add("frame"));
        // The 0.5 s delay is 10 frames of 0.05 s: after 9 frames only the one-frame delay has run,
        // and the 10th frame runs the action.
        Engine.Frames(9);
        Assert.Equal(new[] { "frame" }, log);
        Engine.Frame();
        Assert.Equal(new[] { "frame", "action" }, log);

        var text = Add<Text>();
        text.gameObject.SetActive(false);
        Scene<WelrinorToast>(c => c.toastText = text);
        WelrinorToast.Instance.ShowWelrinor("Copied");
        Assert.True(text.gameObject.activeSelf);
        Assert.Equal("Copied", text.text);
        // The toast stays up through 1.9 s and hides by 2.1 s.
        Engine.RunSeconds(1.9f);
        Assert.True(text.gameObject.activeSelf);
        Engine.RunSeconds(0.2f);
        Assert.False(text.gameObject.activeSelf);

        var cg = Add<CanvasGroup>();
        WelrinorTween.Instance.CrossFadeAlpha(cg, 0f, 1f);
        Engine.RunSeconds(0.5f);
        // Fading from 1 to 0 over 1 s gives alpha 0.5 at half time. Stop freezes it there.
        Assert.Equal(0.5f, cg.alpha, 2);
        WelrinorTween.Instance.Stop();
        Engine.RunSeconds(1);
        Assert.Equal(0.5f, cg.alpha, 2);
    }

    [Fact]
    public void TweenFadeInRightAfterFadeOutWins() {
        var cg = Add<CanvasGroup>();
        WelrinorTween.Instance.CrossFadeAlpha(cg, 0f, 1f);
        // The second fade on the same group replaces the first, so alpha ends at 1.
        WelrinorTween.Instance.CrossFadeAlpha(cg, 1f, 1f);
        Engine.RunSeconds(2);
        Assert.Equal(1f, cg.alpha);
        cg.alpha = 0.4f;
        // A finished tween no longer writes alpha, so the manual 0.4 stays.
        Engine.Frame();
        Assert.Equal(0.4f, cg.alpha);
    }

    [Fact]
    public void StringLibFormatsAsItsExamplesSay() {
        // Each time span shows its largest unit with the next unit as two digits, or only seconds
        // below a minute.
        Assert.Equal(new[] { "01:05 d", "02:03 h", "05:07 m", "42 s" }, new[] { new TimeSpan(1, 5, 0, 0), new TimeSpan(2, 3, 0),
            new TimeSpan(0, 5, 7), new TimeSpan(0, 0, 42) }.Select(WelrinorStringLib.GetTimeString));
        // 999 days stays in days, while 1000 days becomes years: 1000/365 ≈ 2.74.
        Assert.Equal(new[] { "999 d", "2.74 y" }, new long[] { 999, 1000 }.Select(WelrinorStringLib.GetDaysString));
        Assert.Equal(new[] { "12.35M", "2500K", "12.35K", "9,999" },
            new long[] { 12345678, 2500000, 12345, 9999 }.Select(v => WelrinorStringLib.getNumberString(v)));
        // The currency symbol or code is stripped. Text without a number gives null.
        Assert.Equal(new[] { "1.99", "1.99", null }, new[] { "$1.99", "1.99 USD", "free" }.Select(WelrinorStringLib.getCurrencyString));
        // Truncate cuts at a word boundary: "Hello world" limited to 8 keeps "Hello".
        Assert.Equal("Hello", WelrinorStringLib.Truncate("Hello world", 8));
        Assert.Equal("abc\ndef\ngh", WelrinorStringLib.Break("abcdefgh", 3));
        // 900 characters are printed in numbered chunks. The last one, labelled [3-end], holds the
        // final 100.
        WelrinorStringLib.PrintBigString("big", new string('x', 900));
        Assert.Contains("big[2] ", Output);
        Assert.Contains("big[3-end] " + new string('x', 100) + "\n", Output);
    }

    [Fact]
    public void TruncateCutsLongWordsAndPaddedNames() {
        // A single word longer than the limit is cut mid-word, and leading spaces are dropped
        // before cutting.
        Assert.Equal("Fro", WelrinorStringLib.Truncate("Froggy", 3));
        Assert.Equal("ab", WelrinorStringLib.Truncate("  ab", 3));
    }

    [Fact]
    public void RandomSerializersAndUILibWorkAsExamplesSay() {
        // Subtracting 20% of 5 from -5 gives -6. A 10% deviation around -10 stays within [-11,
        // -9].
        Assert.Equal(-6f, WelrinorRandom.AddPercent(20, -5), 4);
        Assert.InRange(WelrinorRandom.getRandomDeviation(-10, 0.1f), -11f, -9f);
        Assert.True(WelrinorRandom.getRandomWeightageBool(100));
        Assert.Contains(WelrinorRandom.pickRandom(1, 2, 3), new[] { 1, 2, 3 });
        // An empty list returns 0 and logs the message checked below.
        Assert.Equal(0, WelrinorRandom.pickRandom(new List<int>()));
        Assert.Contains("pickRandom: passed null", Output);

        var save = new Save { coins = 5, name = "Froggy" };
        Save bin = WelrinorSerializer.Deserialize<Save>(WelrinorSerializer.Serialize(save));
        string xml = WelrinorXmlSerializer.Serialize(save);
        // The XML has no declaration and no namespace attributes.
        Assert.Equal("<Save><coins>5</coins><name>Froggy</name></Save>", xml);
        Save x = WelrinorXmlSerializer.Deserialize<Save>(xml);
        Assert.All(new[] { bin, x }, s => Assert.Equal((5, "Froggy"), (s.coins, s.name)));

        Color c = WelrinorUILib.newColor(255, 128, 0);
        // Channels are divided by 255, so 128 gives about 0.502.
        Assert.Equal((1f, 0.502f, 0f), ((float)Math.Round(c.r, 3), (float)Math.Round(c.g, 3), c.b));
        var rt = (RectTransform)new GameObject("R").transform;
        rt.position = new Vector3(100, 200, 0);
        rt.sizeDelta = new Vector2(50, 40);
        // x 75 is the centre x of 100 less half the 50 width. The expected y is 380.
        Assert.Equal("(x:75.00, y:380.00, width:50.00, height:40.00)", WelrinorUILib.GetLocalRect(rt).ToString());
    }
}
