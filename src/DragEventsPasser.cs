/*
 * Relays begin-drag, drag and end-drag events from this object to a handler component on Target,
 * and silently drops any event that handler does not implement.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class DragEventsPasser : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {
    public GameObject Target;
    public IEventSystemHandler TargetHandler;

    private void Awake() {
        // Only the one component GetComponent returns gets events, even if other components on
        // Target handle drags; Target must be set before Awake runs.
        TargetHandler = Target.GetComponent<IEventSystemHandler>();
    }

    public void OnBeginDrag(PointerEventData eventData) {
        var handler = TargetHandler as IBeginDragHandler;
        if (handler != null) handler.OnBeginDrag(eventData);
    }

    public void OnDrag(PointerEventData eventData) {
        var handler = TargetHandler as IDragHandler;
        if (handler != null) handler.OnDrag(eventData);
    }

    public void OnEndDrag(PointerEventData eventData) {
        var handler = TargetHandler as IEndDragHandler;
        if (handler != null) handler.OnEndDrag(eventData);
    }
}
