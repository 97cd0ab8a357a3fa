// Stand-in for the Unity engine's device side: time, input, screen, camera, renderer, particles,
// resources, logging and the application's data folder. The host sets the input.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public enum KeyCode
	{
		Escape = 27,
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled,
	}

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	// The mouse stands for the finger; there is no touch screen, so touchCount stays 0.
	public static class Input
	{
		static Vector3 s_MousePosition;
		static bool s_Button;
		static bool s_ButtonDown;
		static readonly HashSet<KeyCode> s_KeysUp = new HashSet<KeyCode>();
		static readonly List<Touch> s_Touches = new List<Touch>();

		public static Vector3 mousePosition { get { return s_MousePosition; } }
		public static int touchCount { get { return s_Touches.Count; } }
		public static Touch GetTouch(int index) { return s_Touches[index]; }
		public static bool GetMouseButton(int button) { return button == 0 && s_Button; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && s_ButtonDown; }
		public static bool GetKeyUp(KeyCode key) { return s_KeysUp.Contains(key); }

		// The host's finger: down becomes an edge for the next frame when the button was up.
		public static void SetMouse(Vector3 position, bool held)
		{
			s_MousePosition = position;
			if (held && !s_Button) s_ButtonDown = true;
			s_Button = held;
		}

		// The host's key press: the key comes up in the next frame.
		public static void ReleaseKey(KeyCode key)
		{
			s_KeysUp.Add(key);
		}

		internal static void EndFrame()
		{
			s_ButtonDown = false;
			s_KeysUp.Clear();
		}

		internal static void Clear()
		{
			EndFrame();
			s_Button = false;
			s_MousePosition = Vector3.zero;
		}
	}

	public static class Screen
	{
		public static int width { get { return 480; } }
		public static int height { get { return 800; } }
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
		public float orthographicSize = 400;

		// The enabled camera tagged MainCamera on an active object.
		public static Camera mainCamera
		{
			get
			{
				foreach (var c in Object.FindObjectsOfType(typeof(Camera)))
				{
					var cam = (Camera)c;
					if (cam.enabled && cam.tag == "MainCamera") return cam;
				}
				return null;
			}
		}

		// Orthographic: screen pixels map to world units around the camera, looking along z.
		public Ray ScreenPointToRay(Vector3 position)
		{
			float unit = orthographicSize * 2 / Screen.height;
			Vector3 p = transform.position;
			var origin = new Vector3(p.x + (position.x - Screen.width / 2f) * unit, p.y + (position.y - Screen.height / 2f) * unit, p.z);
			return new Ray(origin, Vector3.forward);
		}
	}

	public class Renderer : Component
	{
		[SerializeField] bool m_Enabled = true;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
	}

	// Keeps the play state only; nothing is drawn.
	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public bool isPaused { get; private set; }
		public bool hasParticles { get; private set; }

		public void Play() { isPlaying = true; isPaused = false; hasParticles = true; }
		public void Pause() { if (isPlaying) { isPlaying = false; isPaused = true; } }
		public void Stop() { isPlaying = false; isPaused = false; }
		public void Clear() { hasParticles = false; }
	}

	public static class Resources
	{
		// No asset is loaded here, so only managed memory is released.
		public static void UnloadUnusedAssets()
		{
			GC.Collect();
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine(message); }
	}

	public enum SystemLanguage
	{
		English = 10,
	}

	public static class Application
	{
		// GAME_DATA_PATH moves the folder, so tests and runs keep their own saves.
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
				if (string.IsNullOrEmpty(path))
				{
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "enrocket");
				}
				return path;
			}
		}
	}
}
