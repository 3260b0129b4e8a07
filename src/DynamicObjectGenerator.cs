/*
 * Builds scene objects for star ships, AI stations and starbases from packet data. Start turns the
 * Inspector sprite arrays into id-keyed dictionaries, so the factory methods depend on Start
 * having run first. Each factory gets a bare, inactive GameObject from ObjectGameObject. It then
 * adds the matching script, a SpriteRenderer and a PolygonCollider2D, copies the packet fields,
 * and places the object at its packet position and rotation. The returned object is still
 * inactive, so the caller has to activate it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class DynamicObjectGenerator : MonoBehaviour
{
        [Header("Objects")]
    public Sprite[] ShipSprites;
    public Sprite[] StationSprites;
    public Sprite[] PlatformSprites;

    /// <summary>
    /// Keyed by the integer parsed from each sprite's asset name, which is how a packet's spriteID
    /// finds its sprite.
    /// </summary>
    public Dictionary<int, Sprite> shipSprites = new Dictionary<int, Sprite>();
    public Dictionary<int, Sprite> stationSprites = new Dictionary<int, Sprite>();
    public Dictionary<int, Sprite> platformSprites = new Dictionary<int, Sprite>();

    void Start()
    {
        CollectSprites();
    }

    void CollectSprites()
    {
        // Convert.ToInt32 throws on a sprite name that is not a number, and Add throws on
        // duplicates, for example two ship sprites both named "3".
        foreach (Sprite sprite in ShipSprites)
            shipSprites.Add(System.Convert.ToInt32(sprite.name), sprite);

        foreach (Sprite sprite in StationSprites)
            stationSprites.Add(System.Convert.ToInt32(sprite.name), sprite);
    }

    /// <summary>
    /// Copies identity, mass, acceleration, speed limit and turn rate into a new inactive
    /// StarShipObject.
    /// </summary>
    public StarShipObject NewStarShipObject(GlobalData.StarShipObjectPacket shipObjectPacket)
    {
        var shipObject = ObjectGameObject();
        var shipObjectScript = shipObject.AddComponent<StarShipObject>();

        shipObjectScript.objectType = GlobalData.ObjectTypes.StarShip;
        shipObjectScript.Renderer = shipObject.AddComponent<SpriteRenderer>();
        shipObjectScript.SpriteId = shipObjectPacket.spriteID;

        // The dictionary indexer throws KeyNotFoundException when no ship sprite has this id.
        shipObjectScript.Renderer.sprite = shipSprites[shipObjectScript.SpriteId];
        // The sprite is assigned before the collider is added, so the PolygonCollider2D can build
        // its outline from that sprite.
        shipObjectScript.gameObject.AddComponent<PolygonCollider2D>();

        shipObjectScript.name = shipObjectPacket.name;
        shipObjectScript.objectName = shipObjectPacket.name;
        shipObjectScript.objectID = shipObjectPacket.objectID;
        shipObjectScript.Weight = shipObjectPacket.objectWeight;

        shipObjectScript.Acceleration = shipObjectPacket.objectAcc;
        shipObjectScript.MaxVelocity = shipObjectPacket.objectMaxVel;
        shipObjectScript.RotationAcceleration = shipObjectPacket.objectAngularRot;
        // Ships sit at z -5, stations and starbases at z -4. truePosition and the transform start
        // equal, so there is no initial lerp.
        shipObjectScript.truePosition = new Vector3(shipObjectPacket.position.x, shipObjectPacket.position.y, -5.0f);

        shipObjectScript.trueRotation = shipObjectPacket.rotation;

        shipObjectScript.transform.SetPositionAndRotation(shipObjectScript.truePosition, Quaternion.Euler(0.0f, 0.0f, shipObjectPacket.rotation));
        return shipObjectScript;
    }

    public AiStaiton GetNewAIStationObject(GlobalData.AiStationObjectPacket aiStationObjectPacket)
    {
        var shipObject = ObjectGameObject();
        var shipObjectScript = shipObject.AddComponent<AiStaiton>();

        shipObjectScript.objectType = GlobalData.ObjectTypes.AiStation;
        shipObjectScript.Renderer = shipObject.AddComponent<SpriteRenderer>();
        shipObjectScript.SpriteId = aiStationObjectPacket.spriteID;

        // Stations and starbases both draw from stationSprites.
        shipObjectScript.Renderer.sprite = stationSprites[shipObjectScript.SpriteId];
        shipObjectScript.gameObject.AddComponent<PolygonCollider2D>();

        shipObjectScript.objectID = aiStationObjectPacket.objectID;
        shipObjectScript.objectName = aiStationObjectPacket.name;
        shipObjectScript.name = aiStationObjectPacket.name;

        // Only the speed limit is copied from the packet; acceleration, weight and turn rate keep
        // their defaults.
        shipObjectScript.MaxVelocity = aiStationObjectPacket.objectMaxVel;
        shipObjectScript.truePosition = new Vector3(aiStationObjectPacket.position.x, aiStationObjectPacket.position.y, -4.0f);

        shipObjectScript.trueRotation = aiStationObjectPacket.rotation;

        shipObjectScript.transform.position = new Vector3(aiStationObjectPacket.position.x, aiStationObjectPacket.position.y, -4.0f);
        shipObjectScript.transform.rotation = Quaternion.Euler(0.0f, 0.0f, aiStationObjectPacket.rotation);
        return shipObjectScript;
    }

    public StarbaseObject GetNewStarbaseObject(GlobalData.StarBaseObjectPacket starBaseObjectPacket)
    {
        var shipObject = ObjectGameObject();
        var shipObjectScript = shipObject.AddComponent<StarbaseObject>();

        shipObjectScript.objectType = GlobalData.ObjectTypes.Starbase;
        shipObjectScript.Renderer = shipObject.AddComponent<SpriteRenderer>();
        shipObjectScript.SpriteId = starBaseObjectPacket.spriteID;

        shipObjectScript.Renderer.sprite = stationSprites[shipObjectScript.SpriteId];
        shipObjectScript.gameObject.AddComponent<PolygonCollider2D>();

        shipObjectScript.objectID = starBaseObjectPacket.objectID;
        shipObjectScript.objectName = starBaseObjectPacket.name;
        shipObjectScript.name = starBaseObjectPacket.name;

        shipObjectScript.MaxVelocity = starBaseObjectPacket.objectMaxVel;
        shipObjectScript.truePosition = new Vector3(starBaseObjectPacket.position.x, starBaseObjectPacket.position.y, -4.0f);

        shipObjectScript.trueRotation = starBaseObjectPacket.rotation;

        shipObjectScript.transform.position = new Vector3(starBaseObjectPacket.position.x, starBaseObjectPacket.position.y, -4.0f);
        shipObjectScript.transform.rotation = Quaternion.Euler(0.0f, 0.0f, starBaseObjectPacket.rotation);
        return shipObjectScript;
    }

    /// <summary>
    /// Common base for every factory: layer 8, 0.1 scale, and an EventTrigger for pointer events.
    /// It starts inactive so the Awake of components added later does not run until the caller
    /// activates it.
    /// </summary>
    GameObject ObjectGameObject()
    {
        var obj = new GameObject();
        obj.layer = 8;
        obj.SetActive(false);
        obj.transform.localScale = Vector3.one * 0.1f;
        obj.AddComponent<EventTrigger>();

        return obj;
    }
}
