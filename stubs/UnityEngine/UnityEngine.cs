// A plain stand-in for the Unity engine: only the types and members that the scripts and the start call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name;

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			// MemberwiseClone copies the started flag, so a clone of a started behaviour never
			// gets Start, whereas Unity calls Start on each clone.
			GameObject copy = (GameObject)original.MemberwiseClone();
			copy.components = new();
			foreach (Component c in ((GameObject)original).components) copy.Add((Component)c.MemberwiseClone());
			copy.transform.position = position;
			Scene.objects.Add(copy);
			return copy;
		}

		/// <summary>
		/// The object is removed at once, whereas Unity destroys it at the end of the frame.
		/// </summary>
		public static void Destroy(Object obj) { Scene.objects.Remove((GameObject)obj); }
	}

	public class GameObject : Object {
		internal List<Component> components = new();
		/// <summary>
		/// A new GameObject is not put in Scene.objects here, so it gets no messages until it is
		/// added, unlike in Unity, where it joins the scene.
		/// </summary>
		public GameObject(string name) { this.name = name; Add(new Transform()); }
		public GameObject gameObject => this;
		public Transform transform => GetComponent<Transform>();
		public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
		public Component GetComponent(string typeName) => components.Find(c => c.GetType().Name == typeName);
		public T AddComponent<T>() where T : Component, new() {
			T c = new T();
			Add(c);
			return c;
		}
		internal void Add(Component c) {
			c.gameObject = this;
			components.Add(c);
			(c as MonoBehaviour)?.Send("Awake");
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public Camera camera => GetComponent<Camera>();
		public Renderer renderer => GetComponent<Renderer>();
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
		public Component GetComponent(string typeName) => gameObject.GetComponent(typeName);
	}

	public class MonoBehaviour : Component {
		internal bool started;
		/// <summary>
		/// Only non-public methods are found, so a public Update is never called; Unity calls these
		/// messages whatever their access.
		/// </summary>
		internal void Send(string message) =>
			GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.NonPublic)?.Invoke(this, null);
	}

	public class Transform : Component {
		/// <summary>
		/// localScale starts at zero here, not at one as in Unity.
		/// </summary>
		public Vector3 position, localScale;
	}

	public class Camera : Component {
		public float orthographicSize;
		public static Camera mainCamera => Scene.objects.Select(o => o.GetComponent<Camera>()).First(c => c != null);

		// Looking down: screen right is world +x, up is +z, the point's z its depth.
		public Vector3 ScreenToWorldPoint(Vector3 p) {
			float unit = 2 * orthographicSize / Screen.height;
			Vector3 at = transform.position;
			return new Vector3(at.x + (p.x - Screen.width / 2f) * unit, at.y - p.z, at.z + (p.y - Screen.height / 2f) * unit);
		}
	}

	public class Renderer : Component {
		public Material material;
	}

	public class LineRenderer : Renderer {
		public Vector3[] positions = new Vector3[2];
		public void SetPosition(int index, Vector3 point) { positions[index] = point; }
	}

	// A value, so that each copy of a Renderer has its own.
	public struct Material {
		public Color color;
	}

	public record struct Vector3(float x, float y, float z) {
		public static Vector3 zero => default;
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
	}

	public struct Quaternion {
		public static Quaternion identity => default;
	}

	public record struct Color(float r, float g, float b, float a);

	public record struct Rect(float x, float y, float width, float height);

	public static class Mathf {
		public static float Sqrt(float f) => MathF.Sqrt(f);
		public static float Pow(float f, float p) => MathF.Pow(f, p);
		public static int RoundToInt(float f) => (int)MathF.Round(f);
		public static float Log10(float f) => MathF.Log10(f);
		public static float Sin(float f) => MathF.Sin(f);
		public static float Cos(float f) => MathF.Cos(f);
	}

	public static class Random {
		static System.Random random = new();
		public static float value => (float)random.NextDouble();
	}

	public static class Screen {
		/// <summary>
		/// These sizes are fixed, whereas Unity reports the real window.
		/// </summary>
		public const int width = 800, height = 600;
	}

	public static class Application {
		public static int targetFrameRate;
	}

	public enum KeyCode { LeftShift, LeftControl }

	// Set by the host; a press, a release or a wheel turn lasts one frame.
	public static class Input {
		public static Vector3 mousePosition;
		public static HashSet<int> held = new(), pressed = new(), released = new();
		public static HashSet<KeyCode> keys = new();
		public static float wheel;
		public static bool GetMouseButton(int button) => held.Contains(button);
		public static bool GetMouseButtonDown(int button) => pressed.Contains(button);
		public static bool GetMouseButtonUp(int button) => released.Contains(button);
		public static bool GetKey(KeyCode key) => keys.Contains(key);
		public static float GetAxis(string axis) => axis == "Mouse ScrollWheel" ? wheel : 0;
	}

	// Rects in pixels from the top-left; the first control under the mouse in a frame takes it.
	public static class GUI {
		public static List<string> shown = new();
		internal static bool taken;

		static bool Takes(Rect r) {
			float x = Input.mousePosition.x, y = Screen.height - Input.mousePosition.y;
			if (taken || x < r.x || x > r.x + r.width || y < r.y || y > r.y + r.height) return false;
			return taken = true;
		}

		public static bool Button(Rect r, string text) {
			shown.Add("[" + text + "]");
			return Takes(r) && Input.released.Contains(0);
		}

		public static bool Toggle(Rect r, bool value, string text) {
			value ^= Takes(r) && Input.released.Contains(0);
			shown.Add(text.Trim() + ": " + (value ? "on" : "off"));
			return value;
		}

		public static float HorizontalSlider(Rect r, float value, float left, float right) {
			if (Takes(r) && Input.held.Contains(0)) value = left + (right - left) * (Input.mousePosition.x - r.x) / r.width;
			shown.Add("dt slider: " + value);
			return value;
		}

		public static void Box(Rect r, string text) { shown.Add(text); }
	}

	// A frame: a left press's OnMouseDown, Start, Update, OnGUI; then the input is spent.
	public static class Scene {
		public static List<GameObject> objects = new();

		static void SendAll(string message) {
			foreach (GameObject o in objects.ToArray())
				if (objects.Contains(o))
					foreach (MonoBehaviour b in o.components.OfType<MonoBehaviour>()) {
						if (!b.started) b.Send("Start");
						b.started = true;
						b.Send(message);
					}
		}

		public static void Frame() {
			if (Input.pressed.Contains(0)) {
				Vector3 p = Camera.mainCamera.ScreenToWorldPoint(Input.mousePosition);
				GameObject hit = objects.LastOrDefault(o => {
					Transform t = o.transform;
					float dx = t.position.x - p.x, dz = t.position.z - p.z;
					return dx * dx + dz * dz < t.localScale.x * t.localScale.x / 4;
				});
				hit?.components.OfType<MonoBehaviour>().ToList().ForEach(b => b.Send("OnMouseDown"));
			}
			SendAll("Update");
			GUI.shown.Clear();
			GUI.taken = false;
			SendAll("OnGUI");
			Input.pressed.Clear();
			Input.released.Clear();
			Input.wheel = 0;
		}
	}
}
