/*
 * Shows a localized text while a trigger is entered and hides it on exit. Start finds the Text,
 * hides it, and subscribes to the aim trigger, the bounding-box trigger, or both; a bounding-box
 * trigger is added only when neither was assigned. The string is looked up by TextID on every
 * entry.
 */
using Unity.Components;
using Unity.Components.Logs;
using Unity.Extensions;
using UnityEngine;
using UnityEngine.UI;

public class TriggeredTooltip : MonoBehaviour
{
    public string TextID;

    public Text Text;

    public AimTrigger AimTrigger;

    public BBTrigger BBTrigger;

    void Start()
    {
        if (Text == null) Text = gameObject.GetComponent<Text>();

        if (Text == null)
        {
            Log.Debug("text for TriggeredTooltip on '{0}' not found. disabled.", name);
            // Without a Text the component disables itself before subscribing, so it never reacts
            // to triggers.
            enabled = false;
            return;
        }

        // Hides the text at start, so it appears only after a trigger is entered.
        OnTriggerDisabled(null);

        if (BBTrigger == null &&  AimTrigger == null)
            BBTrigger = gameObject.AddComponent<BBTrigger>();

        if (AimTrigger != null)
        {
            AimTrigger.OnEnter += OnTriggerEnabled;
            AimTrigger.OnExit += OnTriggerDisabled;
        }

        if (BBTrigger != null)
        {
            BBTrigger.OnEnter += OnTriggerEnabled;
            BBTrigger.OnExit += OnTriggerDisabled;
        }
    }

    void OnTriggerDisabled(Trigger t)
    {
        Text.enabled = false;
    }

    void OnTriggerEnabled(Trigger t)
    {
        Text.text = Localization.TextResources.GetString(TextID);
        Text.enabled = true;

        
    }

    /// <summary>
    /// Removes the handlers from whichever triggers are still assigned.
    /// </summary>
    void OnDestroy()
    {
        if (AimTrigger != null)
        {
            AimTrigger.OnEnter -= OnTriggerEnabled;
            AimTrigger.OnExit -= OnTriggerDisabled;
        }

        if (BBTrigger != null)
        {
            BBTrigger.OnEnter -= OnTriggerEnabled;
            BBTrigger.OnExit -= OnTriggerDisabled;
        }
    }
}
