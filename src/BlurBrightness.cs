/*
 * Camera image effect that renders the scene once through a downsampled, tinted, iterated blur and
 * caches the result. Later frames show that cached image. While it is shown, the camera's culling
 * mask is zeroed and it clears to a solid colour, so the scene underneath is not drawn. OnDisable
 * frees the material and texture and restores the saved camera settings; an unsupported shader or
 * platform disables the component.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class BlurBrightness : MonoBehaviour 
{
	/// <summary>
	/// Blend final image with a color
	/// </summary>
	public Color m_multiplyColor = Color.white;

	/// <summary>
	/// Add constant color to final image, generally pure black
	/// </summary>
	public Color m_addColor = Color.black;

	/// <summary>
	/// Set the strength of desaturation (0-1)
	/// </summary>
	[Range(0f, 1.0f)]
	public float m_desaturate = 0f;

	[Range(0, 6)]
	public int m_downsample = 1;

	[Range(0.0f, 10.0f)]
	public float m_blurSize = 3.0f;

	[Range(1, 4)]
	public int m_blurIterations = 2;

	public BlurType m_blurType = BlurType.StandardGauss;

	public Shader m_blurShader;

	private bool _supportHDRTextures = true;

	private bool _isSupported = true;

    private RenderTexture _renderTexture;

	private Material _blurMaterial;

	private Camera _camera;

	/// <summary>
	/// Nullable so that null means nothing was overridden and OnDisable has nothing to restore.
	/// </summary>
	private int? _cameraCullingMask;

	private CameraClearFlags? _cameraClearFlags;

	private bool _supportDX11 = false;



	/// <summary>
	/// Reuses p_m2Create when it is already built from p_s; otherwise makes a new material. A
	/// missing or unsupported shader disables the effect and yields null.
	/// </summary>
	private Material CheckShaderAndCreateMaterial(Shader p_s, Material p_m2Create)
	{
		if (!p_s) 
		{ 
			Debug.Log("Missing shader in " + ToString());
			NotSupported();
			return null;
		}

		if (p_s.isSupported && p_m2Create && p_m2Create.shader == p_s)
			return p_m2Create;

		if (!p_s.isSupported) 
		{
			NotSupported();
			Debug.Log("The shader " + p_s.ToString() + " on effect "+ToString()+" is not supported on this platform!");
			return null;
		}
		else 
		{
			p_m2Create = new Material(p_s);
			p_m2Create.hideFlags = HideFlags.DontSave;
			
			if (p_m2Create) 
				return p_m2Create;
			else 
				return null;
		}
	}

	/// <summary>
	/// Same lookup as CheckShaderAndCreateMaterial, but failures return null without disabling the
	/// component.
	/// </summary>
	private Material CreateMaterial(Shader p_s, Material p_m2Create)
	{
		if (!p_s) 
		{ 
			Debug.Log("Missing shader in " + ToString());
			return null;
		}
		
		if (p_m2Create && (p_m2Create.shader == p_s) && (p_s.isSupported) )
			return p_m2Create;

		if (!p_s.isSupported) 
			return null;
		else 
		{
			p_m2Create = new Material(p_s);
			p_m2Create.hideFlags = HideFlags.DontSave;
			
			if (p_m2Create) 
				return p_m2Create;
			else 
				return null;
		}
	}

	void Awake()
	{
		_camera = GetComponent<Camera>();
	}

	void OnEnable () 
	{
		// Reset so that CheckResources judges support afresh after a re-enable.
		_isSupported = true;
	}
	
	bool CheckSupport () 
	{
		return CheckSupport(false);
	}

	void Start()
	{
		CheckResources();
	}

	bool CheckSupport (bool p_needDepth)
	{
		_isSupported = true;
		_supportHDRTextures = SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.ARGBHalf);
		// Shader level 50 or higher together with compute shader support counts as DX11.
		_supportDX11 = SystemInfo.graphicsShaderLevel >= 50 && SystemInfo.supportsComputeShaders;
		
		if (!SystemInfo.supportsImageEffects)
		{
			NotSupported();
			return false;
		}
		
		if (p_needDepth && !SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.Depth)) 
		{
			NotSupported();
			return false;
		}
		
		if (p_needDepth)
			GetComponent<Camera>().depthTextureMode |= DepthTextureMode.Depth;

		return true;
	}

	bool CheckSupport (bool p_needDepth, bool p_needHdr) 
	{
		if (!CheckSupport(p_needDepth)) 
			return false;

		if (p_needHdr && !_supportHDRTextures) 
		{
			NotSupported();
			return false;
		}
		
		return true;
	}

	bool Dx11Support () 
	{
		return _supportDX11;
	}

	void ReportAutoDisable () 
	{
		Debug.LogWarning("The image effect " + ToString() + " has been disabled as it's not supported on the current platform.");
	}

	// deprecated but needed for old effects to survive upgrading
	bool CheckShader (Shader p_s)
	{
		Debug.Log("The shader " + p_s.ToString() + " on effect "+ToString()+" is not part of the Unity 3.2+ effects suite anymore. For best performance and quality, please ensure you are using the latest Standard Assets Image Effects (Pro only) package.");

		if (!p_s.isSupported) 
		{
			NotSupported();
			return false;
		}
		else 
		{
			return false;
		}
	}

	void NotSupported () 
	{
		// Clearing enabled stops Unity calling OnRenderImage.
		enabled = false;
		_isSupported = false;
	}
	
	/// <summary>
	/// Called before every render, so a shader that becomes unavailable makes the effect pass
	/// frames through.
	/// </summary>
	bool CheckResources () 
	{
		CheckSupport (false);
			
		_blurMaterial = CheckShaderAndCreateMaterial(m_blurShader, _blurMaterial);

		if (!_isSupported)
			ReportAutoDisable();

		return _isSupported;
	}
	
	void OnDisable() 
	{
		if (_blurMaterial)
			DestroyImmediate( _blurMaterial );
		
		if(_renderTexture != null)
		{
			// Dropping the cached texture makes the next render rebuild the blur.
			RenderTexture.ReleaseTemporary(_renderTexture);
			_renderTexture = null;
		}

		if(_camera != null)
		{
			// Puts back the camera settings saved when the blur was cached.
			if (_cameraCullingMask.HasValue)
			{
				_camera.cullingMask = _cameraCullingMask.Value;
				_cameraCullingMask = null;
			}

			if (_cameraClearFlags.HasValue)
			{
				_camera.clearFlags = _cameraClearFlags.Value;
				_cameraClearFlags = null;
			}
		}
	}

	void OnRenderImage (RenderTexture source, RenderTexture destination) 
	{
		if (!CheckResources())
		{
			// Passes the frame through unchanged when the effect cannot run.
			Graphics.Blit (source, destination);
			return;
		}

		// The blur is built only while no texture is cached, so later changes to the settings
		// apply only after a disable and re-enable.
		if (_renderTexture == null)
		{
			// Downsample 1 gives 0.5, so a blur size of 3 becomes a spread of 1.5.
			float widthMod = 1.0f / (1<<m_downsample);

			_blurMaterial.SetColor("_MultiplyColor", m_multiplyColor);
			_blurMaterial.SetColor("_AddColor", m_addColor);
			_blurMaterial.SetFloat("_Desaturate", m_desaturate);
			_blurMaterial.SetVector("_Parameter", new Vector4(m_blurSize * widthMod, -m_blurSize * widthMod, 0.0f, 0.0f));
			source.filterMode = FilterMode.Bilinear;
			
			// The right shift divides the size: with downsample 1, a width of 1920 becomes 960.
			int rtW = source.width >> m_downsample;
			int rtH = source.height >> m_downsample;
			
			_renderTexture = RenderTexture.GetTemporary(rtW, rtH, 0, source.format);
			_renderTexture.filterMode = FilterMode.Bilinear;
			Graphics.Blit(source, _renderTexture, _blurMaterial, 0);

			// Selects shader passes 1 and 2 for StandardGauss, or 3 and 4 for any other type.
			int pass = (m_blurType == BlurType.StandardGauss) ? 0 : 2;
			for(int i = 0; i < m_blurIterations; i++) 
			{
				float iterationOffs = i;
				// Each iteration widens the spread by i; the second iteration adds 1, so 1.5
				// becomes 2.5.
				_blurMaterial.SetVector("_Parameter", new Vector4(m_blurSize * widthMod + iterationOffs, -m_blurSize * widthMod - iterationOffs, 0.0f, 0.0f));
				
				// vertical blur
				RenderTexture rt2 = RenderTexture.GetTemporary(rtW, rtH, 0, source.format);
				rt2.filterMode = FilterMode.Bilinear;
				Graphics.Blit(_renderTexture, rt2, _blurMaterial, 1 + pass);
				// Ping-pong: the previous texture is freed after each blit, so only the newest one
				// stays held.
				RenderTexture.ReleaseTemporary(_renderTexture);
				_renderTexture = rt2;
				
				// horizontal blur
				rt2 = RenderTexture.GetTemporary(rtW, rtH, 0, source.format);
				rt2.filterMode = FilterMode.Bilinear;
				Graphics.Blit(_renderTexture, rt2, _blurMaterial, 2 + pass);
				RenderTexture.ReleaseTemporary(_renderTexture);
				_renderTexture = rt2;
			}

			if(_camera != null)
			{
				// Saves the camera state first, then stops it drawing anything beneath the cached
				// image.
				_cameraCullingMask = _camera.cullingMask;
				_camera.cullingMask = 0;

				_cameraClearFlags = _camera.clearFlags;
				_camera.clearFlags = CameraClearFlags.SolidColor;
			}
		}

		// Every frame, the cached blur is copied to the screen.
		Graphics.Blit(_renderTexture, destination);
    }
}
