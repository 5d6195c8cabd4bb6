using UnityEngine;
using UnityEngine.UI;

namespace Welrinor {
	/// <summary>
	/// Text group.
	/// </summary>
	[RequireComponent(typeof(Text))]
	public class TextGroup : MonoBehaviour {
		private Text
			text;
		public string
			groupName = "Default";
		private bool
			refreshPending = false;
		public TextGroup() {
		}
		void Awake () {
			text = GetComponent<Text> ();
		}
		
		void OnEnable () {
			// Registers on every enable; Register ignores duplicates.
			if (!string.IsNullOrEmpty (groupName)) 
				TextGroupGlobal.Instance.Register (groupName, text);
		}
		void OnDisable() {
			// Only deregisters when a TextGroupGlobal instance exists.
			if (TextGroupGlobal.HasInstance && !string.IsNullOrEmpty (groupName))
				TextGroupGlobal.Instance.DeRegister (groupName, text);
		}
		
		/// <summary>
		/// Raises the rect transform dimensions change event. Queues an UI refresh by turning the resizeBestForFit flag on
		/// </summary>
		void OnRectTransformDimensionsChange() {
			if (text != null) {
				// Best fit is restored so this text measures its own best size before the group
				// picks the smallest.
				text.resizeTextForBestFit = true;
			}
			
			refreshPending = true;
		}
		void LateUpdate() {
			// The group refresh is queued from LateUpdate, after this frame's size changes.
			if (refreshPending) {
				refreshPending = false;
				if(TextGroupGlobal.HasInstance && !string.IsNullOrEmpty (groupName))
					TextGroupGlobal.Instance.QueueRefresh();
			}
		}
		
	}
}
