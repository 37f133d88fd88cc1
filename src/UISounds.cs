/*
 * Plays the UI click through a single persistent UISounds object. PlayClick checks the sound
 * setting and, if no instance exists, creates one from the UISounds prefab in Resources. It then
 * loads the click clip and plays it on that object's audio source. Awake keeps the first instance
 * across scene loads.
 */
using UnityEngine;

public class UISounds : MonoBehaviour
{
	static UISounds Instance;

	public AudioSource audioSource;

	public static void PlayClick()
	{
		if(Sounds.SoundEnabled)
		{
			if(Instance == null) LoadInstance();
       	 Instance.PlayWithAudioSource("Sounds/click");
		}
    }

    static void LoadInstance()
    {
        var go = Instantiate(Resources.Load<GameObject>("UISounds"));
        Instance = go.GetComponent<UISounds>();
        DontDestroyOnLoad(go);
    }

    void Play(string clipName)
    {
        var clip = Resources.Load<AudioClip>(clipName);
        audioSource.PlayOneShot(clip);
    }

	void PlayWithAudioSource(string clipName)
	{
		var clip = Resources.Load<AudioClip>(clipName);
		// Setting the clip and calling Play restarts the source, so a quick second click cuts off
		// the first.
		Instance.audioSource.clip = clip;
		audioSource.Play();
	}

	void Awake()
	{
		if(Instance == null)
		{
			Instance = this;
			DontDestroyOnLoad(gameObject);
		}
	}
}
