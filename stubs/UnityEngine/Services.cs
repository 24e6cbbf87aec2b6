// Engine stand-in (UnityEngine): the static services (Application, Time, Input, Screen, Debug, Resources),
// WWW as a real HTTP GET, and the engine's small types and enums. Values the engine would read from a device
// are set by the driver (the start program or a test).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum KeyCode { None, Escape }
	public enum EventType { Repaint }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public static class Application
	{
		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		/// <summary>Setting: the folder of the save files (environment variable PERSISTENT_DATA_PATH by default).</summary>
		public static string persistentDataPath = DefaultDataPath();
		public static NetworkReachability internetReachability = NetworkReachability.NotReachable;
		public static string loadedLevelName { get; internal set; } = string.Empty;

		internal static string DefaultDataPath()
		{
			return Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") ?? Path.Combine(Path.GetTempPath(), "game-data");
		}

		public static void LoadLevel(string name) { Engine.LoadLevel(name); }
		public static void LoadLevelAsync(int index)
		{
			Engine.LoadLevel(index < Engine.LevelNames.Count ? Engine.LevelNames[index] : index.ToString());
		}
		public static void Quit()
		{
			Engine.QuitRequested = true;
			foreach (Object o in Object.FindObjectsOfType(typeof(MonoBehaviour)))
				Engine.Call((MonoBehaviour)o, "OnApplicationQuit");
		}
		public static void OpenURL(string url) { Engine.OpenedURL = url; }
	}

	public static class Time
	{
		static float s_levelTime;
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float fixedDeltaTime { get { return 0.02f; } }
		public static float timeScale = 1f;
		public static float realtimeSinceStartup { get; private set; }
		public static float timeSinceLevelLoad { get { return time - s_levelTime; } }
		public static int frameCount { get; private set; }

		internal static void Advance()
		{
			deltaTime = Engine.Step * timeScale;
			time += deltaTime;
			realtimeSinceStartup += Engine.Step;
			frameCount++;
		}
		internal static void LevelLoaded() { s_levelTime = time; }
		// As in one run of the engine, frameCount and realtimeSinceStartup go on.
		internal static void Reset() { time = deltaTime = s_levelTime = 0; timeScale = 1; }
	}

	public struct Touch
	{
		public TouchPhase phase;
		public Vector2 position, deltaPosition;
		public float deltaTime;
	}

	public static class Input
	{
		static bool[] s_buttons = new bool[3], s_previous = new bool[3], s_down = new bool[3], s_up = new bool[3], s_tapped = new bool[3];
		static HashSet<KeyCode> s_pressed = new HashSet<KeyCode>(), s_keysDown = new HashSet<KeyCode>();
		public static Vector3 mousePosition;
		public static Touch[] touches = new Touch[0];

		/// <summary>Driver: holds a mouse button down or lets it go; Down/Up show on the next frame.</summary>
		public static void SetMouseButton(int button, bool down) { s_buttons[button] = down; }
		/// <summary>Driver: a mouse button pressed and let go between two frames; Down and Up both show on the next frame.</summary>
		public static void TapMouseButton(int button) { s_tapped[button] = true; }
		/// <summary>Driver: a key pressed, seen by GetKeyDown on the next frame.</summary>
		public static void PressKey(KeyCode key) { s_pressed.Add(key); }

		public static bool GetMouseButton(int button) { return s_buttons[button]; }
		public static bool GetMouseButtonDown(int button) { return s_down[button]; }
		public static bool GetMouseButtonUp(int button) { return s_up[button]; }
		public static bool GetKeyDown(KeyCode key) { return s_keysDown.Contains(key); }

		internal static void BeginFrame()
		{
			for (int i = 0; i < 3; i++)
			{
				s_down[i] = s_buttons[i] && !s_previous[i] || s_tapped[i];
				s_up[i] = !s_buttons[i] && s_previous[i] || s_tapped[i];
				s_tapped[i] = false;
				s_previous[i] = s_buttons[i];
			}
			s_keysDown = s_pressed;
			s_pressed = new HashSet<KeyCode>();
		}
		internal static void Reset()
		{
			for (int i = 0; i < 3; i++) s_buttons[i] = s_previous[i] = s_down[i] = s_up[i] = s_tapped[i] = false;
			s_pressed.Clear(); s_keysDown.Clear();
			mousePosition = Vector3.zero;
			touches = new Touch[0];
		}
	}

	public static class Screen
	{
		public static int width = 960, height = 640;
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}

	public static class Resources
	{
		public static Object Load(string path)
		{
			Object o;
			return Engine.s_resources.TryGetValue(path, out o) ? o : null;
		}
	}

	public sealed class WaitForSeconds
	{
		internal float m_seconds;
		public WaitForSeconds(float seconds) { m_seconds = seconds; }
	}

	/// <summary>A real HTTP GET (HttpClient, so the standard proxy setting applies).</summary>
	public class WWW : IDisposable
	{
		internal static int s_pending;
		Task<byte[]> m_task;

		public WWW(string url)
		{
			System.Threading.Interlocked.Increment(ref s_pending);
			m_task = Task.Run(async () =>
			{
				using (HttpClient client = new HttpClient())
				{
					client.Timeout = TimeSpan.FromSeconds(20);
					HttpResponseMessage r = await client.GetAsync(url);
					r.EnsureSuccessStatusCode();
					return await r.Content.ReadAsByteArrayAsync();
				}
			});
			// Counted down once the task has completed, so isDone is true when Downloading turns false.
			m_task.ContinueWith(t => System.Threading.Interlocked.Decrement(ref s_pending));
		}

		public bool isDone { get { return m_task.IsCompleted; } }
		public string error
		{
			get
			{
				try { m_task.Wait(); return null; }
				catch (AggregateException e) { return e.InnerException.Message; }
			}
		}
		public byte[] bytes { get { return error == null ? m_task.Result : new byte[0]; } }
		public int size { get { return bytes.Length; } }
		public AssetBundle assetBundle { get { return new AssetBundle(); } }
		public void Dispose() { }
	}

	/// <summary>No bundle format is read here: a bundle holds nothing.</summary>
	public class AssetBundle
	{
		public Object Load(string name) { return null; }
		public void Unload(bool unloadAllLoadedObjects) { }
	}

	public class Event
	{
		public static Event current;
		public EventType type = EventType.Repaint;
	}

	public struct LayerMask
	{
		static readonly string[] s_layers = {
			"Default", "TransparentFX", "Ignore Raycast", "", "Water", "", "", "",
			"unit alien", "unit human", "base alien", "base human", "munition alien", "munition human", "bonus alien", "bonus human" };

		public static int NameToLayer(string name) { return Array.IndexOf(s_layers, name); }
		public static string LayerToName(int layer) { return layer >= 0 && layer < s_layers.Length ? s_layers[layer] : string.Empty; }
	}
}

// Imported by MenuShopPub.cs; none of its types is used.
namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser { }
}
