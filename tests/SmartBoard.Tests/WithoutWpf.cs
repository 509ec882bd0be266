using System;
using System.Reflection;
using System.Reflection.Emit;
using Xunit;

// The tests share SmartBoard's static engine and settings, and Mono does not always survive
// classes run side by side.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SmartBoard.Tests
{
    /// <summary>
    /// Base of the tests that load SmartBoard. Mono has no PresentationFramework, yet reading
    /// SmartBoard's assembly attributes (as the language resources' manager does) needs the type
    /// of one of them, WPF's ThemeInfo. An assembly of that name holding an empty attribute type
    /// and the MessageBoxButton enum (named by the update check's answer handler) is handed to
    /// Mono whenever it asks for PresentationFramework.
    /// </summary>
    public abstract class WithoutWpf
    {
        static WithoutWpf()
        {
            Assembly framework = null;
            AppDomain.CurrentDomain.AssemblyResolve += (sender, e) =>
            {
                if (!e.Name.StartsWith("PresentationFramework,"))
                {
                    return null;
                }
                if (framework == null)
                {
                    var assembly = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName(e.Name), AssemblyBuilderAccess.Run);
                    var module = assembly.DefineDynamicModule("PresentationFramework");
                    Type location = module.DefineEnum("System.Windows.ResourceDictionaryLocation", TypeAttributes.Public, typeof(int)).CreateType();
                    module.DefineEnum("System.Windows.MessageBoxButton", TypeAttributes.Public, typeof(int)).CreateType();
                    var attribute = module.DefineType("System.Windows.ThemeInfoAttribute", TypeAttributes.Public, typeof(Attribute));
                    attribute.DefineConstructor(MethodAttributes.Public, CallingConventions.Standard, new[] { location, location }).GetILGenerator().Emit(OpCodes.Ret);
                    attribute.CreateType();
                    framework = assembly;
                }
                return framework;
            };
        }
    }
}
