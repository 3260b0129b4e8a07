/*
 * Plots tracked scene objects around the player's ship on a UI radar. Each frame it refreshes the
 * mode's background, the player marker and the scale, then positions one Image blip per registered
 * Transform by its offset from the ship. RegisterObject, UnregisterObject and OnWarp maintain the
 * blip map, and SetPlayer must run before the first Update.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class RadarController : MonoBehaviour, ICustomPointerHandler
{
    public UiHandlerScript ui;
    public ResizeableUI RadarWindow;

    /// <summary>
    /// Reference panel size in UI units; OnResize divides the current background rect by these
    /// values.
    /// </summary>
    private float originalWidth = 280;
    private float originalHeight = 300;

    /// <summary>
    /// The smaller of the width and height ratios against 280x300, so blips scale with the tighter
    /// dimension; for example, a 560x450 background gives min(2, 1.5) = 1.5.
    /// </summary>
    private float minScale;

    public Image radarBackground;
    public Sprite directBackground;
    public Sprite edgeLockedBackground;
    public Sprite projectionBackground;
    public Sprite player;

    public Sprite systemObjectSprite;
    public Sprite dynamicObjectSprite;
    public Sprite staticObjectSprite;
    public Sprite shipObjectSprite;
    public Sprite wormholeSprite;

    /// <summary>
    /// World-to-UI multiplier for blip offsets; EdgeLocked also uses it as its clamp radius, and
    /// Projection uses it to shift the player marker.
    /// </summary>
    public float radarZoom = 10;
    public float radarPower = 200;

    public GameObject playerShip;
    private GameObject playerBlip;
    private Dictionary<Transform, Image> trackedObjects = new Dictionary<Transform, Image>();  // To track tracked objects and their blips
    public RadarType type;

    void Update() {
        PingRadar(type);
    }

    /// <summary>
    /// Mode visuals and scale are refreshed first, so the positions below use this frame's
    /// minScale.
    /// </summary>
    private void PingRadar(RadarType type) {
        OnEquip();
        OnResize();

        // Destroyed keys are collected and removed after the loop, because changing the dictionary
        // while enumerating it throws.
        List<Transform> objectsToRemove = new List<Transform>();
        foreach (var trackedObject in trackedObjects) {
            if (trackedObject.Key == null || trackedObject.Key.gameObject == null) {
                objectsToRemove.Add(trackedObject.Key); //Double check for destroyed objects to prevent errors
                continue; //Skip to next object after removing from list
            }

            Vector2 offset = trackedObject.Key.position - playerShip.transform.position;
            float distance = offset.magnitude;
            // Anything farther than 100 world units is hidden but stays registered, so it
            // reappears when it comes back in range.
            if (distance > 100) {
                trackedObject.Value.enabled = false;
            }
            else {
                trackedObject.Value.enabled = true;
                switch (type) {
                    case RadarType.Direct:
                        // Example: offset (3, 4), radarZoom 10 and minScale 1.5 place the blip at
                        // (45, 60).
                        trackedObject.Value.rectTransform.anchoredPosition = minScale * radarZoom * offset;
                        break;

                    case RadarType.EdgeLocked:
                        // Objects beyond 1.49 zoom units are pinned to that radius in their true
                        // direction; with zoom 10 and minScale 1, a target 50 units away sits 149
                        // UI units out.
                        if (distance > radarZoom * 1.49f) {
                            offset.Normalize();
                            offset *= radarZoom * 1.49f;
                        }
                        trackedObject.Value.rectTransform.anchoredPosition = minScale * radarZoom * offset;
                        break;

                    case RadarType.Projection:
                        // Negative y is clamped to 0, so anything below the ship is drawn along
                        // the horizontal through the origin.
                        trackedObject.Value.rectTransform.anchoredPosition = minScale * radarZoom * new Vector2(offset.x, Mathf.Max(0, offset.y));
                        break;
                }
            }
        }

        foreach (var obj in objectsToRemove) {
            UnregisterObject(obj);
            trackedObjects.Remove(obj);  // Safely remove from dictionary
        }
    }

    public enum RadarType {
        Direct,
        EdgeLocked,
        Projection
    }

    /// <summary>
    /// This runs every frame, so a change of type takes effect on the next Update; it needs
    /// playerBlip, which SetPlayer creates.
    /// </summary>
    public void OnEquip() {
        //just-in-time directional functionality switching
        switch(type) {
            case RadarType.Direct:
                playerBlip.transform.localPosition = new Vector3(0, 0, 0);
                radarBackground.sprite = directBackground;
                break;
            case RadarType.EdgeLocked:
                playerBlip.transform.localPosition = new Vector3(0, 0, 0);
                radarBackground.sprite = edgeLockedBackground;
                break;
            case RadarType.Projection:
                // Projection draws nothing below y = 0, so the player marker is moved down by half
                // the zoom, for example 5 units at zoom 10.
                playerBlip.transform.localPosition = new Vector3(0, -radarZoom / 2, 0);
                radarBackground.sprite = projectionBackground;
                break;
        }
    }

    public void OnResize() {
        //player future parent has been resized
        minScale = Mathf.Min(radarBackground.rectTransform.rect.width / originalWidth, radarBackground.rectTransform.rect.height / originalHeight);
    }

    /// <summary>
    /// Destroys every blip GameObject and then empties the map; objects must be registered again to
    /// appear.
    /// </summary>
    public void OnWarp() {
        //player was warped, nullify the tracked objects
        foreach (Image objIcon in trackedObjects.Values)
            Destroy(objIcon.gameObject);
        trackedObjects.Clear();
    }

    public void RegisterObject(Transform objTransform, GlobalData.ObjectTypes type)
    {
        // CreateBlip throws for unsupported types before anything is stored, so a failed call
        // leaves the map unchanged.
        Image objIcon = CreateBlip(type);

        trackedObjects[objTransform] = objIcon;  // Store both object's transform and its UI Image
    }

    public void UnregisterObject(Transform objTransform)
    {
        if(trackedObjects.ContainsKey(objTransform)) {
            Image objIcon = trackedObjects[objTransform];
            Destroy(objIcon.gameObject);
            trackedObjects.Remove(objTransform);
        }
    }

    /// <summary>
    /// The colour follows the chosen sprite: wormholes are green, ships blue, stars red and
    /// everything else white. If two sprite fields hold the same asset, the earlier arm wins.
    /// </summary>
    private Image CreateBlip(GlobalData.ObjectTypes type) {
        //determine image
        Sprite objectSprite = type switch {
            GlobalData.ObjectTypes.Star => systemObjectSprite,
            GlobalData.ObjectTypes.Starbase => dynamicObjectSprite,
            GlobalData.ObjectTypes.StarShip => shipObjectSprite,
            GlobalData.ObjectTypes.AiStation => staticObjectSprite,
            GlobalData.ObjectTypes.CapitalShip => staticObjectSprite,
            GlobalData.ObjectTypes.Asteroid => staticObjectSprite,
            GlobalData.ObjectTypes.Planet => staticObjectSprite,
            GlobalData.ObjectTypes.Moon => staticObjectSprite,
            GlobalData.ObjectTypes.Wormhole => wormholeSprite,
            GlobalData.ObjectTypes.Fighter => throw new System.NotSupportedException(),
            GlobalData.ObjectTypes.Colony => throw new System.NotSupportedException(),
            GlobalData.ObjectTypes.HQBase => throw new System.NotSupportedException(),
            GlobalData.ObjectTypes.Platform => throw new System.NotSupportedException(),
            GlobalData.ObjectTypes.OrbitSentry => throw new System.NotSupportedException(),
            GlobalData.ObjectTypes.Sentry => throw new System.NotSupportedException(),
            GlobalData.ObjectTypes.Storage => throw new System.NotSupportedException(),
            GlobalData.ObjectTypes.AsteroidBelt => throw new System.NotSupportedException(),
            GlobalData.ObjectTypes.Nebula => throw new System.NotSupportedException(),
            _ => throw new System.NotSupportedException()
        };
        GameObject blipObject = new GameObject("Blip");
        blipObject.transform.SetParent(radarBackground.transform, false);
        Image blip = blipObject.AddComponent<Image>();
        blip.sprite = objectSprite;
        blip.rectTransform.sizeDelta = new Vector2(5, 5); //Set size to something smaller

        blip.color = objectSprite switch {
            Sprite sprite when sprite == wormholeSprite => Color.green,
            Sprite sprite when sprite == shipObjectSprite => Color.blue,
            Sprite sprite when sprite == systemObjectSprite => Color.red,
            _ => Color.white,
        };
        return blip;
    }

    public void SetPlayer(GameObject bridge)
    {
        playerShip = bridge;
        // The player marker is parented to this transform rather than to the background, and it is
        // not in the tracked map.
        playerBlip = new GameObject();
        Image image = playerBlip.AddComponent<Image>();
        image.sprite = player;
        image.rectTransform.sizeDelta = new Vector2(5, 5);
        playerBlip.name = "Player";
        playerBlip.transform.SetParent(this.transform, false);
        playerBlip.transform.localPosition = new Vector3(0, 0, 0);
    }

    public void OnRightClick(PointerEventData ped) {
        // Only the right button opens the menu. The shared menu's actions are cleared first, so
        // entries from other windows do not carry over.
        if (ped.button == PointerEventData.InputButton.Right) {
            BaseContextMenu.Instance.contextActions.Clear();
            BaseContextMenu.Instance.AddContextAction(new ContextAction("", "Minimize", Minimize, ""));
            BaseContextMenu.Instance.AddContextAction(new ContextAction("", "Close", Close, ""));
            BaseContextMenu.Instance.ShowContextMenu(ped);
        }
    }

    void Minimize(string param) {
        RadarWindow.Minimize();
    }

    void Close(string param) {
        RadarWindow.Close();
    }
}
