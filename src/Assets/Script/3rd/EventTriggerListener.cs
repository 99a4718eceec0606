/*
 * Forwards Unity EventSystem callbacks on a GameObject to public UnityEvent fields, so code can
 * add listeners at runtime without configuring EventTrigger entries. The static Get methods return
 * the existing component or add one. Each override invokes its own event and then the base
 * EventTrigger handler, so entries configured in the inspector still fire, after the code
 * listeners.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class EventTriggerListener : EventTrigger {
    /// <summary>
    /// Reuses an existing component, so repeated Get calls on one object share the same events and
    /// their listeners add up.
    /// </summary>
    public static EventTriggerListener Get(GameObject go) {
        EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
        if (listener == null) {
            listener = go.AddComponent<EventTriggerListener>();
        }
        return listener;
    }

    /// <summary>
    /// Same as Get(GameObject), using the transform's gameObject.
    /// </summary>
    public static EventTriggerListener Get(Transform trans) {
        GameObject go = trans.gameObject;
        EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
        if (listener == null) {
            listener = go.AddComponent<EventTriggerListener>();
        }
        return listener;
    }

    #region PointerEvents

    /// <summary>
    /// 移除所有事件
    /// </summary>
    public void Clear() {
        // Covers all fourteen events; RemoveAllListeners drops only the listeners added in code.
        onDrag.RemoveAllListeners();
        onBeginDrag.RemoveAllListeners();
        onEndDrag.RemoveAllListeners();

        onPointerUp.RemoveAllListeners();
        onPointerDown.RemoveAllListeners();
        onMove.RemoveAllListeners();
        onSubmit.RemoveAllListeners();
        onDeselect.RemoveAllListeners();
        onSelect.RemoveAllListeners();
        onScroll.RemoveAllListeners();
        onPointerClick.RemoveAllListeners();

        onPointerEnter.RemoveAllListeners();
        onPointerExit.RemoveAllListeners();
        onDrop.RemoveAllListeners();
    }

    /// <summary>
    /// Created at declaration so listeners can be added right after Get returns.
    /// </summary>
    public PointerEvent onPointerClick = new PointerEvent();
    public PointerEvent onPointerDown = new PointerEvent();
    public PointerEvent onPointerUp = new PointerEvent();
    public PointerEvent onPointerEnter = new PointerEvent();
    public PointerEvent onPointerExit = new PointerEvent();

    public PointerEvent onBeginDrag = new PointerEvent();

    public PointerEvent onDrag = new PointerEvent();
    public PointerEvent onDrop = new PointerEvent();
    public PointerEvent onEndDrag = new PointerEvent();

    public PointerEvent onScroll = new PointerEvent();


    public BaseEvent onSelect = new BaseEvent();
    public BaseEvent onDeselect = new BaseEvent();

    public BaseEvent onSubmit = new BaseEvent();

    public BaseEvent onMove = new BaseEvent();

    /// <summary>
    /// Concrete subclass of the generic UnityEvent so the field type is nongeneric.
    /// </summary>
    public class PointerEvent : UnityEvent<PointerEventData> {
        /// <summary>
        /// 移除所有事件
        /// </summary>
        public void Clear() {
            RemoveAllListeners();
        }
    }

    /// <summary>
    /// Used by select, deselect, submit and move, which pass BaseEventData and not pointer data.
    /// </summary>
    public class BaseEvent : UnityEvent<BaseEventData> {

    }

    /// <summary>
    /// Own listeners run first, then base dispatches any configured EventTrigger entries.
    /// </summary>
    public override void OnPointerClick(PointerEventData eventData) {
        onPointerClick.Invoke(eventData);
        base.OnPointerClick(eventData);
    }

    public override void OnPointerDown(PointerEventData eventData) {
        onPointerDown.Invoke(eventData);
        base.OnPointerDown(eventData);
    }

    public override void OnPointerUp(PointerEventData eventData) {
        onPointerUp.Invoke(eventData);
        base.OnPointerUp(eventData);
    }

    public override void OnPointerEnter(PointerEventData eventData) {
        onPointerEnter.Invoke(eventData);
        base.OnPointerEnter(eventData);
    }

    public override void OnPointerExit(PointerEventData eventData) {
        onPointerExit.Invoke(eventData);
        base.OnPointerExit(eventData);
    }

    public override void OnBeginDrag(PointerEventData eventData) {
        onBeginDrag.Invoke(eventData);
        base.OnBeginDrag(eventData);
    }

    public override void OnDrag(PointerEventData eventData) {
        onDrag.Invoke(eventData);
        base.OnDrag(eventData);
    }

    public override void OnDrop(PointerEventData eventData) {
        onDrop.Invoke(eventData);
        base.OnDrop(eventData);
    }

    public override void OnEndDrag(PointerEventData eventData) {
        onEndDrag.Invoke(eventData);
        base.OnEndDrag(eventData);
    }

    public override void OnScroll(PointerEventData eventData) {
        onScroll.Invoke(eventData);
        base.OnScroll(eventData);
    }

    public override void OnSelect(BaseEventData eventData) {
        onSelect.Invoke(eventData);
        base.OnSelect(eventData);
    }

    public override void OnDeselect(BaseEventData eventData) {
        onDeselect.Invoke(eventData);
        base.OnDeselect(eventData);
    }

    public override void OnSubmit(BaseEventData eventData) {
        onSubmit.Invoke(eventData);
        base.OnSubmit(eventData);
    }

    public override void OnMove(AxisEventData eventData) {
        onMove.Invoke(eventData);
        // AxisEventData derives from BaseEventData, so it passes to the BaseEvent as is.
        base.OnMove(eventData);
    }
    #endregion
}
