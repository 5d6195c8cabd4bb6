/*
 * Loops a showcase on the player model. Each pass waits one second, turns the model about the Y
 * axis and plays its move and coin animations, then restarts itself until the object is disabled.
 */
using UnityEngine;
using System.Collections;
using Welrinor;
using RoadCrossing;

[RequireComponent(typeof(RCGPlayer))]
public class PlayDisplayAnimation : MonoBehaviour {
    private RCGPlayer player;
    private float initialY = 60;
    private void Awake() {
        player = GetComponent<RCGPlayer>();
    }

    private void Start() {
        StartCoroutine(StartAnimations());
    }

    private IEnumerator StartAnimations() {
        yield return new WaitForSeconds(1);
        // The three chained turns take 0.5 + 1 + 0.5 = 2 s, the same as the wait before the next
        // pass.
        LeanTween.rotateY(gameObject, 90, 0.5f).setOnComplete(() => {
            LeanTween.rotateY(gameObject, 30, 1).setOnComplete(()=> {
                LeanTween.rotateY(gameObject, initialY, 0.5f);
            });
        });

        animation.Stop();
        animation.Play(player.animationMove.name);
        animation.Play(player.animationCoin.name, PlayMode.StopAll);
        yield return new WaitForSeconds(2f);
        StartCoroutine(StartAnimations());
    }

    private void OnDisable() {
        StopAllCoroutines();
    }
}
