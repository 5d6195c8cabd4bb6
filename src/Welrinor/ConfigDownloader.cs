using UnityEngine;
using Welrinor;
using SimpleJSON;

namespace Welrinor{
	public class ConfigDownloader : WelrinorSingleton<ConfigDownloader> {
		public const string PLAYER_PREFS_CONFIG_KEY = "Config";
		private const string CONFIG_SAVE_DATE = "ConfigDate";
		private const double REFRESH_HOURS = 24;
		public string url  = "https://config-host.example/ref/unity/text/config.txt";
		public string testUrl = "https://config-host.example/ref/unity/text/test/config.txt";
		public bool downloadInEditor = true;
		public bool isEncrypted = false;
		public bool isTest = true;
		public System.Action ConfigDownloaded = ()=>{};
		
		void Start()
		{
			WelrinorLog.Info("Configdownloader is initialized");
			if(PlayerPrefs.HasKey(PLAYER_PREFS_CONFIG_KEY)){
				WelrinorLog.Info("Reading from prefab config locally..");
				RefreshConfig(PlayerPrefs.GetString(PLAYER_PREFS_CONFIG_KEY));
			}
			// Check if we do not already have the config.
			if(WelrinorPlayerPrefs.HasKey(CONFIG_SAVE_DATE)){
				if(System.DateTime.UtcNow.Subtract(WelrinorPlayerPrefs.GetDate(CONFIG_SAVE_DATE)).TotalHours < REFRESH_HOURS){
					WelrinorLog.Info("Too early: Not downloading config");
					return;
				}
			}
			// Start the Coroutine to Load the textfile.
			string loadPath = isTest ? testUrl : url;
			if(!string.IsNullOrEmpty(loadPath)){
				WelrinorLog.Dbg("Downloading text file : " + loadPath);
				DownloadText.Instance.TextDownloaded += HandleTextDownloaded;
				DownloadText.Instance.Download(loadPath);
			}else{
				WelrinorLog.Error("DownloadText. Download: url is empty");
			}	
		}

		private void HandleTextDownloaded (string text)
		{
			if(DownloadText.HasInstance){
				DownloadText.Instance.TextDownloaded -= HandleTextDownloaded;
			}
			RefreshConfig(text);
			// Save for later
			WelrinorLog.Dbg("Saving prefab config locally..");
			PlayerPrefs.SetString(PLAYER_PREFS_CONFIG_KEY, text);
			WelrinorPlayerPrefs.SetDate(CONFIG_SAVE_DATE, System.DateTime.UtcNow);
		}
		
		private void RefreshConfig(string text){
			if(isEncrypted){
				text = WelrinorCrypter.Decrypt(text);
				WelrinorLog.Dbg("Decrypted Text: " + text);
			}
			WelrinorLog.Dbg("Downloaded Text = " + text);
			JSONNode root = JSON.Parse(text);
			if (root == null){
				return;
			}
			JSONNode appConfig = root[ConfigKeys.ROOT];
			if(appConfig == null)
				return;

			int version = appConfig[ConfigKeys.Version].AsInt;
			if (version != 0) { 
				if(version.Equals(Config.Version)){ 
					WelrinorLog.Info ("Not firing as this config is already loaded."); 
					return; 
				}
			}

			WelrinorLog.Info("version = " + version);
			Config.Version = version;
			if (!string.IsNullOrEmpty(appConfig[ConfigKeys.Link])) {
				Config.GameLink = appConfig[ConfigKeys.Link];
			}
			if (!string.IsNullOrEmpty(appConfig[ConfigKeys.RecordingAndroid])) {
				Config.RecordingAndroid = appConfig[ConfigKeys.RecordingAndroid].AsBool;
			}
			if (!string.IsNullOrEmpty(appConfig[ConfigKeys.RecordingIos])) {
				Config.RecordingIos = appConfig[ConfigKeys.RecordingIos].AsBool;
			}

			SetAdvertisement(appConfig);

			ConfigDownloaded ();
			WelrinorLog.Info("Config configured successfully " + Config.PrintString());
		}

