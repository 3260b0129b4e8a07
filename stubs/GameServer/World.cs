// Stand-in for the game's server (a separate program, not part of this project): the shape of its
// world data file, world.json, read with the engine stand-in's JsonUtility (fields only, enums by name).
using System.Collections.Generic;
using GlobalData;
using UnityEngine;

namespace GameServer
{
    public class World
    {
        public int startSystem;                         // where new characters begin
        public string startShip;                        // ship template of new characters
        public int startCurrency;
        public List<InventoryEntry> startInventory = new List<InventoryEntry>();
        public List<ShipTemplate> ships = new List<ShipTemplate>();
        public List<WeaponData> weapons = new List<WeaponData>();
        public List<StarSystem> systems = new List<StarSystem>();
        public List<Account> accounts = new List<Account>();
    }

    public class Account
    {
        public string email;
        public string password;
        public LoginStates state;
        public List<Character> characters = new List<Character>();
    }

    public class Character
    {
        public int id;                                  // also its ship's object id and its player id in chat
        public string name;
        public int affinity;
        public int currency;
        public int experience;
        public Dictionary<SkillTypes, int> skills = new Dictionary<SkillTypes, int>();
        public string ship;
        public int system;
        public Vector2 position;
        public float rotation;
        public List<InventoryEntry> inventory = new List<InventoryEntry>();
    }

    public class InventoryEntry
    {
        public int inventoryID;
        public int itemID;                              // an id of the item catalogue of itemType (WeaponListScript, ...)
        public ItemType itemType;
        public int quantity = 1;
        public bool equipped;
    }

    public class ShipTemplate
    {
        public string name;
        public int spriteID;
        public float acceleration;
        public float maxVelocity;
        public float angularRotation;
        public float weight;
    }

    /// <summary>What a weapon item of WeaponListScript fires.</summary>
    public class WeaponData
    {
        public int itemID;
        public DischargeType dischargeType;             // Projectile or Beam
        public int dischargeTypeId;                     // ProjectileParticleDatabase entry
        public DamageType damageType;
        public float damage;
        public float range;
        public float speed;
        public float size;
    }

    public class StarSystem
    {
        public int id;
        public string name;
        public Vector2 pos;                             // on the galaxy map
        public float dangerDepth;
        public Vector2 spawn;
        public NebulaGrid.NebulaProperties nebula;
        public List<SpaceObject> objects = new List<SpaceObject>();
    }

    /// <summary>One object of a system; which fields count depends on type.</summary>
    public class SpaceObject
    {
        public ObjectTypes type;                        // Star, Planet, Moon, Wormhole, Starbase or AiStation
        public int id;
        public string name;
        public Vector2 position;                        // for objects that do not orbit
        public float rotation;
        public float scale = 1;
        public int orbitParent = -1;
        public float orbitRadius;
        public float orbitSpeed;
        public float orbitAngle;
        public float rotationSpeed;
        public StarClass starClass;
        public PlanetType planetType;
        public int colour;                              // wormhole
        public int link;                                // wormhole: the system it leads to
        public int spriteID;                            // starbase, AI station
        public string description;                      // starbase
    }
}
