/*
 * Plays a keyed sound through its own AudioSource, looping or one-shot with optional random pitch,
 * or through the shared SFX source when it has none. When the SFX mute setting changes, it pauses
 * or resumes its looping source.
 */
using UnityEngine;

public class AudioEmitter : MonoBehaviour
{
    public AudioSource m_audioSource;
    public string m_key;
    public bool m_playOnAwake;
    public bool m_playOnLoop;
    public bool m_randomPitch;
    public float m_minPitch;
    public float m_maxPitch;

    //---

    public void Start()
    {
        if (m_audioSource != null)
        {
            // Subscribes only when it owns a source, since HandleEvent acts on nothing else.
            NotificationSystem.Subscribe(this);
        }
    }

    /// <summary>
    /// Plays again every time the object is re-enabled, not just the first time.
    /// </summary>
    public void OnEnable()
    {
        if (m_playOnAwake)
        {
            Trigger();
        }
    }

    public void Trigger()
    {
        if (m_audioSource != null)
        {
            if (m_randomPitch)
            {
                m_audioSource.pitch = Random.Range(m_minPitch, m_maxPitch);
            }
            if (m_playOnLoop)
            {
                AudioSystem.PlaySFXLoop(m_key, m_audioSource);
            }
            else
            {
                AudioSystem.PlaySFX(m_key, m_audioSource);
            }
        }
        else
        {
            AudioSystem.PlaySFX(m_key);
        }
    }

    public void TriggerSFX(string p_key)
    {
        if (m_audioSource != null)
        {
            // With override set, whatever the source was playing is stopped before the new clip.
            AudioSystem.PlaySFX(p_key, m_audioSource, true);
        }
        else
        {
            AudioSystem.PlaySFX(p_key);
        }
    }    
    
    public void HandleEvent(AudioMuteEvent p_event)
    {
        if (m_audioSource != null)
        {
            // Only looping sources are paused or resumed; one-shots already playing are left
            // alone.
            if (m_audioSource.loop)
            {
                if (Bloop.Game.User.m_sfxMute)
                {
                    m_audioSource.Pause();
                }
                else
                {
                    m_audioSource.UnPause();
                }
            }
        }
    }

}

public class AudioMuteEvent
{

}
