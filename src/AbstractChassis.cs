/*
 * Base for chassis components that receive vertical and horizontal input values.
 */
using UnityEngine;

public abstract class AbstractChassis : MonoBehaviour {
	public float speed;
	public float angularSpeed;

	public abstract void ExternalInput(float vert, float hor);
}
