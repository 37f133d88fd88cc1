/*
 * Keeps the sound and music switches in a single instance that is created on first access. Its
 * constructor reads both values from PlayerPrefs. Setters write 1 or -1 back to PlayerPrefs at
 * once.
 */
using UnityEngine;

public class Sounds
{
	static Sounds Instance;

	#region fields

	private bool soundEnabled;
	private bool musicEnabled;

	#endregion
	#region getters/setters

	public static bool SoundEnabled
	{
		get 
		{
			if(Instance == null) Instance = new Sounds(); 
			return Instance.soundEnabled;
		}

		set 
		{
			if(Instance == null) Instance = new Sounds();
			PlayerPrefs.SetInt("SoundEnabled", value ? 1 : -1);
			Instance.soundEnabled = value;
		}
	}

	public static bool MusicEnabled
	{
		get 
		{
			if(Instance == null) Instance = new Sounds(); 
			return Instance.musicEnabled;
		}
		
		set 
		{
			if(Instance == null) Instance = new Sounds();
			PlayerPrefs.SetInt("MusicEnabled", value ? 1 : -1);
			Instance.musicEnabled = value;
		}
	}


	#endregion
	#region constructors

	public Sounds()
	{
		// Any stored value above 0 counts as enabled. A missing key yields 1, so both switches
		// stay on until first turned off.
		soundEnabled = PlayerPrefs.GetInt("SoundEnabled", 1) > 0 ? true : false;
		musicEnabled = PlayerPrefs.GetInt("MusicEnabled", 1) > 0 ? true : false;
	}


	#endregion
}
