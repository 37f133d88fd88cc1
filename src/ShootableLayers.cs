/*
 * Layer numbers the bullet reacts to, and a raycast mask combining them.
 */
using UnityEngine;

public class ShootableLayers {
	static int layerMask = 0;

	// Only layers, in which bullet would collide
	public static int LayerMask {
		get { 
			// Zero marks the mask as not built; it is computed once with bits 13, 15 and 21.
			if (layerMask == 0) {
				layerMask = 1 << StaticEnvironmentLayer | 1 << DynamicEnvironmentLayer | 1 << TankArmorLayer;
			}
			return layerMask;
		}
	}

	public static int TankLayer {
		get { return 20; }
	}

	public static int TankArmorLayer {
		get { return 21; }
	}

	public static int StaticEnvironmentLayer {
		get { return 13; }
	}

	public static int DynamicEnvironmentLayer {
		get { return 15; }
	}
}
