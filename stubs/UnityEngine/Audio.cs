// Stand-in for the engine: audio sources keep their clip and play state and make no sound.
using UnityEngine.Audio;

namespace UnityEngine
{
	public sealed class AudioSource : Behaviour
	{
		private bool _playing;
		private bool _paused;

		public AudioClip clip { get; set; }
		public bool mute { get; set; }
		public bool loop { get; set; }
		public float pitch { get; set; } = 1;
		public AudioMixerGroup outputAudioMixerGroup { get; set; }

		public bool isPlaying
		{
			get { return _playing && !_paused; }
		}

		public void Play()
		{
			_playing = clip != null;
			_paused = false;
		}

		public void Pause()
		{
			_paused = _playing;
		}

		public void UnPause()
		{
			_paused = false;
		}

		public void Stop()
		{
			_playing = false;
			_paused = false;
		}

		/// <summary>
		/// Plays nothing here, while the engine plays the clip once.
		/// </summary>
		public void PlayOneShot(AudioClip p_clip)
		{
		}
	}

	public sealed class AudioClip : Object
	{
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixerGroup : Object
	{
	}
}
