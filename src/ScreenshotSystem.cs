/*
 * Keeps a square capture of gameplay and writes PNG share images. While a game runs, LateUpdate
 * captures the main camera into _texture every m_frequency seconds, centred vertically on the
 * player. GetSprite then builds a sprite from that texture lazily. The GameObject overload renders
 * that object's camera at end of frame into _textureShare, writes it to FilePath and destroys the
 * object. All buffers are sized in Start, which must run before any capture.
 */
using System.Collections;
using System.IO;
using UnityEngine;

public class ScreenshotSystem : MonoBehaviour
{
    /// <summary>
    /// Set in Start; the static methods work on whichever instance started last.
    /// </summary>
    private static ScreenshotSystem _instance;

    private RenderTexture _renderTexture;
    private Texture2D _texture;
    private Sprite _sprite;
    private Rect _rect;
    private Texture2D _textureShare;

    private bool _dirty;
    private float _timer;

    public float m_frequency = 20.0f;
    
    /// <summary>
    /// Capture sizes, which are halved on tall screens; shared by the static methods.
    /// </summary>
    private static int _width;
    private static int _height;
    
    public static string FilePath()
    {
        return Application.persistentDataPath + "/screenshot.png";
    }
    
    public void Start()
    {
        _instance = this;

        _width = Screen.width;
        _height = Screen.height;
        // Screens over 2000 px tall use half size. For example, 1440x2960 becomes 720x1480.
        if (_height > 2000)
        {
            _width = _width / 2;
            _height =_height / 2;
        }
        
        // The capture is a width-by-width square, so it only fits the render texture when height
        // is at least width.
        _rect = new Rect(0.0f, 0.0f, _width, _width);
        _renderTexture = new RenderTexture(_width, _height, 24);

        _texture = new Texture2D(_width, _width, TextureFormat.RGB24, false);
        _textureShare = new Texture2D(_width, _width, TextureFormat.RGB24, false);
        
        NotificationSystem.Subscribe(this);
    }

    public static Sprite GetSprite()
    {
        // A sprite is created only after a new capture. StartGameEvent clears the flag, so a
        // capture taken before the game started is not turned into a sprite.
        if (_instance._dirty)
        {
            _instance._dirty = false;
            _instance._sprite = Sprite.Create(_instance._texture, _instance._rect, Vector2.zero);
        }
        return _instance._sprite;
    }

    public void HandleEvent(StartGameEvent p_event)
    {
        _dirty = false;
        _timer = 0;
    }

    private void LateUpdate()
    {
        if (GameController.IsStarted && !GameController.IsGameOver)
        {
            // The timer advances only during play, and StartGameEvent resets it.
            _timer += Time.deltaTime;
        }

        if (_timer > m_frequency)
        {
            _timer = 0;
            CaptureScreenshot();
        }
    }

    public static void CaptureScreenshot(GameObject p_gameObject)
    {
        _instance.StartCoroutine(_instance.Capture(p_gameObject));
    }
    
    private IEnumerator Capture(GameObject p_gameObject)
    {
        // Waits for end of frame so the camera render runs after the frame's own rendering.
        yield return new WaitForEndOfFrame();
        
        var camera = p_gameObject.GetComponent<Camera>();
        if (camera != null)
        {
            camera.targetTexture = _renderTexture;
            camera.Render();
            
            RenderTexture.active = _renderTexture;
            // Reads the vertically centred square. For example, 720x1480 reads rows starting at
            // (1480-720)/2 = 380.
            _textureShare.ReadPixels(new Rect(0, (_height - _width) / 2, _width, _width), 0, 0);
            _textureShare.Apply();

            camera.targetTexture = null;
            RenderTexture.active = null;

            File.WriteAllBytes(FilePath(), _textureShare.EncodeToPNG());
        }

        // The object is destroyed even when it has no Camera.
        Destroy(p_gameObject);
    }
    
    public static void CaptureScreenshot()
    {
        var layerMask = Camera.main.cullingMask;

        var camera = Camera.main;
        var playerPositionInScreen = camera.WorldToScreenPoint(GameplayController.PlayerPosition);

        if (Screen.height > 2000)
        {
            // WorldToScreenPoint gives full-screen pixels, so the position is halved to match the
            // halved render texture.
            playerPositionInScreen = playerPositionInScreen / 2;
        }
        
        // Centres the square on the player's y and clamps it inside the texture. With _width 720
        // and _height 1480, y 1300 leaves 180 above, less than 360, so top is 760. y 200 gives top
        // 0, and y 800 gives 440.
        var top = (int) playerPositionInScreen.y - _width / 2;
        if (_height - playerPositionInScreen.y < _width / 2)
        {
            top = _height - _width;
        }
        else if (playerPositionInScreen.y < _width / 2)
        {
            top = 0;
        }

        // The UI layer is excluded from this render, and the previous mask is restored afterwards.
        camera.cullingMask = ~(1 << LayerMask.NameToLayer("UI"));
        camera.targetTexture = _instance._renderTexture;
        camera.Render();

        // Set the render texture as the active one
        RenderTexture.active = _instance._renderTexture;

        // Read the RenderTexture image into the texture
        _instance._texture.ReadPixels(new Rect(0, top, _width, _width), 0, 0);
        _instance._texture.Apply();

        // Marks the texture as new so the next GetSprite rebuilds the sprite.
        _instance._dirty = true;

        // Reset the Camera
        camera.cullingMask = layerMask;
        camera.targetTexture = null;
        RenderTexture.active = null;
    }
}
