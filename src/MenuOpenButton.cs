/*
 * On click, opens the MenuUI popup if one exists, and otherwise logs an error naming the loaded
 * scene.
 */
using UnityEngine;
using Welrinor;

public class MenuOpenButton : WelrinorButtonInteractable {
    protected override void OnClick() {
        base.OnClick();
        if(WelrinorSingletonSafe<MenuUI>.HasInstance) {
            WelrinorSingletonSafe<MenuUI>.Instance.ShowMe();
        }else {
            WelrinorLog.Error("MenuUI is null when opening from menu button in "+Application.loadedLevelName);
        }
    }
}
