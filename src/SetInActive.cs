/*
 * Deactivates its own GameObject once, in Awake by default or in Start when mode is START.
 */
using UnityEngine;

public class SetInActive : MonoBehaviour {
    public enum Mode {
        START,
        AWAKE
    }

    public Mode mode = Mode.AWAKE;

    private void Awake() {
        if(mode == Mode.AWAKE) {
            gameObject.SetActive(false);
        }
    }

    private void Start() {
        if(mode == Mode.START) {
            DeActivate();
        }
    }

    private void DeActivate() {
        gameObject.SetActive(false);
    }
}
