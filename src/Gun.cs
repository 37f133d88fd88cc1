/*
 * Runs one gun's reload cycle and the spread of its shots. Update counts the reload timer down and
 * decays each extra spread term toward zero at a rate scaled by aimingSpeed. The Add* methods
 * raise those terms up to their caps, and Shot raises the turret and gun terms to their caps. Shot
 * only fires when ready: it spawns a bullet aimed at a point 100 units ahead, offset at random by
 * an amount scaled by Dispersion, then restarts the reload.
 */
using UnityEngine;

public class Gun : MonoBehaviour
{
	public Transform bulletPosition;
	public Transform particlePosition;

	[SerializeField]
	private float dispersion;
	public float Dispersion {
		get 
		{
			// Extra terms add to a base factor of 1, so base 0.5 with turret 2 and gun 1 gives
			// 0.5*(1+2+1)=2.
			return dispersion * (1f + addingTurretDispersionKoeff + addingGunDispersionKoeff + addingVelocityDispersionKoeff + addingAngularVelocityDispersionKoeff);
		}
	}
	private float addingTurretDispersionKoeff;
	private float addingGunDispersionKoeff;
	private float addingVelocityDispersionKoeff;
	private float addingAngularVelocityDispersionKoeff;

	private float velocity;
	private float angularVelocity;

	public float reloadTime;
	private float timer;
	/// <summary>
	/// ready starts false, so even the first shot waits one full reloadTime after Start.
	/// </summary>
	private bool ready;
	public bool Ready 
	{
		get 
		{
			return ready;
		}
	}
	public float ReloadingProgress 
	{
		get
		{
			// timer counts down from reloadTime, so this falls from 1 just after a shot toward 0
			// as the gun reloads.
			return Mathf.Clamp01(timer/reloadTime);
		}
	}

	public GameObject smokePref;
	public GameObject bulletPref;
	public BulletCharacteristics bulletChars;
	public AudioClip shootSound;
	private AudioSource audioSource;


	public float aimingSpeed = 5f;

	private void Start()
	{
		timer = reloadTime;
		// No AudioSource exists when sound is off, which is why Shot checks for null before
		// playing.
		if(Sounds.SoundEnabled)
		{
			audioSource = gameObject.AddComponent<AudioSource>();
			audioSource.playOnAwake = false;
			audioSource.loop = false;
			audioSource.volume = 1f;
			audioSource.spatialBlend = 1f;
			audioSource.minDistance = 60f;
			shootSound = Resources.Load<AudioClip>("Sounds/shoot");
			audioSource.clip = shootSound;
		}
	}

