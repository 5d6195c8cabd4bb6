/*
 * Forces the canvas to scale with screen size against an 800x600 reference, matching width or
 * height, and to render pixel-perfect in screen-space camera mode. Because of ExecuteInEditMode,
 * this also applies in the editor.
 */
using UnityEngine;

[RequireComponent(typeof(Canvas), typeof(UnityEngine.UI.CanvasScaler))]
[ExecuteInEditMode]
public class SetCanvasSetting : MonoBehaviour {
    private void Awake() {
        var canScaler = GetComponent<UnityEngine.UI.CanvasScaler>();
        canScaler.uiScaleMode = UnityEngine.UI.CanvasScaler.ScaleMode.ScaleWithScreenSize;
        canScaler.referenceResolution = new Vector2(800, 600);
        canScaler.screenMatchMode = UnityEngine.UI.CanvasScaler.ScreenMatchMode.MatchWidthOrHeight;
        canScaler.referencePixelsPerUnit = 100;
        var canvas = GetComponent<Canvas>();
        canvas.renderMode = RenderMode.ScreenSpaceCamera;
        canvas.pixelPerfect = true;
    }
}
