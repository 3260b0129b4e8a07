// Stand-in for FishNet (networking library): the server end, used by the game's server stand-in
// (stubs/GameServer), which references src/ so the behaviour types (LoginCheck) are loadable.
//
//   ServerManager server = new ServerManager();          // or InstanceFinder.ServerManager
//   server.OnClientConnected += conn => ...;
//   server.OnClientDisconnected += conn => ...;
//   server.OnServerRpc += (conn, behaviourType, method, args) => ...;
//       // e.g. (conn, "LoginCheck", "RequestNewCharacter", { "Ann", 1 }): the [ServerRpc]'s arguments
//       // without its NetworkConnection parameter; conn is the caller.
//   server.StartConnection(7770);                        // on 127.0.0.1; 0 picks a free port, then read server.Port;
//                                                        // false if already started, throws SocketException if the port is taken
//   server.SendTargetRpc(conn, "LoginCheck", "RespondToClient", 0);       // arguments without the leading conn
//   server.SendObserversRpc("LoginCheck", "ServerToClientsMessage", "Ann: hi", ChatChannel.Global);
//   server.StopConnection();                             // closes every client; they see the disconnect
//
// The events run on server threads, never two at once, each connection's in the order sent.
// Arguments for the Send methods are converted to the method's parameter types where they differ
// (an int for an enum parameter, an int for a double).
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using FishNet.Connection;
using FishNet.Object;
using FishNet.Transporting;
using UnityEngine;

namespace FishNet.Managing.Server
{
    public class ServerManager
    {
        private readonly object eventLock = new object();
        private readonly List<NetworkConnection> clients = new List<NetworkConnection>();
        private TcpListener listener;
        private int nextClientId;

        public event Action<NetworkConnection> OnClientConnected;
        public event Action<NetworkConnection> OnClientDisconnected;
        public event Action<NetworkConnection, string, string, object[]> OnServerRpc;

        /// <summary>The port listened on, once started.</summary>
        public ushort Port { get; private set; }

        public bool Started => listener != null;

        public bool StartConnection(ushort port)
        {
            RpcFrame.Initialize();
            TcpListener opened = new TcpListener(IPAddress.Loopback, port);
            lock (clients)
            {
                if (listener != null)
                    return false;
                opened.Start();
                listener = opened;
                Port = (ushort)((IPEndPoint)opened.LocalEndpoint).Port;
            }
            new Thread(Accept) { IsBackground = true, Name = "FishNet server" }.Start(opened);
            return true;
        }

        public bool StopConnection()
        {
            NetworkConnection[] open;
            lock (clients)
            {
                if (listener == null)
                    return false;
                listener.Stop();
                listener = null;
                open = clients.ToArray();
            }
            foreach (NetworkConnection conn in open)
                conn.Close();
            return true;
        }

        public void SendTargetRpc(NetworkConnection conn, string behaviourType, string method, params object[] args)
        {
            conn.Send(RpcFrame.Write(behaviourType, method, typeof(TargetRpcAttribute), args));
        }

        /// <summary>To every connected client.</summary>
        public void SendObserversRpc(string behaviourType, string method, params object[] args)
        {
            byte[] payload = RpcFrame.Write(behaviourType, method, typeof(ObserversRpcAttribute), args);
            NetworkConnection[] open;
            lock (clients)
                open = clients.ToArray();
            foreach (NetworkConnection conn in open)
                conn.Send(payload);
        }

        private void Accept(object state)
        {
            TcpListener accepting = (TcpListener)state;
            while (true)
            {
                TcpClient tcp;
                try
                {
                    tcp = accepting.AcceptTcpClient();
                }
                catch (Exception e) when (e is SocketException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    return;
                }
                NetworkConnection conn;
                lock (clients)
                {
                    if (listener != accepting)
                    {
                        tcp.Close();
                        return;
                    }
                    conn = new NetworkConnection(nextClientId++, tcp);
                    clients.Add(conn);
                }
                new Thread(Serve) { IsBackground = true, Name = $"FishNet server {conn.ClientId}" }.Start(conn);
            }
        }

        private void Serve(object state)
        {
            NetworkConnection conn = (NetworkConnection)state;
            RaiseEvent(() => OnClientConnected?.Invoke(conn));
            byte[] payload;
            while ((payload = conn.Receive()) != null)
            {
                Type type;
                MethodInfo method;
                object[] args;
                try
                {
                    (type, method, args) = RpcFrame.Read(payload, typeof(ServerRpcAttribute));
                }
                catch (Exception e)
                {
                    Debug.LogError($"Bad call from client {conn.ClientId}: {e.Message}");
                    continue;
                }
                RaiseEvent(() => OnServerRpc?.Invoke(conn, type.FullName, method.Name, args));
            }
            lock (clients)
                clients.Remove(conn);
            RaiseEvent(() => OnClientDisconnected?.Invoke(conn));
        }

        private void RaiseEvent(Action raise)
        {
            lock (eventLock)
            {
                try
                {
                    raise();
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                }
            }
        }
    }
}
