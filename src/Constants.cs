/*
 * Groups static player-setting flags and analytics constants, namely integer custom-definition
 * numbers and string category and action names, under nested classes.
 */
using UnityEngine;
using Welrinor;

public class Constants {
	public class PlayerSettings{ 
		/// <summary>
		/// These are static fields, not const, so they can be changed at run time.
		/// </summary>
		public static bool AutoInviteFbFriends = true;
		public static bool AutoSaveImage = true;
	}
	/// <summary>
	/// Inside Constants, the name PlayerPrefs means this empty class, not UnityEngine.PlayerPrefs.
	/// </summary>
	public class PlayerPrefs{
	}
	public class Analytics{
		public class CustomDefinitions{
			public const int GS_ID = 1;
			public const int GS_NAME = 2;
			public const int GS_OTHERS = 3;
			public const int DEVICE_ID = 4;
			public const int ADVERTISER_ID = 5;
			public const int GS_EMAIL = 6;
			public const int ADVERTISER_ID_SMALL = 7;
			public const int UNITY_DEVICE_ID = 8;
		}
		public class Shopping{
			public const string CATEGORY = "Shopping";
			public const string BAZAAR = "Bazaar";
			public const string DIALOG = "Dialog:";
		}
		public class Security{
			public const string CATEGORY = "Security";
		}
		public class CelebrityIcon{
			public const string CATEGORY = "CelebIcon";
			public const string UNLOCKED = "Unlocked";
			public const string ADDED = "Added";
			public const string SELFIE = "Selfie";
		}
	}
}
