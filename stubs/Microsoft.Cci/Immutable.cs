// Stand-in for CCI (Microsoft.Cci.Immutable): references to the types of the core assembly, and the
// managed pointer type.
namespace Microsoft.Cci.Immutable
{
    public class PlatformType
    {
        private readonly MetadataReaderHost _host;

        public PlatformType(IMetadataHost host)
        {
            _host = (MetadataReaderHost)host;
        }

        protected IAssemblyReference CoreAssemblyRef
        {
            get { return _host.CoreAssembly; }
        }

        /// <summary>The type of the assembly named by its namespace parts and name.</summary>
        protected INamespaceTypeReference CreateReference(IAssemblyReference assembly, params string[] names)
        {
            var view = (AssemblyView)assembly;
            string typeNamespace = string.Join(".", names, 0, names.Length - 1);
            return (INamespaceTypeReference)_host.TypeView(view.Definition.MainModule.GetType(typeNamespace, names[names.Length - 1]));
        }

        /// <summary>
        /// This overload and the three below ignore isValueType, typeCode and genericParameterCount
        /// and look the type up by name, whereas CCI builds its reference from those arguments.
        /// </summary>
        protected INamespaceTypeReference CreateReference(IAssemblyReference assembly, bool isValueType, params string[] names)
        {
            return CreateReference(assembly, names);
        }

        protected INamespaceTypeReference CreateReference(IAssemblyReference assembly, PrimitiveTypeCode typeCode, params string[] names)
        {
            return CreateReference(assembly, names);
        }

        protected INamespaceTypeReference CreateReference(IAssemblyReference assembly, ushort genericParameterCount, params string[] names)
        {
            return CreateReference(assembly, names);
        }

        protected INamespaceTypeReference CreateReference(IAssemblyReference assembly, bool isValueType, ushort genericParameterCount, PrimitiveTypeCode typeCode, params string[] names)
        {
            return CreateReference(assembly, names);
        }
    }

    /// <summary>A pointer to a value of the target type, as a by-reference parameter has.</summary>
    public sealed class ManagedPointerType : ITypeReference
    {
        public ManagedPointerType(ITypeReference targetType)
        {
            TargetType = targetType;
        }

        public ITypeReference TargetType { get; private set; }

        public ITypeDefinition ResolvedType
        {
            get { return null; }
        }

        public uint InternedKey
        {
            get { return 0; }
        }
    }
}
