/// <summary>
/// An equippable scanner item that adds signature, detection and energy upkeep to the base item
/// fields. The constructor's upkeep argument is stored as EnergyUpkeep, and Clone builds a new
/// instance from every current value.
/// </summary>
public class ScannerItem : Item {
    public int Signature { get; set; }
    public int Detection { get; set; }
    public int EnergyUpkeep { get; set; }

    public ScannerItem(int id, string name, string description, GlobalData.ItemType type, GlobalData.Rarity rarity, int techLevel, int size, int weight,
        int signature, int detection, int upkeep)
        : base(id, name, description, type, rarity, techLevel, size, weight) {
        CanEquip = true;
        Signature = signature;
        Detection = detection;
        EnergyUpkeep = upkeep;
    }

    public override Item Clone() {
        return new ScannerItem(ItemID, Name, Description, Type, Rarity, TechLevel, Size, Weight, Signature, Detection, EnergyUpkeep);
    }

}
