/*
 * Drives a screenshot preview panel and the share action. UpdateDisplay shows the ScreenshotSystem
 * sprite once. ShareScore produces a share image, from an instantiated m_share camera or from the
 * latest gameplay capture. It hands that image and localized text to NativeShare with a one-second
 * delay, and publishes ShareScoreEvent the first time. The preview moves through the Hide,
 * AnimationAppear, Idle and AnimationHide states, and Update animates the two transitional ones.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class ScreenshotController : MonoBehaviour
{
    public Image m_image;
    public bool m_scale;
    public GameObject m_share;
    public RectTransform m_preview;
    public Transform m_previewRoot;
    
    /// <summary>
    /// Appear starts only from Hide and Hide starts only from Idle, so calls made during an
    /// animation are ignored.
    /// </summary>
    private PreviewState _state;
    private bool _notificationSent;
    private bool _init;
    private bool _disableHide;
    
    public void OnEnable()
    {
        UpdateDisplay();
    }

    public void DisableHide(bool p_disableHide)
    {
        _disableHide = p_disableHide;
    }
    
    public void UpdateDisplay()
    {
        // _init limits this to the first enable, so later captures do not replace the shown
        // sprite.
        if (m_image != null && !_init)
        {
            _init = true;
            var sprite = ScreenshotSystem.GetSprite();

            if (m_scale)
            {
                // Sets the y scale to height over width. The sprite rect from ScreenshotSystem is
                // width by width, so the ratio is 1.
                m_image.transform.localScale = new Vector3(1, sprite.rect.size.y / sprite.rect.size.x, 1);
            }
            
            m_image.sprite = sprite;
        }
    }

    public void ShareScore()
    {
        // Sharing is ignored while the preview is animating.
        if (_state != PreviewState.AnimationAppear && _state != PreviewState.AnimationHide)
        {
            if (gameObject.activeInHierarchy)
            {
                Appear();
            }
            else
            {
                // Activating the object runs OnEnable and UpdateDisplay; Appear is not called on
                // this path.
                gameObject.SetActive(true);
            }

            if (m_share != null)
            {
                // The copy goes to CaptureScreenshot, which renders its camera at end of frame,
                // writes FilePath and destroys the copy.
                var share = Instantiate(m_share);
                ScreenshotSystem.CaptureScreenshot(share);
            }
            else
            {
                // The gameplay capture is written as the share image.
                ScreenshotSystem.CaptureScreenshot();
                // The capture sets the dirty flag, so GetSprite builds a sprite from the fresh
                // texture before it is encoded.
                File.WriteAllBytes(ScreenshotSystem.FilePath(), ScreenshotSystem.GetSprite().texture.EncodeToPNG());
            }

            // The "[X]" placeholder in the localized text is replaced with the current rank.
            var shareText = LanguageManager.GetStringForKey("share.score").Replace("[X]", GameController.Rank.ToString());
            NativeShare.Share(shareText, ScreenshotSystem.FilePath(), 1);

            if (!_notificationSent)
            {
                _notificationSent = true;
                NotificationSystem.Publish(new ShareScoreEvent());
            }
        }
    }

    private void Update()
    {
        if (_state == PreviewState.AnimationHide)
        {
            // Lerping by deltaTime*4 eases toward the target without reaching it, so the 0.2 scale
            // threshold ends the animation. Hiding moves toward m_previewRoot in world space.
            m_preview.position = Vector3.Lerp(m_preview.position, m_previewRoot.position, Time.deltaTime * 4);
            m_preview.localScale = Vector3.Lerp(m_preview.localScale, Vector3.zero, Time.deltaTime * 4);
            if (m_preview.localScale.x < 0.2f)
            {
                m_preview.localScale = Vector3.zero;
                _state = PreviewState.Hide;
                // Deactivating the object also stops Update; the next ShareScore reactivates it.
                gameObject.SetActive(false);
            }
        }
        else if (_state == PreviewState.AnimationAppear)
        {
            // Appearing moves to anchoredPosition zero and ends once the scale passes 0.99.
            m_preview.anchoredPosition = Vector2.Lerp(m_preview.anchoredPosition, Vector2.zero, Time.deltaTime * 4);
            m_preview.localScale = Vector3.Lerp(m_preview.localScale, Vector3.one, Time.deltaTime * 4);
            if (m_preview.localScale.x > 0.99f)
            {
                m_preview.localScale = Vector3.one;
                _state = PreviewState.Idle;
            }
        }
    }

    public void Hide()
    {
        if (m_preview != null)
        {
            if (_state == PreviewState.Idle)
            {
                // With _disableHide set, the preview stays Idle.
                if (!_disableHide)
                {
                    _state = PreviewState.AnimationHide;
                }

            }
        }
    }

    public void Appear()
    {
        if (m_preview != null)
        {
            if (_state == PreviewState.Hide)
            {
                _state = PreviewState.AnimationAppear;
                // The preview starts at zero scale on m_previewRoot, so it grows out of that
                // point.
                m_preview.localScale = Vector3.zero;
                m_preview.position = m_previewRoot.position;
            }
        }
    }
}
