using System;
using UnityEngine;

public class DestroyableTrigger : MonoBehaviour {
	public GameObject destroingParticle;
	public Transform[] particlePoints;
	public float maxDecreaseImpuls;

	void Start() {
	}

    /// <summary>
    /// Any trigger entry destroys the object; a body passing through loses up to maxDecreaseImpuls
    /// of momentum.
    /// </summary>
    private void OnTriggerEnter(Collider other) {
		Destroing();
		if (other.attachedRigidbody != null) {
			Rigidbody rb = other.attachedRigidbody;

			float vel = rb.velocity.magnitude;
			// Momentum is mass times speed. For example, mass 2, speed 10 and a loss of 5 give
			// momentum 15 and a new speed of 7.5.
			float currImp = rb.mass * rb.velocity.magnitude;
			float newImp = currImp - maxDecreaseImpuls;
			// Clamped so a weak hit stops the body instead of reversing it.
			if (newImp < 0) newImp = 0;

			float newVel = newImp / rb.mass; 

			// Direction is kept and only speed changes.
			rb.velocity = rb.velocity.normalized * newVel;
		}
    }

	public void Destroing() {

		if (destroingParticle != null) {
			foreach (Transform tr in particlePoints) {
				Instantiate(
					destroingParticle,
					tr.position,
					tr.rotation
				);
			}

			if (Sounds.SoundEnabled) {
				AudioSource src2 = CreateAudioSource("crashSound", 60.0f, 1f, Resources.Load<AudioClip>("Sounds/thud"), false, true, true);
			}
		}

		Destroy(gameObject);	
	}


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
