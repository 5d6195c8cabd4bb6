// Stand-in for the Everyplay video-recording SDK (not the SDK): recording state and events, driven by the host through StartRecording and SetRecordingSupported.
using System;
using UnityEngine;

public static class Everyplay
{
    static bool supported = false;
    static bool recording = false;

    public static event Action<bool> ReadyForRecording;
    public static event Action RecordingStarted;
    public static event Action RecordingStopped;

    public static bool IsSupported() { return supported; }

    public static bool IsRecordingSupported() { return supported; }

    public static bool IsRecording() { return recording; }

    public static void SetMetadata(string key, object value) {
        Debug.Log("Everyplay: metadata " + key + " = " + value);
    }

    // A running recording stops and RecordingStopped fires; otherwise nothing happens.
    public static void StopRecording() {
        if (!recording) {
            Debug.Log("Everyplay: StopRecording, not recording");
            return;
        }
        recording = false;
        Debug.Log("Everyplay: recording stopped");
        if (RecordingStopped != null) {
            RecordingStopped();
        }
    }

    public static void PlayLastRecording() {
        Debug.Log("Everyplay: playing the last recording");
    }

    public static void ShowWithPath(string path) {
        Debug.Log("Everyplay: showing " + path);
    }

    public static void SetDisableSingleCoreDevices(bool disable) {
        Debug.Log("Everyplay: disable single-core devices = " + disable);
    }

    public static void SetMaxRecordingMinutesLength(int minutes) {
        Debug.Log("Everyplay: max recording length = " + minutes + " min");
    }

    // Host side (the game template and the device).

    // Starts a recording and fires RecordingStarted; nothing happens if one is already running.
    public static void StartRecording() {
        if (recording) {
            Debug.Log("Everyplay: StartRecording, already recording");
            return;
        }
        recording = true;
        Debug.Log("Everyplay: recording started");
        if (RecordingStarted != null) {
            RecordingStarted();
        }
    }

    // Sets IsSupported and IsRecordingSupported, then fires ReadyForRecording(value).
    public static void SetRecordingSupported(bool value) {
        supported = value;
        Debug.Log("Everyplay: recording supported = " + value);
        if (ReadyForRecording != null) {
            ReadyForRecording(value);
        }
    }
}
