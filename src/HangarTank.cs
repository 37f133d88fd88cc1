using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HangarTank : MonoBehaviour {
	public int price;
	public List<HangarThing> turrets;
	public List<HangarThing> guns;

	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
	
	}
}

/// <summary>
/// Serializable so the lists in HangarTank can be edited in the inspector.
/// </summary>
[Serializable]
public class HangarThing {
	public GameObject model;
	/// <summary>
	/// Buy handlers in Hangar use fixed key names, not this field.
	/// </summary>
	public string playerprefString;
	public int price;
}
