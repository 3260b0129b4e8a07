/*
 * An equippable shield item that extends the base item with a shield pool and its regeneration
 * rate, the electrical cost of regenerating, a continuous energy upkeep, a signature and an
 * animation index. Clone produces a separate copy.
 */
using UnityEngine;

public class ShieldItem : Item //Armor means like metal vest, shield is like a ward
{
    public int Signature { get; set; }
    public int ShieldBank { get; set; }
    public int ShieldAnimationID { get; set; }
    public float ShieldRegen { get; set; }
    public float EnergyUpkeep { get; set; }
    public float ShieldRegenElecCost { get; set; }

    public ShieldItem(int id, string name, string description, GlobalData.ItemType type, GlobalData.Rarity rarity, int techLevel, int size, int weight,
        int signature, int shieldBank, int shieldAnimationID, float shieldRegen, float energyUpkeep, float shieldRegenElecCost)
        : base(id, name, description, type, rarity, techLevel, size, weight)
    {
        CanEquip = true;
        Signature = signature;
        ShieldBank = shieldBank;
        ShieldAnimationID = shieldAnimationID;
        ShieldRegen = shieldRegen;
        EnergyUpkeep = energyUpkeep;
        ShieldRegenElecCost = shieldRegenElecCost;
    }

    public override Item Clone()
    {
        // The argument order must match the constructor. The three trailing floats are regen,
        // upkeep and regen cost, and swapping them would still compile.
        return new ShieldItem(ItemID, Name, Description, Type, Rarity, TechLevel, Size, Weight, Signature,
            ShieldBank, ShieldAnimationID, ShieldRegen, EnergyUpkeep, ShieldRegenElecCost);
    }
}
