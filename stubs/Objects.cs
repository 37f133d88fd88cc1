// Stand-in for the Unity engine's object model (UnityEngine): objects, game objects, components,
// transforms and the attributes the scripts carry. Engine.cs runs the messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string m_Name;

		public virtual string name { get { return m_Name; } set { m_Name = value; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b) { return IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static void Destroy(Object obj, float t = 0f) { Engine.Destroy(obj, t); }

		/// <summary>
		/// A Component passed here throws on the cast in this stub, whereas Unity keeps the
		/// component's GameObject.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
			((GameObject)target).transform.root.gameObject.keep = true;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var found = new List<T>();
			foreach (var go in Engine.Live())
				foreach (var c in go.components)
					if (c is T) found.Add((T)(Object)c);
			return found.ToArray();
		}

		/// <summary>
		/// Only a GameObject can be copied here: a Component throws on the cast, while Unity copies
		/// its GameObject and returns the matching component.
		/// </summary>
		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)(Object)Copy((GameObject)(Object)original);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			var go = (GameObject)Instantiate(original);
			go.transform.position = position;
			go.transform.rotation = rotation;
			return go;
		}

		// Copies the hierarchy, then points references that lie inside it at the copies.
		static GameObject Copy(GameObject original)
		{
			var map = new Dictionary<Object, Object>();
			var copy = CopyTree(original, map);
			foreach (var o in map.Values)
			{
				var c = o as Component;
				if (c == null) continue;
				for (Type t = c.GetType(); t.Assembly != typeof(Object).Assembly; t = t.BaseType)
					foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						f.SetValue(c, Remap(f.GetValue(c), map));
			}
			Engine.Wake(copy);
			return copy;
		}

		static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name) { layer = src.layer, active = src.active };
			go.components.Clear();
			map[src] = go;
			foreach (var c in src.components)
			{
				// MemberwiseClone copies every field, private and unserialized ones too, and
				// shares lists and arrays with the original; Unity copies only serialized state,
				// and serialized arrays get their own copies.
				var n = (Component)c.MemberwiseClone();
				n.gameObject = go;
				n.awoken = n.started = false;
				go.components.Add(n);
				Engine.Register(n);
				map[c] = n;
			}
			go.transform = go.GetComponent<Transform>();
			go.transform.children = new List<Transform>();
			go.transform.parentT = null;
			foreach (var child in src.transform.children)
			{
				var cg = CopyTree(child.gameObject, map);
				cg.transform.parentT = go.transform;
				go.transform.children.Add(cg.transform);
			}
			return go;
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			var o = value as Object;
			return !ReferenceEquals(o, null) && map.ContainsKey(o) ? map[o] : value;
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool active = true, keep, asset;

		public int layer;
		public Transform transform { get; internal set; }

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			Engine.objects.Add(this);
			transform = new Transform { gameObject = this };
			components.Add(transform);
		}

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		/// <summary>
		/// Deactivating only clears the flag in this stub; Unity sends OnDisable to enabled
		/// behaviours.
		/// </summary>
		public void SetActive(bool value)
		{
			active = value;
			if (value) Engine.Wake(this);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			foreach (RequireComponent r in typeof(T).GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.type) == null) GetType().GetMethod("AddComponent").MakeGenericMethod(r.type).Invoke(this, null);
			var c = new T();
			c.gameObject = this;
			if (c is Transform)
			{
				// A RectTransform takes the place of the plain Transform, as on a UI object.
				var t = (Transform)(Component)c;
				components[0] = t;
				transform = t;
				return c;
			}
			components.Add(c);
			Engine.Register(c);
			Engine.Wake(this);
			return c;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		internal Component GetComponent(Type type)
		{
			foreach (var c in components)
				if (type.IsInstanceOfType(c)) return c;
			return null;
		}
	}

	public class Component : Object
	{
		internal bool awoken, started;

		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		/// <summary>
		/// With no setter override here, setting a component's name changes only the component's
		/// own field; Unity renames the GameObject.
		/// </summary>
		public override string name { get { return gameObject.name; } }

		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
	}

	public class Behaviour : Component
	{
	}

	public class MonoBehaviour : Behaviour
	{
		public void StartCoroutine(IEnumerator routine)
		{
			if (routine.MoveNext()) Engine.coroutines.Add(new KeyValuePair<MonoBehaviour, IEnumerator>(this, routine));
		}
	}

	public class Transform : Component
	{
		internal Transform parentT;
		internal List<Transform> children = new List<Transform>();

		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return parentT; }
			set
			{
				Vector3 p = position;
				Quaternion r = rotation;
				if (parentT != null) parentT.children.Remove(this);
				parentT = value;
				if (value != null) value.children.Add(this);
				position = p;
				rotation = r;
			}
		}

		public Transform root { get { return parentT == null ? this : parentT.root; } }

		public Vector3 position
		{
			get { return parentT == null ? localPosition : parentT.TransformPoint(localPosition); }
			set { localPosition = parentT == null ? value : parentT.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentT == null ? localRotation : parentT.rotation * localRotation; }
			set { localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 lp = localPosition + localRotation * Vector3.Scale(localScale, p);
			return parentT == null ? lp : parentT.TransformPoint(lp);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 lp = Quaternion.Inverse(localRotation) * ((parentT == null ? p : parentT.InverseTransformPoint(p)) - localPosition);
			return new Vector3(lp.x / localScale.x, lp.y / localScale.y, lp.z / localScale.z);
		}

		public void LookAt(Vector3 worldPosition)
		{
			if (Vector3.Distance(worldPosition, position) > 1e-5f)
				rotation = Quaternion.LookRotation(worldPosition - position, Vector3.up);
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition;
		public Vector2 sizeDelta;

		public Rect rect { get { return new Rect { width = sizeDelta.x, height = sizeDelta.y }; } }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public class RequireComponent : Attribute
	{
		public Type type;

		public RequireComponent(Type type) { this.type = type; }
	}
}
