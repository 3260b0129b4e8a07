using GlobalData;

//This is a base class and should be used for all Items except, perhaps weapons, shields and generators
public class Item
{
    public int ItemID { get; set; }          // Unique identifier for the item
    public string Name { get; set; }            // Name of the item
    public string Description { get; set; }     // Description or details about the item

    public Rarity Rarity { get; set; }         // Rarity of the item (e.g., Common, Epic, Legendary)

    public int TechLevel { get; set; }          // Minimum tech level required to use the item
    public int Size { get; set; }               // Size of the item (could be used for inventory space)
    public int Weight { get; set; }             // Weight of the item

    public ItemType Type { get; set; }          // Type/category of the item

    //These are the same for server and client
    public int InventoryID { get; set; }        //the unique ID of the item owned, to be passed around
    public int Quantity { get; set; }           // Quantity of the item that the player has.

    public bool CanEquip { get; protected set; } = false;
    public bool IsEquipped { get; set; } = false;               // Whether an item is being used or not

    //constructor
    public Item(int id, string name, string description, ItemType type, Rarity rarity, int techLevel, int size, int weight)
    {
        ItemID = id;
        Name = name;
        Description = description;
        Type = type;
        Rarity = rarity;
        TechLevel = techLevel;
        Size = size;
        Weight = weight;
    }

    /// <summary>
    /// Copies only the catalog fields; InventoryID, Quantity, CanEquip and IsEquipped start from
    /// their defaults.
    /// </summary>
    public virtual Item Clone()
    {
        return new Item(ItemID, Name, Description, Type, Rarity, TechLevel, Size, Weight);
    }
}
