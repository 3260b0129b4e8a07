using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using GlobalData;

/// <summary>
/// Places one prefab per known system of galaxy 0, and pans and zooms the parent transform.
/// </summary>
public class GalaxyMapController : MonoBehaviour, IDragHandler, IScrollHandler
{
    Dictionary<int, SystemDataPacket> galaxy;

    public Canvas canvas;       //to scale with canvas scaling

    // Define the pan limits manually
    Vector2 minPanLimit = new Vector2(-100f, -100f);
    /// <summary>
    /// Pan limits are in canvas units of anchoredPosition and are not scaled with zoom.
    /// </summary>
    Vector2 maxPanLimit = new Vector2(100f, 100f);
    public RectTransform canvasTransform;

    public GameObject systemPrefab;

    

    // Start is called before the first frame update
    void Start()
    {
        galaxy = GalaxyMap.GetGalaxy(0);
        PlotSystems();
    }

    //here we will create, place and draw the systems
    private void PlotSystems()
    {
        foreach (var system in galaxy)
        {
            PlotSystem(system.Value);
        }
    }

    private void PlotSystem(SystemDataPacket systemData)
    {
        GameObject newSystem = Instantiate(systemPrefab, canvasTransform);

        // Convert the system's position to world space and set it relative to the parent
        newSystem.transform.localPosition = ConvertToWorldPosition(systemData.pos);
    }

    Vector2 ConvertToWorldPosition(Vector2 systemPosition)
    {
        // If your map contains just the positions, adjust accordingly
        return new Vector2(systemPosition.x, systemPosition.y);
    }


    //pan the map within the defined limits
    public void OnDrag(PointerEventData eventData)
    {
        // eventData.delta is per event, so each move adds to the current position.
        Vector2 newPosition = canvasTransform.anchoredPosition + eventData.delta / canvas.scaleFactor;
        // Clamp the position to ensure it stays within the defined limits
        newPosition.x = Mathf.Clamp(newPosition.x, minPanLimit.x, maxPanLimit.x);
        newPosition.y = Mathf.Clamp(newPosition.y, minPanLimit.y, maxPanLimit.y);

        //Update the position
        canvasTransform.anchoredPosition = newPosition;
    }

    public void OnScroll(PointerEventData eventData)
    {
        float zoomSpeed = 0.1f;
        // A power of two makes zoom steps even both ways: scroll +1 multiplies by about 1.07, -1
        // divides by the same.
        float scale = Mathf.Pow(2, eventData.scrollDelta.y * zoomSpeed);

        Vector3 newScale = canvasTransform.localScale * scale;

        float minZoom = 0.25f;
        float maxZoom = 3f;

        // Each axis is clamped on its own to 0.25–3; z is left unchanged.
        newScale.x = Mathf.Clamp(newScale.x, minZoom, maxZoom);
        newScale.y = Mathf.Clamp(newScale.y, minZoom, maxZoom);

        canvasTransform.localScale = newScale;
    }
}
