/*
 * Plays short UI and character sounds through this object's AudioSource with PlayOneShot, so
 * overlapping sounds don't cut each other off; the singleton base gives callers one shared
 * instance.
 */
using UnityEngine;

using Welrinor;

public class AudioManager : WelrinorSingletonSafe<AudioManager> {
	public AudioClip popupClose;
	public AudioClip popupOpen;
	public AudioClip click;
	public AudioClip toggleSelect;
	public AudioClip toggleDeselect;
	public AudioClip piggy;
	public AudioClip doggy;
	public AudioClip froggy;
	
	public void PlayPiggyClip(){
		// Starts at piggy, so a character with no matching case, or whose own clip is unassigned,
		// still plays the piggy clip.
		AudioClip ac = piggy;
		switch(AppData.Instance.myCharacter){
		case Characters.PIGGY:
			if(piggy!=null){
				ac = piggy;
			}
			break;
		case Characters.DOGGY:
			if(doggy!=null){
				ac = doggy;
			}
			break;
		case Characters.FROGGY:
			if(froggy!=null){
				ac = froggy;
			}
			break;
		}
		audio.PlayOneShot(ac);
	}

	public void PopupClose()
	{
		audio.PlayOneShot(popupClose);
	}

	public void PopupOpen()
	{
		audio.PlayOneShot(popupOpen);
	}

	public void Clicked()
	{
		audio.PlayOneShot(click);
	}

	public void ToggleSelected()
	{
		audio.PlayOneShot(toggleSelect);
	}

	public void ToggleDeSelected()
	{
		audio.PlayOneShot(toggleDeselect);
	}
}
