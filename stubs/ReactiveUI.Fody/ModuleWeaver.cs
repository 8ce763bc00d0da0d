// Stand-in for the weaver of ReactiveUI.Fody, which is not served: rewrites the setter of each [Reactive]
// auto-property into ReactiveUI's RaiseAndSetIfChanged, so that ReactiveObject.Changed and WhenAnyValue see it.
using System.Collections.Generic;
using System.Linq;
using Fody;
using Mono.Cecil;
using Mono.Cecil.Cil;

public class ModuleWeaver : BaseModuleWeaver
{
    public override void Execute()
    {
        var raiseAndSetIfChanged = ModuleDefinition.ImportReference(FindTypeDefinition("ReactiveUI.IReactiveObjectExtensions")
            .Methods.Single(m => m.Name == "RaiseAndSetIfChanged"));

        // Only [Reactive] properties are handled here, whereas ReactiveUI.Fody also weaves
        // [ObservableAsProperty] properties.
        var properties = ModuleDefinition.GetTypes().SelectMany(t => t.Properties)
            .Where(p => p.CustomAttributes.Any(a => a.AttributeType.FullName == "ReactiveUI.Fody.Helpers.ReactiveAttribute"));
        foreach (var property in properties)
        {
            var setter = property.SetMethod.Body;
            var backingField = (FieldReference)setter.Instructions.Single(i => i.OpCode == OpCodes.Stfld).Operand;
            var call = new GenericInstanceMethod(raiseAndSetIfChanged);
            call.GenericArguments.Add(property.DeclaringType);
            call.GenericArguments.Add(property.PropertyType);

            setter.Instructions.Clear();
            var il = setter.GetILProcessor();
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Ldflda, backingField);
            il.Emit(OpCodes.Ldarg_1);
            il.Emit(OpCodes.Ldstr, property.Name);
            il.Emit(OpCodes.Call, call);
            il.Emit(OpCodes.Pop);
            il.Emit(OpCodes.Ret);
        }
    }

    public override IEnumerable<string> GetAssembliesForScanning()
    {
        yield return "ReactiveUI";
    }
}
