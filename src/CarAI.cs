/*
 * Drives one tank against the nearest live tank in enemies. Each physics step it picks that target
 * and, at most once per nmpResetTime, recomputes a NavMesh path to it. It then steers toward a
 * look-ahead point on that path and backs out if it has been stuck. It also turns the turret and
 * fires when a muzzle ray hits the target's armour. Its handlers are installed on the Tank, and on
 * destruction it reports the loss to Battle and removes itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class CarAI : MonoBehaviour {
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
	private Vector3 moveBackStartPos;

	public Tank[] enemies;
	private Tank targetEnemie;

	public Tank tank;
	public float attackShootingDistance;
	public float defendShootingDistance;

	public bool destroyed;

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
		// An empty scene object that only holds the path goal; OnDestroying destroys it with the
		// component.
		target = new GameObject().transform;

		tank = gameObject.GetComponent<Tank>();
		// These are assignments, so any handler already stored on the Tank is replaced.
		tank.OnDestroying = OnDestroying;
		tank.OnDamage = OnDamage;

		nmp = new NavMeshPath();
	}

	private float stayingTime;
	private float stayingShift;
	private Vector3 prevStaying;
	public bool isFriend;

	void FixedUpdate() {
		if (destroyed) return;

		// The timer starts at 0, so the first step drops it below zero and a path is computed
		// right away.
		if (timer >= 0) timer -= Time.fixedDeltaTime;

		Tank enemie = null;
		// The large start value means any live enemy is closer. If none is alive, targetEnemie
		// stays null, GetPos stops the chassis and TryShoot does nothing.
		float dist = 1e17f;

		targetEnemie = null;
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
	/// The turret only turns while the target is within maxPlayerDistance. A ready gun can still
	/// fire at any range, provided the muzzle ray hits the target within 1.5 times its distance: an
	/// enemy 40 m away gives a 60 m ray.
	/// </summary>
	void TryShoot(float maxPlayerDistance, float playerDistance) {
		if (targetEnemie != null && playerDistance < maxPlayerDistance) {
			tank.turret.LookAtPoint(targetEnemie.body.turretTForm.position, Time.fixedDeltaTime);
		}

		if (targetEnemie != null && tank.turret.gun.Ready) {
			Ray ray = new Ray(tank.turret.gun.bulletPosition.position, tank.turret.gun.bulletPosition.forward);
			int mask = ShootableLayers.LayerMask;
			RaycastHit hit = new RaycastHit();

			// Raycast reports only the nearest shootable hit, so another shootable object in front
			// of the target blocks the shot.
			if (Physics.Raycast(ray, out hit, playerDistance * 1.5f, mask)) {
				//if hit.collider.layer == tank else jast transform on scene
				if (hit.collider.gameObject.layer == ShootableLayers.TankArmorLayer) {//=tank
					// The hit collider's root object must be the target's own GameObject, so
					// armour on child objects still counts.
					if (hit.collider.gameObject.transform.root.gameObject == targetEnemie.gameObject) {//=enemie
						float angle = Vector3.Angle(
							(targetEnemie.body.turretTForm.position - tank.turret.gunTForm.position),
							tank.turret.gun.bulletPosition.forward
						);
						// The shot also requires the muzzle to point within 5° of the line from
						// the gun to the target's turret.
						if (angle < 5f) {
							tank.turret.gun.Shot();
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Walks the path corners from index 1 and takes the first corner farther than nextPointRadius,
	/// pulled back toward the previous corner. With a radius of 10, a corner 25 m away and 30 m
	/// between corners, the fraction is (25 - 10) / 30 = 0.5, which gives the midpoint. If every
	/// corner is within the radius, the last corner is used.
	/// </summary>
	void GetPos() {
		if (targetEnemie == null) {
			tank.body.chassis.ExternalInput(0, 0);
			return;
		}
		
		if (timer < 0) {
			target.position = targetEnemie.transform.position;
			// An area mask of -1 lets the path use every NavMesh area. The goal is the enemy's
			// position at the moment of the recompute, not its position every step.
			NavMesh.CalculatePath(transform.position, target.position, -1, nmp);
			timer = nmpResetTime;
		}


		Vector3 nextPoint = targetEnemie.body.turretTForm.position;	

		bool nextPointExists = false;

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

		// A path with fewer than two corners counts as no path: the tank halts and the corners are
		// cleared.
		if (nextPointExists) {
			Move (nextPoint);
		} else {
			tank.body.chassis.ExternalInput (0, 0);
			nmp.ClearCorners();
		}
	}

	/// <summary>
	/// Converts the point to local space and measures its angle from the tank's forward axis in the
	/// horizontal plane.
	/// </summary>
	void Move (Vector3 point) {
		Vector3 dirPoint = transform.InverseTransformPoint (point);
		Vector2 dir = new Vector2 (dirPoint.x, dirPoint.z).normalized;
		float turnAngle = Vector2.Angle (dir, Vector2.up);
		float dirY = 1;
		// For turns sharper than 30° at a chassis speed above 20, the throttle is reversed rather
		// than turning at full speed.
		if (turnAngle > 30 && !moveBack && tank.body.chassis.speed > 20) {
			dirY = -1;
		}

		// Steering is proportional up to 30° and full beyond that. A point 15° to the left gives
		// -0.5, and one 45° to the right gives 1.
		float dirX = Mathf.Clamp (turnAngle, 0, 30) / 30 * Mathf.Sign (dirPoint.x);

		// While backing out, both inputs are negated. Reversing ends after 4 s or once the tank is
		// 8 m from where it started.
		if (moveBack) {
			tank.body.chassis.ExternalInput (-dirY, -dirX);
			moveBackTimer += Time.fixedDeltaTime;
			float d = Vector3.Distance (moveBackStartPos, transform.position);
			if (moveBackTimer > 4f || d > 8f) {
				moveBack = false;
			}
		} else {
			// More than 4 s of near-standstill starts a reverse from the current position.
			if (CheckStaying (Time.fixedDeltaTime) > 4) {
				moveBack = true;
				moveBackTimer = 0;
				moveBackStartPos = transform.position;
			}
			tank.body.chassis.ExternalInput (dirY, dirX);
		}
	}

	/// <summary>
	/// Adds up movement since the last reset and returns how long that total has stayed at or below
	/// 0.2 m. At 0.01 m per step, the total passes 0.2 m on the 21st step and both values reset.
	/// prevStaying starts at the origin, so the first call usually resets at once.
	/// </summary>
	public float CheckStaying (float dTime) {
		stayingShift += Vector3.Distance (transform.position, prevStaying);
		prevStaying = transform.position;

		if (stayingShift > 0.2f) {
			stayingShift = 0.0f;
			stayingTime = 0.0f;
		} else {
			stayingTime += dTime;
		}

		return stayingTime;
	}


	private void OnDamage() {
	}

	/// <summary>
	/// The flag stops FixedUpdate at once, because Destroy(this) only takes effect at the end of
	/// the frame. RemoveTank decrements the matching Battle count.
	/// </summary>
	private void OnDestroying() {
		destroyed = true;
		tank.body.chassis.ExternalInput (0, 0);
		Battle.Instance.RemoveTank(isFriend);
		Destroy(target.gameObject);
		Destroy(this);
	}


}
