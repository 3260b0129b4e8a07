// Stand-in for FishNet's code generation (networking library): gives every [ServerRpc] method a
// prologue that, while the client is connected, sends the call to the server instead of running it:
//
//   if (NetworkBehaviour.ClientStarted)
//   {
//       Writer w = NetworkBehaviour.BeginServerRpc("DeclaringType", "Method");
//       w.Write<T1>(arg1); ...                 // every parameter but NetworkConnection ones
//       NetworkBehaviour.SendServerRpc(w);
//       return;
//   }
//   ...the body as written...
//
// Usage: dotnet Weaver.dll <assembly> [reference directory ...]. The assembly (and its .pdb, if
// present) is rewritten in place; methods that already have the prologue are left alone, and an
// assembly with nothing left to weave is not written at all.
using System;
using System.IO;
using System.Linq;
using Mono.Cecil;
using Mono.Cecil.Cil;
using Mono.Cecil.Rocks;

public static class Program
{
    private const string BehaviourName = "FishNet.Object.NetworkBehaviour";

    public static int Main(string[] args)
    {
        if (args.Length < 1)
        {
            Console.Error.WriteLine("usage: Weaver <assembly> [reference directory ...]");
            return 2;
        }
        string path = Path.GetFullPath(args[0]);
        string pdbPath = Path.ChangeExtension(path, ".pdb");
        bool symbols = File.Exists(pdbPath);

        using DefaultAssemblyResolver resolver = new DefaultAssemblyResolver();
        resolver.AddSearchDirectory(Path.GetDirectoryName(path));
        foreach (string directory in args.Skip(1).Where(Directory.Exists))
            resolver.AddSearchDirectory(directory);

        ReaderParameters reading = new ReaderParameters { AssemblyResolver = resolver };
        if (symbols)
        {
            reading.ReadSymbols = true;
            reading.SymbolReaderProvider = new PortablePdbReaderProvider();
            reading.SymbolStream = new MemoryStream(File.ReadAllBytes(pdbPath));
        }
        using ModuleDefinition module = ModuleDefinition.ReadModule(new MemoryStream(File.ReadAllBytes(path)), reading);

        // Only the attribute's type is matched here. Its arguments, such as RequireOwnership or
        // RunLocally, are never read. A woven call is therefore sent without an ownership check,
        // and its body never also runs on the calling client. FishNet's own code generation honors
        // both of these settings.
        MethodDefinition[] rpcs = module.GetTypes()
            .SelectMany(t => t.Methods)
            .Where(m => m.CustomAttributes.Any(a => a.AttributeType.FullName == "FishNet.Object.ServerRpcAttribute"))
            .Where(m => !IsWoven(m))
            .ToArray();
        if (rpcs.Length == 0)
        {
            Console.WriteLine($"Weaver: {Path.GetFileName(path)} has nothing to weave.");
            return 0;
        }

        AssemblyNameReference fishNetName = module.AssemblyReferences.First(r => r.Name == "FishNet");
        ModuleDefinition fishNet = resolver.Resolve(fishNetName).MainModule;
        TypeDefinition behaviour = fishNet.GetType(BehaviourName);
        TypeDefinition writer = fishNet.GetType("FishNet.Serializing.Writer");
        MethodReference clientStarted = module.ImportReference(behaviour.Methods.Single(m => m.Name == "get_ClientStarted"));
        MethodReference begin = module.ImportReference(behaviour.Methods.Single(m => m.Name == "BeginServerRpc"));
        MethodReference send = module.ImportReference(behaviour.Methods.Single(m => m.Name == "SendServerRpc"));
        MethodReference write = module.ImportReference(writer.Methods.Single(m => m.Name == "Write" && m.HasGenericParameters));

        foreach (MethodDefinition method in rpcs)
        {
            string problem = Check(method);
            if (problem != null)
            {
                Console.Error.WriteLine($"error: [ServerRpc] {method.DeclaringType.FullName}.{method.Name} {problem}.");
                return 1;
            }
            Weave(method, clientStarted, begin, send, write);
        }

        module.Write(path, new WriterParameters
        {
            WriteSymbols = symbols,
            SymbolWriterProvider = symbols ? new PortablePdbWriterProvider() : null,
            DeterministicMvid = true
        });
        Console.WriteLine($"Weaver: wove {rpcs.Length} [ServerRpc] methods in {Path.GetFileName(path)}.");
        return 0;
    }

    private static bool IsWoven(MethodDefinition method)
    {
        return method.HasBody && method.Body.Instructions.Any(i =>
            i.OpCode == OpCodes.Call && i.Operand is MethodReference m && m.Name == "SendServerRpc" && m.DeclaringType.FullName == BehaviourName);
    }

    private static string Check(MethodDefinition method)
    {
        if (!method.HasBody || method.IsStatic)
            return "must be an instance method with a body";
        if (method.ReturnType.MetadataType != MetadataType.Void)
            return "must return void";
        if (method.HasGenericParameters || method.Parameters.Any(p => p.ParameterType.IsByReference))
            return "must not be generic or take ref/out parameters";
        for (TypeReference type = method.DeclaringType.BaseType; type != null; type = type.Resolve()?.BaseType)
        {
            if (type.FullName == BehaviourName)
                return null;
        }
        return "must be declared in a NetworkBehaviour";
    }

    private static void Weave(MethodDefinition method, MethodReference clientStarted, MethodReference begin, MethodReference send, MethodReference write)
    {
        MethodBody body = method.Body;
        body.SimplifyMacros();
        ILProcessor il = body.GetILProcessor();
        Instruction original = body.Instructions[0];
        // The prologue names the RPC by two strings, its declaring type and its method name.
        // FishNet's own generated code identifies an RPC by a numeric key instead.
        Instruction[] prologue = new[]
        {
            il.Create(OpCodes.Call, clientStarted),
            il.Create(OpCodes.Brfalse, original),
            il.Create(OpCodes.Ldstr, method.DeclaringType.FullName.Replace('/', '+')),
            il.Create(OpCodes.Ldstr, method.Name),
            il.Create(OpCodes.Call, begin)
        }.Concat(method.Parameters
            .Where(p => p.ParameterType.FullName != "FishNet.Connection.NetworkConnection")
            .SelectMany(p => new[]
            {
                il.Create(OpCodes.Dup),
                il.Create(OpCodes.Ldarg, p),
                il.Create(OpCodes.Call, new GenericInstanceMethod(write) { GenericArguments = { p.ParameterType } })
            }))
        .Concat(new[]
        {
            il.Create(OpCodes.Call, send),
            il.Create(OpCodes.Ret)
        }).ToArray();
        foreach (Instruction instruction in prologue)
            il.InsertBefore(original, instruction);

        // A hidden sequence point, so the debugger does not step through the prologue as source.
        Document document = method.DebugInformation.SequencePoints.FirstOrDefault()?.Document;
        if (document != null)
            method.DebugInformation.SequencePoints.Insert(0, new SequencePoint(prologue[0], document) { StartLine = 0xfeefee, EndLine = 0xfeefee });
        body.OptimizeMacros();
    }
}
