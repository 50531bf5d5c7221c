using UnityEngine;
using Unity.Components.SoundsManager.Tools;

namespace Unity.Components.SoundsManager.Effects
{
	/// <summary>
	/// Ramps a source's volume over a time: In from 0 up to its channel's volume, Out from where
	/// it is down to 0. A source played through Sound keeps following its channel's volume during
	/// the ramp. One fade per source: a new one replaces the running one.
	/// </summary>
	public class Fade : MonoBehaviour
	{
		private AudioSource _source;
		private AudioSourceController _controller;
		private FadeType _type;
		private float _duration;
		private bool _destroy;
		private float _from;
		private float _elapsed;

		public static Fade Create(AudioSource source, FadeType type, float duration, bool destroy)
		{
			if(source == null)
				return null;

			var fade = source.GetComponent<Fade>();
			if(fade == null)
				fade = source.gameObject.AddComponent<Fade>();

			fade._source = source;
			fade._controller = source.GetComponent<AudioSourceController>();
			fade._type = type;
			fade._duration = duration;
			fade._destroy = destroy;
			fade._elapsed = 0;
			fade._from = type == FadeType.In ? 0f : fade.Level;
			fade.Level = fade._from;
			fade.enabled = true;

			return fade;
		}

		private float Level
		{
			get { return _controller != null ? _controller.Level : _source.volume; }
			set
			{
				if(_controller != null)
					_controller.Level = value;
				else
					_source.volume = value;
			}
		}

		private void Update()
		{
			if(_source == null)
			{
				enabled = false;
				return;
			}

			_elapsed += Time.deltaTime;
			var t = _duration > 0 ? Mathf.Clamp01(_elapsed / _duration) : 1f;
			Level = Mathf.Lerp(_from, _type == FadeType.In ? 1f : 0f, t);

			if(t >= 1f)
			{
				// Finished fades stay on the object disabled, ready for the next Create.
				enabled = false;
				if(_destroy)
					Destroy(_source.gameObject);
			}
		}
	}
}
