// Stand-in for FishNet (networking library): a MonoBehaviour that sends and receives remote calls.
using System;
using System.Collections.Generic;
using FishNet.Serializing;
using FishNet.Transporting;
using UnityEngine;

namespace FishNet.Object
{
    public class NetworkBehaviour : MonoBehaviour
    {
        // Every behaviour made, so incoming calls find the live one of the named type.
        private static readonly List<NetworkBehaviour> created = new List<NetworkBehaviour>();
        private NetworkObject networkObject;

        protected NetworkBehaviour()
        {
            lock (created)
            {
                created.RemoveAll(b => b == null);
                created.Add(this);
            }
        }

        public NetworkObject NetworkObject => networkObject ??= new NetworkObject();

        /// <summary>The most recently made behaviour of exactly this type that is not destroyed, or null.</summary>
        internal static NetworkBehaviour Find(Type type)
        {
            lock (created)
            {
                for (int i = created.Count - 1; i >= 0; i--)
                {
                    if (created[i] != null && created[i].GetType() == type)
                        return created[i];
                }
            }
            return null;
        }

        // The three members below are called by the prologue the weaver gives each [ServerRpc] method.

        /// <summary>True while the client is connected: the call goes to the server instead of running here.</summary>
        protected static bool ClientStarted => InstanceFinder.ClientManager.Started;

        /// <summary>A writer holding the call's header; the prologue writes the arguments after it.</summary>
        protected static Writer BeginServerRpc(string behaviourType, string method) => RpcFrame.Begin(behaviourType, method);

        protected static void SendServerRpc(Writer writer) => InstanceFinder.ClientManager.Send(writer.ToArray());
    }
}
