/*
 * Keeps the client's copy of one star system: static bodies (stars, planets, moons, wormholes) and
 * dynamic objects (ships, starbases, AI stations) in ID-sorted dictionaries, and discharges in a
 * plain dictionary. Network data arrives as raw byte arrays through EnqueueObject and
 * EnqueueDischarge, and a coroutine started in Start decodes each one with
 * GlobalVariables.ToObjectInfo. It builds objects through the generator components and puts back
 * any it cannot build yet. CreateSolarSystemFromDataPacket resets and names the shared parent
 * object that spawned objects hang under. FixedUpdate stamps SavedClientTime and pings the server,
 * and UpdateSystemWithTime later uses that stamp to resynchronise orbits, while GetNextGameObject
 * and GetPreviousGameObject cycle through objects in ID order.
 */
using GlobalData;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SystemGenerator : MonoBehaviour
{
    public string systemName = "blankSystem";
    /// <summary>
    /// Root object that spawned bodies, ships and projectiles are parented to. It stays null until
    /// ClearSystem first runs, and while it is null UpdateSystemWithServer does nothing and
    /// projectile spawns fail so they can be retried.
    /// </summary>
    private GameObject systemParent;

    // Used to get the right Server Time -> Offset Client Time
    public System.DateTime ServerStartTime { get; set; }  // Holds the ServerTime that the Client was send upon entering system
    /// <summary>
    /// Only UpdateSystemWithServer writes this, right before it sends the ping, so
    /// UpdateSystemWithTime can measure the round trip against the reply.
    /// </summary>
    public DateTime SavedClientTime { get; private set; } // Holds the Actual ClientTime of the above event
    /// <summary>
    /// Set from the packet in CreateSolarSystemFromDataPacket.
    /// </summary>
    public int SystemID { get; set; }

    // Items
    private SortedDictionary<int, StaticObject> staticObjects = new SortedDictionary<int, StaticObject>();
    /// <summary>
    /// Both this and staticObjects are SortedDictionary, so enumeration runs in ascending object
    /// ID. The Next/Previous navigation depends on that order when it uses FirstOrDefault and
    /// LastOrDefault with key comparisons.
    /// </summary>
    private SortedDictionary<int, DynamicObject> dynamicObjects = new SortedDictionary<int, DynamicObject>();
    /// <summary>
    /// Keyed by dischargeID and only used for add, lookup and removal, so order does not matter
    /// here.
    /// </summary>
    private Dictionary<int, DischargeParent> dischargeObjects = new Dictionary<int, DischargeParent>();
    // Where To Update Objects We Don't have yet
    private Queue<KeyValuePair<ObjectTypes, byte[]>> spawningQueue = new Queue<KeyValuePair<ObjectTypes, byte[]>>();
    /// <summary>
    /// Drained at most ten entries per coroutine pass, unlike spawningQueue, which is walked in
    /// full each pass.
    /// </summary>
    private Queue<KeyValuePair<DischargeType, byte[]>> spawningDischargeQueue = new Queue<KeyValuePair<DischargeType, byte[]>>();

    // Vars
    public StaticObjectGenerator staticObjectGenerator;
    public DynamicObjectGenerator dynamicObjectGenerator;
    public DischargeGenerator dischargeGenerator;
    /// <summary>
    /// Reassigned in Start from the object tagged "ConnectionManager". Most methods here reach
    /// through it to the player ship, the UI radar and chat, or the ping checker, so they need
    /// Start to have run first.
    /// </summary>
    public ConnectionManager connMan;
    /// <summary>
    /// Counts FixedUpdate calls between pings and resets to zero after each one.
    /// </summary>
    int systemUpdateCounter = 0;
    /// <summary>
    /// Looks up connMan before starting the coroutine, because the first object it builds registers
    /// with connMan's radar.
    /// </summary>
    void Start()
    {
        connMan = GameObject.FindGameObjectWithTag("ConnectionManager").GetComponent<ConnectionManager>();
        StartCoroutine(ObjectQueueCoroutine());
        GalaxyMap.GetMap();
    }

    /// <summary>
    /// Runs for as long as the component keeps it going. Each pass waits, then tries every object
    /// packet queued before the pass, then up to ten discharge packets.
    /// </summary>
    IEnumerator ObjectQueueCoroutine()
    {
        while (true)
        {
            // The wait is a minimum. In practice a pass happens at most about once per frame.
            yield return new WaitForSeconds(.01f);
            // Handle spawning queue (existing code)
            for (int queued = spawningQueue.Count; queued > 0; queued--)
            {
                // The loop bound is the queue count taken before the pass, so entries put back
                // during this pass are not seen again until the next one and the for loop always
                // ends. For example, with [moon orbiting 5, planet 5] the moon goes back, the
                // planet is built, and the moon succeeds on the next pass.
                KeyValuePair<ObjectTypes, byte[]> nextObject = spawningQueue.Dequeue();
                // A static object whose orbit parent has not spawned returns false and goes to the
                // back of the queue. The rest of the queue, possibly including that parent, is
                // handled before it is tried again on the next pass.
                if (!CreateObjectFromPacket(nextObject.Key, nextObject.Value))
                    spawningQueue.Enqueue(nextObject);
            }

            // Handle discharge spawning queue
            int dischargeCounter = 0;
            // Attempts, not successes, are capped. A discharge that fails is put back and still
            // counts toward the ten, so 25 waiting entries need at least three passes. An entry
            // that keeps failing is retried on every pass.
            while (spawningDischargeQueue.Count > 0 && dischargeCounter < 10)
            {
                dischargeCounter++;
                KeyValuePair<DischargeType, byte[]> nextDischarge = spawningDischargeQueue.Dequeue();
                // Returns false when the packet throws during creation or when a projectile
                // arrives before systemParent exists.
                if (!CreateDischargeObjectFromDataPacket(nextDischarge.Value, nextDischarge.Key))
                    spawningDischargeQueue.Enqueue(nextDischarge);
            }
        }
    }

    /// <summary>
    /// Nothing is decoded or built here. The type and array are stored as given and handled on a
    /// later coroutine pass, so callers on any message path only queue work.
    /// </summary>
    public void EnqueueObject(ObjectTypes type, byte[] bytes)
    {
        spawningQueue.Enqueue(new KeyValuePair<ObjectTypes, byte[]>(type, bytes));
    }
    /// <summary>
    /// Same deferral as EnqueueObject, for the discharge queue.
    /// </summary>
    public void EnqueueDischarge(DischargeType type, byte[] bytes)
    {
        spawningDischargeQueue.Enqueue(new KeyValuePair<DischargeType, byte[]>(type, bytes));
    }

    private void FixedUpdate()
    {
        UpdateSystemWithServer();
    }

    /// <summary>
    /// Nothing happens until a system has been created, and the counter does not advance before
    /// then either.
    /// </summary>
    private void UpdateSystemWithServer()
    {
        if (systemParent == null)
            return;
        systemUpdateCounter++;
        // The counter must exceed 30, so this fires on every 31st FixedUpdate and then restarts
        // from zero. The real interval therefore depends on the physics timestep.
        if (systemUpdateCounter > 30)  // Update System Every .5 Seconds
        {
            systemUpdateCounter = 0;
            // The stamp is taken even when no ping can be sent, because the null check on check
            // comes after it.
            SavedClientTime = System.DateTime.UtcNow;
            if (connMan.check != null)
                connMan.check.UserPingServerFor(DateTime.UtcNow);
        }
    }

    #region Object Management
    /// <summary>
    /// Many Checks due to desync might cause the same spawn from elsewehere or something... Watch to add copies in parent....
    /// </summary>
    /// <param name="obj"></param>
    public void AddNewStaticObjectToSystem(StaticObject obj)
    {
        // On a duplicate ID the newly built object is destroyed and the registered one is kept, so
        // a repeated spawn packet cannot leave two copies.
        if (staticObjects.ContainsKey(obj.objectID))
        {
            Debug.Log("Already have this item, was there a mistake?");
            UnityEngine.GameObject.Destroy(obj.gameObject);
        }
        else
        {
            staticObjects.Add(obj.objectID, obj);
            obj.gameObject.SetActive(true);
            // Only z is forced, to 25. The x and y set by the spawn code (absolute position or
            // orbit placement) are kept.
            obj.transform.position = new Vector3(obj.transform.position.x, obj.transform.position.y, 25);
            connMan.uiHandlerScript.radarController.RegisterObject(obj.transform, obj.objectType);
        }
    }
    /// <summary>
    /// Same duplicate rule as for static objects. The copy already stored wins.
    /// </summary>
    public void AddNewDynamicObjectToSystem(DynamicObject obj)
    {
        if (dynamicObjects.ContainsKey(obj.objectID))
        {
            Debug.Log("Already have this item, was there a mistake?");
            UnityEngine.GameObject.Destroy(obj.gameObject);
        }
        else
        {
            dynamicObjects.Add(obj.objectID, obj);
            obj.gameObject.SetActive(true);
            // Snaps the transform to the server-supplied truePosition at registration time. Later
            // motion comes from the truePosition and velocity set in UpdateDynamicObjectInfo.
            obj.transform.position = obj.truePosition;
            connMan.uiHandlerScript.radarController.RegisterObject(obj.transform, obj.objectType);
        }
    }

    /// <summary>
    /// Unlike static and dynamic objects, discharges are not registered with the radar.
    /// </summary>
    public void AddNewDischargeObjectToSystem(DischargeParent obj)
    {
        if (dischargeObjects.ContainsKey(obj.dischargeID))
        {
            Debug.Log("Already have this item, was there a mistake?");
            UnityEngine.GameObject.Destroy(obj.gameObject);
        }
        else
        {
            dischargeObjects.Add(obj.dischargeID, obj);
            obj.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Unregisters from the radar before destroying, so the radar drops the transform while it
    /// still exists. An unknown ID is ignored.
    /// </summary>
    public void RemoveStaticObjectFromSystem(int id)
    {
        if (staticObjects.ContainsKey(id))
        {
            connMan.uiHandlerScript.radarController.UnregisterObject(staticObjects[id].transform); 
            UnityEngine.GameObject.Destroy(staticObjects[id].gameObject);
            staticObjects.Remove(id);
        }
    }
    public void RemoveDynamicObjectFromSystem(int id)
    {
        if (dynamicObjects.ContainsKey(id))
        {
            connMan.uiHandlerScript.radarController.UnregisterObject(dynamicObjects[id].transform);
            UnityEngine.GameObject.Destroy(dynamicObjects[id].gameObject);
            dynamicObjects.Remove(id);
        }
    }
    /// <summary>
    /// Teardown is left to the discharge's own DischargeDeath rather than a direct Destroy. The
    /// entry is then removed, and an unknown ID is ignored.
    /// </summary>
    internal void RemoveDischargeObjectFromSystem(int id)
    {
        if (dischargeObjects.ContainsKey(id))
        {
            dischargeObjects[id].DischargeDeath();
            dischargeObjects.Remove(id);
        }
    }

    /// <summary>
    /// For ships the player's own ship is checked first, because CreateUserShip does not add a new
    /// player ship to dynamicObjects. Starbases, AI stations and any other type return null here
    /// even when they are stored.
    /// </summary>
    public ObjectParent GetObject(int id, ObjectTypes type)
    {
        switch (type)
        {
            case ObjectTypes.StarShip:
                if (connMan.playerControl.PlayerShip.ObjectID == id)
                    return connMan.playerControl.PlayerShip;
                if (dynamicObjects.TryGetValue(id, out DynamicObject dynamicObject))
                    return dynamicObject;
                break;
            case ObjectTypes.Star:
            case ObjectTypes.Planet:
            case ObjectTypes.Moon:
            case ObjectTypes.AsteroidBelt:
            case ObjectTypes.Asteroid:
            case ObjectTypes.Wormhole:
                if (staticObjects.TryGetValue(id, out StaticObject staticObject))
                    return staticObject;
                break;

            default:
                break;
        }
        return null;
    }
    #endregion

    #region System Connection tools 
    /// <summary>
    /// On the first call this only creates the root object. On later calls it destroys the root's
    /// children. Objects never parented to the root, such as beams and a player ship detached in
    /// CreateUserShip, are not destroyed here, though all three dictionaries forget them. The spawn
    /// queues are left untouched.
    /// </summary>
    public void ClearSystem()
    {
        if (systemParent != null)
            foreach (Transform child in systemParent.transform)
                Destroy(child.gameObject);
        else
            systemParent = new GameObject();
        staticObjects.Clear();
        dynamicObjects.Clear();
        dischargeObjects.Clear();
    }

    /// <summary>
    /// Generates a system name and moves player from blank spot to this spot.
    /// </summary>
    /// <param name="packet"></param>
    public void CreateSolarSystemFromDataPacket(SystemDataPacket packet)
    {
        // Must come first: ClearSystem guarantees systemParent exists before it is renamed, and
        // before queued packets are parented to it.
        ClearSystem();
        systemParent.name = packet.Name;
        SystemID = packet.systemID;
        GalaxyMap.AddSystem(packet);
        // The jump to packet.pos and the chat notice only happen once the player's ship exists.
        if (connMan.playerControl.PlayerShip != null)
        {
            connMan.playerControl.PlayerShip.transform.position = packet.pos;
            connMan.uiHandlerScript.chatBox.ReceiveMessage("[Entering the " + packet.Name + " system]", (int)ChatChannel.Local);
        }

    }

/// <summary>
/// Returns false only when a static body's orbit parent is not registered yet or when the type is
/// not listed, which sends the packet back to the queue. Listed types with no body (AsteroidBelt,
/// Fighter, Platform and others) return true, so their packets are dropped.
/// </summary>
private bool CreateObjectFromPacket(ObjectTypes type, byte[] packet)
{
    switch (type)
    {
        #region Astral Objects
        case ObjectTypes.Star:
            {
                StarObjectPacket obj = GlobalVariables.ToObjectInfo<StarObjectPacket>(packet);
                // An orbit parent of -1 means the body has no parent and uses its absolute
                // position. The parent check runs before the generator, so a packet that must wait
                // leaves nothing half-built behind.
                if (obj.objectOrbitParent != -1)
                    if (!staticObjects.ContainsKey(obj.objectOrbitParent))
                        return false;

                SunObject newStar = staticObjectGenerator.GenerateSun(obj.starClass);
                newStar.objectType = ObjectTypes.Star;
                newStar.objectName = obj.name;
                newStar.gameObject.name = obj.name;
                newStar.objectID = obj.objectID;
                newStar.StarClass = obj.starClass;
                newStar.transform.parent = systemParent.transform;
                if (obj.objectOrbitParent != -1)
                {
                    // The key is known to exist because of the check above. The orbit parent is
                    // assigned before SetAngle so the angle is applied relative to it.
                    newStar.OrbitTarget = staticObjects[obj.objectOrbitParent];
                    newStar.orbitRadius = obj.objectOrbitRadius;
                    newStar.orbitSpeed = obj.objectSpeed;
                    newStar.SetAngle(obj.objectAngle, ServerStartTime, System.DateTime.UtcNow);
                    newStar.rotationSpeed = obj.objectRotSpeed;
                }
                else
                    newStar.transform.position = obj.position;
                AddNewStaticObjectToSystem(newStar);
            }
            break;
        case ObjectTypes.Planet:
            {
                PlanetObjectPacket obj = GlobalVariables.ToObjectInfo<PlanetObjectPacket>(packet);
                if (obj.objectOrbitParent != -1)
                    if (!staticObjects.ContainsKey(obj.objectOrbitParent))
                        return false;
                // Scale is passed straight to the generator. Stars get no scale from their packet.
                PlanetObject newPlanet = staticObjectGenerator.GeneratePlanet(obj.planetType, obj.objectScale);
                newPlanet.objectType = ObjectTypes.Planet;
                newPlanet.objectName = obj.name;
                newPlanet.gameObject.name = obj.name;
                newPlanet.objectID = obj.objectID;
                newPlanet.PlanetType = obj.planetType;
                newPlanet.transform.parent = systemParent.transform;
                if (obj.objectOrbitParent != -1)
                {
                    newPlanet.OrbitTarget = staticObjects[obj.objectOrbitParent];
                    newPlanet.orbitRadius = obj.objectOrbitRadius;
                    newPlanet.orbitSpeed = obj.objectSpeed;
                    newPlanet.SetAngle(obj.objectAngle, ServerStartTime, System.DateTime.UtcNow);
                    newPlanet.rotationSpeed = obj.objectRotSpeed;
                }
                else
                    newPlanet.transform.position = obj.position;
                AddNewStaticObjectToSystem(newPlanet);
            }
            break;
        case ObjectTypes.Moon:
            {
                MoonObjectPacket obj = GlobalVariables.ToObjectInfo<MoonObjectPacket>(packet);
                if (obj.objectOrbitParent != -1)
                    if (!staticObjects.ContainsKey(obj.objectOrbitParent))
                        return false;
                MoonObject newMoon = staticObjectGenerator.GenerateMoon(obj.objectScale);
                newMoon.objectType = ObjectTypes.Moon;
                newMoon.objectName = obj.name;
                newMoon.gameObject.name = obj.name;
                newMoon.objectID = obj.objectID;
                newMoon.transform.parent = systemParent.transform;
                if (obj.objectOrbitParent != -1)
                {
                    newMoon.OrbitTarget = staticObjects[obj.objectOrbitParent];
                    newMoon.orbitRadius = obj.objectOrbitRadius;
                    newMoon.orbitSpeed = obj.objectSpeed;
                    newMoon.SetAngle(obj.objectAngle, ServerStartTime, System.DateTime.UtcNow);
                    newMoon.rotationSpeed = obj.objectRotSpeed;
                }
                else
                    newMoon.transform.position = obj.position;
                AddNewStaticObjectToSystem(newMoon);
            }
            break;
        case ObjectTypes.AsteroidBelt:
            break;
        case ObjectTypes.Asteroid:
            break;
        case ObjectTypes.Wormhole:
            {
                WormholeObjectPacket obj = GlobalVariables.ToObjectInfo<WormholeObjectPacket>(packet);
                if (obj.objectOrbitParent != -1)
                    if (!staticObjects.ContainsKey(obj.objectOrbitParent))
                        return false;
                // The colour comes from the packet, and scale is handled the same way as for
                // planets and moons.
                WormholeObject newWormhole = staticObjectGenerator.GenerateWormhole(obj.objectScale, obj.colour);
                newWormhole.objectType = ObjectTypes.Wormhole;
                newWormhole.objectName = obj.name;
                newWormhole.gameObject.name = obj.name;
                newWormhole.objectID = obj.objectID;
                newWormhole.transform.parent = systemParent.transform;
                if (obj.objectOrbitParent != -1)
                {
                    newWormhole.orbitRadius = obj.objectOrbitRadius;
                    newWormhole.orbitSpeed = obj.objectSpeed;
                    newWormhole.SetAngle(obj.objectAngle, ServerStartTime, System.DateTime.UtcNow);
                    newWormhole.rotationSpeed = obj.objectRotSpeed;
                    // Unlike star, planet and moon, an orbiting wormhole also takes obj.position
                    // and receives OrbitTarget only after SetAngle and the speeds.
                    newWormhole.transform.position = obj.position;
                    newWormhole.OrbitTarget = staticObjects[obj.objectOrbitParent];
                }
                else
                    newWormhole.transform.position = obj.position;
                AddNewStaticObjectToSystem(newWormhole);
            }
            break;
        #endregion
        #region dynamic objects
        case ObjectTypes.StarShip:
            {   // To deal with excessive warping/recentering
                StarShipObjectPacket obj = GlobalVariables.ToObjectInfo<StarShipObjectPacket>(packet);
                // The player's own ship packet counts as handled but builds nothing. The player
                // ship comes from CreateUserShip instead.
                if (connMan.playerControl.PlayerShip.ObjectID == obj.objectID)
                    return true;
                    StarShipObject ship = dynamicObjectGenerator.NewStarShipObject(obj);
                    // Each remote ship gets a new ParticleManager initialised with the animation
                    // ID of the first entry in ThrusterListScript.thrusters, whatever the packet
                    // says.
                    AddEngineParticle(ship.gameObject, ((ThrusterItem)ThrusterListScript.thrusters[0]).ThrusterAnimationID);
                    ship.transform.parent = systemParent.transform;
                    AddNewDynamicObjectToSystem(ship);
                
               
            }
            break;
        case ObjectTypes.Fighter:
            break;
        case ObjectTypes.CapitalShip:
            break;
        case ObjectTypes.Colony:
            break;
        case ObjectTypes.Starbase:
            {
                StarBaseObjectPacket obj = GlobalVariables.ToObjectInfo<StarBaseObjectPacket>(packet);
                // Stations have no orbit dependency, so they are built on the first attempt.
                StarbaseObject newBase = dynamicObjectGenerator.GetNewStarbaseObject(obj);
                newBase.transform.parent = systemParent.transform;
                AddNewDynamicObjectToSystem(newBase);
            }
            break;
        case ObjectTypes.HQBase:
            break;
        case ObjectTypes.AiStation:
            {
                AiStationObjectPacket obj = GlobalVariables.ToObjectInfo<AiStationObjectPacket>(packet);
                AiStaiton newBase = dynamicObjectGenerator.GetNewAIStationObject(obj);
                newBase.transform.parent = systemParent.transform;
                AddNewDynamicObjectToSystem(newBase);
            }
            break;
        #endregion
        #region Structures
        case ObjectTypes.Platform:
            break;
        case ObjectTypes.OrbitSentry:
            break;
        case ObjectTypes.Sentry:
            break;
        #endregion

        // Types not listed above return false and are put back in the queue on every pass.
        default:
            return false;
    }
    return true;
}

        /// <summary>
        /// Updates for an object that does not exist yet under obj.objectID, or whose orbit parent
        /// is unknown, are skipped.
        /// </summary>
        public void UpdateObject(ObjectTypes type, byte[] packet)
        {
    switch (type)
    {
        case ObjectTypes.Star:
            {
                // Both the orbit parent and the object itself must already be registered.
                // Otherwise the update is dropped rather than queued, unlike spawn packets.
                StarObjectPacket obj = GlobalVariables.ToObjectInfo<StarObjectPacket>(packet);
                if (obj.objectOrbitParent != -1)
                    if (!staticObjects.ContainsKey(obj.objectOrbitParent))
                        return;
                if (!staticObjects.ContainsKey(obj.objectID))
                    return;
                SunObject updatingStar = (staticObjects[obj.objectID] as SunObject);
                updatingStar.objectName = obj.name;
                updatingStar.gameObject.name = obj.name;
                // StarClass is reassigned only when it differs, so repeated updates with the same
                // class leave the property alone.
                if (updatingStar.StarClass != obj.starClass)
                    updatingStar.StarClass = obj.starClass;
                if (obj.objectOrbitParent != -1)
                {
                    updatingStar.OrbitTarget = staticObjects[obj.objectOrbitParent];
                    updatingStar.orbitRadius = obj.objectOrbitRadius;
                    updatingStar.orbitSpeed = obj.objectSpeed;
                    updatingStar.SetAngle(obj.objectAngle, ServerStartTime, System.DateTime.UtcNow);
                    updatingStar.rotationSpeed = obj.objectRotSpeed;
                }
                else
                    updatingStar.transform.position = obj.position;

            }
            break;
        case ObjectTypes.Planet:
            {
                PlanetObjectPacket obj = GlobalVariables.ToObjectInfo<PlanetObjectPacket>(packet);
                if (obj.objectOrbitParent != -1)
                    if (!staticObjects.ContainsKey(obj.objectOrbitParent))
                        return;
                if (!staticObjects.ContainsKey(obj.objectID))
                    return;
                PlanetObject updatingPlanet = (staticObjects[obj.objectID] as PlanetObject);
                updatingPlanet.objectName = obj.name;
                updatingPlanet.gameObject.name = obj.name;
                // The transform scale and the stored objectScale are written together so they stay
                // equal. A scale of 1 gives localScale (1,1,1).
                updatingPlanet.transform.localScale = new Vector3(obj.objectScale, obj.objectScale, obj.objectScale);
                updatingPlanet.objectScale = obj.objectScale;
                // As with StarClass, PlanetType is only reassigned on change.
                if (updatingPlanet.PlanetType != obj.planetType)
                    updatingPlanet.PlanetType = obj.planetType;
                if (obj.objectOrbitParent != -1)
                {
                    updatingPlanet.OrbitTarget = staticObjects[obj.objectOrbitParent];
                    updatingPlanet.orbitRadius = obj.objectOrbitRadius;
                    updatingPlanet.orbitSpeed = obj.objectSpeed;
                    updatingPlanet.SetAngle(obj.objectAngle, ServerStartTime, System.DateTime.UtcNow);
                    updatingPlanet.rotationSpeed = obj.objectRotSpeed;
                }
                else
                    updatingPlanet.transform.position = obj.position;
            }
            break;
        case ObjectTypes.Moon:
            {
                MoonObjectPacket obj = GlobalVariables.ToObjectInfo<MoonObjectPacket>(packet);
                if (obj.objectOrbitParent != -1)
                    if (!staticObjects.ContainsKey(obj.objectOrbitParent))
                        return;
                if (!staticObjects.ContainsKey(obj.objectID))
                    return;
                MoonObject updatingMoon = (staticObjects[obj.objectID] as MoonObject);
                updatingMoon.objectName = obj.name;
                updatingMoon.gameObject.name = obj.name;
                updatingMoon.transform.localScale = new Vector3(obj.objectScale, obj.objectScale, obj.objectScale);
                updatingMoon.objectScale = obj.objectScale;
                if (obj.objectOrbitParent != -1)
                {
                    updatingMoon.OrbitTarget = staticObjects[obj.objectOrbitParent];
                    updatingMoon.orbitRadius = obj.objectOrbitRadius;
                    updatingMoon.orbitSpeed = obj.objectSpeed;
                    updatingMoon.SetAngle(obj.objectAngle, ServerStartTime, System.DateTime.UtcNow);
                    updatingMoon.rotationSpeed = obj.objectRotSpeed;
                }
                else
                    updatingMoon.transform.position = obj.position;
            }
            break;
        case ObjectTypes.AsteroidBelt:
            break;
        case ObjectTypes.Asteroid:
            break;
        case ObjectTypes.Wormhole:
            {
                WormholeObjectPacket obj = GlobalVariables.ToObjectInfo<WormholeObjectPacket>(packet);
                if (obj.objectOrbitParent != -1)
                    if (!staticObjects.ContainsKey(obj.objectOrbitParent))
                        return;
                if (!staticObjects.ContainsKey(obj.objectID))
                    return;
                WormholeObject updatingWormhole = (staticObjects[obj.objectID] as WormholeObject);
                updatingWormhole.objectName = obj.name;
                updatingWormhole.gameObject.name = obj.name;
                updatingWormhole.transform.localScale = new Vector3(obj.objectScale, obj.objectScale, obj.objectScale);
                updatingWormhole.objectScale = obj.objectScale;
                if (obj.objectOrbitParent != -1)
                {
                    updatingWormhole.orbitRadius = obj.objectOrbitRadius;
                    updatingWormhole.orbitSpeed = obj.objectSpeed;
                    updatingWormhole.SetAngle(obj.objectAngle, ServerStartTime, System.DateTime.UtcNow);
                    updatingWormhole.rotationSpeed = obj.objectRotSpeed;
                    // Same field order as in creation: an orbiting wormhole takes the packet
                    // position, then its orbit target last.
                    updatingWormhole.transform.position = obj.position;
                    updatingWormhole.OrbitTarget = staticObjects[obj.objectOrbitParent];
                }
                else
                    updatingWormhole.transform.position = obj.position;
            }
            break;
        case ObjectTypes.StarShip:
            {   // To deal with excessive warping/recentering
                StarShipObjectPacket obj = GlobalVariables.ToObjectInfo<StarShipObjectPacket>(packet);
                StarShipObject updatingShip;
                // The player ship is matched first because it may not be in dynamicObjects. Any
                // other ID must already be registered, or the update is ignored.
                if (connMan.playerControl.PlayerShip.ObjectID == obj.objectID)
                    updatingShip = connMan.playerControl.PlayerShip;
                else
                    if (dynamicObjects.TryGetValue(obj.objectID, out DynamicObject d))
                        updatingShip = (d as StarShipObject);
                    else
                        return;
                // Only handling and mass values change here. Position and velocity arrive through
                // UpdateDynamicObjectInfo.
                updatingShip.Acceleration = obj.objectAcc;
                updatingShip.MaxVelocity = obj.objectMaxVel;
                updatingShip.RotationAcceleration = obj.objectAngularRot;
                updatingShip.Weight = obj.objectWeight;
                // The sprite is swapped only when the ID changes. spriteID indexes shipSprites
                // directly, so it must lie within that array.
                if (updatingShip.SpriteId != obj.spriteID)
                {
                    updatingShip.SpriteId = obj.spriteID;
                    updatingShip.Renderer.sprite = dynamicObjectGenerator.shipSprites[obj.spriteID];
                }
            }
            break;
        case ObjectTypes.Fighter:
            break;
        case ObjectTypes.CapitalShip:
            break;
        case ObjectTypes.Colony:
            break;
        case ObjectTypes.Starbase:
            {
                StarBaseObjectPacket obj = GlobalVariables.ToObjectInfo<StarBaseObjectPacket>(packet);
                StarbaseObject updatingBase = (dynamicObjects.GetValueOrDefault(obj.objectID) as StarbaseObject);
            }
            break;
        case ObjectTypes.HQBase:
            break;
        case ObjectTypes.AiStation:
            {
                AiStationObjectPacket obj = GlobalVariables.ToObjectInfo<AiStationObjectPacket>(packet);
                AiStaiton updatingBase = (dynamicObjects.GetValueOrDefault(obj.objectID) as AiStaiton);
            }
            break;

        #region Structures
        case ObjectTypes.Platform:
            break;
        case ObjectTypes.OrbitSentry:
            break;
        case ObjectTypes.Sentry:
            break;
        #endregion
    }
}

    /// <summary>
    /// Any exception is logged and turned into false, which makes the coroutine retry the packet.
    /// Melee and unlisted types return true and are dropped.
    /// </summary>
    public bool CreateDischargeObjectFromDataPacket(byte[] packet, DischargeType dischargeType)
    {
        try
        {
            switch (dischargeType)
            {
                #region Discharge Stuff
                case DischargeType.Projectile:
                    {
                        // Projectiles are parented to systemParent, so they wait for the system to
                        // exist by returning false.
                        if (systemParent == null)
                            return false;
                        ProjectileObjectPacket obj = GlobalVariables.ToObjectInfo<ProjectileObjectPacket>(packet);
                        ProjectileDischarge newProjectile = dischargeGenerator.NewProjectileDischargeObject(obj);
                        newProjectile.transform.parent = systemParent.transform;
                        AddNewDischargeObjectToSystem(newProjectile);
                    }
                    break;
                case DischargeType.Melee:
                    break;
                case DischargeType.Beam:
                    {
                        // Beams are neither parented to systemParent nor held back until it
                        // exists.
                        BeamObjectPacket obj = GlobalVariables.ToObjectInfo<BeamObjectPacket>(packet);
                        BeamDischarge newBeam = dischargeGenerator.NewBeamDischargeObject(obj);
                        AddNewDischargeObjectToSystem(newBeam);
                    }
                    break;
                #endregion
            }
            return true;
        }
        catch (Exception e)
        {
            Debug.LogError("Error creating discharge" + e.Message);
            return false;
        }
    }
    #endregion      

    #region Initial Connections
    /// <summary>
    /// Used for the local player's ship. It is not added to dynamicObjects, which is why GetObject
    /// and UpdateObject look at the player ship separately.
    /// </summary>
    public StarShipObject CreateUserShip(byte[] packet)
    {
        StarShipObjectPacket obj = GlobalVariables.ToObjectInfo<StarShipObjectPacket>(packet);
        // For if other ships on screen or movement error
        if (dynamicObjects.TryGetValue(obj.objectID, out DynamicObject result))
        {
            // A ship already known as a remote ship is reused. It is detached from systemParent so
            // ClearSystem will not destroy it, but it stays in dynamicObjects.
            result.transform.parent = null;
            return (StarShipObject)result;
        }
        // new ship in the system
        else
        {
            StarShipObject ship = dynamicObjectGenerator.NewStarShipObject(obj);
            // A freshly built player ship gets the same first-thruster engine effect as remote
            // ships, and no parent is assigned here.
            AddEngineParticle(ship.gameObject, ((ThrusterItem)ThrusterListScript.thrusters[0]).ThrusterAnimationID);
            return ship;
        }

    }
   
    public void UpdateObjectInfo(DynamicObjectDataPacket packet)
    {

        // Although the packet type is the dynamic one, only static objects are looked up. Unknown
        // IDs are ignored without logging.
        if (!staticObjects.ContainsKey(packet.objectID))
            return;
        else
        {
            ObjectParent temp = staticObjects[packet.objectID];
            // Sets position and rotation at once. z becomes -5 and the packet rotation is treated
            // as degrees about the z axis.
            temp.gameObject.transform.SetPositionAndRotation(new Vector3(packet.position.x, packet.position.y, -5), Quaternion.Euler(0, 0, packet.rotation));
        }
    }

    public void UpdateSystemWithTime(DateTime serverTime, double delay)
    {
        try {
          // offsetSeconds is how far the server clock ran ahead of the saved ping time, minus the
          // reported delay. For example, with SavedClientTime = T, serverTime = T+2 s and delay =
          // 0.5 s, the offset is 1.5 s and appliedFix is T+3.5 s.
          double offsetSeconds = (serverTime - SavedClientTime).TotalSeconds - delay;
            DateTime appliedFix = serverTime.AddSeconds(offsetSeconds);
            // Only bodies with an orbit target are checked. An exception from any body is logged
            // and ends the loop, so the later bodies skip this round.
            foreach (var item in staticObjects)
            {
                if (item.Value.OrbitTarget == null)
                    continue;
                item.Value.CheckOrUpdateOrbit(ServerStartTime, appliedFix);
            }
        }
        catch (Exception e)
        {
            Debug.LogError("Error Updating System with Time: " + e.Message);
        }
    }

    public void UpdateDynamicObjectInfo(DynamicObjectDataPacket packet)
    {
        // An unknown ID is logged as an error instead of being queued, so updates that arrive
        // before the spawn are lost.
        if (!dynamicObjects.ContainsKey(packet.objectID))
        {
           Debug.LogError($"Error updating item {packet.objectID}");
        }
        else
        {
            DynamicObject temp = dynamicObjects[packet.objectID];
            // The transform is not moved directly here. Only the true position, rotation and
            // velocity are stored.
            temp.truePosition = packet.position;
            temp.trueRotation = packet.rotation;
            temp.SetVelocity(packet.velocity);
        }
    }
    #endregion

    /// <summary>
    /// Unknown IDs are ignored silently. A stored object that is not a ShipObject logs the invalid
    /// cast instead of throwing to the caller.
    /// </summary>
    public void UpdateShipObjectAction(int shipID, ShipActionType shipActionType, bool toggle)
    {
        if (!dynamicObjects.ContainsKey(shipID)) return;

        try
        {
            ((ShipObject)dynamicObjects[shipID]).ShipAction(shipActionType, toggle);
        }
        catch (InvalidCastException e)
        {
            Debug.LogError($"UpdateShipObjectAction: Invalid cast when trying to perform action on ship ID {shipID}. Error: {e.Message}");
        }
        catch (Exception e)
        {
            Debug.LogError($"UpdateShipObjectAction: Unexpected error when updating ship ID {shipID}. Error: {e.Message}");
        }
    }

    /// <summary>
    /// True as soon as any wormhole with warpLevelRestriction below 10 lies within 10 units of pos.
    /// The z of the transform is dropped when it is converted to Vector2. A failing entry is logged
    /// and the scan goes on.
    /// </summary>
    public bool NearWormhole(Vector2 pos)
    {
        foreach (var item in staticObjects)
        {
            try
            {
                if (item.Value.objectType == ObjectTypes.Wormhole)
                    if (((WormholeObject)item.Value).warpLevelRestriction < 10)
                        if (Vector2.Distance(item.Value.transform.position, pos) < 10)
                            return true;
            }
            catch (InvalidCastException e)
            {
                Debug.LogError($"NearWormhole: Invalid cast when processing wormhole object. Error: {e.Message}");
            }
            catch (Exception e)
            {
                Debug.LogError($"NearWormhole: Unexpected error when checking proximity to wormholes. Error: {e.Message}");
            }
        }
        return false;
    }

    /// <summary>
    /// Only Starbase entries that are active in the hierarchy count, within the same 10-unit
    /// radius. AI stations are not considered.
    /// </summary>
    public bool NearStation(Vector2 pos)
    {
        foreach (var item in dynamicObjects)
        {
            try
            {
                if (item.Value.objectType == ObjectTypes.Starbase)
                    if (((StationObject)item.Value).gameObject.activeInHierarchy)
                        if (Vector2.Distance(item.Value.transform.position, pos) < 10)
                            return true;

            }
            catch (InvalidCastException e)
            {
                Debug.LogError($"NearStation: Invalid cast when processing station object. Error: {e.Message}");
            }
            catch (Exception e)
            {
                Debug.LogError($"NearStation: Unexpected error when checking proximity to stations. Error: {e.Message}");
            }
        }
        return false;
    }
    /// <summary>
    /// Cycles through static objects in ascending ID, then dynamic objects in ascending ID, then
    /// wraps to the first static. With a null target it returns the first static object. Example
    /// with statics {1,4}, dynamics {7,9} and player ship 9: from 4 it returns 7, and from 7 it
    /// lands on 9, recurses from there, finds no larger key and returns static 1.
    /// </summary>
    public GameObject GetNextGameObject(GameObject target)
    {
        if (target == null)
            return staticObjects.ToList().FirstOrDefault().Value.gameObject;
        var obj = target.GetComponent<ObjectParent>();
        if (GlobalVariables.IsStaticObject(obj.objectType))
        {
            // A default KeyValuePair has a null Value, which is how "no larger ID" is detected
            // after this call.
            var r = staticObjects.FirstOrDefault(x => x.Key > obj.ObjectID);
            if (r.Value == null)
            {
                // After the last static the first dynamic object is taken. If there are none, it
                // wraps to the first static.
                DynamicObject temp = dynamicObjects.ToList().FirstOrDefault().Value;
                if (temp != null)
                    return temp.gameObject;
                else
                    return staticObjects.FirstOrDefault().Value.gameObject;
            }
            return r.Value.gameObject;
        }
        else
        {
            // Within dynamic objects the player ship is passed over by recursing from it, which
            // continues the search past its ID.
            var r = dynamicObjects.FirstOrDefault(x => x.Key > obj.ObjectID);
            if (r.Value == null)
                return staticObjects.ToList().First().Value.gameObject;
            else if (r.Value.objectID == connMan.playerControl.PlayerShip.objectID)
                return GetNextGameObject(r.Value.gameObject);
            else
                return r.Value.gameObject;

        }
    }

    /// <summary>
    /// Steps back through the order of GetNextGameObject, skipping the player ship the same way.
    /// </summary>
    public GameObject GetPreviousGameObject(GameObject target)
    {
        // With a null target the search starts from the first static object, so the result is
        // whatever precedes it in the cycle.
        if (target == null)
            target = staticObjects.First().Value.gameObject;
        var obj = target.GetComponent<ObjectParent>();
        if (GlobalVariables.IsStaticObject(obj.objectType))
        {
            // LastOrDefault with a smaller-key filter relies on the ascending order to find the
            // nearest lower ID.
            var r = staticObjects.LastOrDefault(x => x.Key < obj.ObjectID);
            if (r.Value != null)
                return r.Value.gameObject;
            // Before the first static it wraps back to the last dynamic object, passing over the
            // player ship by recursion. With no dynamics it goes to the last static.
            DynamicObject temp = dynamicObjects.LastOrDefault().Value;
            if (temp == null)
                return staticObjects.Last().Value.gameObject;
            else if (temp.objectID == connMan.playerControl.PlayerShip.objectID)
                return GetPreviousGameObject(temp.gameObject);
            return temp.gameObject;
        }
        else
        {
            // Before the first dynamic object it steps back into the last static.
            var r = dynamicObjects.LastOrDefault(x => x.Key < obj.ObjectID);
            if (r.Value == null)
                return staticObjects.Last().Value.gameObject;
            else if (r.Value.objectID == connMan.playerControl.PlayerShip.objectID)
                return GetPreviousGameObject(r.Value.gameObject);
            else
                return r.Value.gameObject;
        }
    }

    /// <summary>
    /// Adds a new ParticleManager on each call, so calling it twice on one object gives two
    /// components.
    /// </summary>
    void AddEngineParticle(GameObject GO, int engineID)
    {
        ParticleManager engineComp = GO.AddComponent<ParticleManager>();
        engineComp.InitEngine(engineID);
    }
}
