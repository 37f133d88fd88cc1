using System;
using UnityEngine;

public class DestroyableObject : MonoBehaviour {
	public GameObject destroingParticle;
	public Transform[] particlePoints;
	public float minDestroingImpuls = 1000;

	void Start() {
	}

	/// <summary>
	/// Only collisions whose impulse is stronger than the threshold destroy the object.
	/// </summary>
	void OnCollisionEnter (Collision collision) {
		if (collision.impulse.magnitude > minDestroingImpuls) {
			Destroing();
		}
	}

	public void Destroing() {
		// Destroy is deferred to the end of the frame, so the effects and sound below still run at
		// this object's position.
		Destroy(gameObject);

		if (destroingParticle != null) {
			foreach (Transform tr in particlePoints) {
				Instantiate(
					destroingParticle,
					tr.position,
					tr.rotation
				);
			}

			if (Sounds.SoundEnabled) {
				// The sound object is not parented, so it outlives this object and removes itself
				// after the clip finishes.
				AudioSource src2 = CreateAudioSource("crashSound", 60.0f, 1f, Resources.Load<AudioClip>("Sounds/thud"), false, true, true);
			}
		}

		Destroy(gameObject);	
	}

	/// <summary>
	/// Creates a separate fully 3D sound object at this transform. destroyAfterFinished reads
	/// audioClip.length, so a clip is required when it is true.
	/// </summary>
	public AudioSource CreateAudioSource(string audioName, float minDistance, float volume, AudioClip audioClip, bool loop, bool playNow, bool destroyAfterFinished) {
        GameObject gameObject = new GameObject(audioName);
        gameObject.transform.position = transform.position;
        gameObject.transform.rotation = transform.rotation;
        gameObject.transform.parent = null;
        gameObject.AddComponent<AudioSource>();
        gameObject.GetComponent<AudioSource>().minDistance = minDistance;
        gameObject.GetComponent<AudioSource>().volume = volume;
        gameObject.GetComponent<AudioSource>().clip = audioClip;
        gameObject.GetComponent<AudioSource>().loop = loop;
        gameObject.GetComponent<AudioSource>().spatialBlend = 1f;
        if (playNow) {
            gameObject.GetComponent<AudioSource>().Play();
        }
        if (destroyAfterFinished) {
            UnityEngine.Object.Destroy(gameObject, audioClip.length);
        }
        return gameObject.GetComponent<AudioSource>();
    }
}
