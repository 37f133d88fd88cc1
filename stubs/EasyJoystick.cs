// Stand-in for Easy Touch's on-screen joystick: the stick's axes come from the Horizontal and
// Vertical input axes.
using UnityEngine;

public class EasyJoystick : MonoBehaviour
{
	public Vector2 JoystickAxis
	{
		get { return new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical")); }
	}
}
