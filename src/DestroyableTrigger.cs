/*
 * Breaks a scene object as soon as any collider enters its trigger. It spawns the particle prefab
 * at each listed point and, when sound is enabled, plays a self-removing thud. If the entering
 * collider has a rigidbody, up to maxDecreaseImpuls of its momentum is removed and its direction
 * is kept.
 */
using UnityEngine;

public class DestroyableTrigger : MonoBehaviour {
	public GameObject destroingParticle;
	public Transform[] particlePoints;
	public float maxDecreaseImpuls;

	void Start() {
	}

    private void OnTriggerEnter(Collider other) {
		// Destroy is deferred to the end of the frame, so the slowdown below still runs on this
		// same entry.
		Destroing();
		if (other.attachedRigidbody != null) {
			Rigidbody rb = other.attachedRigidbody;

			// Momentum here is mass times speed. For a 1000 kg body at 10 m/s that is 10000; with
			// maxDecreaseImpuls at 4000, 6000 remains and the new speed is 6 m/s.
			float currImp = rb.mass * rb.velocity.magnitude;
			float newImp = currImp - maxDecreaseImpuls;
			// The clamp means a body with less momentum than the allowance stops completely
			// instead of reversing.
			if (newImp < 0) newImp = 0;

			float newVel = newImp / rb.mass; 

			rb.velocity = rb.velocity.normalized * newVel;
		}
    }

	public void Destroing() {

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
	/// Creates an unparented, fully 3D audio object at this position so the sound outlives the
	/// broken object. When destroyAfterFinished is true, audioClip must not be null, because its
	/// length sets the removal delay.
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
