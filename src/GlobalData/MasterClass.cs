/*
 * Declares shared enums for object kinds, star and planet classes, rarities, hulls, skills, fuel,
 * affiliations, chat channels, items, damage and discharge styles, ship inputs and login outcomes,
 * plus the LoginRequest record sent at login. Several of these enums travel over the network as
 * their integer values, so each member's number is part of the wire format.
 */
using System.Numerics;
using FishNet.Serializing;
using UnityEngine;

namespace GlobalData {
    // *********** Different Object Types *************

    public enum StarClass
    {
        O, B, A, F, G, K, M
    }

    public enum PlanetType
    {
        GasGiant, Tundra, Terrestrial, Ocean, Barren, Arid, IceGiant, Volcanic, Dwarf
    }

    public enum ObjectTypes
    {
        /// <summary>
        /// Members number from StarShip = 0 in order, so Storage is 10, Star is 11 and Nebula is
        /// 17. IsStaticObject treats Storage and every member from Star onward as static.
        /// </summary>
        StarShip, 
        // Dynamic sHips
        Fighter, CapitalShip, // Dynamic and Controllable by player
            Colony, Starbase, HQBase, AiStation, // Can Dock
            Platform, OrbitSentry, Sentry, Storage, // Can't Dock

        // Static Object
        Star, Planet, Moon, AsteroidBelt, Asteroid, // Stellar Objects
            Wormhole, Nebula // Misc Objects
    }

    // *********** Different Space Station Upgrade Types *************
    public enum Rarity
    {
        /// <summary>
        /// Scrap is 0, so an unset Rarity field is Scrap, the same value StringToRarity returns for
        /// unknown text.
        /// </summary>
        Scrap, Standard, Exceptional, Celestial, Stellar, Astral
    }

    public enum StarShipHullType
    {
        Crude, Pod, Freighter, Ferry, Patrol, // Light
        Corvette, Destroyer, Cruiser, // Medium
        Carrier, Ironclad, Supply, Synergist, // Capital
    }

    public enum SkillTypes { None, Piloting, Weaponry, Shields, Engines, Generators, Scanners, Cloaking, Equipment, Navigation, Construction, Platforms, Commanding }

    public enum FuelType { None, Basic, Advance, Exotic }

    public enum Affiliation
    {
        Federation, Mercenary, Traders, Archtech, Neutral, AstralAurum
    }

    // *********** Chat *************

    public enum ChatChannel {
        /// <summary>
        /// Trade and Help take the next values after Local, which are -2 and -1. The rest are set
        /// explicitly from -4 down to -9, so no two members share a value.
        /// </summary>
        Local = -3,
        Trade,
        Help,
        Affiliation = -4,
        SystemEvent = -5,
        System = -6,
        Global = -7,
        Team = -8,
        Galaxy = -9,
    }

    // *********** General Items and Inventory *************

    public enum ItemType
    {
        Commodities, ItemFormShip, 
        Weapon, Shield, Thruster, Generator, Scanner, Cloak, Amplifier, Auxiliary
    }

    // *************** Bullets and Lasers and Missiles ****************

    public enum DamageType { Kinetic, Energy, Thermal, Biochemical, Radiation, Electromagnetic, ShieldTransfer }
    public enum DischargeType { Beam, Projectile, Missile, Mine, Melee }
    public enum DischargeModifier { Chain, AoE, Split, Charge, Gimbal, Targeting, Multishot, Piercing, Knockback }

    // *********** Ship Actions *************

    public enum ShipActionType
    {
        // Ship controller actions
        Forward,
        Backward,
        Brake,
        Left,
        Right,
        Shoot,
    }
    // Login Attempt
    public enum LoginStates { PermaBan = -2, Suspended = -1, InvalidInfo = 0, Accepted = 1, Moderator = 2 }

    // Login Attempt
    public class LoginRequest
    {
        public string Username;
        public string Password;
        
        /// <summary>
        /// ReadLoginRequest calls this constructor before assigning Username and Password.
        /// </summary>
        public LoginRequest()
        {
        }

        public LoginRequest(string username, string password)
        {
            Username = username;
            Password = password;
        }
    }
}
