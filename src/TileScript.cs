using UnityEngine;
using UnityEngine.UI;
using TMPro;

[System.Serializable]
public class StringUnityEvent : UnityEngine.Events.UnityEvent<string> { }

/// <summary>
/// One inventory row; remembers which item and which inventory window it belongs to so click
/// handlers can find them.
/// </summary>
public class TileScript : MonoBehaviour
{
    public int itemID;
    public int InventoryWindowID;

    public Image image;                         // Market icon
    public Image backgroundImage;               // Main background icon
    public TextMeshProUGUI itemCount;           // Quantity 
    public TextMeshProUGUI itemName;            // Name
    public TextMeshProUGUI itemDesc;            // Description

    // SetupTile for Player Inventory (no pictures)
    public void SetupTile(Item item, int invID)
    {
        // InventoryID, not a type id, so two stacks of the same item keep separate tiles.
        itemID = item.InventoryID;
        InventoryWindowID = invID;

        // If item is equipped Set text to WHITE, Background to A=255
        if (item.IsEquipped)
        {
            itemCount.color = GlobalData.Colour.White;
            itemName.color = GlobalData.Colour.White;
            itemDesc.color = GlobalData.Colour.White;

            Color bgColor = backgroundImage.color;
            // Only alpha is raised; the prefab's background hue is kept.
            bgColor.a = 1f;
            backgroundImage.color = bgColor;
        }

        // Set text
        itemCount.text = item.Quantity.ToString();
        itemName.text = item.Name;
        itemDesc.text = item.Description;
    }

    // SetupTile for Location Inventory (with pictures)
    public void SetupTile(Item item, int invID, Sprite itemType)
    {
        itemID = item.InventoryID;
        InventoryWindowID = invID;

        // If item is equipped Set text to WHITE, Background to A=255
        if (item.IsEquipped)
        {
            itemCount.color = GlobalData.Colour.White;
            itemName.color = GlobalData.Colour.White;
            itemDesc.color = GlobalData.Colour.White;

            Color bgColor = backgroundImage.color;
            bgColor.a = 1f;
            backgroundImage.color = bgColor;
        }

        // Set Item Image
        image.sprite = itemType;
        // Keeps icons of differing shapes from stretching to the tile's box.
        image.preserveAspect = true;

        // Set text
        itemCount.text = item.Quantity.ToString();
        itemName.text = item.Name;
        itemDesc.text = item.Description;
    }
}
