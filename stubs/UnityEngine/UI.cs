// Stand-in for Unity's UI, events, event systems and Unity Ads (not the engine, nor the ad service): the state
// that the scripts set and read. The ad service answers each ad on the next frame, Finished unless the stand-in's
// setting `result` picks another.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;

        /// <summary>The renderer's fade: nothing is rendered here.</summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public Sprite overrideSprite;
        public float fillAmount = 1f;

        /// <summary>
        /// In Unity this snaps the rect to whole pixels on a pixel-perfect canvas, while this stub
        /// returns the RectTransform's rect unchanged.
        /// </summary>
        public Rect GetPixelAdjustedRect() { return ((RectTransform)transform).rect; }
    }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
        public bool resizeTextForBestFit;

        /// <summary>
        /// Unity keeps one cached generator per Text, but this stub builds a new one on every read.
        /// </summary>
        public TextGenerator cachedTextGenerator { get { return new TextGenerator(this); } }
    }

    public class TextGenerator
    {
        readonly Text text;

        internal TextGenerator(Text text) { this.text = text; }

        /// <summary>With best fit on, the largest size at which the text fits its rect: a character is half its size wide.</summary>
        public int fontSizeUsedForBestFit {
            get {
                if (!text.resizeTextForBestFit) {
                    return text.fontSize;
                }
                Rect r = ((RectTransform)text.transform).rect;
                // Unity's best fit measures the font's real glyphs and stays between the text's
                // minimum and maximum best-fit sizes, but this stub has no such limits.
                return (int)Mathf.Min(r.height, r.width / (0.5f * Math.Max(1, text.text.Length)));
            }
        }
    }

    public class Button : MonoBehaviour
    {
        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent : Events.UnityEvent { }

        /// <summary>The player taps the button: it clicks only when active and interactable.</summary>
        public void Press() {
            if (interactable && enabled && gameObject.activeInHierarchy) {
                onClick.Invoke();
            }
        }
    }

    public class Toggle : MonoBehaviour
    {
        [SerializeField] bool on;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public class ToggleEvent : Events.UnityEvent<bool> { }

        public bool isOn {
            get { return on; }
            set {
                if (on != value) {
                    on = value;
                    onValueChanged.Invoke(value);
                }
            }
        }
    }

    public class AspectRatioFitter : MonoBehaviour
    {
        public float aspectRatio = 1f;
    }

    public class CanvasScaler : MonoBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }

        public enum ScreenMatchMode { MatchWidthOrHeight, Expand, Shrink }

        public ScaleMode uiScaleMode;
        public Vector2 referenceResolution;
        public ScreenMatchMode screenMatchMode;
        public float referencePixelsPerUnit;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEventBase
    {
        internal readonly List<Delegate> calls = new List<Delegate>();

        // A clone's event keeps the listeners, each pointed at the clone's part where it targets the original's.
        internal UnityEventBase Clone(Func<object, object> map) {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType());
            foreach (Delegate call in calls) {
                object target = map(call.Target);
                copy.calls.Add(target == call.Target ? call : Delegate.CreateDelegate(call.GetType(), target, call.Method));
            }
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { calls.Add(call); }

        public void RemoveListener(UnityAction call) { calls.Remove(call); }

        public void Invoke() {
            foreach (UnityAction call in calls.ToArray()) {
                call();
            }
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { calls.Add(call); }

        public void RemoveListener(UnityAction<T0> call) { calls.Remove(call); }

        public void Invoke(T0 arg0) {
            foreach (UnityAction<T0> call in calls.ToArray()) {
                call(arg0);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
        public GameObject pointerEnter;
        public Camera pressEventCamera;
    }

    public interface IBeginDragHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public bool pause;
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public enum DebugLevel { NONE, ERROR, WARNING, INFO, DEBUG }

        static bool initialized;
        /// <summary>The stand-in's setting: what the player does with the next ads.</summary>
        public static ShowResult result = ShowResult.Finished;

        public static bool isSupported { get; set; } = true;
        public static DebugLevel debugLevel { get; set; }
        public static bool allowPrecache { get; set; }

        public static void Initialize(string appId, bool testMode) {
            initialized = true;
            Debug.Log("[Unity Ads] initialized " + appId + (testMode ? " in test mode" : ""));
        }

        /// <summary>
        /// The zone id is ignored, so once Initialize has run every zone reads as ready, whereas
        /// Unity Ads reports each placement's own readiness.
        /// </summary>
        public static bool isReady(string zoneId) { return initialized; }

        public static void Show(string zoneId, ShowOptions options) {
            Debug.Log("[Unity Ads] shows " + zoneId);
            ShowResult answer = result;
            Engine.later.Add(() => {
                Debug.Log("[Unity Ads] " + zoneId + " closed: " + answer);
                options.resultCallback?.Invoke(answer);
            });
        }
    }
}
