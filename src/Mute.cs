/*
 * A toggle button for music or SFX mute that shows the on or off sprite and sends changes to
 * AudioSystem, which saves them.
 */
using UnityEngine;
using UnityEngine.UI;

public class Mute : MonoBehaviour
{
    public MuteType m_type;
    public Image m_image;
    public Sprite m_on;
    public Sprite m_off;

    bool _mute;

    //---

    void Start()
    {
        _mute = m_type == MuteType.Music ? Bloop.Game.User.m_musicMute : Bloop.Game.User.m_sfxMute;
        UpdateDisplay();
    }

    void UpdateDisplay()
    {
        m_image.sprite = !_mute ? m_on : m_off;
    }

    /// <summary>
    /// Flips the local state first, so the icon updates even if AudioSystem has no instance.
    /// </summary>
    public void SwitchMute()
    {
        _mute = !_mute;
        UpdateDisplay();
        if (m_type == MuteType.Music)
        {
            AudioSystem.MuteMusic(_mute);
        }
        else
        {
            AudioSystem.MuteSFX(_mute);
        }
    }
}
