/*
 * Holds one tank level's prefabs: a chassis plus the turret and gun choices that TankFactory picks
 * from.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class TankDetails
{
	public GameObject chassisPref;
	public List<GameObject> turretPrefs;
	public List<GameObject> gunPrefs;
}
