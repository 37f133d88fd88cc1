/*
 * Ballistic values and hit-effect prefabs a Bullet copies when it starts flying.
 */
using UnityEngine;

[System.Serializable]
public class BulletCharacteristics {
	public float speed;
	public float caliber;
	public int damage;
	public int depth;
	public GameObject decalPref;
	public GameObject hitParticlePref;


}
