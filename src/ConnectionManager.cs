using FishNet;
using FishNet.Transporting;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Holds the client's connection to the game server and the scene references the network code
/// reaches through it. LoginCheck registers itself as check in its Start.
/// </summary>
public class ConnectionManager : MonoBehaviour
{
    public LoginCheck check;
    public UiHandlerScript uiHandlerScript;
    public PlayerControl playerControl;
    public NebulaGrid nebula;

    [Header("Server")]
    public string serverAddress = "127.0.0.1";

    /// <summary>
    /// Raised when the client connection stops; the scene wires it to UiHandlerScript.OnDisconnectUI.
    /// </summary>
    public UnityEvent onDisconnect = new UnityEvent();

    void Start()
    {
        InstanceFinder.ClientManager.OnClientConnectionState += OnClientConnectionState;
        InitializeConnection(serverAddress);
    }

    void OnDestroy()
    {
        InstanceFinder.ClientManager.OnClientConnectionState -= OnClientConnectionState;
    }

    public void InitializeConnection(string IP)
    {
        serverAddress = IP;
        InstanceFinder.ClientManager.StartConnection(IP);
    }

    public void EndConnection()
    {
        InstanceFinder.ClientManager.StopConnection();
    }

    private void OnClientConnectionState(ClientConnectionStateArgs args)
    {
        if (args.ConnectionState == LocalConnectionState.Stopped)
            onDisconnect.Invoke();
    }

    // Shows the text in the login screen's info panel.
    public void UpdateUI(string text)
    {
        uiHandlerScript.loginMenu.infoPanelText.text = text;
    }

    public void OnLoginButtonClicked()
    {
        check.OnLoginButtonClicked();
    }
}
