/*
 * Colors this object's Image once at Start, based on the imageColor setting. Button backgrounds
 * share one color, which the first instance to wake picks at random from a fixed palette.
 */
using UnityEngine;
using UnityEngine.UI;
using Welrinor;

/// <summary>
/// Sets the color of UI objects based on the ImageColor enum
/// </summary>
[RequireComponent(typeof(Image)), ExecuteInEditMode]
public class SetImageColor : MonoBehaviour {
	public enum ImageColor {Line, PlaneBackground, HeaderBackground, ButtonBackground, ScreenshotButtonBackground};
	
	/// <summary>
	/// The channel values below are written on a 0–255 scale and divided by this to get Unity's 0–1
	/// range.
	/// </summary>
	const float MAX = 255.0f;
	public SetImageColor.ImageColor imageColor;
	public SetImageColor() {
	}
	private Color
		planeBackgroundColor = new Color(249/MAX, 234/MAX, 224/MAX),
		lineColor = new Color(225/MAX, 225/MAX, 225/MAX);
	private Color[]
		buttonBackgroundColorArr = new Color[]{new Color(240/MAX, 240/MAX, 240/MAX), new Color(230/MAX, 230/MAX, 230/MAX), Color.white, 
		new Color(255/MAX, 235/MAX, 10/MAX), new Color(75/MAX, 255/MAX, 46/MAX), new Color(18/MAX, 123/MAX, 255/MAX)};
	private static Color buttonBackgroundColor = Color.white;
	/// <summary>
	/// Because this flag is static, the random pick happens only once, and every later instance
	/// reuses the shared button color.
	/// </summary>
	private static volatile bool initialized= false;
	// Use this for initialization
	void Awake () {
		if (!initialized) {
			initialized = true;
			buttonBackgroundColor = WelrinorRandom.pickRandom<Color> (buttonBackgroundColorArr);
		} 
		
	}
	void Start () {
		GetComponent<Image>().color = GetColor ();
	}
	
	public Color GetColor () {
		switch(imageColor){
			case ImageColor.Line:{
				return lineColor;
			}
			case ImageColor.PlaneBackground:{
				return planeBackgroundColor;
			}
			case ImageColor.ButtonBackground:{
				return buttonBackgroundColor;
			}
			case ImageColor.ScreenshotButtonBackground:{
				return Color.white;
			}
			// HeaderBackground has no case of its own and ends up white here.
			default: return Color.white;
		}
	}
}
