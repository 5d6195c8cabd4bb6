/*
 * Keeps the game's user settings and the settings screen in step. Awake links each toggle so that
 * a change writes its setting and plays the toggle sound. ShowMe copies the stored settings into
 * the toggles before the panel fades in through TweenMe.
 */
using UnityEngine;
using UnityEngine.UI;
using Welrinor;

/// <summary>
/// The settings screen: one toggle for each user setting that the game reads.
/// </summary>
public class SettingUI : MonoBehaviour {
    public Toggle soundToggle;
    public Toggle animationToggle;
    public Toggle notificationToggle;
    public Toggle recordingToggle;
    public TweenMe myTweens;

    private void Awake() {
        soundToggle.onValueChanged.AddListener((bool on) => { Setting.soundOn = on; Changed(on); });
        animationToggle.onValueChanged.AddListener((bool on) => { Setting.animationOn = on; Changed(on); });
        // The setting is written before Initialize runs, so the reminders are rebuilt from the new
        // value.
        notificationToggle.onValueChanged.AddListener((bool on) => {
            Setting.notificationOn = on;
            Changed(on);
            // Cancels the reminders, or schedules them again
            WelrinorSingleton<LocalNotifications>.Instance.Initialize();
        });
        recordingToggle.onValueChanged.AddListener((bool on) => { Setting.recordingOn = on; Changed(on); });
    }

    /// <summary>
    /// Read from the singleton on each use, so this screen keeps no copy that could go stale.
    /// </summary>
    private WelrinorSetting.UserSetting Setting {
        get { return WelrinorSingleton<WelrinorSetting>.Instance.userSetting; }
    }

    private void Changed(bool on) {
        if (on) {
            WelrinorSingletonSafe<AudioManager>.Instance.ToggleSelected();
        } else {
            WelrinorSingletonSafe<AudioManager>.Instance.ToggleDeSelected();
        }
    }

    /// <summary>
    /// Setting isOn runs a toggle's listener only when the value changes. It then writes the same
    /// value back, plays the toggle sound, and for notifications calls Initialize again.
    /// </summary>
    public void ShowMe() {
        soundToggle.isOn = Setting.soundOn;
        animationToggle.isOn = Setting.animationOn;
        notificationToggle.isOn = Setting.notificationOn;
        recordingToggle.isOn = Setting.recordingOn;
        myTweens.Show();
        gameObject.SetActive(true);
    }

    /// <summary>
    /// The object is deactivated inside the callback, so the close sound plays and the panel hides
    /// only after the fade.
    /// </summary>
    public void CloseMe() {
        myTweens.Close(() => {
            WelrinorSingletonSafe<AudioManager>.Instance.PopupClose();
            gameObject.SetActive(false);
        });
    }
}
