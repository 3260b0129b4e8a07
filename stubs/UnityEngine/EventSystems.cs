// Stand-in for the Unity engine (UnityEngine.EventSystems): the event system, pointer events,
// selection and EventTrigger. The start and the tests feed pointer actions through EventSystem's
// Pointer* methods.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IScrollHandler : IEventSystemHandler { void OnScroll(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
    public interface IUpdateSelectedHandler : IEventSystemHandler { void OnUpdateSelected(BaseEventData eventData); }

    public class UIBehaviour : MonoBehaviour { }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { currentInputModule = eventSystem; }
        internal EventSystem currentInputModule;
        public bool used { get; private set; }
        public void Use() => used = true;
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
        public float distance;
        public Vector2 screenPosition;
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left, Right, Middle }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public InputButton button;
        public Vector2 position, delta, pressPosition, scrollDelta;
        /// <summary>
        /// Always null in this stub, while Unity gives the camera of the press raycast, which is
        /// null only for screen-space overlay canvases.
        /// </summary>
        public Camera pressEventCamera => null;
        public GameObject pointerEnter, pointerPress, pointerDrag;
        public RaycastResult pointerCurrentRaycast;
        public bool dragging;
    }

    public enum EventTriggerType
    {
        PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick, Drag, Drop, Scroll, UpdateSelected,
        Select, Deselect, Move, InitializePotentialDrag, BeginDrag, EndDrag, Submit, Cancel
    }

    /// <summary>
    /// This stub handles fewer event kinds than Unity's EventTrigger: Drop, UpdateSelected, Move,
    /// InitializePotentialDrag, Submit and Cancel entries never fire here.
    /// </summary>
    public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler,
        IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler, ISelectHandler, IDeselectHandler
    {
        [Serializable] public class TriggerEvent : UnityEvent<BaseEventData> { }
        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }
        public List<Entry> triggers = new List<Entry>();

        void Execute(EventTriggerType id, BaseEventData data)
        {
            foreach (var e in triggers.ToList()) if (e.eventID == id) e.callback?.Invoke(data);
        }
        public virtual void OnPointerEnter(PointerEventData d) => Execute(EventTriggerType.PointerEnter, d);
        public virtual void OnPointerExit(PointerEventData d) => Execute(EventTriggerType.PointerExit, d);
        public virtual void OnPointerDown(PointerEventData d) => Execute(EventTriggerType.PointerDown, d);
        public virtual void OnPointerUp(PointerEventData d) => Execute(EventTriggerType.PointerUp, d);
        public virtual void OnPointerClick(PointerEventData d) => Execute(EventTriggerType.PointerClick, d);
        public virtual void OnBeginDrag(PointerEventData d) => Execute(EventTriggerType.BeginDrag, d);
        public virtual void OnDrag(PointerEventData d) => Execute(EventTriggerType.Drag, d);
        public virtual void OnEndDrag(PointerEventData d) => Execute(EventTriggerType.EndDrag, d);
        public virtual void OnScroll(PointerEventData d) => Execute(EventTriggerType.Scroll, d);
        public virtual void OnSelect(BaseEventData d) => Execute(EventTriggerType.Select, d);
        public virtual void OnDeselect(BaseEventData d) => Execute(EventTriggerType.Deselect, d);
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }
        public GameObject currentSelectedGameObject { get; private set; }
        GameObject hovered;

        void OnEnable() { if (current == null) current = this; }
        void Update() => Send<IUpdateSelectedHandler>(currentSelectedGameObject, h => h.OnUpdateSelected(new BaseEventData(this)));
        /// <summary>
        /// When the current system is disabled, current becomes null here, while Unity falls back
        /// to another enabled event system.
        /// </summary>
        void OnDisable() { if (current == this) current = null; }

        public void SetSelectedGameObject(GameObject selected) => SetSelectedGameObject(selected, new BaseEventData(this));
        public void SetSelectedGameObject(GameObject selected, BaseEventData data)
        {
            if (selected == currentSelectedGameObject) return;
            var old = currentSelectedGameObject;
            currentSelectedGameObject = selected;
            if (old != null) Send<IDeselectHandler>(old, h => h.OnDeselect(data));
            if (selected != null) Send<ISelectHandler>(selected, h => h.OnSelect(data));
        }

        // ---- ray casts ----
        static bool Visible(Graphic g)
        {
            if (!g.isActiveAndEnabled || !g.raycastTarget) return false;
            for (var t = g.transform; t != null; t = t.parent)
            {
                var canvas = t.GetComponent<Canvas>();
                if (canvas != null && !canvas.enabled) return false;
                var group = t.GetComponent<CanvasGroup>();
                if (group != null && !group.blocksRaycasts) return false;
            }
            return true;
        }

        static bool Clipped(Graphic g, Vector2 p)
        {
            for (var t = g.transform.parent; t != null; t = t.parent)
            {
                var mask = t.GetComponent<RectMask2D>();
                if (mask != null && mask.isActiveAndEnabled && !((RectTransform)t).ScreenRect.Contains(p)) return true;
            }
            return false;
        }

        /// <summary>Graphics in drawing order: canvases by sorting order, then the hierarchy depth-first.</summary>
        internal static List<Graphic> DrawOrder()
        {
            var list = new List<(int order, Graphic g)>();
            void Walk(Transform t, int order)
            {
                if (!t.gameObject.activeInHierarchy) return;
                var canvas = t.GetComponent<Canvas>();
                if (canvas != null) order = canvas.sortingOrder;
                foreach (var g in t.gameObject.GetComponents<Graphic>()) list.Add((order, g));
                foreach (Transform child in t) Walk(child, order);
            }
            foreach (var root in Engine.Roots.ToList()) Walk(root.transform, 0);
            return list.Select((e, i) => (e, i)).OrderBy(x => x.e.order).ThenBy(x => x.i).Select(x => x.e.g).ToList();
        }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (var g in Enumerable.Reverse(DrawOrder()))
                if (Visible(g) && g.rectTransform.ScreenRect.Contains(eventData.position) && !Clipped(g, eventData.position))
                    raycastResults.Add(new RaycastResult { gameObject = g.gameObject, screenPosition = eventData.position, distance = raycastResults.Count });
        }

        GameObject Hit(Vector2 p)
        {
            var results = new List<RaycastResult>();
            RaycastAll(new PointerEventData(this) { position = p }, results);
            return results.Count > 0 ? results[0].gameObject : null;
        }

        /// <summary>The nearest object up the parents that has a handler of that kind.</summary>
        public static GameObject GetEventHandler<T>(GameObject go) where T : IEventSystemHandler
        {
            for (var t = go == null ? null : go.transform; t != null; t = t.parent)
                if (t.gameObject.GetComponents<T>().Any(h => !(h is Behaviour b) || b.isActiveAndEnabled)) return t.gameObject;
            return null;
        }

        static void Send<T>(GameObject go, Action<T> call) where T : IEventSystemHandler
        {
            if (go == null) return;
            foreach (var h in go.GetComponents<T>())
                if (!(h is Behaviour b) || b.isActiveAndEnabled)
                {
                    try { call(h); } catch (Exception e) { Debug.LogException(e); }
                }
        }

        static void SendUp<T>(GameObject go, Action<T> call) where T : IEventSystemHandler => Send(GetEventHandler<T>(go), call);

        // ---- pointer input from the user ----
        public void PointerMove(Vector2 position)
        {
            Input.mousePosition = position;
            var over = Hit(position);
            if (over == hovered) return;
            var data = new PointerEventData(this) { position = position, pointerEnter = over };
            var oldChain = Chain(hovered); var newChain = Chain(over);
            foreach (var g in oldChain.Except(newChain)) Send<IPointerExitHandler>(g, h => h.OnPointerExit(data));
            foreach (var g in newChain.Except(oldChain)) Send<IPointerEnterHandler>(g, h => h.OnPointerEnter(data));
            hovered = over;
        }
        static List<GameObject> Chain(GameObject go)
        {
            var list = new List<GameObject>();
            for (var t = go == null ? null : go.transform; t != null; t = t.parent) list.Add(t.gameObject);
            return list;
        }

        PointerEventData Press(Vector2 position, PointerEventData.InputButton button)
        {
            PointerMove(position);
            var over = Hit(position);
            var data = new PointerEventData(this) { position = position, pressPosition = position, button = button, pointerEnter = over };
            data.pointerCurrentRaycast = new RaycastResult { gameObject = over, screenPosition = position };
            var selectable = GetEventHandler<ISelectHandler>(over);
            if (selectable != currentSelectedGameObject) SetSelectedGameObject(selectable, data);
            data.pointerPress = GetEventHandler<IPointerDownHandler>(over) ?? GetEventHandler<IPointerClickHandler>(over);
            SendUp<IPointerDownHandler>(over, h => h.OnPointerDown(data));
            data.pointerDrag = GetEventHandler<IDragHandler>(over);
            return data;
        }

        void Release(PointerEventData data, Vector2 position)
        {
            var over = Hit(position);
            data.position = position;
            data.pointerCurrentRaycast = new RaycastResult { gameObject = over, screenPosition = position };
            Send<IPointerUpHandler>(data.pointerPress, h => h.OnPointerUp(data));
            var clickHandler = GetEventHandler<IPointerClickHandler>(over);
            if (clickHandler != null && (clickHandler == data.pointerPress || clickHandler == GetEventHandler<IPointerClickHandler>(data.pointerPress)) && !data.dragging)
            {
                Send<IPointerClickHandler>(clickHandler, h => h.OnPointerClick(data));
            }
            // No Drop event is sent on release, unlike Unity, which sends OnDrop to the drop
            // handler under the pointer before EndDrag.
            if (data.dragging) Send<IEndDragHandler>(data.pointerDrag, h => h.OnEndDrag(data));
        }

        /// <summary>A click (press and release) at a screen point.</summary>
        public void PointerClick(Vector2 position, PointerEventData.InputButton button = PointerEventData.InputButton.Left)
        {
            var data = Press(position, button);
            Release(data, position);
            Input.Press(KeyCode.Mouse0 + (int)button);
        }

        /// <summary>A drag from one screen point to another, in steps.</summary>
        public void PointerDrag(Vector2 from, Vector2 to, int steps = 4)
        {
            var data = Press(from, PointerEventData.InputButton.Left);
            // The drag begins at once, with no InitializePotentialDrag, while Unity starts it only
            // after the pointer moves past the event system's drag threshold.
            if (data.pointerDrag != null)
            {
                data.dragging = true;
                Send<IBeginDragHandler>(data.pointerDrag, h => h.OnBeginDrag(data));
            }
            Vector2 last = from;
            for (int i = 1; i <= steps; i++)
            {
                Vector2 p = Vector2.Lerp(from, to, (float)i / steps);
                data.delta = p - last; data.position = p; last = p;
                Input.mousePosition = p;
                if (data.pointerDrag != null) Send<IDragHandler>(data.pointerDrag, h => h.OnDrag(data));
            }
            Release(data, to);
            PointerMove(to);
        }

        /// <summary>A scroll of the wheel over a screen point.</summary>
        public void PointerScroll(Vector2 position, float delta)
        {
            PointerMove(position);
            var data = new PointerEventData(this) { position = position, scrollDelta = new Vector2(0, delta) };
            SendUp<IScrollHandler>(Hit(position), h => h.OnScroll(data));
        }
    }
}

namespace UnityEngine
{
    public static class RectTransformUtility
    {
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint) => rect.ScreenRect.Contains(screenPoint);
        /// <summary>
        /// The camera is ignored here, while Unity uses it to map the point for canvases that are
        /// not screen-space overlay.
        /// </summary>
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam) => rect.ScreenRect.Contains(screenPoint);
    }
}
