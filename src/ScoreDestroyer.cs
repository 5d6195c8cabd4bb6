/*
 * Destroys its object on enable once the saved high score exceeds maxHighScore, which is 20 by
 * default.
 */
using UnityEngine;
using Welrinor;

public class ScoreDestroyer : MonoBehaviour {
    public int maxHighScore = 20;
    private void OnEnable() {
        if(WelrinorSingleton<ScoreManager>.Instance.HighScore > maxHighScore) {
            Destroy(gameObject);
        }
    }
}
