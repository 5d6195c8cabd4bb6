using UnityEngine;
using Welrinor;

public class HelpScreen : MonoBehaviour {
    public Canvas pauseCanvas;

    /// <summary>
    /// Players with a high score above 30 skip help; Exit restores the pause canvas.
    /// </summary>
    private void Awake() {
        // Exit if the current high score is more than 30
        if(WelrinorSingleton<ScoreManager>.Instance.HighScore > 30) {
            Exit();
        }
    }

    public void Exit() {
        if( pauseCanvas!=null ) {
            pauseCanvas.gameObject.SetActive(true);
        }

        // Update stops now, so it does not hide the canvas again before the destroy.
        enabled = false;
        Destroy(gameObject);
    }

    /// <summary>
    /// The pause canvas is hidden every frame while help is up; Exit re-enables it before
    /// destroying.
    /// </summary>
    private void Update() {
        if(pauseCanvas!=null) {
            pauseCanvas.gameObject.SetActive(false);
        }
    }
}
