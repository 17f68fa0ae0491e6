using Microsoft.Cci;

namespace ZennoVex.Nimbus.ObjectModel
{
    /// <summary>
    /// The types of the core assembly (mscorlib) that the code generators name.
    /// </summary>
    internal class CoreTypes
    {
        private readonly CoreTypeFactory factory;

        internal CoreTypes(IMetadataHost host)
        {
            this.factory = new CoreTypeFactory(host);
            this.SystemString = this.factory.CreateCoreReference("System", "String");
        }

        internal INamespaceTypeReference SystemString { get; private set; }

        /// <summary>
        /// A type of the core assembly by its namespace and name, such as System.Object, the root
        /// of every type hierarchy.
        /// </summary>
        internal INamespaceTypeReference CreateCoreReference(string namespaceName, string typeName)
        {
            return this.factory.CreateCoreReference(namespaceName, typeName);
        }
    }
}
