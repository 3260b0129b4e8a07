using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using FishNet;
using UnityEngine;

/// <summary>
/// The game scene as the start builds it (client/Scenes), driven through the start's commands
/// (client/Commands), with the server stand-in started in this process on a free loopback port.
/// </summary>
sealed class Game : IDisposable
{
    public readonly GameServer.Server Server;
    public readonly ushort Port;

    public Game(bool withServer = true)
    {
        InstanceFinder.ClientManager.StopConnection();
        Engine.Reset();
        ObjectParent.onClicked.RemoveAllListeners();
        PlayerPrefs.Folder = Path.Combine(Path.GetTempPath(), "spacegame-tests-prefs");
        if (Directory.Exists(PlayerPrefs.Folder)) Directory.Delete(PlayerPrefs.Folder, true);
        if (withServer)
        {
            Server = new GameServer.Server(null, TextWriter.Null);
            Port = Server.Start(0);
        }
        else
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = (ushort)((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
        }
        Scenes.BuildGame("127.0.0.1", Port);
        Frames(3);
    }

    /// <summary>Applies a typed command at the start of the next frame and runs the frames it holds.</summary>
    public string Do(string command)
    {
        var result = Commands.Apply(command);
        Frames(Math.Max(1, result.HoldFrames));
        Assert(!result.Output.StartsWith("error:"), command + " -> " + result.Output);
        return result.Output;
    }

    public void Frames(int n)
    {
        for (int i = 0; i < n; i++) Commands.Frame();
    }

    /// <summary>Runs frames until the condition holds, giving the network time; false after the given real seconds.</summary>
    public bool Until(Func<bool> condition, double seconds = 10) => TestKit.RunUntil(condition, seconds, Commands.Frame);

    public string Show() => Commands.Show();
    public bool Shows(string text) => Show().Contains(text);
    public string Text(string path) => Get(path, "TextMeshProUGUI.text");
    public string Get(string path, string member) => Commands.Apply($"get {path} {member}").Output;
    public GameObject Object(string path) => Engine.FindPath(path);
    public T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    public void LogIn(string email = "test@test.test", string password = "test.test")
    {
        Do("type LoginScreen/Panel/Username " + email);
        Do("type LoginScreen/Panel/Password " + password);
        Do("click LoginScreen/Panel/Login");
        Assert(Until(() => Text("LoginScreen/Panel/InfoPanel/Text") != "Logging in..."), "no answer to the login");
    }

    /// <summary>Logs in, boards the character in the slot and waits until its ship flies in its system.</summary>
    public PlayerControl Board(int slot = 1, string email = "test@test.test", string password = "test.test")
    {
        LogIn(email, password);
        Assert(Until(() => Object("CharacterSelection/Selection").activeInHierarchy), "no character selection");
        Do($"click CharacterSelection/Selection/Slot{slot}");
        Do("click CharacterSelection/Selection/Board");
        var player = Find<PlayerControl>();
        Assert(Until(() => player.PlayerShip != null && player.GetPlayerState() == PlayerState.OpenSpace), "the ship did not arrive");
        Frames(10);
        return player;
    }

    static void Assert(bool condition, string message)
    {
        if (!condition) throw new Xunit.Sdk.XunitException(message);
    }

    public void Dispose()
    {
        InstanceFinder.ClientManager.StopConnection();
        Server?.Stop();
        Engine.Reset();
    }
}
