using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace ZennoVex.Nimbus.ObjectModel
{
    /// <summary>
    /// The types of the driver runtime (ZennoVex.Nimbus.Driver) as the CLR loaded them, from the
    /// folder of the driver assembly that references it.
    /// </summary>
    internal class ClrDriverTypes
    {
        internal const string RuntimeAssemblyName = "ZennoVex.Nimbus.Driver";

        private ClrDriverTypes(Assembly runtime)
        {
            this.RuntimeAssembly = runtime;
            Func<string, Type> type = name => runtime.GetType(RuntimeAssemblyName + "." + name, true);
            this.NimbusMethodAttribute = type("NimbusMethodAttribute");
            this.NimbusPropertyAttribute = type("NimbusPropertyAttribute");
            this.NimbusEventAttribute = type("NimbusEventAttribute");
            this.IgnoreClrDriverAttribute = type("NimbusMemberAttribute");
            this.ModelsAttribute = type("ModelsAttribute");
            this.FamiliesAttribute = type("FamiliesAttribute");
            this.CollectedAttributeType = type("CollectedAttribute");
            this.IObjectNode = type("IObjectNode");
            this.IObjectProxy = type("IObjectProxy");
        }

        internal Assembly RuntimeAssembly { get; private set; }

        internal Type NimbusMethodAttribute { get; private set; }

        internal Type NimbusPropertyAttribute { get; private set; }

        internal Type NimbusEventAttribute { get; private set; }

        /// <summary>The attribute of driver members whose IgnoreClrDriver leaves a member unwoven.</summary>
        internal Type IgnoreClrDriverAttribute { get; private set; }

        internal Type ModelsAttribute { get; private set; }

        internal Type FamiliesAttribute { get; private set; }

        internal Type CollectedAttributeType { get; private set; }

        internal Type IObjectNode { get; private set; }

        internal Type IObjectProxy { get; private set; }

        /// <summary>The runtime types of the driver, or null when it does not reference the runtime.</summary>
        internal static ClrDriverTypes Find(Assembly driver)
        {
            if (!driver.GetReferencedAssemblies().Any(a => a.Name == RuntimeAssemblyName))
            {
                return null;
            }
            return new ClrDriverTypes(Assembly.LoadFrom(Path.Combine(Path.GetDirectoryName(driver.Location), RuntimeAssemblyName + ".dll")));
        }

        /// <summary>A class that is a node or a proxy of the driver's objects.</summary>
        internal bool IsDriverType(Type type)
        {
            return type.IsClass && (this.IObjectNode.IsAssignableFrom(type) || this.IObjectProxy.IsAssignableFrom(type));
        }
    }
}
