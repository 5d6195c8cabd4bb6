/*
 * Loads the Game scene on click without calling the base click handler.
 */
using UnityEngine;
using Welrinor;

public class PlayNowButton : WelrinorButtonInteractable {
    protected override void OnClick() {
        Application.LoadLevel("Game");
    }
}
