using UnityEngine;

namespace Welrinor
{
	/// <summary>
	/// Counts kept on the device: app starts and completed games.
	/// </summary>
	public class LocalAnalytics : WelrinorSingleton<LocalAnalytics>
	{
		private const string SESSION_COUNT_KEY = "AppSessionCount";

		public enum ProfilerEventType
		{
			GAME_COMPLETED
		}

		public class ProfilerEvent
		{
			private string key;

			public ProfilerEvent(ProfilerEventType type)
			{
				key = "ProfilerEvent_" + type;
			}

			public int Count
			{
				get { return PlayerPrefs.GetInt(key, 0); }
			}

			public void Increment()
			{
				PlayerPrefs.SetInt(key, Count + 1);
				PlayerPrefs.Save();
			}
		}

		/// <summary>
		/// One app start is counted when the single instance wakes.
		/// </summary>
		private new void Awake()
		{
			base.Awake();
			if(Instance == this)
			{
				PlayerPrefs.SetInt(SESSION_COUNT_KEY, GetAppSessionCount() + 1);
				PlayerPrefs.Save();
			}
		}

		public int GetAppSessionCount()
		{
			return PlayerPrefs.GetInt(SESSION_COUNT_KEY, 0);
		}

		public ProfilerEvent getEvent(ProfilerEventType type)
		{
			return new ProfilerEvent(type);
		}

		/// <summary>
		/// Completed games are the only level event counted.
		/// </summary>
		public int GetAppNumTimesLevelPlayed()
		{
			return getEvent(ProfilerEventType.GAME_COMPLETED).Count;
		}

		/// <summary>
		/// Seconds since the app was opened.
		/// </summary>
		public float GetSessionPlayTimeInSeconds()
		{
			return Time.realtimeSinceStartup;
		}
	}
}
