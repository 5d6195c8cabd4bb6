/*
 * Fades the CanvasGroup's alpha over time seconds while animations are on, and sets it at once
 * when they are off. Close calls onComplete in both cases.
 */
using System;
using UnityEngine;
using Welrinor;

/// <summary>
/// Fades its panel in and out; with animations off both happen at once.
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public class TweenMe : MonoBehaviour {
    public float time = 0.3f;

    public void Show() {
        CanvasGroup panel = GetComponent<CanvasGroup>();
        if (WelrinorSetting.Instance.userSetting.animationOn) {
            // The fade always starts from 0.
            LeanTween.value(gameObject, (float v) => { panel.alpha = v; }, 0f, 1f, time);
        } else {
            panel.alpha = 1f;
        }
    }

    public void Close(Action onComplete) {
        CanvasGroup panel = GetComponent<CanvasGroup>();
        if (WelrinorSetting.Instance.userSetting.animationOn) {
            // The fade starts from the current alpha, so closing during a fade-in does not jump.
            LeanTween.value(gameObject, (float v) => { panel.alpha = v; }, panel.alpha, 0f, time).setOnComplete(onComplete);
        } else {
            panel.alpha = 0f;
            onComplete();
        }
    }
}
