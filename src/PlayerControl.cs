using System.Collections;
using FishNet.Connection;
using FishNet.Object;
using UnityEngine;
using GlobalData;

/// <summary>
/// Local player's input and camera. Key presses go to the server through connectionManager.check
/// and are mirrored on the local ship, and the camera follows that ship.
/// </summary>
public class PlayerControl : ControllerParent
{
    public int test = 0;
    public PlayerState playerState = PlayerState.Login;

    private Vector3 velocity = Vector3.zero;
    public float smoothTime = 1f;
    public Camera cam;
    public StarShipObject PlayerShip;
    Vector2 currentLocation;
    float currentRotation;
    public ConnectionManager connectionManager;
    public ObjectParent targetedObject;

    private void Start()
    {
        StartStuff();
    }

    private void StartStuff()
    {
        
        StartCoroutine(UpdatePlayerPosition()); // only the client updates the player position. Server updates VS. However GameState will get Server truth.
        // A click on any ObjectParent, anywhere in the scene, retargets this player.
        ObjectParent.onClicked.AddListener(SetTarget);
    }

    private void OnDestroy()
    {
        ObjectParent.onClicked.RemoveListener(SetTarget);
    }

    [SerializeField] private float zoomSpeed = 1.5f;
    [SerializeField] private float minZoom = 2.5f;
    [SerializeField] private float maxZoom = 8f;

    public void SetPlayerState(PlayerState playerState)
    {
        this.playerState = playerState;
    }
    public PlayerState GetPlayerState()
    {
        return this.playerState;
    }

    /// <summary>
    /// Every 500 ms, sends the currentLocation and currentRotation cached by Movement, so the
    /// server hears of the ship up to half a second late. Nothing is sent while PlayerShip is null.
    /// </summary>
    private IEnumerator UpdatePlayerPosition()
    {
        while (true)
        {
            //a jittery solution to position updates. Problems arise from networking
            yield return new WaitForSeconds(.5f);
            //if player ship is null (scene likely not loaded yet) dont update position
            if (PlayerShip == null)
            {
                continue; 
            }
            else
            {
                //sends the player position to the server
                connectionManager.check.UpdatePosition(currentLocation, currentRotation, PlayerShip.GetVelocity());
            }
        }
    }

    private void Update()
    {
        // A frame with no camera only looks up Camera.main and skips everything else, so zoom and
        // follow start one frame later.
        if(cam == null)
        {
            cam = Camera.main;
            return;
        }
        // Check if the Player GameObject is null
        if (PlayerShip == null)
        {
            // Return early if the Player GameObject is not spawned
            return;
        }

        // Only OpenSpace reads flight keys, and Docked only handles Return. UIButtons, zoom and
        // follow still run in every state once a ship exists; UIButtons runs first, while the
        // state is still the one this frame began in.
        UIButtons();

        switch(playerState)
        {
            case PlayerState.Login:
            break;
            case PlayerState.OpenSpace:
            Movement();
            break;
            case PlayerState.Docked:
            DockedUpdate();
            break;
            case PlayerState.Options:
            break;
            case PlayerState.ChatBox:
            break;
        }
        

        // Update the offset value with scroll wheel input
        float scrollInput = Input.GetAxis("Mouse ScrollWheel");
        // Scrolling up gives positive input, which shrinks the orthographic size and zooms in.
        // Example: size 5, input 0.1 and speed 1.5 give 5 - 0.15 = 4.85, kept within 2.5–8.
        float zoom = scrollInput * zoomSpeed;

        // Clamp the offset value within the configured range
        float ortho = Mathf.Clamp(cam.orthographicSize - zoom, minZoom, maxZoom);

        // Apply the updated offset value to the orthographic size
        cam.orthographicSize = ortho;

        Vector3 targetPos = new Vector3(PlayerShip.transform.position.x, PlayerShip.transform.position.y, cam.transform.position.z);
        // Within 10 units the camera eases toward the ship. A larger gap snaps it straight there,
        // so a big position change doesn't sweep the view across the scene.
        if(Vector3.Distance(targetPos, cam.transform.position) < 10)
            cam.transform.position = Vector3.SmoothDamp(cam.transform.position, targetPos, ref velocity, smoothTime);
        else
            cam.transform.position = targetPos;
    }
    
    private void UIButtons() // separate handling
    {
        // Letter hotkeys are ignored while typing, so chat text doesn't toggle panels. Return is
        // handled either way: it sends the message while typing and opens chat otherwise; while
        // docked, DockedUpdate handles it.
        if(!connectionManager.uiHandlerScript.chatBox.isTyping)
        {
            if (Input.GetKeyDown(KeyCode.O))
            {
                Key_O();
            }
            if (Input.GetKeyDown(KeyCode.P))
            {
                Key_P();
            }
            if (Input.GetKeyDown(KeyCode.I))
            {
                InventoryToggle();
            }
            if (Input.GetKeyDown(KeyCode.M))
            {
                Key_M();
            }
        }   
        if(Input.GetKeyDown(KeyCode.Return) && playerState != PlayerState.Docked)
        {
            if(connectionManager.uiHandlerScript.chatBox.isTyping)
                connectionManager.uiHandlerScript.chatBox.OnInputFieldEndEdit(connectionManager.uiHandlerScript.chatBox.chatInputField.text);
            else
                connectionManager.uiHandlerScript.chatBox.ToggleTyping();
            return;
        }
    }

    private void FixedUpdate()
    {
        if (PlayerShip == null)
        {
            return;
        }
    }