		private void SetAdvertisement(JSONNode config){
			JSONNode advertisement = config[ConfigKeys.Advertisement.ROOT];
			if (advertisement == null)
				return;

			string platform = "dummy";
#if PLATFORM_ANDROID
			platform = ConfigKeys.Advertisement.ANDROID;
#elif !UNITY_EDITOR && UNITY_IPHONE 
			platform = ConfigKeys.Advertisement.IOS;
#endif
			Config.Advertisements.KillCB = advertisement[ConfigKeys.Advertisement.CHARTBOOST][platform].AsBool;

			JSONNode inters = advertisement[ConfigKeys.Advertisement.INTERSTITIAL][platform];
			if(inters != null){
				SetThreshold(inters[ConfigKeys.Advertisement.HOME], 
				             Config.Advertisements.INTERSTITIAL_THRESHOLD.HOME);
				SetThreshold(inters[ConfigKeys.Advertisement.GAMEOVER], 
				             Config.Advertisements.INTERSTITIAL_THRESHOLD.GAMEOVER);
			}
		}

		private void SetThreshold(string stringValue, Config.Advertisements.Threshold result){
			if(string.IsNullOrEmpty(stringValue))
				return;
			string[] values = stringValue.Split(",".ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);
			if(values.Length == 3){
				int number = 0;
				if(int.TryParse(values[0], out number)){
					result.minSession = number;
				}
				if(int.TryParse(values[1], out number)){
					result.minLevelPlayed = number;
				}
				if(int.TryParse(values[2], out number)){
					result.percentProbability = number;
				}
			}
		}
		
		private class ConfigKeys {	
			public const string ROOT = "config";
			public const string Version = "version";
			public const string Link = "link";
			public const string RecordingAndroid = "recordingAndroid";
			public const string RecordingIos = "recordingIos";

			public class Advertisement{
				public const string ROOT = "advertisement";
				public const string CHARTBOOST = "cb";
				public const string INTERSTITIAL = "interstitial";
				public const string VIDEO = "video";
				public const string IOS = "ios";
				public const string ANDROID = "android";
				public const string HOME = "home";
				public const string GAMEOVER = "gameover";
				public const string PAUSE = "pause";
			}
		}
		
		public class Config {
			public class Advertisements{
				
				public static bool KillCB = false;	
				public class Threshold{
					public int minSession;
					public int minLevelPlayed;
					public int percentProbability;
					public override string ToString ()
		            {
		                return string.Format ("[Threshold] minSession:{0}, minLevelPlayed:{1}, percentProbability:{2} ", minSession, minLevelPlayed, percentProbability);
		            }
				}
				public class INTERSTITIAL_THRESHOLD {
					public static Threshold HOME = new Threshold(){minSession = 3, minLevelPlayed = 6, percentProbability = 80};
					public static Threshold GAMEOVER = new Threshold(){ percentProbability = 100};
					public static string PrintString(){
						return string.Format("[INTERSTITIAL_THRESHOLD: HOME: {0}, GAMEOVER:{1}]", 
						                     HOME, GAMEOVER);
					}
				}
				public static bool CanShowInterstitial(Config.Advertisements.Threshold threshold){
					if(LocalAnalytics.Instance.GetAppSessionCount() >= threshold.minSession && LocalAnalytics.Instance.GetAppNumTimesLevelPlayed() >= threshold.minLevelPlayed){
						return WelrinorRandom.getRandomWeightageBool(threshold.percentProbability);
					}
					return false;
				}
				public static string PrintString(){
					return string.Format("[Advertisements: KillCB:{0}, INTERSTITIAL_THRESHOLD:{1}]", 
					                     KillCB.ToString(), INTERSTITIAL_THRESHOLD.PrintString());
				}
			}

			public static int Version = 0;
			public static string GameLink = "http://store-link.example/app";
			public static bool RecordingAndroid = false;
			public static bool RecordingIos = true;
			
			public static bool Recording{
				get { 
					#if UNITY_ANDROID
					return RecordingAndroid;
					#endif
					return RecordingIos;
				}
			}

			public static string PrintString(){
				return string.Format("[Config: Version: {0}, GameLink: {1}, RecordingAndroid: {2}, RecordingIos:{3}, Advertisements: {4} ]", 
				                     Version, GameLink, RecordingAndroid.ToString(), RecordingIos.ToString(), Advertisements.PrintString()
							);  
			}
		}
	}
}
