using UnityEngine;

/// <summary>
/// Plays the game's sounds: the background music, the button click and the car's impact.
/// </summary>
public class SoundManager : MonoBehaviour {

	public AudioSource bgMusic;
	public AudioSource clickSound;
	public AudioSource impactSound;

	public void PlayClickSound()
	{
		clickSound.Play();
	}

	public void carImpactSound()
	{
		impactSound.Play();
	}

	// The sound toggles pass 0 when on and 1 when off; 1 mutes the background music.
	public void CheckSoundsbfx(int soundOff)
	{
		bgMusic.mute = soundOff == 1;
	}
}
