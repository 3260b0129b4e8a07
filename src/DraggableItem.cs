using FishNet.Managing;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/*
 * This class attaches to a window object, and allows a user to drag it around by clicking on part of it. We also
 *  have a mini handle, so the other whole ui can be minimised.
 *Placed on DragContainer, which is the container that can move
 */
public class DraggableItem : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerClickHandler        //interface requires OnBeginDrag...
{
    //handle (circle you click on to move window)
    public RectTransform handle;

    //Whole window
    public RectTransform draggableContainer;

    /// <summary>
    /// The mini handle also starts a window drag; draggableMini is moved together with
    /// draggableContainer.
    /// </summary>
    public RectTransform miniHandle;
    public RectTransform draggableMini;


    private bool isDragging = false;

    public IDraggableInventory currentWindow;

    private Canvas canvas;
    private Vector2 initialMousePosition;
    private Vector2 initialAnchoredPosition;

    private void Awake()
    {
        canvas = GetComponentInParent<Canvas>();
        // Window that gets tile drag events when a press misses both handles; it may be set later
        // by the window itself.
        currentWindow = GetComponentInChildren<IDraggableInventory>();
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (eventData.button != PointerEventData.InputButton.Left)
            return;
        // Only left-button presses on an active handle move the window; any other press goes to
        // the window as a tile drag.
        if (handle != null && handle.gameObject.activeInHierarchy &&
            RectTransformUtility.RectangleContainsScreenPoint(handle, eventData.position, eventData.pressEventCamera))
        {
            StartDragging(eventData);
        }
        else if (miniHandle != null && miniHandle.gameObject.activeInHierarchy && 
                 RectTransformUtility.RectangleContainsScreenPoint(miniHandle, eventData.position, eventData.pressEventCamera))
        {
            StartDragging(eventData);
        }
        else
        {
            currentWindow?.OnBeginDragTile();
        }
    }

    private void StartDragging(PointerEventData eventData)
    {
        initialAnchoredPosition = draggableContainer.anchoredPosition;
        initialMousePosition = eventData.position;
        isDragging = true;
    }

    public void OnDrag(PointerEventData eventData)
    {
        //i.e. we have dragged for it to become an item in transfer
        currentWindow?.OnDragTile();
        
        if(!isDragging)
            return;

        Vector2 mouseDelta = eventData.position - initialMousePosition;
        // Dividing by scaleFactor turns the screen pixel delta into canvas units; at scale 2, a
        // 100 px move shifts the window by 50.
        Vector2 newAnchoredPosition = initialAnchoredPosition + mouseDelta / canvas.scaleFactor;
        
        //if this window has a handle, it just moves handle and draggable

        UpdateBothPositions(newAnchoredPosition);
    }
    
    public void OnEndDrag(PointerEventData eventData)
    {
        //i.e. we have dragged for it to become an item in transfer
        currentWindow?.OnEndDragTile();

        if (!isDragging)
        {
            return;
        }

        isDragging = false; // Stop dragging

        // The clamp happens only on release, so a window can be past the edge while it is dragged.
        Vector2 clampedPosition = ClampToScreen(draggableContainer.anchoredPosition);
        UpdateBothPositions(clampedPosition);  // Ensure both objects are in sync
    }


    private Vector2 ClampToScreen(Vector2 position)
    {
        // Limits treat anchoredPosition as centered on the screen, half a window from each edge;
        // screen size is divided with integer math.
        Vector2 minPosition = new Vector2(-Screen.width / 2 + draggableContainer.rect.width * canvas.scaleFactor / 2, -Screen.height / 2 + draggableContainer.rect.height * canvas.scaleFactor / 2);
        Vector2 maxPosition = new Vector2(Screen.width / 2 - draggableContainer.rect.width * canvas.scaleFactor / 2, Screen.height / 2 - draggableContainer.rect.height * canvas.scaleFactor / 2);
        Vector2 clampedPosition = new Vector2(Mathf.Clamp(position.x, minPosition.x, maxPosition.x), Mathf.Clamp(position.y, minPosition.y, maxPosition.y));

        return clampedPosition;
    }

    private void UpdateBothPositions(Vector2 newPosition)
    {
        draggableContainer.anchoredPosition = draggableMini.anchoredPosition = newPosition;
    }

    public bool IsDragging()
    {
        return isDragging;
    }

    /// <summary>
    /// A window disabled during a drag would otherwise restart as if still being dragged.
    /// </summary>
    private void OnDisable()
    {
        isDragging = false;
    }

    public void OnPointerClick(PointerEventData ped)
    {
        //this uses our custom eventhandler, to initiate context menu
        var handler = GetComponentInChildren<ICustomPointerHandler>();
        // Passes every click on; the handler checks the button.
        if(handler == null)
            return;
        handler.OnRightClick(ped);
    }
}
