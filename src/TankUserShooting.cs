/*
 * Aims the player's tank at what the screen centre points to and draws the aim marker where the
 * barrel actually points. Start subscribes Shot to the shoot button and reads UI transforms from
 * Game.Instance. Each physics step turns the turret toward the target, then casts along the barrel
 * and projects that hit onto the canvas. The marker is hidden when that point is off screen or
 * behind the camera.
 */
using System.Linq;
using UnityEngine;
using UnityStandardAssets.Cameras;
using UnityEngine.UI;

public class TankUserShooting : MonoBehaviour
{
    private RectTransform aimRectTransform;
    private RectTransform aimCanvasRectTransform;
    private RectTransform aimBoundsRectTransform;
    private Tank m_Tank;

    private void Awake()
    {
    }

    private void Start()
    {
		Game.Instance.shootButton.onClick.AddListener(Shot);
		aimRectTransform = Game.Instance.aimTransform;
		aimCanvasRectTransform = Game.Instance.GetComponent<RectTransform>();
		aimBoundsRectTransform = Game.Instance.aimBounds.GetComponent<RectTransform>();
		m_Tank = GetComponent<Tank>();
    }

    private void FixedUpdate()
    {
		Ray ray = TankCam.Instance.cam.ScreenPointToRay(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0));

		// The hits from RaycastAll are sorted here so that the loop below takes the nearest one.
		RaycastHit[] hits = Physics.RaycastAll(ray, 500, ShootableLayers.LayerMask)
			.OrderBy(h => h.distance)
			.ToArray();

		Vector3 targetPoint = TankCam.Instance.lastCameraPosition + TankCam.Instance.lastCameraForward * 500;

		foreach (RaycastHit h in hits)
		{
			// A hit is skipped only when its root is this tank's own transform, so own colliders
			// are skipped only if the tank is a hierarchy root.
			if(h.collider.transform.root != m_Tank.transform)
			{
				targetPoint = h.point;
				break;
			}
		}

		m_Tank.turret.LookAtPoint(targetPoint, Time.fixedDeltaTime);

		// The aim marker follows the barrel's real direction, which lags behind targetPoint while
		// the turret rotates at a limited speed.
		Vector3 gunTrgPos = m_Tank.turret.gunTForm.position + m_Tank.turret.gunTForm.forward * 500;
		Ray gunRay = new Ray(m_Tank.turret.gunTForm.position, m_Tank.turret.gunTForm.forward);

		RaycastHit[] gunHits = Physics.RaycastAll(gunRay, 500, ShootableLayers.LayerMask)
			.OrderBy(h => h.distance)
			.ToArray();

		foreach (RaycastHit h in gunHits)
		{
			if(h.collider.transform.root != m_Tank.transform)
			{
				gunTrgPos = h.point;
				break;
			}
		}

		// This uses the same 0.01 per unit of range as Gun.Shot plus a 0.4 margin: Dispersion 2 at
		// 100 units gives 2.4 units.
		float dist = (m_Tank.turret.gun.Dispersion + 0.4f) * 0.01f * Vector3.Distance(m_Tank.turret.gunTForm.position, gunTrgPos);

		Vector3 colPos = gunTrgPos + m_Tank.turret.transform.up * dist;
		Vector3 screenPosition = TankCam.Instance.cam.WorldToScreenPoint(gunTrgPos);
		Vector3 colScreenPosition = TankCam.Instance.cam.WorldToScreenPoint(colPos);

		if(screenPosition.z < 0 ||
			screenPosition.x < 0 || screenPosition.x > Screen.width ||
			screenPosition.y < 0 || screenPosition.y > Screen.height)
		{
			if(aimRectTransform.gameObject.activeSelf)
			{
				aimRectTransform.gameObject.SetActive(false);
			}
		}
		else
		{
			if(!aimRectTransform.gameObject.activeSelf)
			{
				aimRectTransform.gameObject.SetActive(true);
			}
			// Dividing by screen size and then multiplying by the canvas rect maps pixels to
			// canvas units.
			Vector2 posNorm = new Vector2(screenPosition.x/Screen.width, screenPosition.y/Screen.height);
			Vector2 colPosNorm = new Vector2(colScreenPosition.x/Screen.width, colScreenPosition.y/Screen.height);

			Vector2 pos = new Vector2(aimCanvasRectTransform.rect.width * posNorm.x, aimCanvasRectTransform.rect.height * posNorm.y);
			Vector2 colPos2 = new Vector2(aimCanvasRectTransform.rect.width * colPosNorm.x, aimCanvasRectTransform.rect.height * colPosNorm.y);

			aimRectTransform.anchoredPosition = pos;

			float dist2 = Vector2.Distance(pos, colPos2);
			// Width and height both equal the projected spread distance.
			aimBoundsRectTransform.sizeDelta = new Vector2(dist2, dist2);
		}
    }

	public void Shot()
	{
		m_Tank.turret.gun.Shot();
	}
}
