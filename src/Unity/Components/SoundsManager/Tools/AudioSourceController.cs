using UnityEngine;
using Unity.Components.SoundsManager.Core;
using Unity.Components.SoundsManager.Effects;

namespace Unity.Components.SoundsManager.Tools
{
	/// <summary>
	/// Lives on the object of one AudioSource: keeps its volume at the channel's volume times the
	/// fade level, starts it after its delay and removes the object once the source has stopped.
	/// </summary>
	public class AudioSourceController : MonoBehaviour, IAudioSourceController
	{
		private AudioSource _source;
		private AudioClip _clip;
		private ClipPlayMode _mode;
		private float _delay;
		private bool _started;
		private float _level = 1f;

		public SourceType Channel { get; private set; }

		public AudioSource Source
		{
			get { return _source; }
		}

		/// <summary>
		/// The fade level, 0 to 1, the channel's volume is scaled by.
		/// </summary>
		public float Level
		{
			get { return _level; }
			set
			{
				_level = value;
				ApplyVolume();
			}
		}

		public SourcePlayer Player { get; private set; }

		public void Play(AudioClip clip, SourceType channel, ClipPlayMode mode, float delay)
		{
			_source = gameObject.AddComponent<AudioSource>();
			_clip = clip;
			_mode = mode;
			_delay = delay;
			Channel = channel;
			Player = new SourcePlayer(IsPlaying);
			Sound.Register(this);
			ApplyVolume();

			if(_delay <= 0)
				StartPlaying();
		}

		public void ApplyVolume()
		{
			if(_source != null)
				_source.volume = Sound.GetVolume(Channel) * _level;
		}

		public void FadeOut(float duration)
		{
			if(this != null && _source != null)
				Fade.Create(_source, FadeType.Out, duration, false);
		}

		public void FadeOutAndDestroy(float duration)
		{
			if(this != null && _source != null)
				Fade.Create(_source, FadeType.Out, duration, true);
		}

		public void Stop()
		{
			if(this == null)
				return;

			if(_source != null)
				_source.Stop();

			_started = true;
			Destroy(gameObject);
		}

		private bool IsPlaying()
		{
			if(this == null || _source == null)
				return false;

			return !_started || _source.isPlaying;
		}

		private void StartPlaying()
		{
			_started = true;
			Processor.PlaySound(_source, _clip, _mode);
		}

		private void Update()
		{
			if(!_started)
			{
				_delay -= Time.deltaTime;
				if(_delay <= 0)
					StartPlaying();
			}
			else if(_source == null || !_source.isPlaying)
			{
				Destroy(gameObject);
			}
		}

		private void OnDestroy()
		{
			Sound.Unregister(this);
		}
	}
}
