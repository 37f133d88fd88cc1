/*
 * Advances a projectile each frame by raycasting the distance it travels and reacting to shootable
 * hits in distance order: breaking destroyable scenery, stopping on static geometry, or resolving
 * tank armour as ricochet, stopped shell, partial penetration or damage. Nothing moves until
 * StartFlying sets the path; once stopped, boom ends solving and a shortened timer removes the
 * object.
 */
using System.Linq;
using UnityEngine;

public class Bullet : MonoBehaviour {
	float timer;
	bool started;
	public BulletCharacteristics characteristics;
	Vector3 startPos;
	Vector3 endPos;
	public float angle;
	GameObject gunner;
	Vector3 lastPos;
	bool boom;


	public void StartFlying (Vector3 _startPos, Vector3 _endPos, BulletCharacteristics _characteristics, GameObject _gunner) {
		startPos = _startPos;
		endPos = _endPos;
		characteristics = _characteristics;

		// A fresh copy is made so that reducing depth on partial penetration changes only this
		// bullet, not the characteristics object passed in.
		characteristics = new BulletCharacteristics ();
		characteristics.speed = _characteristics.speed;
		characteristics.caliber = _characteristics.caliber;
		characteristics.damage = _characteristics.damage;
		characteristics.depth = _characteristics.depth;
		characteristics.decalPref = _characteristics.decalPref;
		characteristics.hitParticlePref = _characteristics.hitParticlePref;

		gunner = _gunner;
		lastPos = _startPos;
		started = true;
	}

	void Update () {
		timer += Time.deltaTime;
		if (timer > 10) {
			Destroy (gameObject);
			return;
		}
		if (started && !boom) {
			Solve ();
		}
	}

