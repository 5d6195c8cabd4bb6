namespace Welrinor
{
	using UnityEngine;
	
	/// <summary>
	/// Handles everything game related to time class
	/// </summary>
	public class WelrinorTime
	{
		public static float getTime(bool timeScaleIndependent = false)
		{			
			// Real time keeps counting while Time.timeScale is 0, for example during pause.
			return timeScaleIndependent ? Time.realtimeSinceStartup : Time.time;
		}
	}
}
