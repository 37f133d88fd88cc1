using UnityEngine;

namespace UnityStandardAssets.Cameras
{
    /// <summary>
    /// Third-person camera: stays behind and above its target, turns with the mouse axes and
    /// records where it stands and looks each frame.
    /// </summary>
    public class TankCam : MonoBehaviour
    {
        public static TankCam Instance;

        public Camera cam;
        public ZoomStats zoomStats;
        public float minPitch = -20f;
        public float maxPitch = 30f;

        [HideInInspector]
        public Vector3 lastCameraPosition;
        [HideInInspector]
        public Vector3 lastCameraForward;

        private float m_Yaw;
        private float m_Pitch;

        private void Awake()
        {
            Instance = this;
            // Degrees a second for a full axis; a wider view turns faster.
            zoomStats.mouseSensity = zoomStats.relativeMouseSencity * zoomStats.fildOfView;
        }

        public void SetTarget(Transform target)
        {
            zoomStats.pointOfView = target;
            m_Yaw = Mathf.Atan2(target.forward.x, target.forward.z) * Mathf.Rad2Deg;
        }

        private void LateUpdate()
        {
            if (zoomStats.pointOfView == null) return;

            m_Yaw += Input.GetAxis("Mouse X") * zoomStats.mouseSensity * Time.deltaTime;
            m_Pitch = Mathf.Clamp(m_Pitch - Input.GetAxis("Mouse Y") * zoomStats.mouseSensity * Time.deltaTime, minPitch, maxPitch);

            cam.fieldOfView = zoomStats.fildOfView;
            cam.transform.rotation = Quaternion.Euler(m_Pitch, m_Yaw, 0);
            cam.transform.position = zoomStats.pointOfView.position + Vector3.up * zoomStats.pivotHeight - cam.transform.forward * zoomStats.camDistance;

            lastCameraPosition = cam.transform.position;
            lastCameraForward = cam.transform.forward;
        }
    }
}