    //movement tracker.
    public void Movement()
    {
        if (PlayerShip == null)
            return;

        // Key inputs
        if (Input.GetKeyDown(KeyCode.W)) Key_W(true); else if (Input.GetKeyUp(KeyCode.W)) Key_W(false);
        if (Input.GetKeyDown(KeyCode.S)) Key_S(true); else if (Input.GetKeyUp(KeyCode.S)) Key_S(false);
        if (Input.GetKeyDown(KeyCode.A)) Key_A(true); else if (Input.GetKeyUp(KeyCode.A)) Key_A(false);
        if (Input.GetKeyDown(KeyCode.D)) Key_D(true); else if (Input.GetKeyUp(KeyCode.D)) Key_D(false);
        if (Input.GetKeyDown(KeyCode.Space)) Key_Space(true); else if (Input.GetKeyUp(KeyCode.Space)) Key_Space(false);
        if (Input.GetKeyDown(KeyCode.F)) RPC_F();
        if (Input.GetKeyDown(KeyCode.R)) RPC_R();

        // Update the ship's position and rotation variables
        currentLocation = PlayerShip.transform.position;
        currentRotation = PlayerShip.transform.rotation.eulerAngles.z;
    }
    /// <summary>
    /// The target must carry an ObjectParent. The server gets whether the object is static plus its
    /// ID, then the scanner aims at it. A null target shows message 8002 and a target without
    /// ObjectParent shows 8001, both in a 300×150 box.
    /// </summary>
    public void SetTarget(GameObject target, ObjectParent objParent)
    {
        if(target != null)
        {
            if (target.TryGetComponent<ObjectParent>(out targetedObject))
            {
                connectionManager.check.UserTargetObject(GlobalData.GlobalVariables.IsStaticObject(objParent.objectType), objParent.ObjectID);
                connectionManager.uiHandlerScript.scannerController.SetTarget(target);
                targetedObject = target.GetComponent<ObjectParent>();
            }
            else
            {
                connectionManager.uiHandlerScript.MsgBox(8001, 300, 150);
            }
        }
        else
        {
            connectionManager.uiHandlerScript.MsgBox(8002, 300, 150);
        }
    }

    private void DockedUpdate()
    {
        if(Input.GetKeyDown(KeyCode.Return))
        {
            connectionManager.uiHandlerScript.chatBox.ToggleTyping();
        }
    }

    // Handle Inventory input and hide it from the player
    private void InventoryToggle()
    {
        connectionManager.uiHandlerScript.inventoryUIHandler.ToggleInventory();
    }

    //methods are written confusingly, here is a cheat sheet.

    //W = accel
    //S - brake
    //A = Turn left
    //D = Turn right
    //Space = weapon
    //O = Scanner
    //P = Radar


    //send key code to the server, then call ship methods.

    //user method
    private void Key_W(bool down)
    {
        // Each key goes to the server and is also applied to the local ship at once, so flight
        // responds without waiting for the server.
        connectionManager.check.UserKeyToServer(KeyCode.W, down);
        PlayerShip.IsAccel(down);
    }
    //user method
    private void Key_S(bool down)
    {
        connectionManager.check.UserKeyToServer(KeyCode.S, down);
        PlayerShip.IsBrake(down);
    }
    //user method
    private void Key_A(bool down)
    {
        connectionManager.check.UserKeyToServer(KeyCode.A, down);
        PlayerShip.IsLeft(down);
    }
    //user method
    private void Key_D(bool down)
    {
        connectionManager.check.UserKeyToServer(KeyCode.D, down);
        // Turning right is done as the negative of IsLeft on the ship.
        PlayerShip.IsNegativeLeft(down);
    }
    //user method
    private void Key_Space(bool down)
    {
        // Space only reaches the server; nothing changes on the local ship here.
        connectionManager.check.UserKeyToServer(KeyCode.Space, down);
    }
    private void Key_O()
    {
        connectionManager.uiHandlerScript.ToggleScanner();
    }
    private void Key_P()
    {
        connectionManager.uiHandlerScript.ToggleRadar();
    }
    private void Key_M()
    {
        connectionManager.uiHandlerScript.ToggleMap();
    }
    public void RPC_F()
    {
        // F only requests a system change near a wormhole, and R only requests docking near a
        // station. Elsewhere the key does nothing.
        if (connectionManager.check.systemGenerator.NearWormhole(PlayerShip.transform.position))
        {
            connectionManager.check.UserRequestToSystem();
        }
        return;
    }

    private void RPC_R()
    {
        if (connectionManager.check.systemGenerator.NearStation(PlayerShip.transform.position))
        {
            connectionManager.check.UserRequestToDock();
        }
        return;
    }

    /// <summary>
    /// While unfocused, key-up events are missed, so held keys are released locally and on the
    /// server.
    /// </summary>
    private void OnApplicationFocus(bool hasFocus)
    {
        if(!hasFocus)
        {
            if(PlayerShip != null)
            {
                UserClearKeys();
            }
        }
    }

    /// <summary>
    /// The server-side clear is sent even when no ship exists.
    /// </summary>
    public void UserClearKeys()
    {
        // Set each key to be false since no device now has focus.
        PlayerShip?.IsAccel(false);
        PlayerShip?.IsBrake(false);
        PlayerShip?.IsLeft(false);
        PlayerShip?.IsNegativeLeft(false);
        connectionManager.check.UserClearKeys();
    }
    
}
