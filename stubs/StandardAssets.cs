// Stand-in for Unity Standard Assets: the cross-platform input manager (hands on to Input) and the
// 2D platformer character (runs, crouches slower and jumps from the ground; no Rigidbody2D here).
namespace UnityStandardAssets.CrossPlatformInput
{
	public static class CrossPlatformInputManager
	{
		public static float GetAxis(string name) { return UnityEngine.Input.GetAxis(name); }
		public static bool GetButtonDown(string name) { return UnityEngine.Input.GetButtonDown(name); }
	}
}

namespace UnityStandardAssets._2D
{
	using UnityEngine;

	public class PlatformerCharacter2D : MonoBehaviour
	{
		public float m_MaxSpeed = 10f;
		public float m_JumpSpeed = 8f;
		public float m_CrouchSpeed = 0.36f;
		public float m_Gravity = 20f;
		private float m_VerticalSpeed;

		// The ground is y = 0.
		public void Move(float move, bool crouch, bool jump)
		{
			bool grounded = transform.position.y <= 0f;
			if (crouch && grounded) move *= m_CrouchSpeed;
			if (jump && grounded) m_VerticalSpeed = m_JumpSpeed;
			m_VerticalSpeed -= m_Gravity * Time.fixedDeltaTime;
			Vector3 p = transform.position + new Vector3(Mathf.Clamp(move, -1, 1) * m_MaxSpeed, m_VerticalSpeed, 0) * Time.fixedDeltaTime;
			if (p.y <= 0f)
			{
				p.y = 0f;
				m_VerticalSpeed = 0f;
			}
			transform.position = p;
		}
	}
}
