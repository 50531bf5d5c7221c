/*
 * Plays a clip passed in by an animation event through Sound.PlayUI; the component requires an
 * Animation on its object.
 */
using UnityEngine;
using Unity.Components.Logs;
using Unity.Components.SoundsManager;

[RequireComponent(typeof(Animation))]
public class AnimationEventListener : MonoBehaviour
{
	public void PlaySound(AudioClip clip)
	{
		Sound.PlayUI(clip);
	}
}
