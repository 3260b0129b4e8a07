// Stand-in for FishNet (networking library): the attributes that mark remote calls.
using System;

namespace FishNet.Object
{
    /// <summary>Client to server. The weaver makes a connected client send the call instead of running the body.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class ServerRpcAttribute : Attribute
    {
        public bool RequireOwnership = true;
    }

    /// <summary>Server to one client; the method's first parameter is that client's connection.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class TargetRpcAttribute : Attribute { }

    /// <summary>Server to every connected client.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class ObserversRpcAttribute : Attribute { }
}
