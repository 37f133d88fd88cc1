using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Added by TankFactory to each built tank; holds its parts and health and reports damage and
/// destruction through the callbacks.
/// </summary>
public class Tank : MonoBehaviour {
	public TankBody body;
	public Turret turret;
	public int health;
	public int maxHealth;
	public TankLabel tankLabel;

	public System.Action OnDamage;
	public System.Action OnDestroying;

	public bool Destroyed;

	private List<Decal> decals = new List<Decal>();

	void Start() {
		if (tankLabel != null) {
			tankLabel.target = transform;
			tankLabel.SetHealth(health);
		}
	}

	/// <summary>
	/// Damage(0) still runs OnDamage, as for a ricochet; OnDestroying runs once, when health reaches
	/// zero.
	/// </summary>
	public void Damage(int damage) {
		if (Destroyed) return;

		health -= damage;
		if (health < 0) health = 0;
		if (OnDamage != null) OnDamage();
		if (tankLabel != null) tankLabel.SetHealth(health);

		if (health == 0) {
			Destroyed = true;
			if (OnDestroying != null) OnDestroying();
		}
	}

	public void AddDecal(Decal decal) {
		decals.Add(decal);
	}
}
