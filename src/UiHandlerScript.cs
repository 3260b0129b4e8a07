/*
 * Central switchboard for the client's menus. It holds references to the screens and UI scripts,
 * and switches between the login, options, character selection and station screens. It also
 * toggles the ship windows, builds error message boxes from the genericUI prefab and returns the
 * UI to the login state on disconnect. The login screen is hidden by disabling its Canvas rather
 * than its GameObject, so the methods that show it again re-enable the Canvas.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using FishNet;
using FishNet.Connection;
using FishNet.Managing;
using TMPro;

public class UiHandlerScript : MonoBehaviour
{
    [Header("Global")]
    public ConnectionManager connMan;       // Connection manager

    [Header("UI Menus")]
    public GameObject LoginScreen;                  // Login Screen
    public GameObject StationUI;                    // Station UI
    public GameObject CharacterSelection;           // Character Selection Screen
    public GameObject CharacterCreation;            // Character Creation screen
    public GameObject OptionsMenu;
    public GameObject Radar;                        // Radar
    public GameObject Scanner;                      // Scanner
    public GameObject EquipmentMenu;
    public GameObject InventoryWindow;              // Inventory - contains Equipment option - and 'Your items'
    public GameObject MapWindow;

    [Header("UI Scripts")]
    public RadarController radarController;
    public ScannerController scannerController;
    public StationUIScript stationUIScript;                     // StationUI
    public CharacterSelectionScript characterSelectionScript;   // Character Selection Screen
    public LoginMenu loginMenu;                                 // LoginScreen
    public UserOptions userOptions;
    public InventoryUIHandler inventoryUIHandler;               // Inventory Windows
    public ChatBox chatBox;

    public GalaxyMapController galaxyMapController;

    [Header("Misc")]
    public GameObject genericUI;



    /// <summary>
    /// Fills in the station details before enabling the menu, so it shows the new station's name
    /// when it appears.
    /// </summary>
    public void PlayerDockedInStation(GlobalData.StationInfoPacket stationInfoPacket)
    {
        stationUIScript.SetStationInfo(stationInfoPacket);      // Set station information
        StationUI.SetActive(true);                              // Enable menu
    }

    public void PlayerUndock()
    {
        // Leaves StationUI active itself; StationUIScript.Undock resets it to the local panel and
        // closes it through its ResizeableUI.
        stationUIScript.Undock();
    }

    public void DisableCharacterSelection()
    {
        CharacterSelection.SetActive(false);
    }

    public void EnableLoginScreen()
    {
        LoginScreen.GetComponent<Canvas>().enabled = true;
        StationUI.SetActive(false);
        CharacterSelection.SetActive(false);
        OptionsMenu.SetActive(false);

    }
    public void EnableOptionsMenu()
    {
        LoginScreen.GetComponent<Canvas>().enabled = false;
        StationUI.SetActive(false);
        CharacterSelection.SetActive(false);
        OptionsMenu.SetActive(true);
    }

    // Functions for toggling ship UIs

    public void ToggleScanner()
    {
        // Flips on activeInHierarchy, so while a parent is inactive every call sets the window
        // active.
        Scanner.SetActive(!Scanner.activeInHierarchy);
    }

    public void ToggleRadar()
    {
        Radar.SetActive(!Radar.activeInHierarchy);
    }

    public void ToggleMap()
    {
        MapWindow.SetActive(!MapWindow.activeInHierarchy);
    }




    /* --------------- UI Generation ---------------- */

    public GameObject MsgBox(int errorCode, int width = 300, int height = 150)
    {
        string body = "An error has occured. Please contact an administrator.";
        GameObject msgBox = Instantiate(genericUI);
        // genericUI must carry DraggableItem and MsgBox components, and the caller gets the new
        // instance. With errorCode 404 the title reads "Error: 404" and the body ends with "(Error
        // code: 404)".
        msgBox.GetComponent<DraggableItem>().draggableContainer.sizeDelta = new Vector2(width, height);
        msgBox.GetComponent<MsgBox>().title.text = "Error: " + errorCode;
        msgBox.GetComponent<MsgBox>().body.text = body + "\n(Error code: " + errorCode + ")";
        return msgBox;
    }



    /* ----------------UI Card functions-------------------*/

    public void OnDisconnectUI()       // This function is attached to the Connection managers disconnect event
    {
        // Unlike EnableLoginScreen, this also activates the LoginScreen GameObject, not only its
        // Canvas, and then closes the ship windows the player had open.
        LoginScreen.SetActive(true);
        LoginScreen.GetComponent<Canvas>().enabled = true;
        StationUI.SetActive(false);
        CharacterSelection.SetActive(false);
        OptionsMenu.SetActive(false);

        // Close any UI that the player had opened
        Radar.SetActive(false);
        Scanner.SetActive(false);
        EquipmentMenu.SetActive(false);
        InventoryWindow.SetActive(false);
    }
}
