using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Cameras;

/// <summary>
/// Floating health label: follows its tank on screen, red for enemies, green for friends.
/// </summary>
public class TankLabel : MonoBehaviour {
	public RectTransform parentRT;
	public RectTransform tform;
	public Image background;
	public Text healthText;
	public float height = 3f;

	[HideInInspector]
	public Transform target;

	public void SetRed() {
		background.color = Color.red;
	}

	public void SetGreen() {
		background.color = Color.green;
	}

	public void SetHealth(int health) {
		healthText.text = health.ToString();
	}

	void LateUpdate() {
		if (target == null) return;

		// Screen pixels are mapped to the container through screen fractions, as for the reticle.
		Vector3 p = TankCam.Instance.cam.WorldToScreenPoint(target.position + Vector3.up * height);
		tform.anchoredPosition = new Vector2(parentRT.rect.width * p.x / Screen.width, parentRT.rect.height * p.y / Screen.height);
	}
}
