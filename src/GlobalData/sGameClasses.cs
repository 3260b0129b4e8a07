/*
 * Defines plain data structs that carry game state. They cover beam and projectile shots,
 * celestial bodies, stations and ships in a two-dimensional world, and a compact motion update for
 * moving objects. Others hold login character lists, character records, equipment stat blocks,
 * inventory listings and a damage record. None contain behaviour. Being value types, they copy
 * their fields on assignment, but array fields such as dischargeModifiers or the inventory arrays
 * are references shared between copies.
 */
using FishNet.Serializing;
using UnityEngine;

namespace GlobalData
{
    /// <summary>
    /// Carries the same shot parameters as ProjectileObjectPacket except Velocity, and adds owner
    /// and hit-target identity. The fields DamageType and DischargeType reuse their type names,
    /// which C# allows.
    /// </summary>
    public struct BeamObjectPacket
    {
        public int beamID;
        public int target;
        public float size;
        public float damage;
        public float range;
        public float tracking;
        public float speed;
        public float chargeSpeed;
        public int dischargeTypeId;
        public DamageType DamageType;
        public DischargeType DischargeType;
        public DischargeModifier[] dischargeModifiers;
        public byte[] dischargeData;
        public Vector2 position;
        public float rotation; // euler in degrees
        public int ownerID;
        public ObjectTypes ownerType;
        public int hitTargetID;
        public ObjectTypes targetType;
    }

    public struct ProjectileObjectPacket
    {
        public int projectileID;
        public int target;
        public float size;
        public float damage;
        public float range;
        public float tracking;
        public float speed;
        public float chargeSpeed;
        public int dischargeTypeId;
        public DamageType DamageType;
        public DischargeType DischargeType;
        public DischargeModifier[] dischargeModifiers;
        public byte[] dischargeData;
        public Vector2 position;
        public float rotation; // euler in degrees
        /// <summary>
        /// Only projectile packets carry a velocity; a beam is described by position and rotation
        /// alone.
        /// </summary>
        public Vector2 Velocity;
    }

    /// <summary>
    /// Asteroid, asteroid belt and moon packets have identical fields. Planet and star packets add
    /// planetType and starClass respectively, and a StarClass value can be passed to GetSunType for
    /// size, brightness and colour.
    /// </summary>
    public struct AsteroidObjectPacket
    {
        public string name;
        public int objectID;
        public float objectScale;
        public float objectOrbitRadius;
        public float objectSpeed; // in Degree Speed Per Frame
        public float objectAngle;
        public float objectRotSpeed; // in Degree Speed Per Frame
        public int objectOrbitParent;
        public Vector2 position;
    }

    public struct AsteroidBeltObjectPacket
    {
        public string name;
        public int objectID;
        public float objectScale;
        public float objectOrbitRadius;
        public float objectSpeed; // in Degree Speed Per Frame
        public float objectAngle;
        public float objectRotSpeed; // in Degree Speed Per Frame
        public int objectOrbitParent;
        public Vector2 position;
    }

    public struct MoonObjectPacket
    {
        public string name;
        public int objectID;
        public float objectScale;
        public float objectOrbitRadius;
        public float objectSpeed; // in Degree Speed Per Frame
        public float objectAngle;
        public float objectRotSpeed; // in Degree Speed Per Frame
        public int objectOrbitParent;
        public Vector2 position;
    }

    public struct PlanetObjectPacket
    {
        public string name;
        public int objectID;
        public float objectScale;
        public float objectOrbitRadius;
        public float objectSpeed; // in Degree Speed Per Frame
        public float objectAngle;
        public float objectRotSpeed; // in Degree Speed Per Frame
        public int objectOrbitParent;
        public Vector2 position;
        public PlanetType planetType;
    }

    public struct StarObjectPacket
    {
        public string name;
        public int objectID;
        public float objectScale;
        public float objectOrbitRadius;
        public float objectSpeed; // in Degree Speed Per Frame
        public float objectAngle;
        public float objectRotSpeed; // in Degree Speed Per Frame
        public int objectOrbitParent;
        public Vector2 position;
        public StarClass starClass;
    }

    /// <summary>
    /// AiStation and StarBase packets share one field layout. Unlike StarShipObjectPacket, they
    /// carry no acceleration, turn rate, weight or docked flag.
    /// </summary>
    public struct AiStationObjectPacket
    {
        public string name;
        public int objectID;
        public float objectMaxVel;
        public int spriteID;
        public Vector2 position;
        public float rotation; // in degrees
    }

