// Stand-in for the Unity engine's value types, settings and plain state-only components.
using System;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			return a + (b - a) * Mathf.Clamp01(t);
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0:0.00}, {1:0.00}, {2:0.00})", x, y, z);
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public static Color white { get { return new Color { r = 1, g = 1, b = 1, a = 1 }; } }
	}

	public static class Mathf
	{
		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Clamp01(float f) { return Math.Max(0f, Math.Min(1f, f)); }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
	}

	public enum SystemLanguage { English, Japanese }

	public enum LightShadows { None, Hard }

	public static class Application
	{
		public static SystemLanguage systemLanguage
		{
			// Every culture except Japanese reports English here, whereas Unity tells many
			// languages apart.
			get { return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ja" ? SystemLanguage.Japanese : SystemLanguage.English; }
		}

		/// <summary>The folder for saved data; UNITY_PERSISTENT_DATA_PATH points it elsewhere.</summary>
		public static string persistentDataPath
		{
			get
			{
				// Only this stub reads an environment variable here; Unity's path is fixed by
				// platform and product settings.
				var path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH")
					?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "UnityEngineStandIn");
				Directory.CreateDirectory(path);
				return path;
			}
		}
	}

	/// <summary>A plain HTTP GET; the frame loop waits for it when a coroutine yields it.</summary>
	public class WWW
	{
		private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		private readonly Task<string> request;

		public WWW(string url)
		{
			request = Get(url);
		}

		private static async Task<string> Get(string url)
		{
			var response = await client.GetAsync(url);
			response.EnsureSuccessStatusCode();
			return await response.Content.ReadAsStringAsync();
		}

		public bool isDone { get { return request.IsCompleted; } }
		public string text { get { return request.IsCompletedSuccessfully ? request.Result : string.Empty; } }
		public string error
		{
			get { return isDone && !request.IsCompletedSuccessfully ? request.Exception?.InnerException.Message ?? "Request timed out" : null; }
		}

		internal void Wait()
		{
			((IAsyncResult)request).AsyncWaitHandle.WaitOne();
		}
	}

	public interface ICanvasRaycastFilter
	{
		bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
	}

	/// <summary>
	/// RectTransform here is a plain class, whereas in Unity it is a component derived from
	/// Transform.
	/// </summary>
	public class RectTransform
	{
		public Vector2 sizeDelta;
	}

	public class Camera : Behaviour { }

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class SkinnedMeshRenderer : Component
	{
		public bool enabled = true;
	}

	public class Animator : Behaviour
	{
		public float speed = 1f;
	}

	public class Light : Behaviour
	{
		public LightShadows shadows;
	}

	public class Terrain : Behaviour
	{
		public float detailObjectDistance;
	}

	public class AudioSource : Behaviour
	{
		public float volume = 1f;
		public bool isPlaying;

		public void Play()
		{
			isPlaying = true;
		}
	}

	public class ParticleSystem : Component
	{
		public bool isPaused;

		public void Play()
		{
			isPaused = false;
		}

		public void Pause()
		{
			isPaused = true;
		}
	}
}
