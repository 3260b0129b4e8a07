/*
 * Gathers stateless helpers shared across the game. They cover a lookup from star class to size,
 * brightness, colour and rarity, and a test for which object kinds count as static. There is
 * JSON-over-UTF-8 conversion between objects and byte arrays, plus a pipe-delimited packing of
 * several such arrays into one. Case-insensitive converters turn text names into the game's enums.
 * No static fields are kept, so the methods can be called in any order. Every string converter
 * lower-cases its input first and returns a fixed default member for unrecognised text.
 */
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Numerics;
using System.Text;
using FishNet.Serializing;
using Firebase.Auth;
using UnityEngine;

namespace GlobalData
{
    public static class GlobalVariables
    {
        /// <summary>
        /// This is a plain value bundle returned by GetSunType. A default instance has every field
        /// zero, including a fully transparent black colour.
        /// </summary>
        public struct SunTypeInfo
        {
            public float size;
            public int brightness;
            public Color color;
            public float rarity;
        }

        /// <summary>
        /// Fills a fresh SunTypeInfo from a fixed table with one case per StarClass member. Size
        /// halves from O to A (25, 12.5, 6.25), and brightness drops by a factor of 100 over the
        /// same classes (1000000, 10000, 100). Colour shifts from blue-white at O to orange at M.
        /// </summary>
        public static SunTypeInfo GetSunType(StarClass sunClass)
        {
            SunTypeInfo info = new SunTypeInfo();

            switch (sunClass)
            {
                case StarClass.O:
                    {
                        info.size = 25;
                        info.brightness = 1000000;
                        info.color = new Color(0.7f, 0.8f, 1);
                        // Rarity values are returned as written; across the seven classes they add
                        // up to 1.41, so they are not scaled to sum to one.
                        info.rarity = 0.01f;
                        break;
                    }
                case StarClass.B:
                    {
                        info.size = 12.5f;
                        info.brightness = 10000;
                        info.color = new Color(0.8f, 0.9f, 1);
                        info.rarity = 0.1f;
                        break;
                    }
                case StarClass.A:
                    {
                        info.size = 6.25f;
                        info.brightness = 100;
                        info.color = new Color(1, 1, 1);
                        info.rarity = 0.3f;
                        break;
                    }
                case StarClass.F:
                    {
                        info.size = 4.1f;
                        info.brightness = 10;
                        info.color = new Color(1, 1, 0.9f);
                        info.rarity = 0.4f;
                        break;
                    }
                case StarClass.G:
                    {
                        info.size = 3.3f;
                        info.brightness = 5;
                        info.color = new Color(1, 1, 0.8f);
                        info.rarity = 0.2f;
                        break;
                    }
                case StarClass.K:
                    {
                        info.size = 2.1f;
                        info.brightness = 2;
                        info.color = new Color(1, 0.9f, 0.7f);
                        info.rarity = 0.15f;
                        break;
                    }
                case StarClass.M:
                    {
                        info.size = 1.25f;
                        info.brightness = 1;
                        info.color = new Color(1, 0.7f, 0.5f);
                        info.rarity = 0.25f;
                        break;
                    }
                // This case is reached only by an int cast to StarClass outside O..M, and the
                // caller then gets the all-zero struct.
                default:
                    {

                        break;
                    }
            }

            return info;
        }

        /// <summary>
        /// Returns true for eight kinds: Storage, the five stellar bodies, Wormhole and Nebula.
        /// Every other ObjectTypes member, including all ships and stations, gives false. Each
        /// matched case only breaks out of the switch to reach the shared return true.
        /// </summary>
        public static bool IsStaticObject(ObjectTypes type)
        {
            switch (type)
            {
                case ObjectTypes.Storage:
                    {
                        break;
                    }
                case ObjectTypes.Star:
                    {
                        break;
                    }
                case ObjectTypes.Planet:
                    {
                        break;
                    }
                case ObjectTypes.Wormhole:
                    {
                        break;
                    }
                case ObjectTypes.Moon:
                    {
                        break;
                    }
                case ObjectTypes.Asteroid:
                    {
                        break;
                    }
                case ObjectTypes.AsteroidBelt:
                    {
                        break;
                    }
                case ObjectTypes.Nebula:
                    {
                        break;
                    }
                default:
                    // Unnamed values cast to ObjectTypes also land here and count as not static.
                    return false;
            }

            return true;
        }


