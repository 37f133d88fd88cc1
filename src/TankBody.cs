using UnityEngine;

/// <summary>
/// Sits on each chassis prefab: where the turret goes, the hull's health, the chassis that drives
/// it and the point the camera follows.
/// </summary>
public class TankBody : MonoBehaviour {
	public Transform turretTForm;
	public int health;
	public AbstractChassis chassis;
	public Transform pointOfView;
}
