// Stand-in for the Unity engine's objects and components: a flat scene of GameObjects, each with
// a Transform and its components. Only what the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;

		public virtual string name { get; set; }

		public static implicit operator bool(Object o)
		{
			return (object)o != null && !o.destroyed;
		}

		/// <summary>
		/// Destroy takes effect at once here, whereas Unity destroys the object at the end of the
		/// current frame.
		/// </summary>
		public static void Destroy(Object o)
		{
			var go = o as GameObject;
			if (go == null)
			{
				var c = (Component)o;
				c.gameObject.components.Remove(c);
				c.destroyed = true;
				return;
			}
			go.transform.parent = null;
			foreach (var each in go.Tree())
			{
				each.destroyed = true;
				each.components.ForEach(c => c.destroyed = true);
				GameObject.all.Remove(each);
			}
		}

		/// <summary>A copy of the tree at the root of the scene; its active scripts are awakened.</summary>
		public static GameObject Instantiate(GameObject original)
		{
			var copy = original.Copy(null);
			copy.Awake();
			return copy;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return FindObjectsOfType<T>().FirstOrDefault();
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
		}
	}

	public class GameObject : Object
	{
		internal static readonly List<GameObject> all = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();

		public bool activeSelf { get; private set; }
		public Transform transform { get; private set; }

		public GameObject(string name)
		{
			this.name = name;
			activeSelf = true;
			transform = AddComponent<Transform>();
			all.Add(this);
		}

		public bool activeInHierarchy
		{
			get { return activeSelf && (!transform.parent || transform.parent.gameObject.activeInHierarchy); }
		}

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

		public static GameObject Find(string name)
		{
			return all.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}

		/// <summary>
		/// Activating here calls no Awake or OnEnable, whereas Unity runs them when an object
		/// becomes active.
		/// </summary>
		public void SetActive(bool value)
		{
			activeSelf = value;
		}

		public T AddComponent<T>() where T : Component
		{
			var c = Attach(Activator.CreateInstance<T>());
			if (transform && activeInHierarchy) (c as MonoBehaviour)?.Call("Awake");
			return c;
		}

		private T Attach<T>(T c) where T : Component
		{
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public T GetComponent<T>()
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return Tree().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
		}

		internal IEnumerable<GameObject> Tree()
		{
			return new[] { this }.Concat(transform.children.ToList().SelectMany(t => t.gameObject.Tree()));
		}

		internal GameObject Copy(Transform parent)
		{
			var copy = new GameObject(name) { activeSelf = activeSelf };
			copy.transform.parent = parent;
			foreach (var c in components)
			{
				var target = c is Transform ? copy.transform : copy.Attach((Component)Activator.CreateInstance(c.GetType()));
				// Only public fields are copied, and references still point into the original
				// tree. Unity also copies serialized private fields and remaps references inside
				// the copied hierarchy to the copies.
				foreach (var f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) f.SetValue(target, f.GetValue(c));
			}
			foreach (Transform child in transform) child.gameObject.Copy(copy.transform);
			return copy;
		}

		internal void Awake()
		{
			foreach (var g in Tree().Where(g => g.activeInHierarchy).ToList())
				foreach (var m in g.components.OfType<MonoBehaviour>().ToList()) m.Call("Awake");
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		private Transform parentTransform;

		public Vector3 localPosition;
		public Vector3 eulerAngles;

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				if (parentTransform) parentTransform.children.Remove(this);
				parentTransform = value;
				if (value) value.children.Add(this);
			}
		}

		public Vector3 position
		{
			// Position here only adds local offsets and ignores the parents' rotation and scale,
			// which Unity applies.
			get { return parent ? parent.position + localPosition : localPosition; }
			set { localPosition = parent ? value - parent.position : value; }
		}

		public void Rotate(Vector3 euler)
		{
			eulerAngles = eulerAngles + euler;
		}

		public void LookAt(Vector3 target)
		{
			var d = target - position;
			var pitch = -Math.Atan2(d.y, Math.Sqrt(d.x * d.x + d.z * d.z));
			eulerAngles = new Vector3((float)(pitch * 180 / Math.PI), (float)(Math.Atan2(d.x, d.z) * 180 / Math.PI), 0);
		}

		public IEnumerator GetEnumerator()
		{
			return children.ToList().GetEnumerator();
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		internal void Call(string method)
		{
			GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(this, null);
		}

		public void StartCoroutine(IEnumerator routine)
		{
			Engine.StartCoroutine(this, routine);
		}
	}
}
