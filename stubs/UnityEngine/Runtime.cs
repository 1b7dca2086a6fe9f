// Stand-in for the engine: time, random numbers, logging, platform, screen, input and layers.
using System;
using System.IO;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public static class Time
	{
		internal static double _time, _fixedTime;
		internal static bool _inFixed;

		public static float time => (float)_time;
		// Inside FixedUpdate and the physics step, deltaTime is the fixed step, as in the engine.
		public static float deltaTime => _inFixed ? fixedDeltaTime : smoothDeltaTime;
		public static float smoothDeltaTime => timeScale / 60;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1;

		internal static void Reset()
		{
			_time = _fixedTime = 0;
			_inFixed = false;
			fixedDeltaTime = 0.02f;
			timeScale = 1;
		}
	}

	// Xorshift128, so InitState(seed) replays the same sequence.
	public static class Random
	{
		static uint _x, _y, _z, _w;

		// A fixed first seed keeps runs repeatable.
		static Random()
		{
			InitState(0);
		}

		public static void InitState(int p_seed)
		{
			_x = (uint)p_seed;
			_y = _x * 1812433253 + 1;
			_z = _y * 1812433253 + 1;
			_w = _z * 1812433253 + 1;
		}

		static uint Next()
		{
			uint t = _x ^ (_x << 11);
			_x = _y;
			_y = _z;
			_z = _w;
			return _w = _w ^ (_w >> 19) ^ t ^ (t >> 8);
		}

		// max is excluded; Range(n, n) is n.
		public static int Range(int p_min, int p_max)
		{
			return p_max <= p_min ? p_min : p_min + (int)(Next() % (uint)(p_max - p_min));
		}

		// Both ends are included.
		public static float Range(float p_min, float p_max)
		{
			return p_min + (p_max - p_min) * ((Next() & 0x7FFFFF) / 8388607f);
		}
	}

	public static class Debug
	{
		public static void Log(object p_message)
		{
			Console.Out.WriteLine(p_message);
		}

		public static void LogWarning(object p_message)
		{
			Console.Out.WriteLine("Warning: " + p_message);
		}

		public static void LogError(object p_message)
		{
			Console.Out.WriteLine("Error: " + p_message);
		}

		public static void DrawLine(Vector3 p_start, Vector3 p_end, Color p_color)
		{
		}
	}

	public enum RuntimePlatform
	{
		OSXPlayer = 1,
		WindowsPlayer = 2,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13
	}

	public static class Application
	{
		// The engine's folder always exists.
		public static string persistentDataPath => Directory.CreateDirectory(StandInHost.PersistentDataPath).FullName;
		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
		public static int targetFrameRate { get; set; } = -1;
	}

	public static class Screen
	{
		// A phone held upright, as the game is played.
		public static int width => 1080;
		public static int height => 1920;
	}

	public static class SystemInfo
	{
		public static int graphicsShaderLevel => 50;
		public static bool supportsComputeShaders => true;
		public static bool supportsImageEffects => true;

		public static bool SupportsRenderTextureFormat(RenderTextureFormat p_format)
		{
			return true;
		}
	}

	public enum KeyCode
	{
		Space = 32,
		A = 97,
		E = 101,
		Z = 122
	}

	public static class Input
	{
		// True for the frame after the host pressed the key.
		public static bool GetKeyDown(KeyCode p_key)
		{
			return StandInHost._keys.Contains(p_key);
		}
	}

	// Layer names come from the project settings shipped next to the build output, like the engine's tag manager.
	public struct LayerMask
	{
		static string[] _layers;
		int _mask;

		public int value
		{
			get { return _mask; }
			set { _mask = value; }
		}

		public static implicit operator int(LayerMask p_mask) => p_mask._mask;
		public static implicit operator LayerMask(int p_mask) => new LayerMask { _mask = p_mask };

		static string[] Layers => _layers ??= JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "TagManager.json")))["layers"].ToObject<string[]>();

		public static int NameToLayer(string p_layerName)
		{
			return Array.IndexOf(Layers, p_layerName);
		}

		public static string LayerToName(int p_layer)
		{
			return p_layer >= 0 && p_layer < Layers.Length ? Layers[p_layer] : "";
		}

		public static int GetMask(params string[] p_layerNames)
		{
			int mask = 0;
			foreach (string name in p_layerNames)
				if (NameToLayer(name) >= 0)
					mask |= 1 << NameToLayer(name);
			return mask;
		}
	}
}
