using System;
using System.Linq;
using System.Reflection;
using Microsoft.Cci;
using Microsoft.Cci.MutableCodeModel;
using ZennoVex.Nimbus.CodeGenerators;

namespace ZennoVex.Nimbus.ObjectModel
{
    /// <summary>
    /// The driver assembly to transform, read by the metadata host and loaded by the CLR from the
    /// target path.
    /// </summary>
    internal class AssemblyHost : CodeGeneratorHost
    {
        private readonly PdbReader pdbReader;

        internal AssemblyHost(MetadataReaderHost host, string targetAssemblyPath, PdbReader pdbReader)
            : base(host, Assembly.LoadFrom(targetAssemblyPath))
        {
            this.pdbReader = pdbReader;
            this.CciDriverAssembly = host.LoadUnitFrom(targetAssemblyPath);
        }

        internal IAssembly CciDriverAssembly { get; private set; }

        /// <summary>
        /// True when the assembly holds no driver type: no class that is a node or a proxy of the
        /// driver runtime.
        /// </summary>
        internal bool IsAssemblyTransformationDisabled()
        {
            return this.ClrDriverTypes == null || !this.ClrDriverAssembly.GetTypes().Any(this.ClrDriverTypes.IsDriverType);
        }

        /// <summary>
        /// A copy of the driver assembly, with its symbols, in which every driver member of every
        /// driver type has been woven. The driver type that the collector's walk ended on is not
        /// needed: the weaver's own walk sets each driver type in turn.
        /// </summary>
        internal IAssembly CreateTransformedAssembly(Type driverType)
        {
            IAssembly copy = new MetadataDeepCopier(this.MetadataHost, this.pdbReader).Copy(this.CciDriverAssembly);
            new DriverCodeWeaver(this).Traverse(copy);
            return copy;
        }
    }
}
