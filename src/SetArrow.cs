using UnityEngine;

[ExecuteInEditMode]
public class SetArrow : MonoBehaviour {
    private UnityEngine.UI.Image img;
    public Sprite arrowSprite;

    private void Awake() {
        img = GetComponent<UnityEngine.UI.Image>();
    }

    #if UNITY_EDITOR
    private void Update() {
        if(Application.isPlaying==false && arrowSprite != null && img.sprite != arrowSprite) {
            WelrinorLog.Info("Setting sprite from Update");
            img.sprite = arrowSprite;
        }
    }
    #endif
}
