/*
 * Checks game-data rules with xUnit facts. It covers how skill levels and skill points follow from
 * experience, how a skill check reads the skills table, and how the text-to-enum helpers match
 * names. It also checks which object types count as static, that packets round-trip through byte
 * arrays, and that catalogue items clone field by field. The clone fact uses Scramble to give
 * every public settable property a distinct value before cloning, so a dropped or swapped field
 * shows up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GlobalData;
using Xunit;

public class RuleTestsDataAndItems
{
    /// <summary>
    /// Builds the skills through a whole character, so the tests see the skills object that the
    /// character creates. Each (type, level) pair becomes one dictionary entry, and a repeated type
    /// would make ToDictionary throw.
    /// </summary>
    static SkillsScript Skills(float experience, params (SkillTypes type, int level)[] skills)
        => new CharacterScript("Ann", skills.ToDictionary(s => s.type, s => s.level), experience, Affiliation.Traders).skillsScript;

    [Fact]
    public void SkillLevelsComeFromExperienceAndSkillPointsCostTriangularNumbers()
    {
        // The expected values pin the boundaries. 2999 experience still gives level 2, -999 still
        // gives 0, and only -1000 reaches -1.
        Assert.Equal(2, Skills(2999).GetLevel());
        Assert.Equal(0, Skills(-999).GetLevel());
        Assert.Equal(-1, Skills(-1000).GetLevel());

        // Level 2 gives 10 points; a single skill at level 4 costs 1+2+3+4 = 10.
        Assert.Equal(0, Skills(2000, (SkillTypes.Piloting, 4)).GetSkillPoints());
        // Level 1 gives 5; levels 2 and 3 cost 3 + 6.
        var skills = Skills(1000, (SkillTypes.Piloting, 2), (SkillTypes.Shields, 3));
        // 5 points minus the 3 + 6 spent gives -4. Overspending shows as a negative balance rather
        // than being refused.
        Assert.Equal(-4, skills.GetSkillPoints());
        // 1000 + 1500 = 2500 experience is level 2. That gives 10 points, and 10 minus the 9
        // already spent leaves 1.
        skills.AddExperience(1500);
        Assert.Equal(1, skills.GetSkillPoints());
    }

    [Fact]
    public void SkillCheckPassesLevelZeroAlwaysAndCountsAMissingSkillAsZero()
    {
        var source = new Dictionary<SkillTypes, int> { { SkillTypes.Weaponry, 3 } };
        var skills = new SkillsScript(source, 0);
        // The source dictionary is changed after construction. The checks below still see Weaponry
        // at 3 and no Cloaking entry, so the skills object keeps its own copy.
        source[SkillTypes.Weaponry] = 9;
        source[SkillTypes.Cloaking] = 2;

        Assert.True(skills.SkillCheck(SkillTypes.Weaponry, 3));
        Assert.False(skills.SkillCheck(SkillTypes.Weaponry, 4));
        // Cloaking is absent from the copied table, yet level 0 passes. Level 1 fails, as it would
        // for a skill held at 0.
        Assert.True(skills.SkillCheck(SkillTypes.Cloaking, 0));
        Assert.False(skills.SkillCheck(SkillTypes.Cloaking, 1));
    }

    [Fact]
    public void TextToEnumHelpersIgnoreCaseAndFallBackToTheirDefaults()
    {
        // Passes every value of the enum, upper-cased, through the converter. Each value must come
        // back as itself unless it is listed as unmatched, in which case the fallback must come
        // back. Unknown text and empty text must also give the fallback.
        void All<T>(Func<string, T> convert, T fallback, params T[] notMatched) where T : struct, Enum
        {
            foreach (T value in Enum.GetValues<T>())
                Assert.Equal(notMatched.Contains(value) ? fallback : value, convert(value.ToString().ToUpperInvariant()));
            Assert.Equal(fallback, convert("no such thing"));
            Assert.Equal(fallback, convert(""));
        }
        All(GlobalVariables.StringToRarity, Rarity.Scrap);
        // Pod is the only hull type whose upper-cased name does not convert back to itself. It
        // yields Crude, the same as unknown text.
        All(GlobalVariables.StringToStarShipType, StarShipHullType.Crude, StarShipHullType.Pod);
        All(GlobalVariables.StringToSkillType, SkillTypes.None);
        All(GlobalVariables.StringToItemType, ItemType.Commodities);
        All(GlobalVariables.StringToAffiliation, Affiliation.Neutral);
        All(GlobalVariables.StringToDamageType, DamageType.Kinetic);
        // Null is not treated like unknown text: the rarity helper throws NullReferenceException.
        Assert.Throws<NullReferenceException>(() => GlobalVariables.StringToRarity(null));
    }

    [Fact]
    public void OnlyStorageAndStellarOrMiscObjectsAreStatic()
    {
        // Every type not in this list must report non-static. A new enum member therefore fails
        // this test until it is placed in one group or the other.
        var statics = new[] { ObjectTypes.Storage, ObjectTypes.Star, ObjectTypes.Planet, ObjectTypes.Moon, ObjectTypes.AsteroidBelt,
            ObjectTypes.Asteroid, ObjectTypes.Wormhole, ObjectTypes.Nebula };
        foreach (ObjectTypes type in Enum.GetValues<ObjectTypes>())
            Assert.Equal(statics.Contains(type), GlobalVariables.IsStaticObject(type));
    }

    [Fact]
    public void PacketsSurviveTheByteArrayRoundTripsAndTheCombinedArrayDropsEmptyEntries()
    {
        var ship = new StarShipObjectPacket { name = "Kestrel", objectID = 7, objectAcc = 1.5f, objectMaxVel = 9, objectAngularRot = 45,
            objectWeight = 3, spriteID = 2, position = new UnityEngine.Vector2(-4, 8.25f), rotation = 270, docked = true };
        byte[] bytes = ship.ToByteArray();
        // A packet written to bytes and read back as the same type must compare equal, including
        // its Vector2 position and its bool flag.
        Assert.Equal(ship, bytes.ToObjectInfo<StarShipObjectPacket>());

        var moon = new MoonObjectPacket { name = "Io", objectID = 8, objectOrbitParent = 7, objectOrbitRadius = 12 };
        // The empty middle array is dropped when the list is combined and then split. Two entries
        // come back, in their original order.
        var combined = new List<byte[]> { bytes, new byte[0], moon.ToByteArray() }.ToByteArraySpecial();
        List<byte[]> split = combined.ToObjectInfoSpecial();
        Assert.Equal(2, split.Count);
        Assert.Equal(ship, split[0].ToObjectInfo<StarShipObjectPacket>());
        Assert.Equal(moon, split[1].ToObjectInfo<MoonObjectPacket>());
    }

    // Gives every settable property of the item a value no other property has, so a clone that drops
    // a field or passes two arguments in the wrong order is caught.
    static void Scramble(Item item)
    {
        // The counter steps by 7 for each property, so int, float (offset by 0.5) and string
        // values never repeat. An enum gets the member at position n modulo its member count.
        int n = 1000;
        foreach (var p in item.GetType().GetProperties().Where(p => p.SetMethod?.IsPublic == true))
        {
            n += 7;
            // Any property type that is not int, float, bool or string is handed to Enum.GetValues
            // as if it were an enum.
            object value = p.PropertyType == typeof(int) ? n : p.PropertyType == typeof(float) ? n + 0.5f
                : p.PropertyType == typeof(bool) ? true : p.PropertyType == typeof(string) ? "s" + n
                : Enum.GetValues(p.PropertyType).GetValue(n % Enum.GetValues(p.PropertyType).Length);
            p.SetValue(item, value);
        }
    }

    [Fact]
    public void ACloneIsASeparateItemCarryingEveryCatalogueField()
    {
        var catalogues = new[] { WeaponListScript.weapons, ShieldListScript.shields, ThrusterListScript.thrusters,
            GeneratorListScript.generators, ScannerListScript.scanners };
        // Clone does not carry these properties over from the scrambled item. The clone must
        // instead hold the values of the untouched catalogue entry.
        var perOwner = new[] { nameof(Item.InventoryID), nameof(Item.Quantity), nameof(Item.IsEquipped), nameof(WeaponItem.EnergyAmount) };
        // Each catalogue must key its entries by their own ItemID. A plain commodity Item is
        // appended so that the base class is cloned as well.
        var items = catalogues.SelectMany(c => c.Select(e => { Assert.Equal(e.Key, e.Value.ItemID); return e.Value; }))
            .Append(new Item(3, "Ore", "Rock", ItemType.Commodities, Rarity.Standard, 1, 2, 3)).ToList();
        foreach (Item original in items)
        {
            string catalogueName = original.Name;
            // Only this copy of the catalogue entry is scrambled, so the shared catalogue
            // dictionaries stay unchanged.
            Item item = original.Clone();
            Scramble(item);
            Item clone = item.Clone();

            Assert.NotSame(item, clone);
            Assert.Equal(item.GetType(), clone.GetType());
            foreach (var p in item.GetType().GetProperties())
            {
                object expected = perOwner.Contains(p.Name) ? p.GetValue(original) : p.GetValue(item);
                Assert.True(Equals(expected, p.GetValue(clone)), $"{item.GetType().Name}.{p.Name}");
            }
            // Renaming the clone must leave both the catalogue entry and the scrambled item as
            // they were, which shows the clone holds its own state.
            clone.Name = "changed";
            Assert.Equal(catalogueName, original.Name);
            Assert.NotEqual("changed", item.Name);
            // Only derived item types may be equipped; a clone of a base Item must report CanEquip
            // false.
            Assert.Equal(!(original.GetType() == typeof(Item)), clone.CanEquip);
        }
    }
}
