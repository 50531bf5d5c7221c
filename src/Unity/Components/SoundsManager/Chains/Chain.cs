using System.Collections.Generic;
using UnityEngine;
using Unity.Components.Logs;
using Unity.Components.SoundsManager.Effects;
using Unity.Components.SoundsManager.Tools;

namespace Unity.Components.SoundsManager.Chains
{
	/// <summary>
	/// Plays a list of clips one after another, each on its own child object, in the order the
	/// playlist mode gives, and starts the playlist over once it has ended. The next track starts
	/// the change duration before the current one ends, and the cross mode hands over between them.
	/// </summary>
	public class Chain : MonoBehaviour, IAudioSourceController
	{
		private List<AudioClip> _clips;
		private SourceType _channel;
		private IPlaylistModes _playlist;
		private ICrossMode _cross;
		private float _changeDuration;
		private AudioSource _current;
		private bool _ending;

		public SourcePlayer Player { get; private set; }

		public void Play(List<AudioClip> clips, SourceType channel, IPlaylistModes playlist, ICrossMode cross, float changeDuration)
		{
			_clips = clips;
			_channel = channel;
			_playlist = playlist;
			_cross = cross;
			_changeDuration = changeDuration;
			Player = new SourcePlayer(() => this != null);
			NextTrack();
		}

		public void FadeOut(float duration)
		{
			FadeOutAndDestroy(duration);
		}

		/// <summary>
		/// No track follows; the chain's object goes once the current track has faded out.
		/// </summary>
		public void FadeOutAndDestroy(float duration)
		{
			if(this == null)
				return;

			_ending = true;
			if(_current != null)
				Fade.Create(_current, FadeType.Out, duration, true);
		}

		public void Stop()
		{
			if(this == null)
				return;

			_ending = true;
			if(_current != null)
				_current.Stop();

			Destroy(gameObject);
		}

		private void NextTrack()
		{
			var clip = _playlist.GetNextTrack(_clips);
			if(clip == null)
			{
				// The playlist has ended: it starts over.
				_playlist.Reset();
				clip = _playlist.GetNextTrack(_clips);
			}

			AudioSource started = null;
			if(clip != null)
			{
				var track = new GameObject("Track " + clip.name);
				track.transform.parent = transform;
				var controller = track.AddComponent<AudioSourceController>();
				controller.Play(clip, _channel, ClipPlayMode.None, 0);
				started = controller.Source;
				Log.Debug("sound chain '{0}': track '{1}'", name, clip.name);
			}
			else
			{
				_ending = true;
			}

			_cross.Change(_current, started, _changeDuration);
			_current = started;
		}

		private void Update()
		{
			if(_current == null)
			{
				if(_ending)
					Destroy(gameObject);
				else
					NextTrack();
				return;
			}

			if(_ending || _current.clip == null)
				return;

			// A track shorter than two changes hands over at its middle.
			var change = Mathf.Min(_changeDuration, _current.clip.length / 2f);
			if(!_current.isPlaying || _current.clip.length - _current.time <= change)
				NextTrack();
		}
	}
}
