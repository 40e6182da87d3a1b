// Stand-in for Unity's UnityEngine (not Unity's code): time, log, input, screen, application, prefs, web.
// No device: the host sets the input and the screen; audio and rendering only hold state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class Time
	{
		/// <summary>
		/// Fixed at a thirtieth of a second here, while Unity measures it anew each frame.
		/// </summary>
		public static float deltaTime = 1f / 30f;
		public static float time;
	}

	public static class Debug
	{
		public static void Log(object m) { Console.WriteLine("log: " + m); }
		public static void LogWarning(object m) { Console.WriteLine("warning: " + m); }
		public static void LogError(object m) { Console.WriteLine("error: " + m); }
		public static void DrawLine(Vector3 a, Vector3 b) { }
		public static void DrawLine(Vector3 a, Vector3 b, Color c) { }
	}

	public static class Gizmos
	{
		public static Color color;
		public static void DrawLine(Vector3 a, Vector3 b) { }
	}

	public enum KeyCode
	{
		None, Backspace, Tab, Return, Escape, Space, A, D, W, S,
		UpArrow, DownArrow, LeftArrow, RightArrow, LeftShift, RightShift, LeftControl, RightControl,
		LeftAlt, RightAlt, LeftCommand, RightCommand, LeftApple = LeftCommand, RightApple = RightCommand
	}

	public struct Touch { }

	/// Input of the frame, set by the host between frames
	public static class Input
	{
		public static Vector3 mousePosition;
		static bool[] buttons = new bool[3], prevButtons = new bool[3];
		static HashSet<KeyCode> keys = new HashSet<KeyCode>(), prevKeys = new HashSet<KeyCode>();
		public static float Scroll;
		public static string inputString = string.Empty;
		/// The key of this frame with its modifiers, as Event.current carries it in OnGUI
		public static Event KeyEvent;
		public static int touchCount { get { return 0; } }

		public static void SetMouseButton(int b, bool down) { buttons[b] = down; }
		public static void SetKey(KeyCode k, bool down) { if (down) keys.Add(k); else keys.Remove(k); }

		internal static void BeginFrame() { }
		internal static void EndFrame()
		{
			Array.Copy(buttons, prevButtons, 3);
			prevKeys = new HashSet<KeyCode>(keys);
			inputString = string.Empty;
			Scroll = 0;
		}

		public static bool GetMouseButton(int b) { return buttons[b]; }
		public static bool GetMouseButtonDown(int b) { return buttons[b] && !prevButtons[b]; }
		public static bool GetMouseButtonUp(int b) { return !buttons[b] && prevButtons[b]; }
		public static bool GetKey(KeyCode k) { return keys.Contains(k); }
		public static bool GetKeyDown(KeyCode k) { return keys.Contains(k) && !prevKeys.Contains(k); }
		/// <summary>
		/// Any other axis name gives 0 here, while Unity reads the configured axis and throws for a
		/// name that is not set up.
		/// </summary>
		public static float GetAxis(string axis) { return axis == "Mouse ScrollWheel" ? Scroll : 0; }
	}

	public struct Resolution
	{
		public int width, height;
	}

	public static class Screen
	{
		public static int width = 1024, height = 768;
		public static bool fullScreen;
		public static Resolution[] resolutions = new Resolution[] { new Resolution { width = 1024, height = 768 } };
		/// <summary>
		/// The refresh rate is ignored and the new size takes effect at once, while Unity applies a
		/// resolution change when the current frame ends.
		/// </summary>
		public static void SetResolution(int w, int h, bool full, int refresh) { width = w; height = h; fullScreen = full; }
	}

	public static class Application
	{
		public static string dataPath = ".";
		public static bool isEditor { get { return false; } }
		public static void Quit() { Engine.Quit(); }
		public static void CancelQuit() { Engine.QuitCancelled = true; }
		/// <summary>
		/// Only prints the address, while Unity opens it in the browser.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("open url: " + url); }
		public static void LoadLevel(int i) { Engine.LoadLevel(i); }
		public static AsyncOperation LoadLevelAdditiveAsync(int i) { return Engine.LoadAdditive(i); }
	}

	/// Preferences kept in the file PlayerPrefs.txt of the working directory
	public static class PlayerPrefs
	{
		public static string File = "PlayerPrefs.txt";
		static Dictionary<string, string> prefs;

		static Dictionary<string, string> Prefs
		{
			get
			{
				if (prefs != null) return prefs;
				prefs = new Dictionary<string, string>();
				if (System.IO.File.Exists(File))
					foreach (string line in System.IO.File.ReadAllLines(File))
					{
						int i = line.IndexOf('=');
						if (i > 0) prefs[line.Substring(0, i)] = line.Substring(i + 1);
					}
				return prefs;
			}
		}

		static void Write()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> p in Prefs) lines.Add(p.Key + "=" + p.Value);
			System.IO.File.WriteAllLines(File, lines);
		}

		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int def) { string v; int r; return Prefs.TryGetValue(key, out v) && int.TryParse(v, out r) ? r : def; }
		/// <summary>
		/// Rewrites the whole file on every set, while Unity keeps changes until PlayerPrefs.Save
		/// is called or the application quits.
		/// </summary>
		public static void SetInt(string key, int value) { Prefs[key] = value.ToString(); Write(); }
		public static void DeleteAll() { Prefs.Clear(); Write(); }
	}

	/// Web request through HttpClient (HTTP_PROXY applies); a failure gives an empty text
	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		Task<string> task;
		public WWW(string url)
		{
			task = client.GetStringAsync(url);
		}
		/// waits for the answer (at most the client's timeout): the host's frames run faster than real time
		public bool isDone { get { try { task.Wait(); } catch (AggregateException) { } return true; } }
		public string text { get { return task.IsCompletedSuccessfully ? task.Result : string.Empty; } }
		public void Dispose() { }
	}

	public class Resources
	{
		/// <summary>
		/// Unloads nothing and returns an operation that has already finished.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
	}

	public static class QualitySettings
	{
		public static AnisotropicFiltering anisotropicFiltering;
	}
	public enum AnisotropicFiltering { Disable, Enable, ForceEnable }

	public static class StaticBatchingUtility
	{
		public static void Combine(GameObject[] objects, GameObject root) { }
	}

	public static class AudioListener
	{
		public static float volume = 1;
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public float volume = 1;
		public bool playOnAwake;
		public void Play() { }
		public void Stop() { }
		public void Pause() { }
		public void PlayOneShot(AudioClip c) { }
		public void PlayOneShot(AudioClip c, float volume) { }
	}

	public class Texture : Object
	{
		public int width, height;
	}
	public class Texture2D : Texture
	{
		public Texture2D(int w, int h) { width = w; height = h; }
	}
	public class Font : Object { }

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Material() { }
		public void SetTextureScale(string prop, Vector2 scale) { }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
	}
	public class MeshRenderer : Renderer { }

	public class TextMesh : Component
	{
		public string text = string.Empty;
	}

	public class GUIElement : Behaviour { }
	public class GUIText : GUIElement { }
}
