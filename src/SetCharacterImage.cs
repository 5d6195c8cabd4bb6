/*
 * Shows the selected character's sprite on whichever of a SpriteRenderer and a UI Image is
 * present. It refreshes whenever AppData raises CharacterChanged while this component is enabled.
 */
using UnityEngine;
using Welrinor;

public class SetCharacterImage : MonoBehaviour {
    public Sprite piggy;
    public Sprite froggy;
    public Sprite doggy;

    private SpriteRenderer sr;
    private UnityEngine.UI.Image img;

    private void Awake() {
        sr = GetComponent<SpriteRenderer>();
        img = GetComponent<UnityEngine.UI.Image>();
    }

    private void OnEnable() {
        WelrinorSingleton<AppData>.Instance.CharacterChanged += Set;
        Set();
    }

    /// <summary>
    /// Unsubscribes only when an AppData instance exists.
    /// </summary>
    private void OnDisable() {
        if(WelrinorSingleton<AppData>.HasInstance) {
            WelrinorSingleton<AppData>.Instance.CharacterChanged -= Set;
        }
    }

    private void Set() {
        if(sr!=null) {
            sr.sprite = GetSprite();
        }

        if(img!=null) {
            img.sprite = GetSprite();
        }
    }

    /// <summary>
    /// Any value outside the three known characters falls back to the piggy sprite.
    /// </summary>
    private Sprite GetSprite() {
        switch(WelrinorSingleton<AppData>.Instance.myCharacter) {
            case Characters.PIGGY:
                return piggy;
            case Characters.FROGGY:
                return froggy;
            case Characters.DOGGY:
                return doggy;
        }

        return piggy;
    }
}
