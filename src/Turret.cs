using UnityEngine;

/// <summary>
/// Holds the yaw and pitch angles itself and writes them to the transforms; the transforms are not
/// read back.
/// </summary>
public class Turret : MonoBehaviour
{
    public Transform gunTForm;
    public float turretRotationSpeed = 45;
    public float gunRotationSpeed = 30;
    public AnimationCurve minVertAngles;
    public AnimationCurve maxVertAngles;
    public float minHorAngle = -180f;
    public float maxHorAngle = 180f;
    public float turretAngle, gunAngle;

    public Gun gun;
    public ArmourCollider[] arms;
	public int health;

	private void Start()
	{
		turretAngle = gunAngle = 0;
	}
		
	public void LookAtPoint(Vector3 target, float deltaTime)
	{
		// Башня
		// Перевод точки из глобальных в локальные
		Vector3 lt = transform.InverseTransformPoint(target); 

		// относительно пушки :)
		lt -= new Vector3(gunTForm.localPosition.x, 0, gunTForm.localPosition.z);

		// И обратно
		Vector3 worldTarget = transform.TransformPoint(lt);

		// Просто убираем вертикальную ось, все точки в одной горизонтальной плоскости
		Vector3 localDir = new Vector3(lt.x, 0, lt.z);

		float sign = Vector3.Dot(Vector3.right, localDir); // Знак поворота (определяется скалярным произведением)
		// The step is limited to the remaining angle, so the turret stops on the target instead of
		// overshooting it.
		float isForward = Vector3.Angle(Vector3.forward, localDir); // Нужно чтобы не крутилась в разные стороны, когда цель = точка позади


		float temp = turretAngle;

		// Башня поворачивается за целью
		turretAngle += Mathf.Min(turretRotationSpeed*deltaTime, isForward) * Mathf.Sign(sign);

		// Limits beyond ±179 count as full rotation, and the angle then wraps into 0–360 instead
		// of being clamped.
		if(minHorAngle > -179f)
		{
			if(turretAngle < minHorAngle) turretAngle = minHorAngle;
		}
		else if(turretAngle < 0) // Для того чтобы она не вращалась сама в 0 градусов в одностороннем повороте
		{
			turretAngle+=360;
			// temp is moved with the wrap, so the 360 jump does not show up as turret movement in
			// the dispersion.
			temp += 360;
		}

		if(maxHorAngle < 179f)
		{
			if(turretAngle > maxHorAngle) turretAngle = maxHorAngle;
		} 
		else if(turretAngle > 360) 
		{
			turretAngle -=360;
			temp -= 360;
		}
			
		// Дисперсия пушки из-за башни
		float horJump = Mathf.Abs(temp - turretAngle); // Вычисляем дергалась ли башня
		gun.AddTurretDispersion(horJump);

		transform.localRotation = Quaternion.Euler(0, turretAngle, 0);


		// Ствол двигается независимо...........
		// Для ствола:
		// перевод в локальные, только для ствола
		Vector3 ltg = gunTForm.InverseTransformPoint(target);
		// только вертикальные координаты, только прикольно какая будет проекция
		Vector3 localDirVert = new Vector3(0, ltg.y, ltg.z);

		sign = Vector3.Dot(Vector3.up, localDirVert); // Знак поворота
		float abs = Vector3.Angle(localDirVert, Vector3.forward);

		temp = gunAngle;

		gunAngle += Mathf.Min(gunRotationSpeed*deltaTime, abs) * Mathf.Sign(sign); // Ствол поворачивается за целью
		// Pitch limits vary with turret yaw through the curves, for example to keep the barrel
		// from dipping into the hull over the back.
		gunAngle = Mathf.Clamp(gunAngle, minVertAngles.Evaluate(turretAngle), maxVertAngles.Evaluate(turretAngle)); // обрезается по максимальным углам поворота
		gun.AddGunDispersion(Mathf.Abs(gunAngle - temp));

		// Negated because a positive X rotation in Unity pitches the barrel down.
		gunTForm.localRotation = Quaternion.Euler(-gunAngle, 0, 0);

		Debug.DrawLine(gunTForm.position, gunTForm.position + gunTForm.forward * 100, Color.magenta);
	}
}
