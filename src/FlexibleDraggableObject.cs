using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Lets code add EventTrigger handlers at runtime instead of wiring them in the inspector.
/// </summary>
public static class FlexibleExtensions
{
    public static void AddEventTrigger(this EventTrigger eventTrigger, UnityAction<BaseEventData> action, EventTriggerType triggerType)
    {
        var trigger = new EventTrigger.TriggerEvent();
        trigger.AddListener(action);

        var entry = new EventTrigger.Entry
        {
            callback = trigger,
            eventID = triggerType
        };

        // Appends, so calling twice for the same event type fires the action twice.
        eventTrigger.triggers.Add(entry);
    }
}

/// <summary>
/// Handle part of a small window; dragging it moves Target by the pointer delta.
/// </summary>
[RequireComponent(typeof(EventTrigger))]
public class FlexibleDraggableObject : MonoBehaviour
{
    // This script is for small windows that need dragging capabilities but do not have a large complex menu

    public GameObject Target; // Target container object to move

    private EventTrigger _eventTrigger;

    void Start()
    {
        _eventTrigger = GetComponent<EventTrigger>();
        // Added in Start, so drags before the first frame are ignored.
        _eventTrigger.AddEventTrigger(OnDrag, EventTriggerType.Drag);
    }

    private void OnDrag(BaseEventData data)
    {
        var pointerData = (PointerEventData)data;
        // Delta is in screen pixels, applied as local units; it tracks the pointer only when the
        // canvas scale is 1.
        Target.transform.Translate(pointerData.delta);
    }
}
