// Stand-in for the LeanTween tweening library (not the library): value, move and rotateY tweens run each frame on scaled time by a hidden runner object.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType
{
    linear,
    easeOutSine,
    easeOutExpo
}

public static class LeanTween
{
    static LeanTweenRunner runner;

    // Calls onUpdate each frame with the value going from `from` to `to` over `time` seconds.
    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time) {
        return Add(new LTDescr(gameObject, time, ratio => {
            callOnUpdate(ratio >= 1f ? to : from + (to - from) * ratio);
        }));
    }

    // Moves the object's world position from where it is now to `to`.
    public static LTDescr move(GameObject gameObject, Vector3 to, float time) {
        Vector3 from = gameObject.transform.position;
        return Add(new LTDescr(gameObject, time, ratio => {
            gameObject.transform.position = ratio >= 1f ? to : new Vector3(
                from.x + (to.x - from.x) * ratio, from.y + (to.y - from.y) * ratio, from.z + (to.z - from.z) * ratio);
        }));
    }

    // Turns the y Euler angle from its current value to `angle` (no wrapping), keeping x and z.
    public static LTDescr rotateY(GameObject gameObject, float angle, float time) {
        Vector3 start = gameObject.transform.rotation.eulerAngles;
        return Add(new LTDescr(gameObject, time, ratio => {
            float y = ratio >= 1f ? angle : start.y + (angle - start.y) * ratio;
            gameObject.transform.rotation = Quaternion.Euler(start.x, y, start.z);
        }));
    }

    static LTDescr Add(LTDescr tween) {
        if (runner == null) {
            var host = new GameObject("~LeanTween");
            UnityEngine.Object.DontDestroyOnLoad(host);
            runner = host.AddComponent<LeanTweenRunner>();
        }
        runner.tweens.Add(tween);
        return tween;
    }
}

public class LTDescr
{
    readonly GameObject gameObject;
    readonly float time;
    readonly Action<float> apply;
    float passed;
    LeanTweenType ease = LeanTweenType.linear;
    Action onComplete;
    internal bool finished;

    internal LTDescr(GameObject gameObject, float time, Action<float> apply) {
        this.gameObject = gameObject;
        this.time = time;
        this.apply = apply;
    }

    public LTDescr setEase(LeanTweenType easeType) {
        ease = easeType;
        return this;
    }

    public LTDescr setOnComplete(Action onComplete) {
        this.onComplete = onComplete;
        return this;
    }

    // Advances by dt; true once the tween is over (finished, or its object destroyed).
    internal bool Step(float dt) {
        if (gameObject == null) {
            return true;
        }
        passed += dt;
        float t = time <= 0f ? 1f : Math.Min(passed / time, 1f);
        finished = t >= 1f;
        apply(finished ? 1f : Ease(t));
        return finished;
    }

    internal void Complete() {
        if (finished && onComplete != null) {
            onComplete();
        }
    }

    float Ease(float t) {
        switch (ease) {
            case LeanTweenType.easeOutSine:
                return MathF.Sin(t * MathF.PI / 2f);
            case LeanTweenType.easeOutExpo:
                return 1f - MathF.Pow(2f, -10f * t);
            default:
                return t;
        }
    }
}

// Hidden object that steps the tweens once a frame; tweens added while stepping start next frame.
internal class LeanTweenRunner : MonoBehaviour
{
    internal List<LTDescr> tweens = new List<LTDescr>();

    void Update() {
        float dt = Time.deltaTime;
        foreach (LTDescr tween in tweens.ToArray()) {
            bool over;
            try {
                over = tween.Step(dt);
            } catch {
                // A tween whose update throws is dropped; the engine logs the exception.
                tweens.Remove(tween);
                throw;
            }
            if (over) {
                tweens.Remove(tween);
                tween.Complete();
            }
        }
    }
}
