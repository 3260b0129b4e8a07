/*
 * Plain data containers for the game's content: station and wormhole object details, star system
 * layout, trade orders, and the stats of starships, weapons and thrusters, plus an enum that names
 * stat-booster categories. None of the types has methods or checks, so any ranges or links between
 * fields have to be kept by the code that fills and reads them. All of them are structs, so
 * assigning one or passing it by value copies every field.
 */
using UnityEngine;

namespace GlobalData
{
    public struct StationInfoPacket
    {
        public string name;
        public string description;
        public int objectID;
        public Vector2 position;
    }

    /// <summary>
    /// Holds both size/weight and BaseSize/BaseWeight fields; nothing here relates them, so check
    /// how callers use each before merging or renaming any of them.
    /// </summary>
    public struct StarShipStats
    {
        public int starship_id;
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
        public StarShipHullType hull_type;
        public int weaponSlots;
        public int shieldSlots;
        public int thrusterSlots;
        public int generatorSlots;
        public int sensorSlots;
        public int amplifierSlots;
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
    /// Carries the discharge kind twice, as discharge_type_id and as the discharge_type enum; this
    /// struct does nothing to keep the two in agreement.
    /// </summary>
    public struct WeaponStats
    {
        public int weapon_id;
        public string name;
        public string description;
        public Rarity rarity;
        public int techLevel;
        public int size;
        public int weight;
        public int signature;
        public int damage;
        public int range;
        public float rate_of_fire;
        public float energy_cost;
        public float discharge_size;
        public float discharge_speed;
        public int discharge_type_id;
        public DamageType damage_type;
        public DischargeType discharge_type;
    }

    public struct ThrusterStats
    {
        public int thruster_id;
        public string name;
        public string description;
        public Rarity rarity;
        public int techLevel;
        public int size;
        public int weight;
        public int signature;
        public int thrusterAnimationID;
        public int thrust;
        public int rotation;
        public int usageEnergy;
    }

    /// <summary>
    /// Prices and amounts are plain ints with no bounds, so zero or negative values pass through
    /// unchecked.
    /// </summary>
    public struct TradeOrder
    {
        public int itemID;
        public int buyPrice;
        public int salePrice;
        public int buyAmount;
        public int saleAmount;
    }

    /// <summary>
    /// Copying this struct copies the Connections array reference, not its elements, so every copy
    /// shares and can edit the same array.
    /// </summary>
    public struct SystemDataPacket
    {
        public string Name;        
        public int systemID;
        public int galaxyID;
        public Vector2 pos;
        public float DangerDepth;        
        /// <summary>
        /// Defaults to null in a new or default SystemDataPacket, so readers must handle a null
        /// array as well as an empty one.
        /// </summary>
        public int[] Connections;
    }

    public struct WormholeObjectPacket {
        public string name; 
        public int objectID;
        public float objectScale;
        public float objectOrbitRadius;
        public float objectSpeed;
        public float objectAngle;
        public float objectRotSpeed;
        public int objectOrbitParent;
        public Vector2 position;
        public int colour;
    }
    /// <summary>
    /// Every member has an explicit value, so a new booster needs an unused number rather than a
    /// renumbering. Casting an int outside 0–31 to this enum still succeeds, giving an unnamed
    /// value.
    /// </summary>
    public enum StatBoosterType
    {
        Damage = 0,
        RoF = 1,
        Range = 2,
        Tracking = 3,
        ShieldBank = 4,
        EnergyBank = 5,
        ShieldRegen = 6,
        EnergyRegen = 7,
        Thrust = 8,
        Turning = 9,
        Detection = 10,
        Weight = 11,
        Storage = 12,
        Speed = 13,

        FighterStats = 14,
        PlatformStats = 15,
        MissileStats = 16,

        TransferPower = 17,
        DamageDampening = 18,
        WeaponEfficiency = 19,
        Signature = 20,

        HullPoints = 21,

        TractorStrength = 22,
        TractorRange = 23,
        TractorEfficiency = 24,

        CriticalPercentage = 25,
        CriticalStrength = 26,
        CriticalResistance = 27,
        
        Stealth = 28,


        //Mining Stuff
        MiningEfficiency = 29,
        MiningPower = 30,

        /// <summary>
        /// Highest value in the enum, 31.
        /// </summary>
        Hostility = 31

    }



}
