// The start: builds the scene that Unity would load, then plays the host from commands on standard input.
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Each command's output is written as soon as it runs, and the loop ends when standard input is
/// closed.
/// </summary>
public static class Program {
	public static void Main() {
		Build();
		string line;
		while ((line = Console.ReadLine()) != null) Console.Write(Run(line));
	}

	/// <summary>
	/// Clears the static scene and input so that it can run again, once per test. The body is never
	/// added to Scene.objects, so only the camera and its starter get Update and OnGUI.
	/// </summary>
	public static starter Build() {
		Scene.objects.Clear();
		Input.held.Clear();
		Input.keys.Clear();
		GameObject body = new GameObject("body");
		body.AddComponent<Renderer>();
		body.AddComponent<bodycontroller>();
		GameObject cam = new GameObject("Main Camera");
		cam.transform.position = new Vector3(0, 20, 0);
		// With Screen.height 600 this gives one world unit per pixel: 2 * 300 / 600 = 1.
		cam.AddComponent<Camera>().orthographicSize = 300;
		cam.AddComponent<LineRenderer>();
		starter st = cam.AddComponent<starter>();
		st.body = body;
		Scene.objects.Add(cam);
		return st;
	}

	public static string Run(string line) {
		string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		try {
			switch (w.FirstOrDefault()) {
				case null: break;
				// These are pixels from the bottom-left corner; GUI flips y so that it measures
				// from the top.
				case "move": Input.mousePosition = new Vector3(float.Parse(w[1]), float.Parse(w[2]), 0); break;
				// The press lasts one Frame, which clears pressed, while held stays until up.
				case "down": Input.held.Add(int.Parse(w[1])); Input.pressed.Add(int.Parse(w[1])); break;
				case "up": Input.held.Remove(int.Parse(w[1])); Input.released.Add(int.Parse(w[1])); break;
				case "hold": Input.keys.Add(Enum.Parse<KeyCode>(w[1])); break;
				case "release": Input.keys.Remove(Enum.Parse<KeyCode>(w[1])); break;
				case "scroll": Input.wheel += float.Parse(w[1]); break;
				case "frames": for (int n = int.Parse(w[1]); n > 0; n--) Scene.Frame(); break;
				case "show": return Show();
				default: return "unknown command: " + line + "\n";
			}
		} catch (Exception e) when (e is FormatException or OverflowException or IndexOutOfRangeException or ArgumentException) {
			return "bad number or key: " + line + "\n";
		}
		return "";
	}

	static string Show() {
		Camera cam = Camera.mainCamera;
		Vector3[] ends = cam.GetComponent<LineRenderer>().positions;
		return string.Join("\n", GUI.shown) + "\ncamera " + V(cam.transform.position) + " size " + F(cam.orthographicSize)
			+ "\nline " + V(ends[0]) + " to " + V(ends[1]) + "\n"
			+ string.Concat(Scene.objects.Where(o => o.GetComponent<bodycontroller>() != null).Select(o => {
				Color c = o.GetComponent<Renderer>().material.color;
				Vector3 p = o.transform.position;
				return $"{o.name} x {F(p.x)} z {F(p.z)} size {F(o.transform.localScale.x)} colour {F(c.r)} {F(c.g)} {F(c.b)}\n";
			}));
	}

	static string F(float f) => f.ToString("0.##");
	static string V(Vector3 v) => F(v.x) + " " + F(v.y) + " " + F(v.z);
}
