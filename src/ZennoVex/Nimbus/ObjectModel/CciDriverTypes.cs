/*
 * Resolves the driver runtime's attribute types and marker interfaces through the metadata host,
 * and classifies types against them. The constructor looks each runtime type up once by name in
 * namespace ZennoVex.Nimbus.Driver, and the getters return those cached definitions. IsDriverType
 * accepts a class that lists IObjectNode or IObjectProxy, itself or through a base class.
 * Interfaces that a listed interface extends are not searched.
 */
using System.Linq;
using Microsoft.Cci;
using Microsoft.Cci.Immutable;

namespace ZennoVex.Nimbus.ObjectModel
{
    /// <summary>
    /// The types of the driver runtime as the metadata host read them.
    /// </summary>
    internal class CciDriverTypes : PlatformType
    {
        /// <summary>
        /// The three marker interfaces, held privately and exposed through getter methods.
        /// </summary>
        private readonly ITypeDefinition accessor;
        private readonly ITypeDefinition objectNode;
        private readonly ITypeDefinition objectProxy;

        internal CciDriverTypes(IMetadataHost host, IAssembly runtime)
            : base(host)
        {
            // Each runtime type is resolved once here, and every later check reuses these
            // definitions.
            this.NimbusMethodAttributeTypeDefinition = this.Find(runtime, "NimbusMethodAttribute");
            this.NimbusPropertyAttributeTypeDefinition = this.Find(runtime, "NimbusPropertyAttribute");
            this.NimbusEventAttributeTypeDefinition = this.Find(runtime, "NimbusEventAttribute");
            this.accessor = this.Find(runtime, "IAccessor");
            this.objectNode = this.Find(runtime, "IObjectNode");
            this.objectProxy = this.Find(runtime, "IObjectProxy");
        }

        internal ITypeDefinition NimbusMethodAttributeTypeDefinition { get; private set; }

        internal ITypeDefinition NimbusPropertyAttributeTypeDefinition { get; private set; }

        internal ITypeDefinition NimbusEventAttributeTypeDefinition { get; private set; }

        internal ITypeDefinition GetIAccessorType()
        {
            return this.accessor;
        }

        internal ITypeDefinition GetIObjectNodeType()
        {
            return this.objectNode;
        }

        internal ITypeDefinition GetIObjectProxyType()
        {
            return this.objectProxy;
        }

        /// <summary>A class that is a node or a proxy of the driver's objects.</summary>
        internal bool IsDriverType(ITypeDefinition type)
        {
            // IsClass excludes interfaces and structs even when they list a marker interface. A
            // class whose base class implements IObjectNode counts as a driver type.
            return type.IsClass && (this.IsObjectNodeDriverType(type) || this.IsObjectProxyDriverType(type));
        }

        internal bool IsObjectNodeDriverType(ITypeDefinition type)
        {
            return Implements(type, this.objectNode);
        }

        internal bool IsObjectProxyDriverType(ITypeDefinition type)
        {
            return Implements(type, this.objectProxy);
        }

        /// <summary>Whether the type or one of its base classes lists the interface.</summary>
        private static bool Implements(ITypeDefinition type, ITypeDefinition @interface)
        {
            // Walks up BaseClasses through each ResolvedType recursively. The listed interfaces
            // are references while the marker is a definition, so they are matched by TypeHelper
            // equivalence rather than by reference identity.
            return type.Interfaces.Any(i => TypeHelper.TypesAreEquivalent(i, @interface, false))
                || type.BaseClasses.Any(b => Implements(b.ResolvedType, @interface));
        }

        private ITypeDefinition Find(IAssembly runtime, string name)
        {
            // For example, Find(runtime, "IAccessor") builds a reference to
            // ZennoVex.Nimbus.Driver.IAccessor in the runtime assembly and resolves it.
            return CreateReference(runtime, "ZennoVex", "Nimbus", "Driver", name).ResolvedType;
        }
    }
}
