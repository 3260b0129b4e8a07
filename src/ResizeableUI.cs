/*
 * Lets a user resize a window-like UI panel by dragging edge and corner handles, and also
 * minimizes, restores and closes it. At startup each handle gets pointer callbacks that share one
 * isResizing flag, so only the handle pressed first drives a drag. Drag deltas go through the
 * horizontal and vertical helpers into Resize. Resize clamps the size and shifts anchoredPosition
 * so the edge opposite the handle stays put. Cursor changes go through EdgeCursor and are held
 * back while a resize or a DraggableItem drag is in progress.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Vector2 = UnityEngine.Vector2;

[RequireComponent(typeof(EventTrigger))]
public class ResizeableUI : MonoBehaviour
{
    public enum HandlerType
    {
        Bottom,
        Left,
        Right,
        BottomLeft,
        BottomRight,
        None
    }

    public HandlerType Type;
    /// <summary>
    /// Handle captured at PointerDown and read by Resize for every drag event until the next press.
    /// </summary>
    private HandlerType currentHandlerType;
    public RectTransform Target;
    public CanvasGroup canvasGroup;
    public GameObject minimizedObj;
    public EdgeCursor edgeCursor;
    public DraggableItem draggableItem;

    public GameObject bottomHandle; // Reference to the bottom resizing handle
    public GameObject leftHandle;
    public GameObject rightHandle;
    public GameObject BLHandle;
    public GameObject BRHandle;
    
    private Vector2 originalSize;
    /// <summary>
    /// Lower size bound: a tenth of the screen width and a fifth of its height, with integer
    /// division, taken when the component instance is created.
    /// </summary>
    public Vector2 MinimumDimensions = new Vector2(Screen.width / 10, Screen.height / 5);
    private Vector2 MaximumDimensions = new Vector2(Screen.width, Screen.height);

    private bool isResizing = false;

    private void Start()
    {
        // Both lookups replace any inspector value with components on this same GameObject.
        edgeCursor = GetComponent<EdgeCursor>();
        draggableItem = GetComponent<DraggableItem>();
        // Every handle field must be assigned by now, because AddEventTrigger reads its
        // components.
        AddEventTriggers();
    }

    private void Update()
    {
        // Ends the resize on mouse release even when no EndDrag event arrives, for example after a
        // press without movement.
        if (isResizing)
        {
            // Ensure resizing continues until mouse is released
            if (Input.GetMouseButtonUp(0))
            {
                OnEndResize(null); // Force end resize on mouse release
            }
        }
    }

    private void AddEventTriggers()
    {
        AddEventTrigger(bottomHandle, HandlerType.Bottom);
        AddEventTrigger(leftHandle, HandlerType.Left);
        AddEventTrigger(rightHandle, HandlerType.Right);
        AddEventTrigger(BLHandle, HandlerType.BottomLeft);
        AddEventTrigger(BRHandle, HandlerType.BottomRight);
    }

    private void OnDrag(BaseEventData data)
    {
        PointerEventData ped = (PointerEventData)data;
        
        HandleHorizontalResize(ped, currentHandlerType);
        HandleVerticalResize(ped, currentHandlerType);
    }

    private void OnEndResize(BaseEventData data)
    {
        // Cleared before ResetCursor, which does nothing while isResizing is still true.
        isResizing = false;
        Type = HandlerType.None; // Reset the type when resizing ends
        ResetCursor(); // Reset the cursor when resizing ends
    }

    private void AddEventTrigger(GameObject handle, HandlerType handlerType)
    {
        var trigger = handle.GetComponent<EventTrigger>() ?? handle.AddComponent<EventTrigger>();
        
        trigger.AddEventTrigger(data => {
            // The shared flag ignores a second handle's PointerDown while a resize is already
            // running.
            if (!isResizing)
            {
                isResizing = true;
                currentHandlerType = handlerType; // Set the handler type once when resizing starts
                SetCursorForHandler(handlerType);
            }
        }, EventTriggerType.PointerDown);
        
        trigger.AddEventTrigger(data => {
            if (isResizing)
            {
                OnDrag(data); // Continue dragging until mouse release
            }
        }, EventTriggerType.Drag);
        
        trigger.AddEventTrigger(data => {
            OnEndResize(data); // End resizing properly
        }, EventTriggerType.EndDrag);
        
        trigger.AddEventTrigger(data => {
            if (!isResizing) SetCursorForHandler(handlerType); // Set cursor only if not resizing
        }, EventTriggerType.PointerEnter);
        
        trigger.AddEventTrigger(data => {
            if(!isResizing)
                ResetCursor(); // Reset the cursor when pointer exits
        }, EventTriggerType.PointerExit);
    }

    private void SetCursorForHandler(HandlerType handlerType)
    {
        // A handler type of None matches no case, so the cursor is left unchanged.
        if (isResizing) return; // Lock the cursor when resizing

        switch (handlerType)
        {
            case HandlerType.Left:
            case HandlerType.Right:
                edgeCursor.SetHorizontalCursor();
                break;
            case HandlerType.Bottom:
                edgeCursor.SetVerticalCursor();
                break;
            case HandlerType.BottomLeft:
                edgeCursor.SetDiagonalLeftCursor();
                break;
            case HandlerType.BottomRight:
                edgeCursor.SetDiagonalRightCursor();
                break;
        }
    }

    private void ResetCursor()
    {
        // Keeps the resize or move cursor visible while the pointer leaves a handle in the middle
        // of a drag.
        if (isResizing || draggableItem.IsDragging()) return;
        edgeCursor.ResetCursor();
    }

    private void HandleHorizontalResize(PointerEventData ped, HandlerType handlerType)
    {
        // A purely vertical movement does not call Resize on the horizontal axis; Bottom has no
        // horizontal case.
        if (Mathf.Approximately(ped.delta.x, 0)) return;
        switch (handlerType)
        {
            case HandlerType.Right:
            case HandlerType.BottomRight:
                Resize(RectTransform.Axis.Horizontal, ped.delta.x);
                break;
            case HandlerType.Left:
            case HandlerType.BottomLeft:
                // The delta is negated because moving the pointer left should widen the panel from
                // the left edge.
                Resize(RectTransform.Axis.Horizontal, -ped.delta.x);
                break;
        }
    }

    private void HandleVerticalResize(PointerEventData ped, HandlerType handlerType)
    {
        switch (handlerType)
        {
            case HandlerType.Bottom:
            case HandlerType.BottomLeft:
            case HandlerType.BottomRight:
                Resize(RectTransform.Axis.Vertical, ped.delta.y);
                break;
        }
    }

    private void Resize(RectTransform.Axis axis, float delta)
    {
        Vector2 pivot = Target.pivot;
        
        if (axis == RectTransform.Axis.Horizontal)
        {
            float newWidth = Mathf.Clamp(Target.sizeDelta.x + delta, MinimumDimensions.x, MaximumDimensions.x);
            // Taken after clamping, so at a size limit the change is zero and the position does
            // not move.
            float deltaWidth = newWidth - Target.sizeDelta.x;

            // Left handles shift by (pivot.x - 1) * change to hold the right edge; for example,
            // with pivot 0.5 and 20 more width, the position moves -10. Right handles shift by
            // pivot.x * change to hold the left edge: +10 in the same case.
            if(currentHandlerType == HandlerType.Left || currentHandlerType == HandlerType.BottomLeft)
                Target.anchoredPosition += new Vector2((pivot.x - 1f) * deltaWidth, 0);
            else if(currentHandlerType == HandlerType.Right || currentHandlerType == HandlerType.BottomRight)
                Target.anchoredPosition += new Vector2((pivot.x) * deltaWidth, 0);
            
            Target.sizeDelta = new Vector2(newWidth, Target.sizeDelta.y);
        }
        else
        {
            // Subtracting delta.y makes a downward drag grow the panel; dragging down 10 gives 10
            // more height.
            float newHeight = Mathf.Clamp(Target.sizeDelta.y - delta, MinimumDimensions.y, MaximumDimensions.y);
            float deltaHeight = newHeight - Target.sizeDelta.y;

            // Shifts by (pivot.y - 1) * change so the top edge stays fixed; with pivot 0.5 and 10
            // more height, the position moves -5.
            if (currentHandlerType == HandlerType.Bottom || currentHandlerType == HandlerType.BottomLeft || currentHandlerType == HandlerType.BottomRight)
                Target.anchoredPosition += new Vector2(0, (pivot.y - 1f) * deltaHeight);
            
            Target.sizeDelta = new Vector2(Target.sizeDelta.x, newHeight);
        }
    }

    public void Minimize()
    {
        // Restore puts back this saved size, so Minimize has to run first; otherwise Restore uses
        // the default (0, 0).
        originalSize = Target.sizeDelta;
        Target.sizeDelta = new Vector2(300, 21);
        // Zero scale hides the panel, and the canvas group settings below stop it from taking
        // clicks.
        Target.localScale = Vector2.zero;
        minimizedObj.SetActive(true);
        canvasGroup.interactable = false;
        canvasGroup.blocksRaycasts = false;
    }

    public void Restore()
    {
        Target.sizeDelta = originalSize;
        Target.localScale = Vector3.one;
        minimizedObj.SetActive(false);
        canvasGroup.interactable = true;
        canvasGroup.blocksRaycasts = true;
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    private void OnDisable()
    {
        isResizing = false;
        // Calls EdgeCursor directly, which skips ResetCursor's check for a DraggableItem drag, so
        // closing the panel always clears the cursor.
        edgeCursor.ResetCursor();
    }
}
