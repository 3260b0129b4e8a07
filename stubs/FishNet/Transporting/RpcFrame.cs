// Stand-in for FishNet (networking library): the payload of one remote call: the behaviour's type
// name, the method name, then the method's arguments written with Writer by the method's parameter
// types (NetworkConnection parameters are not sent).
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Reflection;
using FishNet.Connection;
using FishNet.Object;
using FishNet.Serializing;
using UnityEngine;

namespace FishNet.Transporting
{
    internal static class RpcFrame
    {
        private static readonly Type[] rpcAttributes = { typeof(ServerRpcAttribute), typeof(TargetRpcAttribute), typeof(ObserversRpcAttribute) };
        private static readonly ConcurrentDictionary<(string, string), MethodInfo> methods = new ConcurrentDictionary<(string, string), MethodInfo>();
        private static readonly ConcurrentDictionary<string, Type> types = new ConcurrentDictionary<string, Type>();

        /// <summary>Loads the assemblies the program references (the game's, for a server that has not
        /// touched its types yet), then runs the [RuntimeInitializeOnLoadMethod]s that fill GenericReader/Writer.</summary>
        internal static void Initialize()
        {
            foreach (AssemblyName reference in Assembly.GetEntryAssembly()?.GetReferencedAssemblies() ?? Array.Empty<AssemblyName>())
            {
                try { Assembly.Load(reference); }
                catch (Exception e) when (e is IOException || e is BadImageFormatException) { }
            }
            Engine.RunInitializers();
        }

        internal static Writer Begin(string behaviourType, string method)
        {
            Writer writer = new Writer();
            writer.WriteString(behaviourType);
            writer.WriteString(method);
            return writer;
        }

        /// <summary>A whole payload from arguments given as objects (NetworkConnection ones left out).</summary>
        internal static byte[] Write(string behaviourType, string methodName, Type rpcAttribute, object[] args)
        {
            MethodInfo method = Find(behaviourType, methodName, new[] { rpcAttribute });
            ParameterInfo[] sent = Sent(method);
            args ??= new object[] { null }; // a lone null passed for params object[]
            if (args.Length != sent.Length)
                throw new ArgumentException($"{behaviourType}.{methodName} takes {sent.Length} arguments besides NetworkConnection, got {args.Length}.");
            Writer writer = Begin(behaviourType, methodName);
            for (int i = 0; i < sent.Length; i++)
                writer.Write(sent[i].ParameterType, Fit(args[i], sent[i].ParameterType));
            return writer.ToArray();
        }

        /// <summary>The behaviour type, the method (carrying one of the allowed attributes) and the sent arguments.</summary>
        internal static (Type type, MethodInfo method, object[] args) Read(byte[] payload, params Type[] allowed)
        {
            Reader reader = new Reader(payload);
            string behaviourType = reader.ReadString();
            string methodName = reader.ReadString();
            MethodInfo method = Find(behaviourType, methodName, allowed);
            object[] args = Sent(method).Select(p => reader.Read(p.ParameterType)).ToArray();
            return (FindType(behaviourType), method, args);
        }

        /// <summary>The arguments for invoking the method: NetworkConnection parameters get conn.</summary>
        internal static object[] WithConnection(MethodInfo method, object[] sentArgs, NetworkConnection conn)
        {
            ParameterInfo[] parameters = method.GetParameters();
            object[] args = new object[parameters.Length];
            int next = 0;
            for (int i = 0; i < parameters.Length; i++)
                args[i] = IsConnection(parameters[i]) ? conn : sentArgs[next++];
            return args;
        }

        private static ParameterInfo[] Sent(MethodInfo method) => method.GetParameters().Where(p => !IsConnection(p)).ToArray();

        private static bool IsConnection(ParameterInfo p) => p.ParameterType == typeof(NetworkConnection);

        private static object Fit(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value))
                return value;
            if (type.IsEnum)
                return Enum.ToObject(type, value);
            return Convert.ChangeType(value, type);
        }

        /// <summary>The named RPC method of the named behaviour; it must carry one of the allowed attributes.</summary>
        private static MethodInfo Find(string behaviourType, string methodName, Type[] allowed)
        {
            MethodInfo method = methods.GetOrAdd((behaviourType, methodName), key =>
            {
                for (Type type = FindType(behaviourType); type != null; type = type.BaseType)
                {
                    MethodInfo found = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == methodName && rpcAttributes.Any(a => m.IsDefined(a, false)));
                    if (found != null)
                        return found;
                }
                throw new InvalidOperationException($"{behaviourType} has no RPC method {methodName}.");
            });
            if (!allowed.Any(a => method.IsDefined(a, false)))
                throw new InvalidOperationException($"{behaviourType}.{methodName} is not a {string.Join(" or ", allowed.Select(a => a.Name))}.");
            return method;
        }

        /// <summary>A type by full name from the loaded assemblies.</summary>
        private static Type FindType(string name) => types.GetOrAdd(name, LoadType);

        private static Type LoadType(string name)
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type type = assembly.GetType(name);
                if (type != null)
                    return type;
            }
            throw new InvalidOperationException($"No type {name} is loaded.");
        }
    }
}