    public struct StarBaseObjectPacket
    {
        public string name;
        public int objectID;
        public float objectMaxVel;
        public int spriteID;
        public Vector2 position;
        public float rotation; // in degrees
    }

    public struct StarShipObjectPacket
    {
        public string name;
        public int objectID;
        public float objectAcc;
        public float objectMaxVel;
        public float objectAngularRot; // in degrees
        public float objectWeight;
        public int spriteID;
        public Vector2 position;
        public float rotation; // in degrees
        public bool docked;
    }

    /// <summary>
    /// Holds only identity and motion, the fields of the ship and station packets that change as an
    /// object moves. It adds velocity, which those packets lack.
    /// </summary>
    public struct DynamicObjectDataPacket
    {
        public int objectID;
        public Vector2 position;
        public float rotation; // in degrees
        public Vector2 velocity;
    }

    /// <summary>
    /// Each field is a separate array with no shared count. Code that reads character i from every
    /// array depends on all six having at least i+1 elements.
    /// </summary>
    public struct LoginCharactersPacket
    {
        public string[] names;
        public int[] affinity;
        public long[] currency;
        public int[] level;
        public int[] shipImage;
        public string[] systemName;
    }

    public struct CharacterPacket
    {
        public string name;
        public int affinity;
        /// <summary>
        /// Currency is an int here, while LoginCharactersPacket holds it as a long, so moving a
        /// value from there needs an explicit narrowing cast.
        /// </summary>
        public int currency;
        public int experience;
        public string skills;
    }

    /// <summary>
    /// size and weight are separate fields from BaseSize and BaseWeight, and nothing in this struct
    /// derives one pair from the other. BaseSize is a float, while the other three are ints.
    /// </summary>
    public struct StarBaseStats
    {
        public int starbase_id;
        public string name;
        public string description;
        public Rarity rarity;
        public int techLevel;
        public int size;
        public int weight;
        public float BaseMaxSpeed;
        public float BaseSize;
        public int SpriteID;
        public int BaseWeight;
        public int BaseInventorySize;
        public int BaseSignature;

        // Hardpoints
        public int weaponSlots;
        public int shieldSlots;
        public int thrusterSlots;
        public int generatorSlots;
        public int sensorSlots;
        public int amplifierSlots;

        // Resistance
        public float kineticModifier;
        public float energyModifier;
        public float thermalModifier;
        public float biochemicalModifier;
        public float radiationModifier;
        public float electromagneticModifier;
        public float shieldModifier;
        public int baseHullPoints;
    }

    /// <summary>
    /// Generator, scanner and shield stats share a header of id, name, description, rarity,
    /// techLevel, size, weight and signature before their own fields. A default fuelType is
    /// FuelType.None.
    /// </summary>
    public struct GeneratorStats
    {
        public int generator_id;
        public string name;
        public string description;
        public Rarity rarity;
        public int techLevel;
        public int size;
        public int weight;
        public int signature;
        public int energyBank;
        public float energyRegen;
        public FuelType fuelType;
    }

    public struct ScannerStats
    {
        public int scanner_id;
        public string name;
        public string description;
        public Rarity rarity;
        public int techLevel;
        public int size;
        public int weight;
        public int signature;
        public int detection;
        public float energyUpkeep;
    }

    public struct ShieldStats
    {
        public int shield_id;
        public string name;
        public string description;
        public Rarity rarity;
        public int techLevel;
        public int size;
        public int weight;
        public int signature;


        public int shieldBank;
        public int shieldAnimationID;
        public float shieldRegen;
        public float energyUpkeep;
        public float shieldRegenElecCost;
    }

    /// <summary>
    /// This is a column form of a list of InventoryItemPacket values with an extra itemEquipped
    /// array. Entry i is spread across the five arrays, which have no shared length field.
    /// </summary>
    public struct InventoryPacket
    {
        public int[] inventoryIDs;
        public int[] itemIDs;
        public ItemType[] itemTypes;
        public int[] itemQuantities;
        public bool[] itemEquipped;
    }

    public struct InventoryItemPacket
    {
        public int inventoryID;
        public int itemID;
        public ItemType itemType;
        public int itemQuantity;
    }
    /// <summary>
    /// Bundles an amount with its damage type and owner. A default instance has zero damage and
    /// DamageType.Kinetic, the enum's zero value.
    /// </summary>
    public struct SentDamage
    {
        public float damage;
        public DynamicObject owner;
        public DamageType damageType;
    }
}
