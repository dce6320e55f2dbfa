// Stand-in for Mirror's weaver, run on the game's assembly after it compiles: each method marked
// [Command], [ClientRpc] or [TargetRpc] keeps its body under the name UserCode_NAME, and a new
// method with its name and signature hands the call and its arguments to the stand-in network
// (NetworkBehaviour.Remote). Every call site in the assembly then goes through the new method.
// Weaving drops the attribute, so an already-woven assembly is left as it is.
using System;
using System.IO;
using System.Linq;
using Mono.Cecil;
using Mono.Cecil.Cil;

string path = args[0];
bool symbols = File.Exists(Path.ChangeExtension(path, ".pdb"));
string[] kinds = { "Command", "ClientRpc", "TargetRpc" };
int woven = 0;
using (var module = ModuleDefinition.ReadModule(path, new ReaderParameters { ReadWrite = true, ReadSymbols = symbols }))
{
    foreach (TypeDefinition type in module.GetTypes().ToList())
    {
        foreach (MethodDefinition body in type.Methods.ToList())
        {
            CustomAttribute remote = body.CustomAttributes.FirstOrDefault(a => a.AttributeType.Namespace == "Mirror" && kinds.Contains(Kind(a)));
            if (remote == null) continue;

            var stub = new MethodDefinition(body.Name, body.Attributes, body.ReturnType);
            foreach (ParameterDefinition p in body.Parameters)
            {
                stub.Parameters.Add(new ParameterDefinition(p.Name, p.Attributes, p.ParameterType) { Constant = p.HasConstant ? p.Constant : null, HasConstant = p.HasConstant });
            }
            body.Name = "UserCode_" + body.Name;
            body.CustomAttributes.Remove(remote);
            type.Methods.Add(stub);

            var networkBehaviour = new TypeReference("Mirror", "NetworkBehaviour", module, remote.AttributeType.Scope);
            var send = new MethodReference("Remote", module.TypeSystem.Void, networkBehaviour) { HasThis = true };
            send.Parameters.Add(new ParameterDefinition(module.TypeSystem.String));
            send.Parameters.Add(new ParameterDefinition(module.TypeSystem.String));
            send.Parameters.Add(new ParameterDefinition(new ArrayType(module.TypeSystem.Object)));

            ILProcessor il = stub.Body.GetILProcessor();
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Ldstr, Kind(remote));
            il.Emit(OpCodes.Ldstr, body.Name);
            il.Emit(OpCodes.Ldc_I4, stub.Parameters.Count);
            il.Emit(OpCodes.Newarr, module.TypeSystem.Object);
            foreach (ParameterDefinition p in stub.Parameters)
            {
                il.Emit(OpCodes.Dup);
                il.Emit(OpCodes.Ldc_I4, p.Index);
                il.Emit(OpCodes.Ldarg, p);
                if (p.ParameterType.IsValueType) il.Emit(OpCodes.Box, p.ParameterType);
                il.Emit(OpCodes.Stelem_Ref);
            }
            il.Emit(OpCodes.Call, send);
            il.Emit(OpCodes.Ret);

            foreach (MethodDefinition caller in module.GetTypes().SelectMany(t => t.Methods).Where(m => m.HasBody && m != stub))
            {
                foreach (Instruction instruction in caller.Body.Instructions.Where(i => i.Operand == body))
                {
                    instruction.Operand = stub;
                }
            }
            woven++;
        }
    }
    if (woven > 0) module.Write(new WriterParameters { WriteSymbols = symbols });
}
Console.WriteLine("Weaver: " + woven + " remote calls woven in " + Path.GetFileName(path));

static string Kind(CustomAttribute attribute)
{
    return attribute.AttributeType.Name.Replace("Attribute", "");
}
