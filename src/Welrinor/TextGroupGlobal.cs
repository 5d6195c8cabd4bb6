using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Welrinor {
	/// <summary>
	/// Text group global.
	/// </summary>
	public class TextGroupGlobal : WelrinorSingletonSafe<TextGroupGlobal> {
		/// <summary>
		/// Maps a group name to its member texts.
		/// </summary>
		private Dictionary<string, List<Text>> 
			dict = new Dictionary<string, List<Text>>(); 
		/// <summary>
		/// Shared sizes at or above this value are never applied.
		/// </summary>
		private const int 
			MAX_FONT_SIZE = 100;
		private bool
			refreshPending = false;
		public TextGroupGlobal() {
		}
		/// <summary>
		/// Deregisters from a TextGroup
		/// </summary>
		/// <param name="groupName">Group name.</param>
		/// <param name="text">Text.</param>
		public void DeRegister(string groupName, Text text){
			if (text == null || string.IsNullOrEmpty (groupName)) {
				WelrinorLog.Error ("DeRegister: Invalid groupname or obj: " + groupName + text);
				return;
			}
			if (dict.ContainsKey (groupName)) {
				// Best fit is restored so the removed text sizes itself again outside the group.
				text.resizeTextForBestFit = true;
				dict [groupName].Remove (text);
				Debug.LogWarning ("DeRegister");
				QueueRefresh();
				
			}
		}
		
		/// <summary>
		/// Registers the text object to a text group
		/// </summary>
		/// <param name="groupName">Group name.</param>
		/// <param name="text">Text.</param>
		public void Register(string groupName, Text text){
			if (text == null || string.IsNullOrEmpty (groupName)) {
				WelrinorLog.Error ("Register: Invalid groupname or obj: " + groupName + text);
				return;
			}
			
			if (dict.ContainsKey (groupName)) {
				// A text already in the group is not added twice.
				if(!dict[groupName].Contains(text))
					dict[groupName].Add(text);
			}else{
				dict.Add(groupName, new List<Text>{text});
			}
		}
		
		/// <summary>
		/// Sets so that the groups will be refreshed in the next Update call
		/// </summary>
		public void QueueRefresh(){
			refreshPending = true;
		}
		
		/// <summary>
		/// Refreshes(resize) each group
		/// </summary>
		private void Refresh(){
			foreach (KeyValuePair<string, List<Text>> kp in dict) {
				List<Text> texts = kp.Value;
				// Empty groups are skipped; other groups are still processed.
				if(texts==null || texts.Count==0) // Continue with other groups coz this one is empty
					continue;
				
				Debug.LogWarning("Refreshing: "+kp.Key);
				// Every text gets the smallest best-fit size in the group: 24, 18 and 30 give 18.
				int shortestFont = MAX_FONT_SIZE;
				Debug.LogWarning ("shortestFont-start:"+shortestFont);
				foreach (Text t in texts) {
					if (t != null)
						Debug.Log ("size= "+t.cachedTextGenerator.fontSizeUsedForBestFit);
					// A size of 0 means no best-fit size has been computed yet, so that text
					// doesn't lower the result.
					if (t != null && t.cachedTextGenerator != null && t.cachedTextGenerator.fontSizeUsedForBestFit > 0 && t.cachedTextGenerator.fontSizeUsedForBestFit < shortestFont)
					{
						shortestFont = t.cachedTextGenerator.fontSizeUsedForBestFit;
					}
				}
				Debug.LogWarning ("shortestFont-end:"+shortestFont);
				
				// Sets the minimum font size, provided it is greater th 0 and smaller than the max font
				if (shortestFont > 0 && shortestFont < MAX_FONT_SIZE) {
					foreach (Text t in texts) {
						if (t != null) {
							// Best fit is turned off so the fixed fontSize takes effect. It stays
							// off until the text's TextGroup sees a size change.
							t.resizeTextForBestFit = false;
							t.fontSize = shortestFont;
						}
					}
				}
			}
		}
		
		void Update(){
			if (refreshPending) {
				// However many requests arrive, Refresh runs at most once per Update.
				Refresh ();
				refreshPending = false;
			}
		}
	}
}
