// Stand-in for FishNet (networking library): this client's TCP connection to the server.
// Incoming [TargetRpc]/[ObserversRpc] calls and the state events run on the engine's main thread.
using System;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using FishNet.Connection;
using FishNet.Object;
using FishNet.Transporting;
using UnityEngine;

namespace FishNet.Managing.Client
{
    public class ClientManager
    {
        private readonly object stateLock = new object();
        private volatile NetworkConnection connection;
        private Thread receiver;

        internal ClientManager() { }

        /// <summary>The port StartConnection(address) dials.</summary>
        public ushort Port { get; set; } = 7770;

        /// <summary>True while connected.</summary>
        public bool Started => connection != null;

        public event Action<ClientConnectionStateArgs> OnClientConnectionState;

        public bool StartConnection(string address) => StartConnection(address, Port);

        /// <summary>Connects to a loopback address; any other address is refused. A connection already open is stopped first.</summary>
        public bool StartConnection(string address, ushort port)
        {
            StopConnection();
            RpcFrame.Initialize();
            Raise(LocalConnectionState.Starting);
            IPAddress ip = address == "localhost" ? IPAddress.Loopback : IPAddress.TryParse(address ?? "", out IPAddress parsed) ? parsed : null;
            // This stub refuses any address that is not loopback, logging an error and reporting
            // Stopped; FishNet passes any address to its transport.
            if (ip == null || !IPAddress.IsLoopback(ip))
            {
                Debug.LogError($"Not connecting to {address}: only loopback addresses are used.");
                Raise(LocalConnectionState.Stopped);
                return false;
            }
            TcpClient tcp = new TcpClient(ip.AddressFamily);
            try
            {
                // Connecting blocks here until the server accepts or refuses, whereas FishNet's
                // StartConnection returns at once and reports Started later.
                tcp.Connect(ip, port);
            }
            catch (SocketException e)
            {
                tcp.Dispose();
                Debug.Log($"Connection to {address}:{port} failed: {e.Message}");
                Raise(LocalConnectionState.Stopped);
                return false;
            }
            NetworkConnection opened = new NetworkConnection(-1, tcp);
            lock (stateLock)
            {
                connection = opened;
                receiver = new Thread(Receive) { IsBackground = true, Name = "FishNet client" };
            }
            Raise(LocalConnectionState.Started);
            receiver.Start(opened);
            return true;
        }

        /// <summary>Closes the connection; the Stopped event follows.</summary>
        public bool StopConnection()
        {
            NetworkConnection closing;
            Thread reading;
            lock (stateLock)
            {
                closing = connection;
                reading = receiver;
                connection = null;
                receiver = null;
            }
            if (closing == null)
                return false;
            Raise(LocalConnectionState.Stopping);
            closing.Close();
            if (reading != Thread.CurrentThread)
                reading.Join();
            return true;
        }

        /// <summary>Sends a ServerRpc payload; dropped when not connected.</summary>
        internal void Send(byte[] payload)
        {
            NetworkConnection open = connection;
            if (open == null || !open.Send(payload))
                Debug.LogError("Not connected: a call to the server was dropped.");
        }

        private void Receive(object state)
        {
            NetworkConnection open = (NetworkConnection)state;
            byte[] payload;
            while ((payload = open.Receive()) != null)
            {
                try
                {
                    (Type type, MethodInfo method, object[] args) = RpcFrame.Read(payload, typeof(TargetRpcAttribute), typeof(ObserversRpcAttribute));
                    Engine.RunOnMainThread(() => Deliver(type, method, RpcFrame.WithConnection(method, args, open)));
                }
                catch (Exception e)
                {
                    Debug.LogError($"Bad call from the server: {e.Message}");
                }
            }
            lock (stateLock)
            {
                if (connection == open)
                {
                    connection = null;
                    receiver = null;
                }
            }
            Raise(LocalConnectionState.Stopped);
        }

        private static void Deliver(Type type, MethodInfo method, object[] args)
        {
            // The call goes to the newest live behaviour of this type, not to a networked object
            // picked by id as in FishNet, so with two instances of one type only the last one made
            // receives it.
            NetworkBehaviour target = NetworkBehaviour.Find(type);
            if (target == null)
            {
                Debug.LogError($"No {type.Name} in the scene for {method.Name}.");
                return;
            }
            try
            {
                method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        private void Raise(LocalConnectionState state)
        {
            Engine.RunOnMainThread(() => OnClientConnectionState?.Invoke(new ClientConnectionStateArgs(state)));
        }
    }
}
