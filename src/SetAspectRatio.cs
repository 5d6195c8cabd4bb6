using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sets the aspect ratio of the UI objects based on the size of the components in it. ATM, only the image component is supported
/// </summary>
[ExecuteInEditMode, RequireComponent(typeof(Image), typeof(AspectRatioFitter))]
public class SetAspectRatio : MonoBehaviour {
	private Image
		myImage;
	private AspectRatioFitter
		myFitter;
	private float
		existingRatio;
	private bool
		triggerRefresh = false;
	public SetAspectRatio() {
	}
	/// <summary>
	/// Both components are guaranteed by RequireComponent.
	/// </summary>
	void Awake() {
		myImage = GetComponent<Image> ();
		myFitter = GetComponent<AspectRatioFitter> ();
	}
	void OnEnable(){
		QueueRefresh ();
	}
	
	/// <summary>
	/// Triggers an Refresh in the aspect ratio on the next update
	/// </summary>
	public void QueueRefresh(){
		// The refresh is applied in the next Update, which also runs in the editor.
		triggerRefresh = true;
	}
	
	// Update is called once per frame
	void Update () {
		if (triggerRefresh) {
			Refresh ();
			triggerRefresh = false;
		}
	}
	protected void Refresh() {
		Sprite mSprite = Welrinor.WelrinorUILib.GetImageSprite (myImage);
		// Without a sprite the fitter keeps its previous ratio.
		if (mSprite != null) {
			// Width over height: a 200 x 100 sprite gives 2.0.
			float mAspectRatio = mSprite.rect.width / mSprite.rect.height;
			// existingRatio starts at 0, so the first non-zero ratio is always written; afterwards
			// only changes are.
			if (mAspectRatio != existingRatio) {
				myFitter.aspectRatio = mAspectRatio;
				existingRatio = mAspectRatio;
			}
		}
	}
}
