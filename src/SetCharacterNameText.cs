/*
 * Writes the selected character's name and colour into a UI Text, with setText and setColor
 * switching each part. It refreshes on every CharacterChanged while enabled. The static helpers
 * map a character to its display name and colour and need no instance.
 */
using UnityEngine;
using Welrinor;

[RequireComponent(typeof(UnityEngine.UI.Text))]
public class SetCharacterNameText : MonoBehaviour {
    /// <summary>
    /// Converts 0-255 channel values into Unity's 0-1 range; for example, 166/255 is about 0.651.
    /// </summary>
    private const float MAX = 255f;
    private UnityEngine.UI.Text myText;
    public bool setText = true;
    public bool setColor = true;

    private void Awake() {
        myText = GetComponent<UnityEngine.UI.Text>();
    }

    private void OnEnable() {
        WelrinorSingleton<AppData>.Instance.CharacterChanged += Set;
        Set();
    }

    private void OnDisable() {
        if(WelrinorSingleton<AppData>.HasInstance) {
            WelrinorSingleton<AppData>.Instance.CharacterChanged -= Set;
        }
    }

    private void Set() {
        if(setText) {
            myText.text = GetCharacterName(WelrinorSingleton<AppData>.Instance.myCharacter);
        }

        if(setColor) {
            myText.color = GetCharacterColor(WelrinorSingleton<AppData>.Instance.myCharacter);
        }
    }

    public static string GetCharacterName(Characters character) {
        switch(character) {
            case Characters.PIGGY:
                return "Pooh the Piggy";
            case Characters.FROGGY:
                return "Freddy the Froggy";
            case Characters.DOGGY:
                return "Puff the Puppy";
        }

        // An unknown character gets the piggy name, but GetCharacterColor returns plain white for
        // it.
        return "Pooh the Piggy";
    }

    public static Color GetCharacterColor(Characters character) {
        switch(character) {
            case Characters.PIGGY:
                return new Color(255f/MAX, 166f/MAX, 249f/MAX,255f/MAX);
            case Characters.FROGGY:
                return new Color(36f/MAX, 255f/MAX, 79f/MAX,255f/MAX);
            case Characters.DOGGY:
                // MAX is a float, so these integer literals still divide as floats.
                return new Color(186/MAX, 124/MAX, 63/MAX,255/MAX);
        }

        return Color.white;
    }
}
