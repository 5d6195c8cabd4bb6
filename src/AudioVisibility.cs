/*
 * Keeps an attached AudioListener and AudioSource in step with the user's sound setting. It checks
 * when enabled and, if checkOnUpdate is set, every frame.
 */
using UnityEngine;

using Welrinor;

public class AudioVisibility : MonoBehaviour
{
    public bool checkOnUpdate = true;

    /// <summary>
    /// The listener is toggled only when this is set; the source is muted either way.
    /// </summary>
    public bool checkListener;
    private AudioListener listener;
    private AudioSource source;

    #region MonoBehaviour

    private void OnEnable()
    {
        Check();
    }

    private void Awake()
    {
        listener = GetComponent<AudioListener>();
        source = GetComponent<AudioSource>();
    }

    private void Check()
    {
        // Without a settings instance nothing changes, so both components keep their last state.
        if (checkListener && listener != null && WelrinorSingleton<WelrinorSetting>.HasInstance)
        {
            listener.enabled = WelrinorSingleton<WelrinorSetting>.Instance.userSetting.soundOn;
        }

        if (source != null && WelrinorSingleton<WelrinorSetting>.HasInstance)
        {
            source.mute = !WelrinorSingleton<WelrinorSetting>.Instance.userSetting.soundOn;
        }
    }

    private void Update()
    {
        if (checkOnUpdate)
        {
            Check();
        }
    }

    #endregion
}
