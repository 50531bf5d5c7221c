/*
 * Lets a UI Selectable be clicked by a targeting gesture through the TriggeredTarget on the same
 * object. Progress and interruption update the shared target-progress view, and completion sends a
 * pointer click to the element through the event system. Update keeps the target enabled only
 * while the element is interactable.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(TriggeredTarget))]
public class TargetedUI : MonoBehaviour
{
    bool _subscribed;

    TriggeredTarget _ttarget;
    Selectable _element;


    void Start()
    {
        _element = GetComponent<Selectable>();
        // Without a Selectable the component disables itself before subscribing, so Update never
        // runs with a null element.
        if(_element==null)
        {
            enabled = false;
            return;
        }

        _ttarget = Utils.Accessor.GetOrCreate<TriggeredTarget>(gameObject);
        _ttarget.ActivationUpdated += OnProgressUpdated;
        _ttarget.ActivationCompleted += OnActivated;
        _ttarget.ActivationInterrupted += OnProgressUpdated;
        _subscribed = true;
    }

    void OnDestroy()
    {
        TryToUnsubscribe();
    }

    void TryToUnsubscribe()
    {
        if(_subscribed)
        {
            _ttarget.ActivationUpdated -= OnProgressUpdated;
            _ttarget.ActivationCompleted -= OnActivated;
            _ttarget.ActivationInterrupted -= OnProgressUpdated;
            // Unsubscribing also turns the target off, so it stops tracking once this UI is
            // destroyed.
            _ttarget.enabled = false;
            _subscribed = false;
        }
    }

    void Update()
    {
        if (!_element.IsInteractable() && _ttarget.enabled)
        {
            _ttarget.enabled = false;
        }
        else if (_element.IsInteractable() && !_ttarget.enabled)
        {
            _ttarget.enabled = true;
        }
    }

    void OnActivated(TriggeredTarget sender)
    {
        OnProgressUpdated(sender);

        PointerEventData data = new PointerEventData(EventSystem.current);
        ExecuteEvents.Execute<IPointerClickHandler>(gameObject, data, ExecuteEvents.pointerClickHandler);
    }

    void OnProgressUpdated(TriggeredTarget sender)
    {
        // The indicator is shown only while Progress is above zero.
        Utils.Accessor.View.UpdateTargetProgress(sender.Progress > 0, sender.Progress);
    }
}
