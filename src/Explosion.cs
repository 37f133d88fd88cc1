/*
 * Removes its GameObject once lifeTimer has been counted down in physics steps.
 */
using UnityEngine;

public class Explosion : MonoBehaviour {
	public float lifeTimer;

	void Start () {
	}

	void FixedUpdate() {
		if (lifeTimer > 0) lifeTimer -= Time.fixedDeltaTime;
		else Destroy(gameObject);
	}
}
