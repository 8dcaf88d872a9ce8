// Stand-in for the Unity engine's services (a host program, not rebuilt): screen, time, log, keyboard,
// screenshots (a renderer: each is a blank placeholder image), player preferences kept in a file,
// the platform, and the serializer's rename attribute. Only the members the game's scripts call,
// plus what the host needs to press keys and point the data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get { return 720; } }
		public static int height { get { return 1280; } }
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}
	}

	public enum KeyCode
	{
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
	}

	public static class Input
	{
		internal static readonly HashSet<KeyCode> Pressed = new HashSet<KeyCode>();

		/// <summary>The host presses a key: GetKeyDown answers true for it during the next frame.</summary>
		public static void PressKey(KeyCode key)
		{
			Pressed.Add(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return Pressed.Contains(key);
		}
	}

	public static class ScreenCapture
	{
		// A 1 x 1 white PNG: nothing is rendered.
		private static readonly byte[] BlankImage = Convert.FromBase64String(
			"iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAAAAAA6fptVAAAACklEQVR4nGP4DwABAQEAsTj2FAAAAABJRU5ErkJggg==");

		public static void CaptureScreenshot(string filename)
		{
			File.WriteAllBytes(filename, BlankImage);
		}
	}

	public enum RuntimePlatform
	{
		Android,
		IPhonePlayer,
		WebGLPlayer
	}

	public static class Application
	{
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
		private static string _persistentDataPath = Path.Combine(AppContext.BaseDirectory, "PersistentData");

		/// <summary>The folder of the game's files: it exists whenever it is read, as Unity's does.</summary>
		public static string persistentDataPath
		{
			get { return Directory.CreateDirectory(_persistentDataPath).FullName; }
			set { _persistentDataPath = value; }
		}
	}

	/// <summary>Preferences kept in a file under Application.persistentDataPath, one "key\tvalue" a line.</summary>
	public static class PlayerPrefs
	{
		private static Dictionary<string, string> _values;
		private static string _loadedFrom;

		private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		private static Dictionary<string, string> Values
		{
			get
			{
				if (_loadedFrom != FilePath)
				{
					_loadedFrom = FilePath;
					_values = File.Exists(FilePath)
						? File.ReadAllLines(FilePath).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1])
						: new Dictionary<string, string>();
				}
				return _values;
			}
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static int GetInt(string key) { return HasKey(key) ? int.Parse(Values[key]) : 0; }
		public static string GetString(string key) { return HasKey(key) ? Values[key] : ""; }
		public static void SetInt(string key, int value) { Values[key] = value.ToString(); }
		public static void SetString(string key, string value) { Values[key] = value; }

		public static void DeleteAll()
		{
			Values.Clear();
			Save();
		}

		public static void Save()
		{
			File.WriteAllLines(FilePath, Values.Select(p => p.Key + "\t" + p.Value));
		}
	}
}

namespace UnityEngine.Serialization
{
	[AttributeUsage(AttributeTargets.Field)]
	public class FormerlySerializedAs : Attribute
	{
		public FormerlySerializedAs(string oldName)
		{
		}
	}
}
