/*
 * Drives the main menu. It sets the sound and music toggle buttons from the saved Sounds settings,
 * shows one video ad as soon as one is ready, and quits on Escape. Each toggle handler saves the
 * new setting through Sounds and swaps which of its on/off buttons is visible. For music, it also
 * mutes or unmutes the menu's audio source.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class MainMenu : MonoBehaviour 
{
	private bool _adSimple;

	public GameObject newGameButton, continueButton;
	public GameObject soundButtonOn, soundButtonOff, musicButtonOn, musicButtonOff;

    public AudioSource audioSource;
	
    bool adShowed;

    float timer;

	void Start () 
	{
		// Both pairs of buttons and the music show the saved values.
		soundButtonOn.SetActive(Sounds.SoundEnabled);
		soundButtonOff.SetActive(!Sounds.SoundEnabled);
		musicButtonOn.SetActive(Sounds.MusicEnabled);
		musicButtonOff.SetActive(!Sounds.MusicEnabled);
		audioSource.mute = !Sounds.MusicEnabled;
	}

	void Update () 
	{
        // Polled every frame until an ad is ready. After that, _adSimple stays true for the life
        // of this component, so the menu shows only one ad.
        if (!_adSimple)
        {
            if (Advertisement.IsReady("video"))
            {
                Advertisement.Show("video");
                _adSimple = true;
            }
        }

        if (Input.GetKeyUp(KeyCode.Escape)) 
		{
			Application.Quit();	
		}
	}

	public void OnSoundOnButton()
	{
		// The setting is written before PlayClick, so turning sound off makes this click silent.
		// In OnSoundOffButton, turning sound on makes its click audible.
		Sounds.SoundEnabled = false;
		UISounds.PlayClick();
		soundButtonOn.SetActive(false);
		soundButtonOff.SetActive(true);
	}

	public void OnSoundOffButton()
	{
		Sounds.SoundEnabled = true;
		UISounds.PlayClick();
		soundButtonOn.SetActive(true);
		soundButtonOff.SetActive(false);
	}

	public void OnMusicOnButton()
	{
		UISounds.PlayClick();
		musicButtonOn.SetActive(false);
		musicButtonOff.SetActive(true);
		
		Sounds.MusicEnabled = false;
		audioSource.mute = true;
	}

	public void OnMusicOffButton()
	{
		UISounds.PlayClick();
		musicButtonOn.SetActive(true);
		musicButtonOff.SetActive(false);

		Sounds.MusicEnabled = true;
		audioSource.mute = false;

	}

}
