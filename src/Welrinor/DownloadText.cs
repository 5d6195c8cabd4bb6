using System;
using System.Collections;
using UnityEngine;

namespace Welrinor
{
	/// <summary>
	/// Downloads a text file; TextDownloaded fires on success only, so a failed download hands on nothing.
	/// </summary>
	public class DownloadText : WelrinorSingleton<DownloadText>
	{
		public Action<string> TextDownloaded = delegate {};

		public void Download(string url)
		{
			StartCoroutine(DownloadCoroutine(url));
		}

		IEnumerator DownloadCoroutine(string url)
		{
			WWW www = new WWW(url);
			yield return www;
			if(string.IsNullOrEmpty(www.error))
			{
				TextDownloaded(www.text);
			}
			else
			{
				WelrinorLog.Error("DownloadText: " + url + " failed: " + www.error);
			}
		}
	}
}
