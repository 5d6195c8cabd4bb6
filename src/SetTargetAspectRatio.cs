using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sets the target aspect ratio.
/// </summary>
[RequireComponent(typeof(AspectRatioFitter)), ExecuteInEditMode]
public class SetTargetAspectRatio : MonoBehaviour {
	public SetBorder
		borderValueObj;
	public Image
		targetImage;
	private bool
		triggerRefresh = false;
	private AspectRatioFitter
		myFitter;
	private float
		existingRatio = 0.0f;
	public SetTargetAspectRatio() {
	}
	/// <summary>
	/// Triggers an Refresh in the linked Image element. Every time this is called, the asepct ratio of the linked image will be incorporated into the aspect ratio of the game object that owns this component
	/// </summary>
	public void QueueRefresh(){
		triggerRefresh = true;
	}
	void Awake() {
		myFitter = GetComponent<AspectRatioFitter> ();
	}
	void OnEnable () {
		QueueRefresh ();
	}
	
	void OnRectTransformDimensionsChange() {
		QueueRefresh (); 
	}
	// Update is called once per frame
	void Update () {
		if (triggerRefresh) {
			Refresh ();
			triggerRefresh = false;
		}
	}
	protected void Refresh() {
		if (targetImage != null) {
			// Uses the image's current laid-out pixel size.
			Rect mdim = targetImage.GetPixelAdjustedRect ();
			float border = 0.0f;
			// Without a SetBorder the ratio equals the image's own.
			if (borderValueObj != null) {
				border = borderValueObj.border;
			}
			// The border counts on both sides: 300 x 100 with border 50 gives 400 / 200 = 2.0.
			float newRatio = (mdim.width + 2*border) / (mdim.height + 2*border);
			// existingRatio starts at 0, so the first non-zero ratio is always written.
			if (newRatio != existingRatio) {
				myFitter.aspectRatio = newRatio;
				existingRatio = newRatio;
			}
		}
	}
}
