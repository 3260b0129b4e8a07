/*
 * Acts as the client end of the login and game session link over FishNet: methods marked ServerRpc
 * are called on the client to send requests to the server, while TargetRpc and ObserversRpc
 * methods run on the client when the server calls them. Start must run first, because it finds the
 * ConnectionManager and SystemGenerator by tag and registers this component on the connection
 * manager. Nearly every handler reaches the UI, player control or the system generator through
 * those two fields. Incoming data mostly arrives as byte arrays that GlobalVariables.ToObjectInfo
 * turns into packet objects before they are handed on. The flow runs from login through character
 * choice to system, ship and inventory data, then docking, input, positions and chat.
 */
using FishNet.Connection;
using FishNet.Managing;
using FishNet.Object;
using GlobalData;
using Newtonsoft.Json;
using static NebulaGrid;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public class LoginCheck : NetworkBehaviour
{
    /// <summary>
    /// Set in Start; every handler that touches the UI or player control goes through this
    /// reference, so none of them can run before Start.
    /// </summary>
    public ConnectionManager connMan;
    public SystemGenerator systemGenerator;
    void Start()
    {
        // Requires objects tagged ConnectionManager and SystemEditor in the scene; if either is
        // missing, the lookup returns null and GetComponent throws.
        connMan = GameObject.FindGameObjectWithTag("ConnectionManager").GetComponent<ConnectionManager>();
        // Registers this component on the connection manager so that manager can reach it.
        connMan.check = this;
        systemGenerator = GameObject.FindGameObjectWithTag("SystemEditor").GetComponent<SystemGenerator>();
    }

    public void OnLoginButtonClicked()
    {
        LoginMenu lM = connMan.uiHandlerScript.loginMenu;
        string email = ValidateEmail(lM.UsernameInputField.text[..^1]);
        string password = lM.PasswordInputField.text;
        if (email != null)
        {
            // Shows a waiting message until RespondToClient replaces it with the server's verdict.
            connMan.uiHandlerScript.loginMenu.infoPanelText.text = "Logging in...";
            //Run login -- DB -- Server Sided.
            SendDataToServer(new LoginRequest(email, password));

        }
        else //-- Wrong format, without DB to verify which is correct or not
        {
            connMan.UpdateUI("Invalid Email"); //<-- Warning UI
        }
    }

    public string ValidateEmail(string email)
    {
        string pattern = @"^[a-zA-Z0-9._%+-]+@[a-zA-Z0-9.-]+\.[a-zA-Z]{2,}$";
        if (Regex.IsMatch(email, pattern))
        {
            // Returns the same string on a match and null otherwise, so callers test for null
            // instead of a bool.
            return email;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Runs on the targeted client and immediately calls ServerPing, so the client answers the
    /// server with its own connection.
    /// </summary>
    [TargetRpc]
    void ClientPing(NetworkConnection conn) { ServerPing(); } //-- once client connects, contact server.

    /// <summary>
    /// With RequireOwnership off, any client can call these server methods. FishNet fills the
    /// trailing conn parameter with the caller's connection on the server, so clients leave it
    /// null.
    /// </summary>
    [ServerRpc(RequireOwnership = false)]
    void ServerPing(NetworkConnection conn = null) { }

    [ServerRpc(RequireOwnership = false)]
    void SendDataToServer(LoginRequest loginRequest, NetworkConnection conn = null)
    {
    }

    [ServerRpc(RequireOwnership = false)]
    public void RequestNewCharacter(string name, int affinity, NetworkConnection conn = null)
    {
    }

    [TargetRpc]
    public void RespondToClient(NetworkConnection conn, int state)
    {
        // The server sends the result as a plain int, which is cast to LoginStates here.
        LoginStates loginState = (LoginStates)state;
        // Any value with no named case, including numbers outside the enum, falls to
        // ContactAdministrator. That path both opens message box 1001 and returns the text shown
        // by UpdateUI.
        string str = loginState switch
        {
            LoginStates.Accepted => "Login approved",
            LoginStates.InvalidInfo => "Invalid credentials",
            LoginStates.Suspended => "Account is temporarily suspended",
            LoginStates.PermaBan => "Account is permanently banned.",
            _ => ContactAdministrator(),
        };

        connMan.UpdateUI(str);
    }

    string ContactAdministrator()
    {
        // Opens the message box as a side effect while the switch is still choosing its string.
        connMan.uiHandlerScript.MsgBox(1001);
        return "Please contact an administrator or email support@studio.example. Error code: 1001";
    }

    [TargetRpc]
    public void GiveClientCharacterOptions(NetworkConnection conn, byte[] byteArray)
    {
        // The byte array is turned into a LoginCharactersPacket and handed whole to the character
        // selection screen.
        LoginCharactersPacket packet = GlobalVariables.ToObjectInfo<LoginCharactersPacket>(byteArray);
        //Display characters.
        connMan.uiHandlerScript.characterSelectionScript.SetCharacterSelectionScreenInfo(packet);

    }
    [TargetRpc]
    public void InvalidUsername(NetworkConnection conn, int error)
    {
        //Display character creation screen.
        connMan.uiHandlerScript.characterSelectionScript.CharacterCreationWindow();
        // The server's error int picks the message: 0 is length, 1 is content, 2 is a taken name
        // and 3 is bad characters. Any other value gets error code 1002.
        string message = error switch
        {
            0 => "Must be between 3 and 16 characters",
            1 => "Inappropriate username detected",
            2 => "Username already in use",
            3 => "Use only alphabet, numerical, or [',-.] characters",
            _ => "Please contact an administrator or email support@studio.example. Error code: 1002",
        };
        connMan.uiHandlerScript.characterSelectionScript.TextPanel.text = message;
    }

    [TargetRpc]
    public void SendCharacterInfo(NetworkConnection conn, byte[] byteArray)
    {
        //Personal Profile
        //Character with Data (Completely Interactable)
        CharacterPacket packet = GlobalVariables.ToObjectInfo<CharacterPacket>(byteArray);

        //Converts from a string to Dictionary<SkillTypes, int>
        Dictionary<SkillTypes, int> skills = new Dictionary<SkillTypes, int>();
        // The dictionary read from the JSON text is copied entry by entry into skills; a repeated
        // key makes Add throw.
        var parsedSkills = JsonConvert.DeserializeObject<Dictionary<SkillTypes, int>>(packet.skills);
        foreach (var keyValuePair in parsedSkills)
        {
            skills.Add(keyValuePair.Key, keyValuePair.Value);
        }

        // The packet's affinity int is cast straight to Affiliation; the skills come from the
        // dictionary built above.
        CharacterScript script = new CharacterScript(packet.name, skills, packet.experience, (Affiliation)packet.affinity);

        // Hands control to a player controller built around this character.
        connMan.playerControl.SetupController(ControllerType.PlayerController, script);

    }

    [ServerRpc(RequireOwnership = false)]
    public void RequestCharacterFromServer(int index, NetworkConnection conn = null)
    {
    }

    [ServerRpc(RequireOwnership = false)]
    public void UserTargetObject(bool staticObj, int objID, NetworkConnection conn = null)
    {
    }

    
    [TargetRpc]
    public void SendUserSystemInfo(NetworkConnection conn, byte[] byteArray, DateTime serverTime)
    {
        // The server start time is set before the system is built from the packet, so the build
        // has it available.
        systemGenerator.ServerStartTime = serverTime;
        systemGenerator.CreateSolarSystemFromDataPacket(GlobalVariables.ToObjectInfo<SystemDataPacket>(byteArray));
    }
    [TargetRpc]
    public void SendUserSystemNebula(NetworkConnection conn, byte[] byteArray)
    {
        connMan.nebula.SetProperties(GlobalVariables.ToObjectInfo<NebulaProperties>(byteArray));
    }
    [ServerRpc(RequireOwnership = false)]
    public void UserPingServerFor(DateTime clientTime, NetworkConnection conn = null)
    {
    }
    [TargetRpc]
    public void SendUserServerTime(NetworkConnection conn, DateTime serverTime, double delay)
    {
        // Echoes the server time back to the server, then advances the local system by that time
        // plus the reported delay.
        UserPingToServer(serverTime);
        systemGenerator.UpdateSystemWithTime(serverTime, delay);
    }

    [ServerRpc(RequireOwnership = false)]
    public void UserPingToServer(DateTime serverTime, NetworkConnection conn = null) { }

    [TargetRpc]
    public void SendUserSystemObject(NetworkConnection conn, byte[] byteArray, ObjectTypes objType)
    {
        systemGenerator.EnqueueObject(objType, byteArray);
    }
    [TargetRpc]
    public void SendUserSystemObjects(NetworkConnection conn, byte[] byteArrays, ObjectTypes[] objTypes)
    {
        // One byte array holds several objects, which ToObjectInfoSpecial splits into a list.
        // objTypes must have at least as many entries as the list, since both are read at index i;
        // for example, three objects need three types in the same order.
        List<byte[]> list = GlobalVariables.ToObjectInfoSpecial(byteArrays);
        for (int i = 0; i < list.Count; i++)
            systemGenerator.EnqueueObject(objTypes[i], list[i]);
    }
    [TargetRpc]
    public void UpdateUserSystemObject(NetworkConnection conn, byte[] byteArray, ObjectTypes objType)
    {
        systemGenerator.UpdateObject(objType, byteArray);
    }

    [TargetRpc]
    public void SendUserSystemDischargeObject(NetworkConnection conn, byte[] byteArray, DischargeType objType)
    {
        systemGenerator.EnqueueDischarge(objType, byteArray);
    }

    [TargetRpc]
    public void RemoveUserSystemStaticObject(NetworkConnection conn, int objID)
    {
        systemGenerator.RemoveStaticObjectFromSystem(objID);
    }

    [TargetRpc]
    public void RemoveUserSystemDynamicObject(NetworkConnection conn, int objID)
    {
        systemGenerator.RemoveDynamicObjectFromSystem(objID);
    }

    [TargetRpc]
    public void RemoveUserSystemDischargeObject(NetworkConnection conn, int id)
    {
        systemGenerator.RemoveDischargeObjectFromSystem(id);
    }


    [TargetRpc]
    public void SendPlayerShipToUser(NetworkConnection conn, byte[] byteArray)
    {
        // The new ship is created and shown before any old ship is destroyed. Only after that does
        // the controller field point at it, so swapping ships replaces the old object.
        StarShipObject shipObject = systemGenerator.CreateUserShip(byteArray);
        shipObject.gameObject.SetActive(true);
        if (connMan.playerControl.PlayerShip != null) //Remove ship if one currently exists (useful for ship-swaps, or equipment distribution)
            GameObject.Destroy(connMan.playerControl.PlayerShip.gameObject);
        connMan.playerControl.PlayerShip = shipObject;
        shipObject.Controller = connMan.playerControl;
        // Open-space state, the chat box and the radar target all follow the ship assignment and
        // depend on PlayerShip being set.
        connMan.playerControl.SetPlayerState(PlayerState.OpenSpace);

        connMan.uiHandlerScript.chatBox.gameObject.SetActive(true);

        connMan.uiHandlerScript.radarController.SetPlayer(shipObject.gameObject);
    }

    [TargetRpc]
    public void SendPlayerInventoryToUser(NetworkConnection conn, byte[] byteArray)
    {
        InventoryPacket packet = GlobalVariables.ToObjectInfo<InventoryPacket>(byteArray);
        connMan.uiHandlerScript.inventoryUIHandler.FullInventoryFill(packet);

    }

    [TargetRpc]
    public void UpdateObjectInfo(NetworkConnection conn, byte[] byteArray)
    {
        systemGenerator.UpdateObjectInfo(GlobalVariables.ToObjectInfo<DynamicObjectDataPacket>(byteArray));
    }

    [TargetRpc]
    public void UpdateDynamicObjectInfo(NetworkConnection conn, byte[] byteArray)
    {
        systemGenerator.UpdateDynamicObjectInfo(GlobalVariables.ToObjectInfo<DynamicObjectDataPacket>(byteArray));
    }
    [TargetRpc]
    public void UpdateShipObjectAction(NetworkConnection conn, int shipID, ShipActionType shipActionType, bool toggle)
    {
        systemGenerator.UpdateShipObjectAction(shipID, shipActionType, toggle);
    }

    [TargetRpc]
    public void SendPlayerDockInformation(NetworkConnection conn, byte[] byteArray)
    {
        StationInfoPacket infoPacket = GlobalVariables.ToObjectInfo<StationInfoPacket>(byteArray);
        connMan.uiHandlerScript.PlayerDockedInStation(infoPacket);
        // Needs a ship from SendPlayerShipToUser, since it is hidden here and reused on undock.
        connMan.playerControl.PlayerShip.gameObject.SetActive(false);
        connMan.playerControl.SetPlayerState(PlayerState.Docked);
        // Puts the hidden ship at the station position from the packet, with zero velocity, so it
        // appears there at rest when undocking.
        connMan.playerControl.PlayerShip.SetLocationZeroVelocity(infoPacket.position);
    }

    [TargetRpc]
    public void SendPlayerUndock(NetworkConnection conn)
    {
        connMan.uiHandlerScript.PlayerUndock();
        // Reshows the same ship that docking hid and returns to open-space state.
        connMan.playerControl.PlayerShip.gameObject.SetActive(true);
        connMan.playerControl.SetPlayerState(PlayerState.OpenSpace);
        // Clears held keys on undock.
        connMan.playerControl.UserClearKeys();
    }

    [TargetRpc]
    void ServerRespondUserEquip(NetworkConnection conn, int invId, bool equipped)
    {
        // The server's answer sets the item with this inventory id as equipped or unequipped in
        // the inventory UI.
        connMan.uiHandlerScript.inventoryUIHandler.EquipItem(invId, equipped);
    }

    [ServerRpc(RequireOwnership = false)]
    public void UserKeyToServer(KeyCode keyCode, bool toggle, NetworkConnection conn = null)
    {
    }

    [ServerRpc(RequireOwnership = false)]
    public void UserClearKeys(NetworkConnection conn = null)
    {
    }
    [ServerRpc(RequireOwnership = false)]
    public void UpdatePosition(Vector2 position, float rotation, Vector2 vel, NetworkConnection conn = null)
    {
    }

    [ServerRpc(RequireOwnership = false)]
    public void UserRequestToSystem(NetworkConnection conn = null)
    {
    }
    
    [ServerRpc(RequireOwnership = false)]
    public void UserRequestToDock(NetworkConnection conn = null)
    {
    }

    [ServerRpc(RequireOwnership = false)]
    public void UserRequestToUnDock(NetworkConnection conn = null)
    {
    }

    [ServerRpc(RequireOwnership = false)]
    public void UserRequestEquipItem(int invId, NetworkConnection conn = null)
    {
    }


    [ServerRpc(RequireOwnership = false)] //Client -> Server
    public void ClientToServerMessage(string message, ChatChannel chatChannel, NetworkConnection conn = null)
    {
    }

    /// <summary>
    /// Called on the server, this runs on every observing client. The channel enum is passed to the
    /// chat box as an int.
    /// </summary>
    [ObserversRpc] //Server -> all Clients.
    public void ServerToClientsMessage(string message, ChatChannel chatChannel)
    {
        connMan.uiHandlerScript.chatBox.ReceiveMessage(message, (int)chatChannel);
    }

    //Script-Only Methods
    [ServerRpc(RequireOwnership = false)]
    public void ClientToClientMessage(string message, int uID, NetworkConnection conn = null)
    {
    }

    [TargetRpc]
    public void ClientTargetMessage(NetworkConnection conn, string message, int channelID)
    {
        // Unlike ServerToClientsMessage, this reaches only the client of conn and already carries
        // the channel as an int.
        connMan.uiHandlerScript.chatBox.ReceiveMessage(message, channelID);
    }



    [TargetRpc] //Server -> Client Message
    public void ClientErrorMessage(NetworkConnection conn, int errorCode)
    {
        // The server's error code is passed unchanged to the message box.
        connMan.uiHandlerScript.MsgBox(errorCode); //ErrorCode
    }
}