	private void Update()
	{
		if(!ready)
		{
			timer -= Time.deltaTime;
			// Strictly below zero, so the gun becomes ready on the frame after the timer passes
			// zero.
			if(timer < 0)
			{
				ready = true;
			}
		}
			
		if(addingTurretDispersionKoeff > 0)
		{
			// With the default aimingSpeed of 5, this removes 2.5 per second, so the turret cap of
			// 2 set by Shot clears in 0.8 seconds.
			addingTurretDispersionKoeff -= 0.5f * Time.deltaTime * aimingSpeed;
			if(addingTurretDispersionKoeff < 0)
			{
				addingTurretDispersionKoeff = 0f;
			}
		}
		if(addingGunDispersionKoeff > 0)
		{
			addingGunDispersionKoeff -= 0.5f * Time.deltaTime * aimingSpeed;
			if(addingGunDispersionKoeff < 0)
			{
				addingGunDispersionKoeff = 0f;
			}
		}
		if(addingVelocityDispersionKoeff > 0)
		{
			addingVelocityDispersionKoeff -= 2f * Time.deltaTime * aimingSpeed;
			if(addingVelocityDispersionKoeff < 0)
			{
				addingVelocityDispersionKoeff = 0f;
			}
		}
		// velocity decays too, which lowers the cap that AddVelocityDispersion applies over time.
		if(velocity > 0)
		{
			velocity -= 2f * Time.deltaTime * aimingSpeed;
			if(velocity < 0)
			{
				velocity = 0f;
			}
		}
		if(addingAngularVelocityDispersionKoeff > 0)
		{
			addingAngularVelocityDispersionKoeff -= 2f * Time.deltaTime * aimingSpeed;
			if(addingAngularVelocityDispersionKoeff < 0)
			{
				addingAngularVelocityDispersionKoeff = 0f;
			}
		}
		if(angularVelocity > 0)
		{
			angularVelocity -= 2f * Time.deltaTime * aimingSpeed;
			if(angularVelocity < 0)
			{
				angularVelocity = 0f;
			}
		}
	}
	public void Shot()
	{
		if (ready) 
		{
			Vector3 targetPoint = bulletPosition.position + 100 * bulletPosition.forward;
			GameObject _bullet = (GameObject)Instantiate(bulletPref, bulletPosition.position, bulletPosition.rotation);

			Bullet bullet = _bullet.GetComponent<Bullet>();

			// The bullet spawns at bulletPosition, so this distance is 100.
			float distance = Vector3.Distance(_bullet.transform.position, targetPoint);

			Vector2 rand = BMT.BoxMullerTransform();
			// Spread is 0.01 units per unit of range per Dispersion point: Dispersion 2 at
			// distance 100 gives a radius of 2.
			float dispRadius = Dispersion * 0.01f * distance;
			Vector2 dispToPoint = dispRadius * BMT.BoxMullerTransform();

			// The offset uses the right and up axes of the transform two levels above the gun, so
			// the gun must sit at least that deep.
			Vector3 trgPoint = targetPoint 
				+ transform.parent.parent.right * dispToPoint.x
				+ transform.parent.parent.up * dispToPoint.y;

			_bullet.transform.LookAt(trgPoint);
			bullet.StartFlying(bulletPosition.position, trgPoint, bulletChars, transform.root.gameObject);

			ready = false;
			timer = reloadTime;
			// Firing sets both terms to their caps in AddTurretDispersion and AddGunDispersion.
			addingTurretDispersionKoeff = 2f;
			addingGunDispersionKoeff = 1f;

			Instantiate(smokePref, particlePosition.position, particlePosition.rotation);
			if(audioSource != null)
			{
				audioSource.Play();
			}
		}
	}

	public void AddTurretDispersion(float deltaAngle)
	{
		addingTurretDispersionKoeff += 0.5f * deltaAngle;
		if(addingTurretDispersionKoeff > 2f)
		{
			addingTurretDispersionKoeff = 2f;
		}
	}
	public void AddGunDispersion(float deltaAngle)
	{
		addingGunDispersionKoeff += 0.2f * deltaAngle;
		if(addingGunDispersionKoeff > 1f)
		{
			addingGunDispersionKoeff = 1f;
		}
	}
	public void AddVelocityDispersion(float velocityPtime, float _velocity)
	{
		addingVelocityDispersionKoeff += 0.5f * velocityPtime;
		if(_velocity > velocity)
		{
			velocity = _velocity;
		}
		// The cap grows with the largest recent speed, for example 5 + 0.05*20 = 6.
		if(addingVelocityDispersionKoeff > 5f + 0.05f * velocity)
		{
			addingVelocityDispersionKoeff = 5f + 0.05f * velocity;
		}
	}
	public void AddAngularVelocityDispersion(float velocityPtime, float _velocity)
	{
		addingAngularVelocityDispersionKoeff += 0.5f * velocityPtime;
		if(_velocity > angularVelocity)
		{
			angularVelocity = _velocity;
		}
		if(addingAngularVelocityDispersionKoeff > 5f + 0.06f * angularVelocity)
		{
			addingAngularVelocityDispersionKoeff = 5f + 0.06f * angularVelocity;
		}
	}
}
