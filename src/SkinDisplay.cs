using UnityEngine;

/// <summary>
/// Shows on a blob what Blob asks for: its skin, the opponent's name and flag, hidden or blinking,
/// shield, laser ring, eyes, ulti, flash, stain and the player marker.
/// </summary>
public class SkinDisplay : MonoBehaviour
{
    public MeshRenderer m_renderer;
    public Material m_material;
    public OpponentDisplay m_opponentDisplay;
    public GameObject m_body;
    public GameObject m_eyesOpen;
    public GameObject m_eyesClosed;
    public GameObject m_shield;
    public GameObject m_laserRing;
    public GameObject m_laserRingUlti;
    public GameObject m_ulti;
    public GameObject m_flash;
    public GameObject m_stain;
    public GameObject m_player;

    bool _hidden;
    bool _blink;
    float _laserRingEnd;
    float _ulti;
    float _flash;
    float _stain;

    //---

    public void SetSkin(SkinSetting p_setting)
    {
        // Each blob gets its own copy, so racers sharing the material keep their own skin.
        Material material = Instantiate(m_material);
        material.mainTexture = Resources.Load<Texture2D>(string.Format("skin_{0:00}", p_setting.m_id));
        m_renderer.material = material;
    }

    public void SetOpponentSetting(OpponentSetting p_setting)
    {
        m_opponentDisplay.SetOpponentSetting(p_setting);
    }

    public void SetPlayerDisplay()
    {
        m_player.SetActive(true);
    }

    public void Hide(bool p_hide)
    {
        _hidden = p_hide;
        m_body.SetActive(!p_hide);
    }

    public void SetBlink(bool p_blink)
    {
        _blink = p_blink;
        m_body.SetActive(!_hidden);
    }

    public void SetStain(float p_timer)
    {
        _stain = p_timer;
        m_stain.SetActive(true);
    }

    public void EndStain()
    {
        _stain = 0;
        m_stain.SetActive(false);
    }

    public void SetShield(bool p_shield)
    {
        m_shield.SetActive(p_shield);
    }

    public void SetLaserRing(bool p_on, bool p_ulti)
    {
        _laserRingEnd = 0;
        m_laserRing.transform.localScale = Vector3.one;
        m_laserRingUlti.transform.localScale = Vector3.one;
        m_laserRing.SetActive(p_on && !p_ulti);
        m_laserRingUlti.SetActive(p_on && p_ulti);
    }

    public void DestroyLaserRing()
    {
        // The ring shrinks away over the half second before Blob turns it off.
        _laserRingEnd = 0.5f;
    }

    public void OpenEyes()
    {
        m_eyesOpen.SetActive(true);
        m_eyesClosed.SetActive(false);
    }

    public void CloseEyes()
    {
        m_eyesOpen.SetActive(false);
        m_eyesClosed.SetActive(true);
    }

    public void SetUlti(float p_timer)
    {
        _ulti = p_timer;
        m_ulti.SetActive(true);
    }

    public void Flash()
    {
        _flash = 0.2f;
        m_flash.SetActive(true);
    }

    void Update()
    {
        if (_blink && !_hidden)
        {
            // Shown every other tenth of a second.
            m_body.SetActive((int)(Time.time * 10) % 2 == 0);
        }

        if (_laserRingEnd > 0)
        {
            _laserRingEnd -= Time.deltaTime;
            Vector3 scale = Vector3.one * Mathf.Clamp01(_laserRingEnd / 0.5f);
            m_laserRing.transform.localScale = scale;
            m_laserRingUlti.transform.localScale = scale;
        }

        _ulti = Countdown(_ulti, m_ulti);
        _flash = Countdown(_flash, m_flash);
        _stain = Countdown(_stain, m_stain);
    }

    /// <summary>
    /// Hides p_object on the frame its timer runs out.
    /// </summary>
    float Countdown(float p_timer, GameObject p_object)
    {
        if (p_timer > 0)
        {
            p_timer -= Time.deltaTime;
            if (p_timer <= 0)
            {
                p_object.SetActive(false);
            }
        }

        return p_timer;
    }
}
