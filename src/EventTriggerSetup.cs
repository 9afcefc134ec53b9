using UnityEngine.Events;
using UnityEngine.EventSystems;

public static class EventTriggerSetup
{
    /// <summary>
    /// Calls action when the trigger's object gets an event of the given type.
    /// </summary>
    public static void AddEventTrigger(EventTrigger eventTrigger, UnityAction action, EventTriggerType triggerType)
    {
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = triggerType;
        entry.callback.AddListener(data => action());
        eventTrigger.triggers.Add(entry);
    }
}
