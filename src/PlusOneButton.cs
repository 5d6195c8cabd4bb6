/*
 * Shows a native plus-one button in a screen corner once the app has had at least two sessions,
 * unless ten clicks are already stored. The click count is kept in PlayerPrefs across runs and
 * each click is sent to analytics; OnEnable and OnDisable show and hide the button made in Start.
 */
using UnityEngine;
using Welrinor;

public class PlusOneButton : MonoBehaviour
{
	private const string PP_KEY = "PlusOneIndex";
	
	private AN_PlusButton plusButton;
	private int clickIndex;
	private const string PlusUrl = "https://market.android.com/details?id=com.calvolin.PiggyBank";
	public TextAnchor anchor = TextAnchor.LowerRight;

	void Start()
	{
		clickIndex = PlayerPrefs.GetInt(PP_KEY, 0);
		// On a first session, or with a stored count of 10 or more, plusButton stays null, which
		// is why OnEnable and OnDisable check it.
		if(clickIndex < 10 && WelrinorSingleton<LocalAnalytics>.Instance.GetAppSessionCount() >= 2)
		{	
			plusButton = new AN_PlusButton (PlusUrl, AN_PlusBtnSize.SIZE_STANDARD, AN_PlusBtnAnnotation.ANNOTATION_BUBBLE);
			plusButton.SetGravity(anchor);
			plusButton.ButtonClicked += ButtonClicked;
			plusButton.Show();
			plusButton.Refresh();
		}
		else
		{
			WelrinorLog.Warn("Not showing plus one to new or old user: " + clickIndex);
		}
	}

	void OnEnable()
	{
		if(plusButton != null)
		{
			plusButton.Show();
		}
	}

	void OnDisable()
	{
		if(plusButton != null)
		{
			plusButton.Hide();
		}
	}

	void ButtonClicked()
	{
		clickIndex++;
		PlayerPrefs.SetInt(PP_KEY, clickIndex);
		GoogleAnalytics.Client.SendEventHit("PlusOne", "Click", string.Empty, clickIndex);
	}
}
