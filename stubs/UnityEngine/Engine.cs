// Stand-in for the Unity engine's frame loop: Start, Update, coroutines and a plain physics step
// (gravity and the ground plane y = 0) each frame of a fixed 0.02 s.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Engine
	{
		private class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator body;
			public float resumeAt;

			public bool Step()
			{
				if (!owner) return false;
				if (Time.time < resumeAt) return true;
				var www = body.Current as WWW;
				// A yielded WWW blocks the whole frame loop here until the request ends, whereas
				// Unity keeps running frames and resumes the coroutine later.
				if (www != null) www.Wait();
				if (!body.MoveNext()) return false;
				var wait = body.Current as WaitForSeconds;
				if (wait != null) resumeAt = Time.time + wait.seconds;
				return true;
			}
		}

		private static readonly List<Routine> routines = new List<Routine>();

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
		{
			var routine = new Routine { owner = owner, body = body };
			if (routine.Step()) routines.Add(routine);
		}

		/// <summary>Destroys every object of the scene, as loading a new scene does.</summary>
		public static void Clear()
		{
			foreach (var g in GameObject.all.Where(g => !g.transform.parent).ToList()) Object.Destroy(g);
			routines.Clear();
		}

		public static void Run(float seconds)
		{
			for (var end = Time.time + seconds - Time.deltaTime / 2; Time.time < end;) Frame();
		}

		public static void Frame()
		{
			var scripts = Object.FindObjectsOfType<MonoBehaviour>().Where(m => m.enabled).ToList();
			foreach (var m in scripts.Where(m => !m.started))
			{
				m.started = true;
				m.Call("Start");
			}
			foreach (var m in scripts.Where(m => m && m.enabled && m.gameObject.activeInHierarchy)) m.Call("Update");
			foreach (var r in routines.ToList().Where(r => !r.Step())) routines.Remove(r);
			foreach (var body in Object.FindObjectsOfType<Rigidbody>())
			{
				if (body.Step())
					foreach (var m in body.gameObject.components.OfType<MonoBehaviour>().ToList()) m.Call("OnCollisionEnter");
			}
			Time.time += Time.deltaTime;
		}
	}

	public static class Time
	{
		/// <summary>
		/// Every frame here lasts exactly 0.02 s, whereas Unity's deltaTime is the measured time of
		/// the last frame.
		/// </summary>
		public static float deltaTime { get { return 0.02f; } }
		public static float time { get; internal set; }
	}

	public class WaitForSeconds
	{
		public readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public bool isKinematic;
		public float mass = 1f;
		private Vector3 force;
		private bool sleeping;

		public void AddForce(float x, float y, float z)
		{
			force = force + new Vector3(x, y, z);
		}

		public void Sleep()
		{
			sleeping = true;
			velocity = angularVelocity = Vector3.zero;
		}

		public void WakeUp()
		{
			sleeping = false;
		}

		public bool IsSleeping()
		{
			return sleeping;
		}

		/// <summary>One physics step; true when the body came down onto the ground.</summary>
		internal bool Step()
		{
			if (isKinematic || sleeping) return false;
			velocity = velocity + force * (Time.deltaTime / mass) + new Vector3(0, -9.81f * Time.deltaTime, 0);
			force = Vector3.zero;
			var from = transform.position;
			var to = from + velocity * Time.deltaTime;
			if (to.y < 0)
			{
				to.y = 0;
				velocity.y = 0;
			}
			transform.position = to;
			return from.y > 0 && to.y == 0;
		}
	}
}
