// Stand-in for Unity's components and assets beside the object model: Camera, Physics with BoxCollider, Renderer,
// Material, Texture2D, ParticleSystem, AudioSource, WWW and PlayerPrefs (a JSON file).
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine {
	public class Collider : Component { public bool enabled = true; }
	public class BoxCollider : Collider { public Vector3 center, size = Vector3.one; }

	public class Renderer : Component {
		public bool enabled = true;
		public Material material;
		/// <summary>
		/// material and sharedMaterial are one field here, so a change through either reaches every
		/// renderer sharing that Material, while Unity's material getter first gives this renderer
		/// its own copy.
		/// </summary>
		public Material sharedMaterial { get => material; set => material = value; }
	}
	public class MeshRenderer : Renderer { }

	public class Material : Object {
		public Texture mainTexture;
		public Material() { }
		public Material(Material source) { name = source.name; mainTexture = source.mainTexture; }
	}

	public class Texture : Object {
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture {
		static readonly byte[] pngSignature = { 137, 80, 78, 71, 13, 10, 26, 10 };
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		// Takes the size from a PNG's IHDR chunk; anything else leaves the texture as it was.
		public bool LoadImage(byte[] data) {
			// Only PNG is recognised and no pixels are decoded, while Unity's LoadImage also reads
			// JPG, which gives false here.
			if (data == null || data.Length < 24 || !data.Take(8).SequenceEqual(pngSignature) || Encoding.ASCII.GetString(data, 12, 4) != "IHDR") return false;
			width = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(16));
			height = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(20));
			return true;
		}
	}

	public class ParticleSystem : Component {
		public bool isPlaying { get; private set; }
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
	}

	public class AudioSource : Behaviour {
		public float pitch = 1, volume = 1;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// isPlaying stays true until Stop is called, whereas Unity clears it when a non-looping
		/// clip ends; PlayDelayed also ignores its delay here.
		/// </summary>
		public void Play() => isPlaying = true;
		public void PlayDelayed(float delay) => isPlaying = true;
		public void Stop() => isPlaying = false;
	}

	// Orthographic, looking along +z from its position; orthographicSize is half the screen's height in world units.
	public class Camera : Behaviour {
		public float orthographicSize = 1;
		/// <summary>
		/// This flag is never read: rays and screen points are always worked out orthographically,
		/// looking along +z whatever the rotation, unlike Unity, which projects in perspective when
		/// it is false.
		/// </summary>
		public bool orthographic = true;
		float UnitsPerPixel => 2 * orthographicSize / Screen.height;
		public Ray ScreenPointToRay(Vector3 p) {
			var c = transform.position;
			return new Ray(new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z), Vector3.forward);
		}
		public Vector3 WorldToScreenPoint(Vector3 w) {
			var c = transform.position;
			return new Vector3((w.x - c.x) / UnitsPerPixel + Screen.width / 2f, (w.y - c.y) / UnitsPerPixel + Screen.height / 2f, w.z - c.z);
		}
	}

	public static class Physics {
		public static bool Raycast(Ray ray, out RaycastHit hit) => Raycast(ray, out hit, Mathf.Infinity);
		// The nearest active, enabled BoxCollider, as an axis-aligned box (rotation ignored).
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) {
			hit = default;
			bool found = false;
			foreach (var g in Host.all)
				if (!g.destroyed && g.activeInHierarchy)
					foreach (var c in g.components)
						if (c is BoxCollider box && box.enabled && Hit(ray, box, out float d) && d <= maxDistance && (!found || d < hit.distance)) {
							found = true;
							hit = new RaycastHit { collider = box, distance = d, point = ray.GetPoint(d) };
						}
			return found;
		}
		static bool Hit(Ray ray, BoxCollider box, out float enter) {
			var s = box.transform.lossyScale;
			var center = box.transform.position + Vector3.Scale(box.center, s);
			var half = Vector3.Scale(box.size, new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z))) / 2;
			float exit = float.PositiveInfinity;
			enter = float.NegativeInfinity;
			for (int i = 0; i < 3; i++) {
				float o = ray.origin[i], d = ray.direction[i], lo = center[i] - half[i], hi = center[i] + half[i];
				if (Mathf.Abs(d) < 1e-8f) {
					if (o < lo || o > hi) return false;
					continue;
				}
				float t1 = (lo - o) / d, t2 = (hi - o) / d;
				enter = Mathf.Max(enter, Mathf.Min(t1, t2));
				exit = Mathf.Min(exit, Mathf.Max(t1, t2));
			}
			return enter <= exit && enter >= 0;
		}
	}

	// Fetches in the background: http(s) by GET, anything else ("file://" or a path) from disk.
	public class WWW {
		static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		readonly Task task;
		public readonly string url;
		public string error { get; private set; }
		public byte[] bytes { get; private set; }
		public WWW(string url) { this.url = url; task = Task.Run(Fetch); }
		async Task Fetch() {
			try {
				if (url.StartsWith("http://") || url.StartsWith("https://")) {
					using var response = await http.GetAsync(url);
					bytes = await response.Content.ReadAsByteArrayAsync();
					if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
				} else bytes = File.ReadAllBytes(url.StartsWith("file://") ? new Uri(url).LocalPath : url);
			} catch (Exception e) { error = e.Message; }
		}
		public bool isDone => task.IsCompleted;
		internal bool WaitDone() { task.Wait(); return true; }
		public string text => bytes == null ? "" : Encoding.UTF8.GetString(bytes);
		public Texture2D texture {
			get {
				var t = new Texture2D(8, 8);
				if (bytes != null) t.LoadImage(bytes);
				return t;
			}
		}
	}

	// Kept in the JSON file at Host.prefsPath, read on first use (or when the path changed) and written on every change.
	public static class PlayerPrefs {
		class Store {
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}
		static Store store;
		static string loadedPath;
		static Store S {
			get {
				if (store == null || loadedPath != Host.prefsPath) {
					loadedPath = Host.prefsPath;
					store = File.Exists(loadedPath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(loadedPath)) : new Store();
				}
				return store;
			}
		}
		public static int GetInt(string key, int defaultValue = 0) => S.ints.TryGetValue(key, out var v) ? v : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0) => S.floats.TryGetValue(key, out var v) ? v : defaultValue;
		public static string GetString(string key, string defaultValue = "") => S.strings.TryGetValue(key, out var v) ? v : defaultValue;
		public static void SetInt(string key, int value) { Remove(key); S.ints[key] = value; Save(); }
		public static void SetFloat(string key, float value) { Remove(key); S.floats[key] = value; Save(); }
		public static void SetString(string key, string value) { Remove(key); S.strings[key] = value; Save(); }
		public static bool HasKey(string key) => S.ints.ContainsKey(key) || S.floats.ContainsKey(key) || S.strings.ContainsKey(key);
		public static void DeleteKey(string key) { Remove(key); Save(); }
		public static void DeleteAll() { loadedPath = Host.prefsPath; store = new Store(); Save(); }
		public static void Save() { var s = S; File.WriteAllText(loadedPath, JsonSerializer.Serialize(s)); }
		static void Remove(string key) { S.ints.Remove(key); S.floats.Remove(key); S.strings.Remove(key); }
	}
}
