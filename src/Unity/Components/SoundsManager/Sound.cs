using System.Collections.Generic;
using UnityEngine;
using Unity.Components.Logs;
using Unity.Components.SoundsManager.Chains;
using Unity.Components.SoundsManager.Tools;

namespace Unity.Components.SoundsManager
{
	/// <summary>
	/// Plays the game's sounds from Resources on the UI, voice and music channels. Every source
	/// lives on its own object under a base object kept across scene loads, and its volume follows
	/// its channel's volume. A clip that does not load gives null.
	/// </summary>
	public static class Sound
	{
		private static GameObject _baseGameObject;
		private static GameObject _base3DGameObject;

		private static float _musicVolume = 1f;
		private static float _voiceVolume = 1f;
		private static float _uiVolume = 1f;

		private static readonly List<AudioSourceController> _sources = new List<AudioSourceController>();

		/// <summary>
		/// Holds the sources that play without a position.
		/// </summary>
		public static GameObject BaseGameObject
		{
			get { return GetBase(ref _baseGameObject, "__Sound__"); }
		}

		/// <summary>
		/// Holds the sources played at a parent's position; they stay there when the parent goes.
		/// </summary>
		public static GameObject Base3DGameObject
		{
			get { return GetBase(ref _base3DGameObject, "__Sound3D__"); }
		}

		public static float MusicVolume
		{
			get { return _musicVolume; }
			set
			{
				_musicVolume = value;
				ApplyVolume();
			}
		}

		public static float VoiceVolume
		{
			get { return _voiceVolume; }
			set
			{
				_voiceVolume = value;
				ApplyVolume();
			}
		}

		public static float UIVolume
		{
			get { return _uiVolume; }
			set
			{
				_uiVolume = value;
				ApplyVolume();
			}
		}

		public static float GetVolume(SourceType channel)
		{
			switch(channel)
			{
				case SourceType.Music:
					return _musicVolume;
				case SourceType.Voice:
					return _voiceVolume;
				default:
					return _uiVolume;
			}
		}

		public static IAudioSourceController PlayUI(string path)
		{
			return PlaySoundAtChannel(LoadClip(path), null, 0, SourceType.UI);
		}

		public static IAudioSourceController PlayUI(AudioClip clip)
		{
			return PlaySoundAtChannel(clip, null, 0, SourceType.UI);
		}

		public static IAudioSourceController PlayVoice(string path)
		{
			return PlaySoundAtChannel(LoadClip(path), null, 0, SourceType.Voice);
		}

		/// <summary>
		/// Plays the clips of the Resources folder 'name' in name order on the music channel,
		/// fading the first in and crossfading between tracks over fadeIn seconds.
		/// </summary>
		public static IAudioSourceController PlayChain(string name, float fadeIn)
		{
			var clips = new List<AudioClip>();
			foreach(var asset in Resources.LoadAll(name))
			{
				var clip = asset as AudioClip;
				if(clip != null)
					clips.Add(clip);
			}

			if(clips.Count == 0)
			{
				Log.Warning("sound: chain '{0}' has no clips", name);
				return null;
			}

			clips.Sort((a, b) => string.CompareOrdinal(a.name, b.name));

			var go = new GameObject("Chain " + name);
			go.transform.parent = BaseGameObject.transform;
			var chain = go.AddComponent<Chain>();
			chain.Play(clips, SourceType.Music, new NameOrderedNotRepeat(), new CrossFade(), fadeIn);
			return chain;
		}

		/// <summary>
		/// Plays the clip once on the channel after delay seconds; with a parent the source is put
		/// at the parent's position.
		/// </summary>
		public static IAudioSourceController PlaySoundAtChannel(AudioClip clip, Transform parent, float delay, SourceType channel)
		{
			if(clip == null)
			{
				Log.Warning("sound: no clip to play on {0}", channel);
				return null;
			}

			var go = new GameObject("Sound " + clip.name);
			if(parent == null)
			{
				go.transform.parent = BaseGameObject.transform;
			}
			else
			{
				go.transform.parent = Base3DGameObject.transform;
				go.transform.position = parent.position;
			}

			var controller = go.AddComponent<AudioSourceController>();
			controller.Play(clip, channel, ClipPlayMode.None, delay);
			return controller;
		}

		internal static void Register(AudioSourceController source)
		{
			_sources.Add(source);
		}

		internal static void Unregister(AudioSourceController source)
		{
			_sources.Remove(source);
		}

		private static void ApplyVolume()
		{
			_sources.RemoveAll(s => s == null);
			foreach(var source in _sources)
				source.ApplyVolume();
		}

		private static AudioClip LoadClip(string path)
		{
			if(string.IsNullOrEmpty(path))
				return null;

			var clip = Resources.Load(path, typeof(AudioClip)) as AudioClip;
			if(clip == null)
				Log.Warning("sound: clip '{0}' not found", path);

			return clip;
		}

		private static GameObject GetBase(ref GameObject baseObject, string name)
		{
			if(baseObject == null)
			{
				baseObject = new GameObject(name);
				Object.DontDestroyOnLoad(baseObject);
			}

			return baseObject;
		}
	}
}
