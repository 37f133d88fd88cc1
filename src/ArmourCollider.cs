/*
 * Links one collider to a tank, with an armour cap that defaults to 255.
 */
using UnityEngine;

public class ArmourCollider : MonoBehaviour {
	public Collider collider;

	public Tank tank;

	public int maxArmour = 255;
}
