/*
 * Provides one shared static table of three predefined weapons keyed by integer ID, built when the
 * class is first used. Each key equals the first WeaponItem constructor argument.
 */
using System.Collections.Generic;

public static class WeaponListScript
{
    /// <summary>
    /// Public and mutable, so adding or replacing entries changes the table for every reader.
    /// Values are typed as Item, so members that only WeaponItem has need a cast.
    /// </summary>
    public static Dictionary<int, Item> weapons = new Dictionary<int, Item>
    {
        {
            0,
            new WeaponItem(0,
                "Basic Projectile Weapon 1",
                "A Projectile Weapon the first",
                GlobalData.ItemType.Weapon, GlobalData.Rarity.Scrap, 0,
                10, 100, 100, 10, 10, 100, 1, 100, 10, 100, GlobalData.DamageType.Kinetic,
                GlobalData.DischargeType.Projectile)
        },
        {
            1,
            new WeaponItem(1,
                "Basic Projectile Weapon 2",
                "A Projectile Weapon the second",
                GlobalData.ItemType.Weapon, GlobalData.Rarity.Scrap, 0,
                10, 100, 100, 5, 10, 100, 2, 100, 10, 100, GlobalData.DamageType.Kinetic,
                GlobalData.DischargeType.Projectile)
        },
        {
            2,
            new WeaponItem(2,
                "Basic Beam Weapon",
                "A Beam Weapon",
                GlobalData.ItemType.Weapon, GlobalData.Rarity.Scrap, 0,
                10, 100, 100, 10, 5, 100, 1, 100, 10, 100, GlobalData.DamageType.Kinetic,
                GlobalData.DischargeType.Beam)
        }
    };
}