        // Extension method to convert an object to a byte array
        public static byte[] ToByteArray<T>(this T info)
        {
            // JsonUtility writes info's serialisable fields as JSON text. The UTF-8 bytes of that
            // text are exactly what ToObjectInfo expects back.
            string json = JsonUtility.ToJson(info);
            byte[] buffer = Encoding.UTF8.GetBytes(json);
            return buffer;
        }

        // Extension method to convert a byte array back to an object
        public static T ToObjectInfo<T>(this byte[] byteArray)
        {
            // Reverses ToByteArray by decoding the bytes as UTF-8 and parsing the JSON into a new
            // T. The array must hold only that JSON text, since no length or type header is
            // stored.
            string json = Encoding.UTF8.GetString(byteArray);
            T info = JsonUtility.FromJson<T>(json);
            return info;
        }

        /// <summary>
        /// Decodes each entry as UTF-8 text, appends a '|' after it, and then re-encodes the whole
        /// string; entries "a" and "bc" give the bytes of "a|bc|", and an empty list gives an empty
        /// array. Entries are expected to be UTF-8 text with no '|' of their own, such as
        /// ToByteArray output, because ToObjectInfoSpecial splits on that character.
        /// </summary>
        public static byte[] ToByteArraySpecial(this List<byte[]> info)
        {
            string newString = "";

            for (int i = 0; i < info.Count; i++)
            {
                newString += Encoding.UTF8.GetString(info[i]) + "|";
            }

            byte[] buffer = Encoding.UTF8.GetBytes(newString);
            return buffer;
        }

        public static List<byte[]> ToObjectInfoSpecial(this byte[] byteArray)
        {
            string json = Encoding.UTF8.GetString(byteArray);
            // Splitting "a|bc|" gives "a", "bc" and a trailing empty piece. The length check drops
            // empty pieces, so the trailing separator adds nothing, and an empty entry passed to
            // ToByteArraySpecial does not reappear in the list.
            string[] infoUnorganized = json.Split("|");
            List<byte[]> info = new List<byte[]>();

            foreach (string byteString in infoUnorganized)
            {
                if (byteString.Length == 0)
                {
                    continue;
                }
                info.Add(Encoding.UTF8.GetBytes(byteString));
            }

            return info;
        }

        /// <summary>
        /// Matches the lower-cased name against every Rarity member except Scrap, so "Stellar" and
        /// "STELLAR" both give Stellar. Any other text, including "scrap" itself, returns Scrap. A
        /// null argument throws, because ToLower is called on the string itself.
        /// </summary>
        public static Rarity StringToRarity(string rarity)
        {
            switch (rarity.ToLower())
            {
                case "standard":
                    {
                        return Rarity.Standard;
                    }
                case "exceptional":
                    {
                        return Rarity.Exceptional;
                    }
                case "celestial":
                    {
                        return Rarity.Celestial;
                    }
                case "stellar":
                    {
                        return Rarity.Stellar;
                    }
                case "astral":
                    {
                        return Rarity.Astral;
                    }
                default:
                    {
                        return Rarity.Scrap;
                    }
            }
        }

        /// <summary>
        /// Ten names are matched without regard to case, e.g. "Cruiser" gives Cruiser. Any other
        /// text returns Crude, the enum's zero value.
        /// </summary>
        public static StarShipHullType StringToStarShipType(string starShipType)
        {
            switch (starShipType.ToLower())
            {
                case "freighter":
                    {
                        return StarShipHullType.Freighter;
                    }
                case "ferry":
                    {
                        return StarShipHullType.Ferry;
                    }
                case "patrol":
                    {
                        return StarShipHullType.Patrol;
                    }
                case "corvette":
                    {
                        return StarShipHullType.Corvette;
                    }
                case "destroyer":
                    {
                        return StarShipHullType.Destroyer;
                    }
                case "cruiser":
                    {
                        return StarShipHullType.Cruiser;
                    }
                case "carrier":
                    {
                        return StarShipHullType.Carrier;
                    }
                case "ironclad":
                    {
                        return StarShipHullType.Ironclad;
                    }
                case "supply":
                    {
                        return StarShipHullType.Supply;
                    }
                case "synergist":
                    {
                        return StarShipHullType.Synergist;
                    }
                default:
                    {
                        return StarShipHullType.Crude;
                    }
            }
        }

