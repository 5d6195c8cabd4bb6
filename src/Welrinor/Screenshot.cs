/*
 * Captures the screen into a Texture2D in two ways and reports the result through ScreenCaptured.
 * CaptureScreen and CaptureScreenPixels wait for the end of the frame and read pixels straight
 * into a texture padded by a border on every side. Capture has the engine write a JPEG to
 * persistent data, polls until the file exists and its size settles, decodes it and then deletes
 * the file. Both paths raise ScreenshotTaken before ScreenCaptured, and the file path passes null
 * on timeout or decode failure.
 */
using System;
using System.IO;
using System.Collections;
using UnityEngine;


namespace Welrinor
{	
	public class Screenshot : WelrinorSingleton<Screenshot>
	{
		const float MAX_WAIT_TIME = 10f;
		const float FILE_YIELD_DELTA = 0.1f;

		public Action<Texture2D> ScreenCaptured = delegate {};	// Sends in null texture if it fails
		
		public Action ScreenshotTaken = delegate {};
		
		public void CaptureScreen(int border = 0)
		{
			CaptureScreenPixels(new Rect(0f, 0f, Screen.width, Screen.height), border);
		}

		struct CaptureScreenInfo
		{
			public Rect rect;
			public int border;
		}

		public void CaptureScreenPixels(Rect screenRect, int border = 0)
		{
			WelrinorLog.Dbg("Capturing Screen at: " + screenRect);
			// The coroutine is started by name so that its single argument travels as an object,
			// and the string must match the method below.
			StartCoroutine("CaptureScreenPixelsCoroutine", new CaptureScreenInfo
			               { rect = screenRect, border = border }
			              );
		}
		
		private IEnumerator CaptureScreenPixelsCoroutine(CaptureScreenInfo captureScreenInfo)
		{
			// Reading pixels is only valid once rendering for the frame has finished.
			yield return new WaitForEndOfFrame();
			
			// Example: a 100x50 rect with border 4 gives a 108x58 texture, and the pixels land at
			// offset (4,4), leaving a frame 4 pixels wide that is not filled.
			Texture2D tex = new Texture2D((int)captureScreenInfo.rect.width + 2 * captureScreenInfo.border,
			                              (int)captureScreenInfo.rect.height + 2 * captureScreenInfo.border, TextureFormat.RGB24, false);
			tex.ReadPixels(captureScreenInfo.rect, captureScreenInfo.border, captureScreenInfo.border);
			tex.Apply();
			ScreenshotTaken();
			ScreenCaptured(tex);
		}

		public void Capture(float maxWait = MAX_WAIT_TIME)
		{
			StartCoroutine(CaptureCoroutine(maxWait));
		}

		IEnumerator CaptureCoroutine(float maxWait)
		{
			float start = Time.time;
			
			// A new GUID name keeps overlapping captures from reading each other's file.
			string fileName = Guid.NewGuid().ToString() + ".jpg";
			Application.CaptureScreenshot(fileName);
			yield return null;
			
			ScreenshotTaken();
			string filePath = getScreenShotFilePath(fileName);
			while(!File.Exists(filePath) && (Time.time - start) < maxWait)
			{
				yield return new WaitForSeconds(FILE_YIELD_DELTA);
			}
			
            long fileSize = 0;
            // Waits until two reads 0.1 seconds apart give the same size, so the file has finished
            // writing. A file that never appeared is not read, so the time has run out below.
            if (File.Exists(filePath))
            do
            {
                fileSize = File.ReadAllBytes(filePath).LongLength;
                yield return new WaitForSeconds(FILE_YIELD_DELTA);
            }
            while (fileSize != File.ReadAllBytes(filePath).LongLength && (Time.time - start) < maxWait);
			
			// Success is decided by elapsed time alone, so a file that settles just as maxWait
			// runs out still reports null.
			if((Time.time - start) < maxWait)
			{
				byte[] fileData = File.ReadAllBytes(filePath);
				Debug.LogError("File is available to read after seconds: " + (Time.time - start) + " size: " + fileData.LongLength);
				// The 2x2 size is a placeholder, because LoadImage resizes the texture to match
				// the decoded image.
				Texture2D screenshot = new Texture2D(2, 2, TextureFormat.RGB24, false);
				if(screenshot.LoadImage(fileData))
				{
					ScreenCaptured(screenshot);
				}
				else
				{
					WelrinorLog.Error ("Failed to load file as image: " + filePath);
					ScreenCaptured(null);
				}
			}
			else
			{
				ScreenCaptured(null);		
			}
			
			WelrinorLog.Info("Deleting file: " + filePath);
			if(File.Exists (filePath))
			{
				File.Delete(filePath);
			}
		}		

		string getScreenShotFilePath(string fileName)
		{
			return Path.Combine(Application.persistentDataPath, fileName);
		}
	}
}
