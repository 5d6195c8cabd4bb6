using UnityEngine;
using UnityEngine.UI;

namespace Welrinor
{	
	public static class WelrinorUILib
	{
		private const int MAX = 255;

		//When making a new Color, values are from 0 - 255, so you can enter normal values then
		public static Color newColor(int r, int g, int b)
		{
			// Takes channel values from 0 to 255, so newColor(255, 128, 0) gives roughly (1,
			// 0.502, 0).
			return new Color(r/(float)MAX, g/(float)MAX, b/(float)MAX);
		}
		
		public static Sprite spriteFromTexture2d(Texture2D image)
		{
			// The pivot is at the centre with 100 pixels per unit, which matches the defaults
			// Unity uses for imported sprites.
			return Sprite.Create(image, new Rect(0, 0, image.width, image.height), new Vector2(0.5f, 0.5f), 100.0f);
		}

		public static Sprite spriteFromTexture2d(Texture2D image, Rect rect)
		{
			Debug.Log("image.size=" + image.width + " , " + image.height);
			Debug.Log ("Rect.size=" + rect.ToString());
			return Sprite.Create(image, rect, new Vector2(0.5f, 0.5f), 100.0f);
		}
		
		/// <summary>
		/// Gets the bounds of rect transform in screen coordinate system, works with only root canvases
		/// of screen space camera or overlay mode.
		/// </summary>
		/// <returns>The screen rect in screen coordinate system.</returns>
		/// <param name="rt">Rect transform.</param>
		/// <param name="invertY">If set to <c>true</c> invert y.</param>
		/// <param name="camera">Camera please provide nearest camera look at the object</param>
		public static Rect GetLocalRect(RectTransform rt, bool invertY = true, Camera camera = null)
		{
			// Camera.main is chosen here but the camera is not used afterwards; the corners stay
			// in world space.
			if(camera == null)
			{
				camera = Camera.main;
			}

			Vector3[] corners = new Vector3[4];
			// GetWorldCorners fills the corners clockwise from bottom-left: 0 bottom-left, 1
			// top-left, 3 bottom-right.
			rt.GetWorldCorners(corners);

			float width = corners[3].x - corners[0].x;
			float height = corners[1].y - corners[0].y;

			// A negative size means the rect is flipped or mirrored; the size is made positive but
			// the origin still comes from corner 0.
			if(width < 0 || height < 0)
			{
				WelrinorLog.Error(string.Format("Width {0} , height {1} is invalid in WelrinorUILib.getScreenRect", width, height));
				width = Mathf.Abs(width);
				height = Mathf.Abs(height);
			}

			float x = corners[0].x;
			float y = corners[1].y;
			
			// screen space has to invert y
			if(invertY)
			{
				// Unity screen coordinates start at the bottom left, while GUI-style rects start
				// at the top left. Example: a top of 900 on a 1080-pixel screen gives y = 180.
				y = Screen.height - y;
			}
			return new Rect(x, y, width, height);
		}

		public static Rect GetScreenRect(RectTransform rt, bool invertY = true, Camera camera = null)
		{
			if(camera == null)
			{
				camera = Camera.main;
			}

			Vector3[] corners = new Vector3[4];
			rt.GetWorldCorners(corners);
			for (int i = 0; i < corners.Length; i++)
			{
				// Needs a camera for screen-space-camera canvases; if Camera.main is also null
				// this throws.
				corners[i] = camera.WorldToScreenPoint(corners[i]);
			}			
			
			float width = corners[3].x - corners[0].x;
			float height = corners[1].y - corners[0].y;
			
			if(width < 0 || height < 0)
			{
				WelrinorLog.Error(string.Format("Width {0} , height {1} is invalid in WelrinorUILib.getScreenRect", width, height));
				width = Mathf.Abs(width);
				height = Mathf.Abs(height);
			}
			
			float x = corners[0].x;
			float y = corners[1].y;
			
			// screen space has to invert y
			if(invertY)
			{
				y = Screen.height - y;
			}
			return new Rect(x, y, width, height);
		}
		
		public static Sprite GetImageSprite(Image img)
		{
			return (img.overrideSprite != null) ? img.overrideSprite : img.sprite;
		}
	}	
}
