// Stand-in for the Unity engine's physics, navigation and camera (UnityEngine): rays against
// oriented boxes, bodies moved by their velocity, overlap messages, straight paths, projection.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool isTrigger;

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					var rb = t.GetComponent<Rigidbody>();
					if (rb != null) return rb;
				}
				return null;
			}
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		// Slab test in the box's own space; a ray that starts inside does not hit it.
		internal bool Raycast(Ray ray, float maxDistance, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Vector3 o = transform.InverseTransformPoint(ray.origin) - center;
			Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - center - o;
			float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, hs = { size.x / 2, size.y / 2, size.z / 2 };
			float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
			Vector3 normal = Vector3.zero;
			for (int i = 0; i < 3; i++)
			{
				if (Mathf.Abs(ds[i]) < 1e-7f)
				{
					if (os[i] < -hs[i] || os[i] > hs[i]) return false;
					continue;
				}
				float t1 = (-hs[i] - os[i]) / ds[i], t2 = (hs[i] - os[i]) / ds[i];
				if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
				if (t1 > enter)
				{
					enter = t1;
					float[] n = { 0, 0, 0 };
					n[i] = -Mathf.Sign(ds[i]);
					normal = new Vector3(n[0], n[1], n[2]);
				}
				if (t2 < exit) exit = t2;
			}
			if (enter > exit || enter < 0 || enter > maxDistance) return false;
			hit = new RaycastHit { collider = this, distance = enter, point = ray.origin + ray.direction * enter, normal = transform.rotation * normal };
			return true;
		}

		internal void Bounds(out Vector3 min, out Vector3 max)
		{
			min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
			max = -min;
			for (int i = 0; i < 8; i++)
			{
				Vector3 p = transform.TransformPoint(center + Vector3.Scale(size / 2, new Vector3((i & 1) * 2 - 1, (i & 2) - 1, (i & 4) / 2 - 1)));
				min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), Mathf.Min(min.z, p.z));
				max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), Mathf.Max(max.z, p.z));
			}
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		/// <summary>Radians per second.</summary>
		public Vector3 angularVelocity;
		public float mass = 1f;
	}

	public class Collision
	{
		public Vector3 impulse;
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Vector2 textureCoord;
	}

	public static class Physics
	{
		static HashSet<KeyValuePair<BoxCollider, BoxCollider>> touching = new HashSet<KeyValuePair<BoxCollider, BoxCollider>>();

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
		{
			return RaycastAll(new Ray(origin, direction), maxDistance, layerMask);
		}

		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
		{
			var hits = new List<RaycastHit>();
			RaycastHit hit;
			foreach (var box in Boxes())
				if ((layerMask & 1 << box.gameObject.layer) != 0 && box.Raycast(ray, maxDistance, out hit)) hits.Add(hit);
			return hits.ToArray();
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit { distance = float.MaxValue };
			foreach (var hit in RaycastAll(ray, maxDistance, layerMask))
				if (hit.distance < hitInfo.distance) hitInfo = hit;
			return hitInfo.collider != null;
		}

		static List<BoxCollider> Boxes()
		{
			var boxes = new List<BoxCollider>();
			foreach (var go in Engine.Live())
				foreach (var c in go.components)
					if (c is BoxCollider) boxes.Add((BoxCollider)c);
			return boxes;
		}

		// Moves the bodies, then tells colliders that have just begun to overlap.
		internal static void Step(float dt)
		{
			foreach (var rb in Object.FindObjectsOfType<Rigidbody>())
			{
				// Bodies move by velocity alone, with no gravity or drag and no push-back from
				// contacts, unlike Unity's Rigidbody.
				rb.transform.position = rb.transform.position + rb.velocity * dt;
				// Only the y part of angularVelocity turns the body here; Unity applies all three
				// axes.
				rb.transform.rotation = Quaternion.Euler(0, rb.angularVelocity.y * dt * Mathf.Rad2Deg, 0) * rb.transform.rotation;
			}
			var boxes = Boxes();
			var mins = new Vector3[boxes.Count];
			var maxs = new Vector3[boxes.Count];
			for (int i = 0; i < boxes.Count; i++) boxes[i].Bounds(out mins[i], out maxs[i]);
			var now = new HashSet<KeyValuePair<BoxCollider, BoxCollider>>();
			for (int i = 0; i < boxes.Count; i++)
				for (int j = i + 1; j < boxes.Count; j++)
				{
					BoxCollider a = boxes[i], b = boxes[j];
					Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
					// Overlap is judged from world-space bounding boxes of the rotated boxes, not
					// from the exact box shapes as in Unity.
					if (ra == rb || mins[i].x >= maxs[j].x || mins[j].x >= maxs[i].x || mins[i].y >= maxs[j].y
						|| mins[j].y >= maxs[i].y || mins[i].z >= maxs[j].z || mins[j].z >= maxs[i].z) continue;
					var pair = new KeyValuePair<BoxCollider, BoxCollider>(a, b);
					now.Add(pair);
					if (touching.Contains(pair)) continue;
					if (a.isTrigger || b.isTrigger)
					{
						// Only the trigger's own object gets OnTriggerEnter here, while Unity also
						// sends it to the other collider's object. Pairs that stop touching get no
						// exit message in this stub.
						if (a.isTrigger) Engine.Send(a.gameObject, "OnTriggerEnter", b);
						if (b.isTrigger) Engine.Send(b.gameObject, "OnTriggerEnter", a);
						continue;
					}
					Vector3 va = ra != null ? ra.velocity : Vector3.zero, vb = rb != null ? rb.velocity : Vector3.zero;
					float mass = ra == null ? rb.mass : rb == null ? ra.mass : Mathf.Min(ra.mass, rb.mass);
					// This impulse is relative velocity times the smaller mass, not the contact
					// impulse Unity solves for.
					var collision = new Collision { impulse = (va - vb) * mass };
					Engine.Send(a.gameObject, "OnCollisionEnter", collision);
					Engine.Send(b.gameObject, "OnCollisionEnter", collision);
				}
			touching = now;
		}
	}

	public static class NavMesh
	{
		// No baked mesh: the path is the straight line.
		public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
		{
			path.corners = new[] { sourcePosition, targetPosition };
			return true;
		}
	}

	public class NavMeshPath
	{
		public Vector3[] corners = new Vector3[0];

		public void ClearCorners() { corners = new Vector3[0]; }
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;

		float Focal { get { return Screen.height / 2f / (float)System.Math.Tan(fieldOfView * Mathf.Deg2Rad / 2); } }

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 p = transform.InverseTransformPoint(position);
			float z = Mathf.Abs(p.z) < 1e-5f ? 1e-5f : p.z;
			return new Vector3(Screen.width / 2f + p.x / z * Focal, Screen.height / 2f + p.y / z * Focal, p.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 local = new Vector3((position.x - Screen.width / 2f) / Focal, (position.y - Screen.height / 2f) / Focal, 1);
			return new Ray(transform.position, transform.rotation * local);
		}
	}
}
