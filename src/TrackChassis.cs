using UnityEngine;

/// <summary>
/// Tracked chassis: speed (km/h) and angularSpeed (degrees a second) move toward the last input and
/// drive the tank through its Rigidbody; the movement widens the gun's dispersion.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class TrackChassis : AbstractChassis {
	public float maxSpeed = 36;
	public float acceleration = 30;
	public float maxAngularSpeed = 40;
	public float angularAcceleration = 80;

	private float vert, hor;
	private Rigidbody rb;
	private Tank tank;

	void Awake() {
		rb = GetComponent<Rigidbody>();
	}

	public override void ExternalInput(float vert, float hor) {
		this.vert = Mathf.Clamp(vert, -1, 1);
		this.hor = Mathf.Clamp(hor, -1, 1);
	}

	void FixedUpdate() {
		float dt = Time.fixedDeltaTime;

		// Starts from what the body really does, so a push or a brake from outside counts.
		speed = Vector3.Dot(rb.velocity, transform.forward) * 3.6f;
		speed = Mathf.MoveTowards(speed, vert * maxSpeed, acceleration * dt);
		angularSpeed = Mathf.MoveTowards(angularSpeed, hor * maxAngularSpeed, angularAcceleration * dt);

		rb.velocity = transform.forward * (speed / 3.6f);
		rb.angularVelocity = new Vector3(0, angularSpeed * Mathf.Deg2Rad, 0);

		if (tank == null) tank = GetComponent<Tank>();
		if (tank != null && tank.turret.gun != null) {
			tank.turret.gun.AddVelocityDispersion(Mathf.Abs(speed) * dt, Mathf.Abs(speed));
			tank.turret.gun.AddAngularVelocityDispersion(Mathf.Abs(angularSpeed) * dt, Mathf.Abs(angularSpeed));
		}
	}
}
