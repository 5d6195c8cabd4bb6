/*
 * Shows or hides this object by whether recording is supported and whether it passes two filters.
 * The filters compare the user's recording setting and the live recording state to the chosen
 * values, and ANY skips a filter.
 */
using UnityEngine;

using Welrinor;

public class EveryplayVisibility : MonoBehaviour
{
    public ToggleValue recordingSetting;
    public ToggleValue recordingStatus;

    public enum ToggleValue
    {
        ANY    = 0,
        ON     = 1,
        OFF    = 2
    }
    
    #region MonoBehaviour

    /// <summary>
    /// Events are attached in Awake and detached in OnDestroy rather than tied to enabling.
    /// Recording start and stop can therefore reactivate the object after Check has hidden it.
    /// </summary>
    private void Awake()
    {
        Everyplay.ReadyForRecording += OnReadyForRecording;
        Everyplay.RecordingStarted  += Check;
        Everyplay.RecordingStopped  += Check;
    }

    private void OnDestroy()
    {
        Everyplay.ReadyForRecording -= OnReadyForRecording;
        Everyplay.RecordingStarted  -= Check;
        Everyplay.RecordingStopped  -= Check;
    }

    private void OnEnable()
    {
        Check();
    }

    #endregion

    #region Public Methods

    public void OnReadyForRecording(bool enabled)
    {
        if (enabled)
        {
            Check();
        }
        else
        {
            WelrinorLog.Info("Everyplay not supported: " + enabled);
            gameObject.SetActive(false);
        }
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Example: take recordingSetting ON and recordingStatus OFF, with the setting on and nothing
    /// recording. The result is true and the object shows; once recording starts, the second filter
    /// turns it false and hides the object.
    /// </summary>
    private void Check()
    {
        var queryResult = Everyplay.IsSupported() && Everyplay.IsRecordingSupported();

        if (queryResult)
        {
            if (recordingSetting == ToggleValue.ON)
            {
                queryResult = WelrinorSingleton<WelrinorSetting>.Instance.userSetting.recordingOn;
            }
            else if (recordingSetting == ToggleValue.OFF)
            {
                queryResult = !WelrinorSingleton<WelrinorSetting>.Instance.userSetting.recordingOn;
            }
        }

        if (queryResult)
        {
            if (recordingStatus == ToggleValue.ON)
            {
                queryResult = Everyplay.IsRecording();
            }
            else if (recordingStatus == ToggleValue.OFF)
            {
                queryResult = !Everyplay.IsRecording();
            }
        }

        gameObject.SetActive(queryResult);
    }

    #endregion
}
