/*
 * Lets a UI element be dragged as a scaled copy. OnBeginDrag clones it under the nearest Canvas
 * ancestor and OnDrag moves the copy to the pointer. The copy is destroyed when the drag ends,
 * when this object is destroyed, or when the app resumes from pause.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DragGameObj : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {

	private GameObject m_DraggingIcon;
	private RectTransform m_DraggingPlane;
	public bool dragOnSurfaces = true;
	public float DragIconScale = 0.5f;

	#region IBeginDragHandler implementation

	public void OnBeginDrag (PointerEventData eventData)
	{
		var canvas = FindInParents<Canvas>(gameObject);
		// Without a Canvas ancestor no copy is made for this drag.
		if (canvas == null)
			return;
		
		//Reset the perfab copy for dragging
		m_DraggingIcon = Instantiate(gameObject) as GameObject;

		m_DraggingIcon.transform.SetParent (canvas.transform, false);
		m_DraggingIcon.transform.SetAsLastSibling();
		// Example: a 200×100 element with DragIconScale 0.5 gives a 100×50 copy.
		m_DraggingIcon.GetComponent<RectTransform> ().sizeDelta =  DragIconScale * gameObject.GetComponent<RectTransform> ().sizeDelta;
		
		var group = m_DraggingIcon.AddComponent<CanvasGroup>();
		// Keeps the copy from catching raycasts, so pointerEnter reports the element beneath it.
		group.blocksRaycasts = false;
		
		if(dragOnSurfaces) {
			m_DraggingPlane = transform as RectTransform;
		}else{
			m_DraggingPlane = canvas.transform as RectTransform;
		}
		SetDraggedPosition(eventData);
	}

	 void OnApplicationPause (bool pauseStatus)
	{
		if (m_DraggingIcon != null && !pauseStatus) {
			//if the copy still exists when resuming, destroy it
			Destroy (m_DraggingIcon);
		}
	}

	#endregion

	#region IDragHandler implementation

	public void OnDrag (PointerEventData data)
	{
		if (m_DraggingIcon != null)
			SetDraggedPosition(data);
	}

	private void OnDestroy() {
		if(m_DraggingIcon != null) {
			//if the copy still exists, destroy it.
			Destroy(m_DraggingIcon);
		}
	}

	private void SetDraggedPosition(PointerEventData data) {
		// With dragOnSurfaces on, the plane follows whichever RectTransform is under the pointer,
		// and the copy takes that plane's rotation.
		if (dragOnSurfaces && data.pointerEnter != null && data.pointerEnter.transform as RectTransform != null)
			m_DraggingPlane = data.pointerEnter.transform as RectTransform;
		
		var rt = m_DraggingIcon.GetComponent<RectTransform>();
		Vector3 globalMousePos;
		// If the screen point cannot be mapped onto the plane, the copy keeps its last position.
		if (RectTransformUtility.ScreenPointToWorldPointInRectangle(m_DraggingPlane, data.position, data.pressEventCamera, out globalMousePos))
		{
			rt.position = globalMousePos;
			rt.rotation = m_DraggingPlane.rotation;
		}
	}
	#endregion

	#region IEndDragHandler implementation

	public void OnEndDrag (PointerEventData eventData)
	{
		if (m_DraggingIcon != null)
			Destroy (m_DraggingIcon);
	}

	#endregion

	public static T FindInParents<T>(GameObject go) where T : Component
	{
		// Checks the object itself first, then each ancestor in turn, and returns null when none
		// of them has a T.
		if (go == null) return default(T);
		
		var comp = go.GetComponent<T>();
		
		if (comp != null)
			return comp;
		
		Transform t = go.transform.parent;
		while (t != null && comp == null)
		{
			comp = t.gameObject.GetComponent<T>();
			t = t.parent;
		}
		return comp;
	}
}
