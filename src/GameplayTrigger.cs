/*
 * Tags a trigger with which Gameplay handler its entry invokes.
 */
using UnityEngine;

public class GameplayTrigger : BBTrigger 
{
	public enum TriggerType
	{
		Start = 0,
		End,
		Init,
		Final
	}
	public TriggerType Type = TriggerType.Start;
}
