using UnityEngine;

/// <summary>
/// Sets the border.
/// </summary>
[RequireComponent(typeof(RectTransform)), ExecuteInEditMode]
public class SetBorder : MonoBehaviour {
	[Tooltip("Border in pixel")]
	public float
		border = 100.0f;
	private RectTransform
		rt;
	public bool
		setHeaderOnly = false;
	private bool
		triggerRefresh = false;
	public SetBorder() {
	}
	void Awake() {
		rt = GetComponent<RectTransform> ();
	}
	
	/// <summary>
	/// Size changes only queue a refresh; the offsets are written in Update.
	/// </summary>
	void OnRectTransformDimensionsChange() {
		QueueRefresh(); 
	}
	void OnEnable () {
		QueueRefresh ();
	}
	
	public void SetNewBorder(float val){
		border = val;
		
		QueueRefresh ();
	}
	/// <summary>
	/// Triggers an Refresh in the border setting on the next update 
	/// </summary>
	public void QueueRefresh(){
		triggerRefresh = true;
	}
	// Update is called once per frame
	void Update () {
      if (triggerRefresh) {
			if (setHeaderOnly) {
				// Only the top is inset: with stretched anchors and border 100, the rect ends 100
				// px below its parent's top.
				rt.offsetMax = new Vector2 (0, -border);
				rt.offsetMin = new Vector2 (0, 0);
			} else {
				// All four sides are inset: border 100 shrinks a stretched rect by 200 in both
				// width and height.
				rt.offsetMax = new Vector2 (-border, -border);
				rt.offsetMin = new Vector2 (border, border);
			}
			triggerRefresh = false;
		}
	}
}
