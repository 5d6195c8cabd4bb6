/*
 * Filtering depends on the order of LoggingLevel. A message passes when the level set is at least
 * its own. For example, Warning lets Warn and Error through and drops Info and Dbg, while None
 * drops everything.
 */
using UnityEngine;

/// <summary>
/// Game-wide logging through Debug; messages above the level set are dropped.
/// </summary>
public static class WelrinorLog
{
	public enum LoggingLevel
	{
		None,
		Error,
		Warning,
		Info,
		Debug
	}

	/// <summary>
	/// The default is Debug, so every message passes until SetLoggingLevel is called.
	/// </summary>
	private static LoggingLevel level = LoggingLevel.Debug;

	public static void SetLoggingLevel(LoggingLevel loggingLevel)
	{
		level = loggingLevel;
	}

	public static void Dbg(string message, Object context = null)
	{
		if(level >= LoggingLevel.Debug)
			UnityEngine.Debug.Log(message, context);
	}

	public static void Info(string message, Object context = null)
	{
		if(level >= LoggingLevel.Info)
			UnityEngine.Debug.Log(message, context);
	}

	public static void Warn(string message, Object context = null)
	{
		if(level >= LoggingLevel.Warning)
			UnityEngine.Debug.LogWarning(message, context);
	}

	public static void Error(string message, Object context = null)
	{
		if(level >= LoggingLevel.Error)
			UnityEngine.Debug.LogError(message, context);
	}
}
