using UnityEngine;

/// <summary>
/// Drives the player's tank from the on-screen joystick.
/// </summary>
public class TankUserControl : MonoBehaviour {
	private Tank m_Tank;

	void Start() {
		m_Tank = GetComponent<Tank>();
	}

	void FixedUpdate() {
		Vector2 axis = Game.Instance.joystick.JoystickAxis;
		m_Tank.body.chassis.ExternalInput(axis.y, axis.x);
	}
}
