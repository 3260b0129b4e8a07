/*
 * Holds the player's inventory as items keyed by inventory ID and draws one tile and one separator
 * line per item in inventoryPanel. FullInventoryFill rebuilds the items from a packet of parallel
 * arrays, cloning per-type templates, and then calls UpdateInventoryUI, which destroys and
 * recreates every row. As DraggableItem's current window, it gets drag callbacks that float a
 * faded copy of the grabbed tile. A right-click fills the shared BaseContextMenu with actions for
 * the clicked tile.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using GlobalData;
using UnityEngine.EventSystems;

public class InventoryUIHandler : MonoBehaviour, IDraggableInventory, ICustomPointerHandler
{
    /// <summary>
    /// Keyed by InventoryID, not ItemID, so two copies of the same template occupy separate
    /// entries.
    /// </summary>
    Dictionary<int, Item> inventoryItems = new();

    //here we would have a list of the equivalent of the master item lists, held by server

    Dictionary<int, Item> commodityList = new();
    Dictionary<int, Item> itemformShipList = new();
    Dictionary<int, Item> cloakList = new();
    Dictionary<int, Item> amplifierList = new();
    Dictionary<int, Item> auxiliaryList = new();

    /// <summary>
    /// Indexed by the numeric value of ItemType; a type past the end of the list gets a tile
    /// without a sprite.
    /// </summary>
    public List<Sprite> itemSprites = new();

    public UiHandlerScript uHandlerScript;

    public GameObject inventoryWindow;

    public GameObject inventorySlotPrefab;
    public Transform inventoryPanel;
    public GameObject inventoryTile;

    /// <summary>
    /// tileCopy and myItem live from OnBeginDragTile to OnEndDragTile; a null myItem means no tile
    /// drag is in progress.
    /// </summary>
    private GameObject tileCopy = null;
    private int inventoryID = -1;
    private GameObject myItem;

    private void Awake()
    {
        // The grandparent must carry a DraggableItem, or this throws; registering here routes its
        // drag callbacks to this handler.
        transform.parent.parent.GetComponent<DraggableItem>().currentWindow = this;
        UpdateInventoryUI();
    }

    public void UpdateInventoryUI()
    {
        //Clear all current inventory slots
        foreach (Transform child in inventoryPanel)
        {
            // Destroy takes effect at the end of the frame, so the old rows, separators included,
            // still count as children until then.
            Destroy(child.gameObject);
        }

        //Populate inventory slots with items
        foreach (var item in inventoryItems.Values)
        {
            NewTile(item);
        }
    }

    public void AddItem()
    {
    }
    public void RemoveItem()
    {
    }

    /// <summary>
    /// An unknown ID changes nothing but still triggers a full redraw; unlike ToggleItem, this does
    /// not check CanEquip.
    /// </summary>
    public void EquipItem(int inv_ID, bool equipped)
    {
        if (inventoryItems.TryGetValue(inv_ID, out var item))
        {
            item.IsEquipped = equipped;
        }

        UpdateInventoryUI();
    }

    public void ToggleItem(int itemIndex, bool toggle)
    {
        if (inventoryItems.ContainsKey(itemIndex) && inventoryItems[itemIndex].CanEquip)
        {
            //just to ensure we only update this in inventory for equippable ones
            inventoryItems[itemIndex].IsEquipped = toggle;
        }
    }

    public float GetWeight()
    {
        float total_weight = 0;
        // Each entry adds its Weight once, whatever its Quantity: an entry with Weight 5 and
        // Quantity 10 adds 5.
        foreach (var item in inventoryItems.Values)
        {
            total_weight += item.Weight;
        }
        return total_weight;
    }


    // Assumes the same order in the packet with a parallel array system
    public void FullInventoryFill(InventoryPacket inventoryPacket)
    {
        inventoryItems.Clear();

        //create a dict that associates item types with their master packet list, so we dont have if spam below
        Dictionary<ItemType, Dictionary<int, Item>> itemTypeToMasterList = new()
        {
            { ItemType.Commodities, commodityList},
            { ItemType.ItemFormShip, itemformShipList},
            {ItemType.Weapon, WeaponListScript.weapons},
            { ItemType.Shield, ShieldListScript.shields},
            { ItemType.Thruster, ThrusterListScript.thrusters},
            { ItemType.Generator, GeneratorListScript.generators},
            { ItemType.Scanner, ScannerListScript.scanners},
            { ItemType.Cloak, cloakList},
            { ItemType.Amplifier, amplifierList},
            { ItemType.Auxiliary, auxiliaryList },
        };

        // Every packet array is read at index i, so each one needs at least as many entries as
        // inventoryIDs.
        for (int i = 0; i < inventoryPacket.inventoryIDs.Length; i++)
        {
            ItemType itemType = inventoryPacket.itemTypes[i];
            int itemID = inventoryPacket.itemIDs[i];

            Item newItem;
            if (itemTypeToMasterList.ContainsKey(itemType) && itemTypeToMasterList[itemType].ContainsKey(itemID))
            {
                // Cloning keeps the per-inventory fields set below from changing the shared
                // template.
                newItem = itemTypeToMasterList[itemType][itemID].Clone();
            }
            else
            {
                Debug.Log("item not found");
                // Any type or ID missing from the master lists yields this placeholder, so the row
                // still appears.
                newItem = new Item(0, "error", "Contact support error code: 3001",ItemType.Commodities, Rarity.Scrap, 0, 0, 0);
            }

            //set item parameters from inventorypacket
            newItem.InventoryID = inventoryPacket.inventoryIDs[i];
            newItem.Quantity = inventoryPacket.itemQuantities[i];
            newItem.IsEquipped = inventoryPacket.itemEquipped[i];

            // Add throws if two packet entries share an InventoryID.
            inventoryItems.Add(newItem.InventoryID, newItem);
        }

        UpdateInventoryUI();
    }

    private void NewTile(Item item)
    {
        //instantiate new tile
        GameObject newTile = Instantiate(inventoryTile);

        //set properties of tile
        if ((int)item.Type < itemSprites.Count)
        {
            // A Type value of 3 with three sprites in the list is out of range and takes the call
            // without a sprite below.
            newTile.GetComponent<TileScript>().SetupTile(item, 1, itemSprites[(int)item.Type]);
        }
        else
            newTile.GetComponent<TileScript>().SetupTile(item, 1);

        //put tile in window
        newTile.transform.SetParent(inventoryPanel);
        // SetParent without a false argument keeps the world transform, which changes the local
        // scale under a scaled canvas.
        newTile.transform.localScale = Vector3.one;     //this fixes problem of whole UI bigger when we instantiate tile

        //add line separator
        GameObject lineSeparator = new GameObject("LineSeparator");
        // Adding an Image also adds the RectTransform that the next lines fetch.
        Image separatorImage = lineSeparator.AddComponent<Image>();
        separatorImage.color = new Color(0, 0, 0); // Set the color of the line separator
        // The line is 32 units wider than the panel and 2 units tall; parenting with false keeps
        // that local size.
        lineSeparator.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, inventoryPanel.GetComponent<RectTransform>().rect.width + 32);
        lineSeparator.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 2);
        lineSeparator.transform.SetParent(inventoryPanel, false);
    }

    public void ToggleInventory()
    {
        inventoryWindow.SetActive(!inventoryWindow.activeInHierarchy);
    }

    #region Events
    void IDraggableInventory.OnBeginDragTile()
    {
        //drag whole tile here

        var pointerEventData = new PointerEventData(EventSystem.current)
        {
            position = Input.mousePosition
        };

        // Raycasts at the live mouse position rather than the press position; the first hit that
        // carries a TileScript becomes the dragged tile.
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(pointerEventData, results);

        foreach (RaycastResult r in results)
        {
            if (r.gameObject == null)
            {
                FindObjectOfType<UiHandlerScript>().MsgBox(3010);
                return;
            }
            else if (r.gameObject.TryGetComponent(out TileScript tileScript))
            {
                // we have found the tile being dragged
                tileCopy = Instantiate(r.gameObject);
                // Parenting under the object tagged TempUI lets the copy move over any window; it
                // is then resized to 300 by 32, set to half alpha and masked.
                tileCopy.transform.SetParent(GameObject.FindWithTag("TempUI").transform);  //so we can manipulate regardless of current window
                tileCopy.GetComponent<RectTransform>().sizeDelta = new Vector2(300, 32);
                tileCopy.GetComponentInChildren<Image>().color = new Color(1, 1, 1, 0.5f);
                tileCopy.AddComponent<RectMask2D>(); // Mask out region outside of UI
                
                // Records the tile's itemID as the dragged inventory ID; it is not cleared when
                // the drag ends.
                inventoryID = tileScript.itemID;
                myItem = r.gameObject;
                break;
            }
        }
    }
    void IDraggableInventory.OnDragTile()
    {
        if (myItem == null)
            return;
        tileCopy.transform.position = Input.mousePosition;  //move the copy each frame
    }
    void IDraggableInventory.OnEndDragTile()
    {
        Destroy(tileCopy);
        myItem = null;
    }
    #endregion

    #region context menu

    public void OnRightClick(PointerEventData ped)
    {
        if (ped.button != PointerEventData.InputButton.Right)
            return;

        BaseContextMenu.Instance.contextActions.Clear(); // Empty the list

        List<RaycastResult> results = new();
        EventSystem.current.RaycastAll(ped, results);

        foreach (var r in results)
        {
            if (r.gameObject == null)
            {
                //error case, we hit empty space
                FindObjectOfType<UiHandlerScript>().MsgBox(3011);
                break;
            }
            else if (r.gameObject.TryGetComponent(out TileScript tileScript))
            {
                // A fully transparent tile background marks an unequipped item. Both labels use
                // Equip, so the same request is sent either way.
                if (tileScript.backgroundImage.color.a == 0) //means not equipped - can equip.
                    BaseContextMenu.Instance.AddContextAction(new ContextAction("", "Equip", Equip, tileScript.itemID.ToString()));
                else
                    BaseContextMenu.Instance.AddContextAction(new ContextAction("", "Unequip", Equip, tileScript.itemID.ToString()));
                BaseContextMenu.Instance.AddContextAction(new ContextAction("", "Description", Description, tileScript.itemID.ToString()));
                BaseContextMenu.Instance.AddContextAction(new ContextAction("", "Discard", Discard, tileScript.itemID.ToString()));

                break;
            }
        }
        // Close is added whether or not a tile was hit, so the menu always shows at least this
        // action.
        BaseContextMenu.Instance.AddContextAction(new ContextAction("", "Close", CloseInv, ""));
        BaseContextMenu.Instance.ShowContextMenu(ped);
    }

    private void Equip(string param)
    {
        // The parameter came from itemID.ToString(), so the conversion gives back the tile's
        // itemID.
        uHandlerScript.connMan.check.UserRequestEquipItem(Convert.ToInt32(param));
    }

    private void Discard(string param)
    {
    }

    private void Description(string param)
    {
    }

    private void CloseInv(string param)
    {
        //close the menu
        ToggleInventory();
    }
    #endregion
}
