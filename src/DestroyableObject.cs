/*
 * Breaks a scene object apart when a single collision delivers more than minDestroingImpuls. It
 * spawns the particle prefab at each listed point. When sound is enabled it also leaves behind a
 * free-standing 3D thud that deletes itself after the clip ends.
 */
using UnityEngine;

public class DestroyableObject : MonoBehaviour {
	public GameObject destroingParticle;
	public Transform[] particlePoints;
	public float minDestroingImpuls = 1000;

	void Start() {
	}

	void OnCollisionEnter (Collision collision) {
		// Collision.impulse is the total impulse of the contact, so a hit of 1200 breaks the
		// object under the default threshold of 1000, while one of 900 does not.
		if (collision.impulse.magnitude > minDestroingImpuls) {
			Destroing();
		}
	}

	public void Destroing() {
		// Destroy is deferred to the end of the frame, so the particles and sound below can still
		// read this transform.
		Destroy(gameObject);

		// The sound plays only when a particle prefab is set.
		if (destroingParticle != null) {
			foreach (Transform tr in particlePoints) {
				Instantiate(
					destroingParticle,
					tr.position,
					tr.rotation
				);
			}

			if (Sounds.SoundEnabled) {
				CreateAudioSource("crashSound", 60.0f, 1f, Resources.Load<AudioClip>("Sounds/thud"), false, true, true);
			}
		}

		Destroy(gameObject);	
	}

	/// <summary>
	/// The audio object is left unparented so it outlives the destroyed object. A spatialBlend of 1
	/// makes it fully 3D. When destroyAfterFinished is true, audioClip must not be null, because
	/// its length sets the delay.
	/// </summary>
	public AudioSource CreateAudioSource(string audioName, float minDistance, float volume, AudioClip audioClip, bool loop, bool playNow, bool destroyAfterFinished) {
        GameObject newAudio = new GameObject(audioName);
        newAudio.transform.position = transform.position;
        newAudio.transform.rotation = transform.rotation;
        newAudio.transform.parent = null;
        newAudio.AddComponent<AudioSource>();
        newAudio.GetComponent<AudioSource>().minDistance = minDistance;
        newAudio.GetComponent<AudioSource>().volume = volume;
        newAudio.GetComponent<AudioSource>().clip = audioClip;
        newAudio.GetComponent<AudioSource>().loop = loop;
        newAudio.GetComponent<AudioSource>().spatialBlend = 1f;
        if (playNow) {
            newAudio.GetComponent<AudioSource>().Play();
        }
        if (destroyAfterFinished) {
            Destroy(newAudio, audioClip.length);
        }
        return newAudio.GetComponent<AudioSource>();
    }
}
