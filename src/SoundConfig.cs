/*
 * Constants for sound resource paths and fade lengths. SoundWithDelay pairs a path with a number.
 * Paths are relative names, and DialogsFolder ends with a slash so a name can be appended to it.
 */
using Unity.Components.Logs;
using Unity.Components.SoundsManager;
using UnityEngine;

public class SoundConfig 
{
	public const float FadeIn = 0.8f;
	public const float FadeOut = 0.8f;
	public const float LongFadeOut = 2f;

	public const string DialogsFolder = "Dialogs/";

	public const string Music = "GameplayMusic";
	public const string MenuMusic = "Oculus_Menu";

	public const string MovementToExit = "UI/Oculus_Wylet";
	public static SoundWithDelay MovementStart = new SoundWithDelay("UI/Oculus_Prolet", 1);

	public const string Shot = "UI/Oculus_NanoShot";
	public const string TargetActivated = "UI/Oculus_NeuronColorChange";
	public const string TargetHit = "UI/Oculus_Hit";

	public const string TargetCharged = "UI/Oculus_Zaryadka";
	public const string ActionAccepted = "UI/Oculus_Kiwok";
	public const string TargetProgress = "UI/Oculus_Fix_1";
	public static SoundWithDelay TargetActivatedPulse = new SoundWithDelay("UI/Oculus_Inercionnij_wsplesk", 0.2f);
    /// <summary>
    /// Five entries, indices 0 to 4; the first three share one path.
    /// </summary>
    public static string[] Stars = new string[] { "UI/Oculus_Star_1", "UI/Oculus_Star_1", "UI/Oculus_Star_1", "UI/Oculus_Star_2", "UI/Oculus_Star_3" };
}
