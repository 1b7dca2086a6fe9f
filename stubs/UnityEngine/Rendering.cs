// Stand-in for the engine: cameras, textures, materials, meshes and renderers keep what scripts set and draw nothing.
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	public enum CameraClearFlags
	{
		Skybox = 1,
		SolidColor = 2
	}

	[System.Flags]
	public enum DepthTextureMode
	{
		None = 0,
		Depth = 1
	}

	public enum TextureFormat
	{
		RGB24 = 3
	}

	public enum RenderTextureFormat
	{
		ARGB32 = 0,
		Depth = 1,
		ARGBHalf = 2
	}

	public enum FilterMode
	{
		Point,
		Bilinear
	}

	public sealed class Camera : Behaviour
	{
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public int cullingMask { get; set; } = -1;
		public DepthTextureMode depthTextureMode { get; set; }
		public float orthographicSize { get; set; } = 5;
		public RenderTexture targetTexture { get; set; }

		public static Camera main
		{
			get
			{
				foreach (GameObject go in StandInHost.SceneObjects)
				{
					Camera camera = go.activeInHierarchy && go.tag == "MainCamera" ? go.GetComponent<Camera>() : null;
					if (camera != null && camera.enabled)
						return camera;
				}
				return null;
			}
		}

		public static Camera[] allCameras
		{
			get
			{
				List<Camera> cameras = new List<Camera>();
				foreach (GameObject go in StandInHost.SceneObjects)
				{
					Camera camera = go.activeInHierarchy ? go.GetComponent<Camera>() : null;
					if (camera != null && camera.enabled)
						cameras.Add(camera);
				}
				return cameras.ToArray();
			}
		}

		public void Render()
		{
		}

		// An orthographic camera looking down z, as the game's cameras are.
		public Vector3 WorldToScreenPoint(Vector3 p_position)
		{
			Vector3 cameraPosition = transform.position;
			// Camera rotation, projection mode and viewport are ignored here, unlike Unity. With
			// the fixed 1080 by 1920 screen and an orthographicSize of 5, halfWidth is 5 × 1080 /
			// 1920 = 2.8125, so a point at the camera's own x and y lands at (540, 960).
			float halfWidth = orthographicSize * Screen.width / Screen.height;
			return new Vector3(((p_position.x - cameraPosition.x) / halfWidth + 1) * 0.5f * Screen.width,
				((p_position.y - cameraPosition.y) / orthographicSize + 1) * 0.5f * Screen.height, p_position.z - cameraPosition.z);
		}
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
	}

	public sealed class Texture2D : Texture
	{
		public Texture2D()
		{
		}

		public Texture2D(int p_width, int p_height, TextureFormat p_format, bool p_mipChain)
		{
			width = p_width;
			height = p_height;
		}

		// Nothing is rendered, so there is nothing to read and the pixels stay black.
		public void ReadPixels(Rect p_source, int p_destX, int p_destY)
		{
		}

		public void Apply()
		{
		}

		/// <summary>
		/// The result is a well-formed PNG of width by height 8-bit RGB pixels that are all black,
		/// whatever was set on the texture; Unity encodes the texture's actual pixels.
		/// </summary>
		public byte[] EncodeToPNG()
		{
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });

			byte[] header = new byte[13];
			BinaryPrimitives.WriteInt32BigEndian(header, width);
			BinaryPrimitives.WriteInt32BigEndian(new System.Span<byte>(header, 4, 4), height);
			header[8] = 8; // bits per channel
			header[9] = 2; // RGB
			Chunk(png, "IHDR", header);

			// Each row is a filter byte (0, none) and its RGB bytes.
			MemoryStream data = new MemoryStream();
			using (ZLibStream zlib = new ZLibStream(data, CompressionLevel.Optimal, true))
				zlib.Write(new byte[(width * 3 + 1) * height]);
			Chunk(png, "IDAT", data.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		private static void Chunk(MemoryStream p_png, string p_type, byte[] p_data)
		{
			byte[] body = new byte[4 + p_data.Length];
			Encoding.ASCII.GetBytes(p_type).CopyTo(body, 0);
			p_data.CopyTo(body, 4);

			uint crc = 0xFFFFFFFF;
			foreach (byte b in body)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++)
					crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}

			byte[] number = new byte[4];
			BinaryPrimitives.WriteInt32BigEndian(number, p_data.Length);
			p_png.Write(number);
			p_png.Write(body);
			BinaryPrimitives.WriteUInt32BigEndian(number, ~crc);
			p_png.Write(number);
		}
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active { get; set; }

		public RenderTextureFormat format { get; private set; }

		public RenderTexture()
		{
		}

		public RenderTexture(int p_width, int p_height, int p_depth)
		{
			width = p_width;
			height = p_height;
		}

		/// <summary>
		/// Each call makes a new texture and ReleaseTemporary does nothing; Unity hands back
		/// released temporaries from a pool.
		/// </summary>
		public static RenderTexture GetTemporary(int p_width, int p_height, int p_depthBuffer, RenderTextureFormat p_format)
		{
			return new RenderTexture(p_width, p_height, p_depthBuffer) { format = p_format };
		}

		public static void ReleaseTemporary(RenderTexture p_texture)
		{
		}
	}

	public class Shader : Object
	{
		/// <summary>
		/// Always true here; in Unity it reports whether the shader can run on the current graphics
		/// hardware.
		/// </summary>
		public bool isSupported
		{
			get { return true; }
		}
	}

	public class Material : Object
	{
		private Dictionary<string, object> _values = new Dictionary<string, object>();

		public Shader shader { get; private set; }
		public Texture mainTexture { get; set; }

		public Material()
		{
		}

		public Material(Shader p_shader)
		{
			shader = p_shader;
		}

		public void SetColor(string p_name, Color p_value)
		{
			_values[p_name] = p_value;
		}

		public void SetFloat(string p_name, float p_value)
		{
			_values[p_name] = p_value;
		}

		public void SetVector(string p_name, Vector4 p_value)
		{
			_values[p_name] = p_value;
		}

		public void SetTextureOffset(string p_name, Vector2 p_value)
		{
			_values[p_name + "_Offset"] = p_value;
		}
	}

	public static class Graphics
	{
		public static void Blit(Texture p_source, RenderTexture p_dest)
		{
		}

		public static void Blit(Texture p_source, RenderTexture p_dest, Material p_material, int p_pass)
		{
		}
	}

	public sealed class Sprite : Object
	{
		public Rect rect { get; private set; }
		public Texture2D texture { get; private set; }

		public static Sprite Create(Texture2D p_texture, Rect p_rect, Vector2 p_pivot)
		{
			return new Sprite { rect = p_rect, texture = p_texture };
		}
	}

	public class Renderer : Component
	{
		// One material per renderer: material and sharedMaterial are the same object here.
		public Material material { get; set; }

		public Material sharedMaterial
		{
			get { return material; }
			set { material = value; }
		}
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public bool flipX { get; set; }
	}

	public class MeshRenderer : Renderer
	{
	}

	public sealed class MeshFilter : Component
	{
		private Mesh _shared;
		private bool _own;

		public Mesh sharedMesh
		{
			get { return _shared; }
			set { _shared = value; _own = false; }
		}

		// The first read gives this filter its own copy of a shared mesh, as the engine does.
		public Mesh mesh
		{
			get
			{
				if (!_own)
				{
					Mesh copy = new Mesh();
					if (_shared != null)
					{
						copy.vertices = _shared.vertices;
						copy.triangles = _shared.triangles;
						copy.uv = _shared.uv;
					}
					_shared = copy;
					_own = true;
				}
				return _shared;
			}
			set { sharedMesh = value; _own = true; }
		}
	}

	// Arrays are copied in and out, as the engine does.
	public sealed class Mesh : Object
	{
		private Vector3[] _vertices = new Vector3[0];
		private int[] _triangles = new int[0];
		private Vector2[] _uv = new Vector2[0];

		public Vector3[] vertices
		{
			get { return (Vector3[])_vertices.Clone(); }
			set { _vertices = (Vector3[])value.Clone(); }
		}

		public int[] triangles
		{
			get { return (int[])_triangles.Clone(); }
			set { _triangles = (int[])value.Clone(); }
		}

		public Vector2[] uv
		{
			get { return (Vector2[])_uv.Clone(); }
			set { _uv = (Vector2[])value.Clone(); }
		}

		public void RecalculateBounds()
		{
		}
	}

	public sealed class ParticleSystem : Component
	{
		private bool _emission = true;

		public EmissionModule emission
		{
			get { return new EmissionModule(this); }
		}

		public void Play()
		{
		}

		public void Clear()
		{
		}

		// A copy of the module still writes to its system.
		public struct EmissionModule
		{
			private ParticleSystem _system;

			internal EmissionModule(ParticleSystem p_system)
			{
				_system = p_system;
			}

			public bool enabled
			{
				get { return _system._emission; }
				set { _system._emission = value; }
			}
		}
	}

	public sealed class ParticleSystemRenderer : Renderer
	{
	}

	public static class Gizmos
	{
		public static Color color { get; set; }

		public static void DrawSphere(Vector3 p_center, float p_radius)
		{
		}
	}

	public sealed class Canvas : Behaviour
	{
		public static void ForceUpdateCanvases()
		{
		}
	}

	public sealed class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1;
	}
}