	void Solve () {
		if (boom) {
			Destroy (gameObject);
			return;
		}

		// Distance covered this frame; e.g. speed 500 at 0.02 s per frame gives a 10-unit ray from
		// lastPos.
		float dist = characteristics.speed * Time.deltaTime;
		Vector3 newPos = lastPos + transform.forward * dist;
		// Hits are sorted nearest first so the loop handles them in the order the bullet reaches
		// them.
		var hits = Physics.RaycastAll (lastPos, transform.forward, dist, ShootableLayers.LayerMask).OrderBy (h => h.distance).ToArray ();
		foreach (var hit in hits) {
			if (hit.collider.gameObject.layer == ShootableLayers.DynamicEnvironmentLayer) {
				DestroyableTrigger dt = hit.collider.gameObject.GetComponent<DestroyableTrigger> ();
				DestroyableObject d = hit.collider.gameObject.GetComponent<DestroyableObject> ();
				// Triggers are broken without stopping the bullet; only a DestroyableObject ends
				// its flight.
				if (dt != null)
					dt.Destroing ();
				if (d != null) {
					d.Destroing ();
					boom = true;
					// Setting the timer to 9.7 lets Update destroy the bullet about 0.3 seconds
					// later.
					timer = 9.7f;
					newPos = hit.point;
					break;
				}
			}
			else if (hit.collider.gameObject.layer == ShootableLayers.StaticEnvironmentLayer) {
				boom = true;
				timer = 9.7f;
				newPos = hit.point;
				break;
			} else if (hit.collider.gameObject.layer == ShootableLayers.TankArmorLayer) {
				// Armour belonging to the firing tank's hierarchy is ignored.
				if (hit.collider.transform.root.gameObject == gunner)
					continue;

				newPos = hit.point;

				var rend = hit.collider.gameObject.GetComponent<Renderer> ();
				var tex = rend.material.mainTexture as Texture2D;
				var pixelUV = hit.textureCoord;
				pixelUV.x *= tex.width;
				pixelUV.y *= tex.height;
				// The armour texture's pixel under the hit encodes thickness: red scales front
				// armour, blue side armour.
				var textura = tex.GetPixel ((int)pixelUV.x, (int)pixelUV.y);
		
				//получим угол рикошета
				float ang = Vector3.Angle (hit.normal, -transform.forward);
				// Impacts 70 degrees or more from the surface normal, give or take a random 5,
				// ricochet.
				bool ricochet = ang >= 70 + Random.Range (-5f, 5f);

				Tank tank = hit.collider.gameObject.transform.root.gameObject.GetComponent<Tank> ();

				//создадим попадание и декаль
				GameObject particle = (GameObject)Instantiate (characteristics.hitParticlePref, hit.point, Quaternion.identity);
				particle.transform.LookAt (particle.transform.position + hit.normal);

				GameObject decalObject = (GameObject)Instantiate (characteristics.decalPref, hit.point, transform.rotation);
				Decal decal = decalObject.GetComponent<Decal> ();
				DecalBuilder.BuildDecalForObject (decal, hit.collider.gameObject);
				DecalBuilder.Push (decal.pushDistance);
				Mesh mesh = DecalBuilder.CreateMesh ();
				MeshFilter mf = decal.GetComponent<MeshFilter> ();
				if (mesh != null) {
					mesh.name = "DecalMesh";
					mf.mesh = mesh;
				}
				decalObject.transform.parent = hit.collider.gameObject.transform;
				tank.AddDecal (decal);

				if (ricochet) {
					tank.Damage (0);
					// Mirrors the direction about the hit normal; the bullet, placed at the hit
					// point, flies along it next frame.
					Vector3 newDir = transform.forward - 2 * Vector3.Dot (transform.forward, hit.normal) * hit.normal;
					transform.LookAt (transform.position + newDir);
					if (Sounds.SoundEnabled) {
						CreateAudioSource ("hitSound", 60, 1f, Resources.Load<AudioClip> ("Sounds/metal_hit"), false, true, true);
					}
					break;
				}
				else {
					ArmourCollider armourCollider = hit.collider.gameObject.GetComponent<ArmourCollider> ();
					float frontArmour = armourCollider.maxArmour * textura.r;
					float sideArmour = armourCollider.maxArmour * textura.b;
					// Side armour is used when the front value is under 3 and the side above 2.
					bool isWeek = frontArmour < 3 && sideArmour > 2;
					// Dividing by the cosine gives effective thickness along the path: 100 at 60
					// degrees becomes 200.
					float armour = (isWeek ? sideArmour : frontArmour) / Mathf.Cos (ang / 180 * Mathf.PI);
					if (characteristics.depth <= armour) {
						tank.Damage (0);
						if (Sounds.SoundEnabled) {
							CreateAudioSource ("hitSound", 60, 1f, Resources.Load<AudioClip> ("Sounds/metal_hit"), false, true, true);
						}
						boom = true;
						timer = 9.7f;
						break;
					} else if (isWeek) {
						if (Sounds.SoundEnabled) {
							CreateAudioSource ("hitSound", 60, 1f, Resources.Load<AudioClip> ("Sounds/metal_hit"), false, true, true);
						}
						tank.Damage (0);
						// Partial penetration: the shell loses depth equal to the armour and flies
						// on to later hits.
						characteristics.depth -= Mathf.RoundToInt (armour);
						// If this was the farthest hit, the full step is restored instead of
						// stopping at the hit point.
						if (hit.collider == hits [hits.Length - 1].collider) {
							newPos = lastPos + transform.forward * dist;
						}
					}
					else {
						if (Sounds.SoundEnabled) {
							CreateAudioSource ("hitSound", 60, 1f, Resources.Load<AudioClip> ("Sounds/impact"), false, true, true);
						}
						// Full penetration deals damage randomized between 75% and 125%.
						tank.Damage (Mathf.RoundToInt (characteristics.damage * Random.Range (0.75f,1.25f)));
						boom = true;
						timer = 9.7f;
						break;
					}
				}
			}
		}
		transform.position = newPos;
    	lastPos = newPos;
	}

	public AudioSource CreateAudioSource(string audioName, float minDistance, float volume, AudioClip audioClip, bool loop, bool playNow, bool destroyAfterFinished){
		GameObject newAudio=new GameObject (audioName);
		newAudio.transform.position=transform.position;
		newAudio.transform.rotation=transform.rotation;
		newAudio.transform.parent=null;

		newAudio.AddComponent<AudioSource>();
		newAudio.GetComponent<AudioSource> ().minDistance = minDistance;
		newAudio.GetComponent<AudioSource> ().volume=volume;
		newAudio.GetComponent<AudioSource> ().clip = audioClip;
		newAudio.GetComponent<AudioSource> ().loop = loop;
		newAudio.GetComponent<AudioSource> ().spatialBlend = 1;

		if (playNow) 
			newAudio.GetComponent<AudioSource> ().Play ();

		if (destroyAfterFinished) 
			Destroy(newAudio,audioClip.length);
		
		return newAudio.GetComponent<AudioSource>();
	}
}
