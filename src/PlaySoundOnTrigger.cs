/*
 * Plays Clip on the channel type set by Type whenever the box trigger raises OnEnter, and logs a
 * warning when no clip is assigned. Unlike the one-shot handlers, it stays subscribed.
 */
using Unity.Components.Logs;
using UnityEngine;
using Unity.Components.SoundsManager;
using Sound=Unity.Components.SoundsManager.Sound;

public class PlaySoundOnTrigger : MonoBehaviour
{
	BBTrigger _trigger;
	public BBTrigger Trigger
	{
		get
		{
			if (_trigger == null)
			{
				_trigger = Utils.Accessor.GetOrCreate<BBTrigger>(gameObject);
			}
			return _trigger;
		}
	}

	public SourceType Type;
	public AudioClip Clip;

	void Start()
	{
		Trigger.OnEnter += OnTrigger;
	}

	void OnTrigger(Trigger t)
	{
		if (Clip != null)
		{
			Log.Debug("PlaySoundOnTrigger: '{0}'->{1} from {2}", Clip.name, Type, name);
			Sound.PlaySoundAtChannel(Clip, null, 0, Type);
		}
		else
		{
			Log.Warning("PlaySoundOnTrigger: clip not found at {0}", name);
		}
	}
}
