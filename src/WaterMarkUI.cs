using UnityEngine;
using Welrinor;

/// <summary>
/// The score stamped on the game-over screenshot while it is captured.
/// </summary>
public class WaterMarkUI : MonoBehaviour {
    public UnityEngine.UI.Text scoreText;

    public void Show(long score) {
        scoreText.text = WelrinorStringLib.getNumberString(score);
        gameObject.SetActive(true);
    }

    public void Close() {
        gameObject.SetActive(false);
    }
}
