/*
 * A persistent singleton that owns the music and shared SFX sources. Static calls route through
 * it, and clips are resolved by key via AudioDB. The user's saved mute flags are checked before
 * any sound plays. A separate temporary mute-all, driven by video-ad events, silences everything
 * without changing those flags. Changing a mute flag publishes AudioMuteEvent so emitters can
 * pause their loops.
 */
using UnityEngine;
using UnityEngine.Audio;

public class AudioSystem : MonoBehaviour
{
    static AudioSystem _instance;

    public AudioSource m_music;
    public AudioSource m_sfx;
    public AudioMixerGroup m_mixer;

    bool _muteAll;
    string _currentMusic;
    Transform _transform;

    //---

    void Awake()
    {
        // Only the first instance registers and survives scene loads; a later copy never becomes
        // the instance.
        if (_instance == null)
        {
            _transform = transform;

            _instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    void Start()
    {
        // Applies the saved music mute once at startup.
        _instance.m_music.mute = Bloop.Game.User.m_musicMute;
    }

    public void HandleEvent(VideoAdSkippableCompleteEvent p_event)
    {
        MuteAll(false);
    }

    public void HandleEvent(VideoAdCompleteEvent p_event)
    {
        MuteAll(false);
    }

    public void HandleEvent(VideoAdDisplayEvent p_event)
    {
        MuteAll(true);
    }

    /// <summary>
    /// Temporary mute that leaves the user's settings untouched; on unmute, music returns to the
    /// saved state rather than simply unmuting.
    /// </summary>
    public static void MuteAll(bool p_muteAll)
    {
        if (_instance != null)
        {
            _instance._muteAll = p_muteAll;
            if (p_muteAll)
            {
                _instance.m_music.mute = true;
            }
            else
            {
                _instance.m_music.mute = Bloop.Game.User.m_musicMute;
            }
        }
    }

    /// <summary>
    /// Saves the choice to user data and notifies listeners; nothing happens if no instance exists.
    /// </summary>
    public static void MuteMusic(bool p_mute)
    {
        if (_instance != null)
        {
            Bloop.Game.User.m_musicMute = p_mute;
            _instance.m_music.mute = p_mute;
            NotificationSystem.Publish(new AudioMuteEvent());
        }
    }

    /// <summary>
    /// Unlike MuteMusic, this works without an instance, because only the flag and the event are
    /// involved.
    /// </summary>
    public static void MuteSFX(bool p_mute)
    {
        Bloop.Game.User.m_sfxMute = p_mute;
        NotificationSystem.Publish(new AudioMuteEvent());
    }

    public static void EnableMixer(bool p_enable)
    {
        if (_instance != null)
        {
            _instance.m_music.outputAudioMixerGroup = p_enable ? _instance.m_mixer : null;
        }
    }

    public static void PlayMusic(string p_music)
    {
        // A call with the same key leaves the track running; it restarts only on a new key or when
        // stopped. An unknown key keeps the current music.
        if (_instance._currentMusic != p_music || !_instance.m_music.isPlaying)
        {
            AudioClip clip = AudioDB.Get(p_music);
            if (clip != null)
            {
                _instance._currentMusic = p_music;
                _instance.m_music.clip = clip;
                _instance.m_music.Play();
            }
        }
    }

    public static void StopMusic()
    {
        if (_instance != null)
        {
            _instance.m_music.Stop();
        }
    }

    public static void PlaySFX(string p_key)
    {
        if (Bloop.Game.User.m_sfxMute)
        {
            return;
        }

        if (_instance != null && !_instance._muteAll)
        {
            AudioClip clip = AudioDB.Get(p_key);
            _instance.m_sfx.PlayOneShot(clip);
        }
    }

    public static void PlaySFX(string p_key, AudioSource p_source, bool p_override = false)
    {
        if (p_source != null && !string.IsNullOrEmpty(p_key))
        {
            if (Bloop.Game.User.m_sfxMute)
            {
                return;
            }

            if (_instance != null && !_instance._muteAll)
            {
                AudioClip clip = AudioDB.Get(p_key);
                // Override stops the source's current sounds first, so this clip plays alone.
                if (p_override)
                {
                    p_source.Stop();
                    p_source.PlayOneShot(clip);
                }
                else
                {
                    p_source.PlayOneShot(clip);
                }
            }
        }
    }

    public static void PlaySFXLoop(string p_key, AudioSource p_source)
    {
        if (p_source != null && !string.IsNullOrEmpty(p_key))
        {
            if (Bloop.Game.User.m_sfxMute)
            {
                return;
            }

            if (_instance != null && !_instance._muteAll)
            {
                AudioClip clip = AudioDB.Get(p_key);
                // Sets the clip and loop flag each time, replacing whatever the source held.
                p_source.loop = true;
                p_source.clip = clip;
                p_source.Play();
            }
        }
    }

    public static void PauseMusic()
    {
        if (_instance != null)
        {
            _instance.m_music.Pause();
        }
    }

    public static void ResumeMusic()
    {
        if (_instance != null)
        {
            _instance.m_music.UnPause();
        }
    }

    public static void SetPosition(Vector3 p_pos)
    {
        _instance._transform.position = p_pos;
    }
}
