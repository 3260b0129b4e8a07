/*
 * An equippable weapon item that holds damage, range, fire rate, energy cost, discharge size,
 * speed and image index, and damage and discharge types, in addition to the base item fields.
 * Clone rebuilds a copy through the constructor.
 */
using UnityEngine;

public class WeaponItem : Item
{
    public int Signature { get; set; }
    public int Damage { get; set; }
    public float Range { get; set; }
    public float FireRate { get; set; }
    /// <summary>
    /// EnergyAmount is not a constructor parameter, so it starts at zero, and a clone also starts
    /// at zero instead of copying it.
    /// </summary>
    public float EnergyAmount { get; set; } = 0f;
    public float EnergyCost { get; set; }
    public int DischargeSize { get; set; }
    public float DischargeSpeed { get; set; }
    public int DischargeImageIndex { get; set; }
    public GlobalData.DamageType DamageType { get; set; }
    public GlobalData.DischargeType DischargeType { get; set; }

    /// <summary>
    /// The parameter order differs from the property order: dischargeSize comes before rateOfFire
    /// and energyCost, and Clone follows this constructor order.
    /// </summary>
    public WeaponItem(int id, string name, string description, GlobalData.ItemType type, GlobalData.Rarity rarity, int techLevel, int size, int weight, 
        int signature, int damage, float range, int dischargeSize, float rateOfFire, 
        float energyCost, float dischargeSpeed, int dischargeImageIndex,GlobalData.DamageType damageType, GlobalData.DischargeType dischargeType)
        : base(id, name, description, type, rarity, techLevel, size, weight)
    {
        CanEquip = true;
        Signature = signature;
        Damage = damage;
        Range = range;
        DischargeSize = dischargeSize;
        // The rateOfFire parameter is stored in FireRate.
        FireRate = rateOfFire;
        EnergyCost = energyCost;
        DischargeSpeed = dischargeSpeed;
        DischargeImageIndex = dischargeImageIndex;
        DamageType = damageType;
        DischargeType = dischargeType;
    }

    public override Item Clone()
    {
        return new WeaponItem(ItemID, Name, Description, Type, Rarity, TechLevel, Size, Weight, Signature,
            Damage, Range, DischargeSize, FireRate, EnergyCost, DischargeSpeed, DischargeImageIndex, DamageType, DischargeType);
    }
}
