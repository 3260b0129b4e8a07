/*
 * Describes an equippable generator item that adds signature, energy bank, regeneration rate and
 * fuel type to the base item fields. Clone copies every one of these fields into a new instance.
 */
using UnityEngine;

public class GeneratorItem : Item
{
    public int Signature { get; set; }
    public int EnergyBank { get; set; }
    public float EnergyRegen { get; set; }
    public GlobalData.FuelType FuelType { get; set; }

    public GeneratorItem(int id, string name, string description, GlobalData.ItemType type, GlobalData.Rarity rarity, int techLevel, int size, int weight,
        int signature, int energyBank, float energyRegen, GlobalData.FuelType fuelType)
        : base(id, name, description, type, rarity, techLevel, size, weight)
    {
        // Generators are always marked equippable, whatever item type is passed in.
        CanEquip = true;
        Signature = signature;
        EnergyBank = energyBank;
        EnergyRegen = energyRegen;
        FuelType = fuelType;
    }

    public override Item Clone()
    {
        // Clone rebuilds the item through the constructor, so a new field must be added to both
        // the constructor and this call, or clones will not carry it.
        return new GeneratorItem(ItemID, Name, Description, Type, Rarity, TechLevel, Size, Weight, Signature,
            EnergyBank, EnergyRegen, FuelType);
    }
}
