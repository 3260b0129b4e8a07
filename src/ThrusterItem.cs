/*
 * An equippable thruster item that carries thrust, rotation and usage energy values, a signature
 * and an animation index on top of the base item fields. Clone builds a fresh copy from the
 * current values.
 */
using UnityEngine;

public class ThrusterItem : Item
{
    public int Signature { get; set; }
    public int ThrusterAnimationID { get; set; }
    public int Thrust { get; set; }
    public int Rotation { get; set; }
    public int UsageEnergy { get; set; }

    public ThrusterItem(int id, string name, string description, GlobalData.ItemType type, GlobalData.Rarity rarity, int techLevel, int size, int weight,
        int signature, int thrusterAnimationID, int thrust, int rotation, int usageEnergy)
        : base(id, name, description, type, rarity, techLevel, size, weight)
    {
        CanEquip = true;
        Signature = signature;
        ThrusterAnimationID = thrusterAnimationID;
        Thrust = thrust;
        Rotation = rotation;
        UsageEnergy = usageEnergy;
    }

    public override Item Clone()
    {
        // Thrust, Rotation and UsageEnergy are all ints, so passing them out of constructor order
        // would compile without error.
        return new ThrusterItem(ItemID, Name, Description, Type, Rarity, TechLevel, Size, Weight, Signature,
            ThrusterAnimationID, Thrust, Rotation, UsageEnergy);
    }
}
