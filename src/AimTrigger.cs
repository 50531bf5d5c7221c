/*
 * Marks an aim target; it adds nothing to the base trigger.
 */
using UnityEngine;

public class AimTrigger : Trigger
{

}
