/*
 * Drives one tank toward the nearest live tank in enemies along a NavMesh path, using the same
 * look-ahead as CarAI. Path recomputes are limited to one per nmpResetTime. Shooting differs from
 * CarAI: the ray checks only the armour layer and collects every hit along its length. The gun
 * fires when a hit belongs to a live listed enemy rather than to this tank.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class EnemyTankAI : MonoBehaviour {
	public EnemyCase _enemyCase;

	public Transform target;
	private NavMeshPath nmp;
	private float timer;
	public float nmpResetTime = 1f;

	public float stopRadius = 2;
	public float nextPointRadius = 10;
	public float brakeRadius = 8;

	private bool moveBack;
	private float moveBackTimer;

	public Tank[] enemies;
	private Tank targetEnemie;

	public Tank tank;
	public float attackShootingDistance;
	public float defendShootingDistance;

	public enum EnemyCase {
		wait
		,attack
		,defendPoint
		,defendWay
	}

	void Awake() {
		_enemyCase = EnemyCase.attack;
	}

	// Use this for initialization
	void Start () {
		target = new GameObject().transform;

		tank = gameObject.GetComponent<Tank>();

		// The path object must exist before FixedUpdate reads its corners; Start runs before the
		// first physics step.
		nmp = new NavMeshPath();
	}

	/// <summary>
	/// Unlike CarAI this component has no destroyed state of its own and keeps running.
	/// </summary>
	void FixedUpdate() {
		// The timer starts at 0, so the first step drops it below zero and GetPos computes a path
		// at once.
		if (timer >= 0) timer -= Time.fixedDeltaTime;

		// Starts from no target, as CarAI does; the nearest live enemy wins.
		Tank enemie = null;
		// The large start value means any live enemy is closer. With none alive, the target is
		// null and both GetPos and TryShoot return early.
		float dist = 1e17f;

		for (int i = 0; i < enemies.Length; i++) {
			if (enemies[i].Destroyed) continue;
			float d = Vector3.Distance(transform.position, enemies[i].transform.position);
			if ( d < dist) {
				dist = d;
				enemie = enemies[i];
			}
		}
			
		targetEnemie = enemie;
		GetPos();
		TryShoot(attackShootingDistance, dist);

		if (nmp.corners.Length >= 1) {
			for (int i = 0; i < nmp.corners.Length - 1; i++) {
				Debug.DrawLine(nmp.corners[i], nmp.corners[i + 1], Color.red);
			}
		}
	}

	/// <summary>
	/// The turret turns only within maxPlayerDistance. A ready gun is checked against a ray 1.5
	/// times the enemy distance: an enemy 40 m away gives 60 m.
	/// </summary>
	void TryShoot(float maxPlayerDistance, float playerDistance) {
		if (targetEnemie != null && playerDistance < maxPlayerDistance) {
			tank.turret.LookAtPoint(targetEnemie.body.turretTForm.position, Time.fixedDeltaTime);
		}

		if (targetEnemie != null && tank.turret.gun.Ready) {
			Ray ray = new Ray(tank.turret.gun.bulletPosition.position, tank.turret.gun.bulletPosition.forward);

			// The mask contains only the armour layer, so walls and terrain on other layers do not
			// stop the ray. The hits are sorted nearest first.
			RaycastHit[] hits = Physics.RaycastAll(ray, playerDistance * 1.5f, 1 << ShootableLayers.TankArmorLayer).OrderBy (
				h => h.distance
			).ToArray ();
			
			foreach(RaycastHit hit in hits) {
				// Skips armour under this tank's own root, which the ray can pass through as it
				// leaves the muzzle.
				if (hit.collider.transform.root != this.transform.root) {
					foreach (Tank e in enemies) {
						// The hit's root transform is compared with each enemy's own transform, so
						// an enemy only matches if its Tank sits on its root object.
						if (hit.collider.transform.root == e.transform && !e.Destroyed) {
							tank.turret.gun.Shot();
							break;
						}
					}
				}
			}
		}
	}

	void GetAttackPos() {
		Debug.Log ("000");
		if (targetEnemie == null) {
			return; 
		}
		
		if (timer < 0) {
		NavMesh.CalculatePath(transform.position, targetEnemie.body.turretTForm.position, -1, nmp);
		timer = nmpResetTime;
		}


		Vector3 nextPoint = targetEnemie.body.turretTForm.position;	

		bool nextPointExists = false;

		for (int i = 1; i < nmp.corners.Length; i++) {
			Debug.Log ("ggg");
			float dist = Vector3.Distance (nmp.corners [i], transform.position);
			nextPoint = nmp.corners [i];
			nextPointExists = true;
			if (dist > nextPointRadius) {
				float k = Vector3.Distance ( nmp.corners [i], nmp.corners [i - 1]);
				nextPoint = Vector3.Lerp (nmp.corners [i], nmp.corners [i - 1], (dist - nextPointRadius) / k); 
				break;
			}
			if (i == nmp.corners.Length - 1)
				break;
		}

		if (nextPointExists) {
				Move(nextPoint);
		} else {
			tank.body.chassis.ExternalInput (0, 0);
			nmp.ClearCorners();
		}
	}

	/// <summary>
	/// Without a target this returns without touching the chassis, so the last drive input stays in
	/// effect.
	/// </summary>
	void GetPos() {
		if (targetEnemie == null) {
			return; 
		}
		
		if (timer < 0) {
		// The goal is the enemy's root position, refreshed only when the timer runs out.
		NavMesh.CalculatePath(transform.position, targetEnemie.transform.position, -1, nmp);
		timer = nmpResetTime;
		}


		Vector3 nextPoint = targetEnemie.body.turretTForm.position;	

		bool nextPointExists = false;

		// This picks the first corner beyond nextPointRadius, pulled back toward the previous
		// corner. With a radius of 10, a corner 25 m away and a 30 m segment, the fraction is (25
		// - 10) / 30 = 0.5. If every corner is within the radius, the last one is used.
		for (int i = 1; i < nmp.corners.Length; i++) {
			float dist = Vector3.Distance (nmp.corners [i], transform.position);
			nextPoint = nmp.corners [i];
			nextPointExists = true;
			if (dist > nextPointRadius) {
				float k = Vector3.Distance ( nmp.corners [i], nmp.corners [i - 1]);
				nextPoint = Vector3.Lerp (nmp.corners [i], nmp.corners [i - 1], (dist - nextPointRadius) / k); 
				break;
			}
			if (i == nmp.corners.Length - 1)
				break;
		}

		// With fewer than two corners, the tank stops and the path is cleared until the next
		// recompute.
		if (nextPointExists) {
				Move(nextPoint);
		} else {
			tank.body.chassis.ExternalInput (0, 0);
			nmp.ClearCorners();
		}
	}

	/// <summary>
	/// Throttle is always full forward here; only the steering varies with the angle to the point.
	/// </summary>
	void Move (Vector3 point) {
		Vector3 dirPoint = transform.InverseTransformPoint (point);
		Vector2 dir = new Vector2 (dirPoint.x, dirPoint.z).normalized;
		float turnAngle = Vector2.Angle (dir, Vector2.up);
		float dirY = 1;

		// Steering grows linearly up to 30° and is full beyond: a point 15° to the right gives
		// 0.5.
		float dirX = Mathf.Clamp (turnAngle, 0, 30) / 30 * Mathf.Sign (dirPoint.x);

		// When moveBack is set, both inputs are negated.
		if (moveBack) {
			tank.body.chassis.ExternalInput (-dirY, -dirX);
		} else {
			tank.body.chassis.ExternalInput (dirY, dirX);
		}
	}


}