        /// <summary>
        /// Twelve skill names are matched. Anything else, including "none", maps to
        /// SkillTypes.None, which is also the enum's zero value.
        /// </summary>
        public static SkillTypes StringToSkillType(string skillType)
        {
            switch (skillType.ToLower())
            {
                case "piloting":
                    {
                        return SkillTypes.Piloting;
                    }
                case "weaponry":
                    {
                        return SkillTypes.Weaponry;
                    }
                case "shields":
                    {
                        return SkillTypes.Shields;
                    }
                case "engines":
                    {
                        return SkillTypes.Engines;
                    }
                case "generators":
                    {
                        return SkillTypes.Generators;
                    }
                case "scanners":
                    {
                        return SkillTypes.Scanners;
                    }
                case "cloaking":
                    {
                        return SkillTypes.Cloaking;
                    }
                case "equipment":
                    {
                        return SkillTypes.Equipment;
                    }
                case "navigation":
                    {
                        return SkillTypes.Navigation;
                    }
                case "construction":
                    {
                        return SkillTypes.Construction;
                    }
                case "platforms":
                    {
                        return SkillTypes.Platforms;
                    }
                case "commanding":
                    {
                        return SkillTypes.Commanding;
                    }
                default:
                    {
                        return SkillTypes.None;
                    }
            }
        }

        /// <summary>
        /// Nine names are matched, with "itemformship" written as one word. "commodities" has no
        /// case of its own, so it reaches Commodities through default along with any unknown text.
        /// </summary>
        public static ItemType StringToItemType(string itemType)
        {
            switch (itemType.ToLower())
            {
                case "itemformship":
                    {
                        return ItemType.ItemFormShip;
                    }
                case "weapon":
                    {
                        return ItemType.Weapon;
                    }
                case "shield":
                    {
                        return ItemType.Shield;
                    }
                case "thruster":
                    {
                        return ItemType.Thruster;
                    }
                case "generator":
                    {
                        return ItemType.Generator;
                    }
                case "scanner":
                    {
                        return ItemType.Scanner;
                    }
                case "cloak":
                    {
                        return ItemType.Cloak;
                    }
                case "amplifier":
                    {
                        return ItemType.Amplifier;
                    }
                case "auxiliary":
                    {
                        return ItemType.Auxiliary;
                    }
                default:
                    {
                        return ItemType.Commodities;
                    }
            }
        }
        /// <summary>
        /// Five names are matched, and "astralaurum" must be one word, so "astral aurum" falls
        /// through to Neutral like any other unknown text.
        /// </summary>
        public static Affiliation StringToAffiliation(string affiliation)
        {
            switch (affiliation.ToLower())
            {
                case "federation":
                    {
                        return Affiliation.Federation;
                    }
                case "mercenary":
                    {
                        return Affiliation.Mercenary;
                    }
                case "traders":
                    {
                        return Affiliation.Traders;
                    }
                case "archtech":
                    {
                        return Affiliation.Archtech;
                    }
                case "astralaurum":
                    {
                        return Affiliation.AstralAurum;
                    }
                default:
                    {
                        return Affiliation.Neutral;
                    }
            }
        }
        /// <summary>
        /// Seven cases cover every DamageType member, and unrecognised text also returns Kinetic.
        /// </summary>
        public static DamageType StringToDamageType(string damageType)
        {
            switch (damageType.ToLower())
            {
                case "kinetic":
                    {
                        return DamageType.Kinetic;
                    }
                case "energy":
                    {
                        return DamageType.Energy;
                    }
                case "thermal":
                    {
                        return DamageType.Thermal;
                    }
                case "radiation":
                    {
                        return DamageType.Radiation;
                    }
                case "electromagnetic":
                    {
                        return DamageType.Electromagnetic;
                    }
                case "biochemical":
                    {
                        return DamageType.Biochemical;
                    }
                case "shieldtransfer":
                    {
                        return DamageType.ShieldTransfer;
                    }
                default:
                    {
                        return DamageType.Kinetic;
                    }
            }
        }
    }
}
