/*
 * Holds the user's toggles in a persistent singleton and stores them as XML in one PlayerPrefs
 * string. Awake fills in defaults, taking recording from the downloaded config, and then any saved
 * string replaces the whole object. The settings are saved when the app pauses or quits.
 */
using UnityEngine;
using Welrinor;

namespace Welrinor
{
	/// <summary>
	/// Be default it saves the setting so if you are not loading your setting , you would pick setting from this 
	/// any where in the game
	/// </summary>
	public class WelrinorSetting : WelrinorSingleton<WelrinorSetting>
	{
		private const string PLAYER_PREFS_SETTING_KEY = "SETTING";

		public class UserSetting
		{
			public bool animationOn{get;set;}
			public bool soundOn{get;set;}
			public bool notificationOn{get;set;}
			public bool recordingOn{get;set;}
			public bool swipeControlOn{get;set;}
		}
		
		public UserSetting userSetting{get;set;}

		private new void Awake()
		{
			// The base Awake has to run first so that this instance claims the singleton slot.
			base.Awake();
			userSetting = new UserSetting
			{
			 	animationOn = true, 
			 	soundOn=true, 
			 	notificationOn = true, 
				recordingOn = ConfigDownloader.Config.Recording,
				swipeControlOn = false
			};
			ReadSetting();
		}

		private void OnApplicationPause(bool value)
		{
			if(value)
			{
				SaveSetting();
			}
		}

		protected override void AppIsQuiting()
		{
			SaveSetting();
		}
		
		private void ReadSetting()
		{
			string val = PlayerPrefs.GetString(PLAYER_PREFS_SETTING_KEY);
			if(!string.IsNullOrEmpty(val))
			{
				// The whole object is replaced, so a field missing from the saved XML comes back
				// false rather than taking the default set in Awake.
				userSetting = WelrinorXmlSerializer.Deserialize<UserSetting>(val);
				WelrinorLog.Dbg("ReadSetting Setting = " + this.userSetting);
			}
		}

		private void SaveSetting()
		{
			string val = WelrinorXmlSerializer.Serialize(this.userSetting);
			if(!string.IsNullOrEmpty(val))
			{
				PlayerPrefs.SetString(PLAYER_PREFS_SETTING_KEY, val);
				WelrinorLog.Dbg("Saving Setting = " + userSetting);
			}
		}
	}
}
