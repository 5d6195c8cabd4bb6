using System;
using UnityEngine;

namespace Welrinor
{
	/// <summary>
	/// PlayerPrefs for the types it lacks: a bool is kept as 0 or 1, a date as its UTC ticks.
	/// </summary>
	public static class WelrinorPlayerPrefs
	{
		public static bool HasKey(string key)
		{
			return PlayerPrefs.HasKey(key);
		}

		public static bool GetBool(string key)
		{
			return PlayerPrefs.GetInt(key, 0) == 1;
		}

		public static void SetBool(string key, bool value)
		{
			PlayerPrefs.SetInt(key, value ? 1 : 0);
		}

		public static DateTime GetDate(string key)
		{
			return new DateTime(long.Parse(PlayerPrefs.GetString(key, "0")), DateTimeKind.Utc);
		}

		public static void SetDate(string key, DateTime value)
		{
			PlayerPrefs.SetString(key, value.ToUniversalTime().Ticks.ToString());
		}
	}
}
