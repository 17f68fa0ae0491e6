// Stand-in for CCI (Microsoft.Cci): a walk over an assembly's namespace types and their methods,
// properties and events, calling a visitor before each. Method bodies are not walked.
namespace Microsoft.Cci
{
    public class MetadataVisitor
    {
        public virtual void Visit(IAssembly assembly)
        {
        }

        public virtual void Visit(INamespaceTypeDefinition typeDefinition)
        {
        }

        public virtual void Visit(IMethodDefinition method)
        {
        }

        public virtual void Visit(IPropertyDefinition property)
        {
        }

        public virtual void Visit(IEventDefinition @event)
        {
        }
    }

    public class MetadataTraverser
    {
        public MetadataVisitor PreorderVisitor { get; set; }

        public bool TraverseIntoMethodBodies { get; set; }

        public void Traverse(IAssembly assembly)
        {
            Visitor.Visit(assembly);
            // Only the main module's top-level types are walked, so nested types and fields are
            // never visited, whereas CCI's traverser walks those too.
            foreach (INamespaceTypeDefinition type in ((AssemblyView)assembly).NamespaceTypes)
            {
                Visitor.Visit(type);
                TraverseChildren(type);
            }
        }

        public virtual void TraverseChildren(INamespaceTypeDefinition typeDefinition)
        {
            var type = (TypeView)typeDefinition;
            foreach (IMethodDefinition method in type.Methods)
            {
                Visitor.Visit(method);
                TraverseChildren(method);
            }
            foreach (IPropertyDefinition property in type.Properties)
            {
                Visitor.Visit(property);
                TraverseChildren(property);
            }
            foreach (IEventDefinition @event in type.Events)
            {
                Visitor.Visit(@event);
                TraverseChildren(@event);
            }
        }

        public virtual void TraverseChildren(IMethodDefinition method)
        {
        }

        public virtual void TraverseChildren(IPropertyDefinition property)
        {
        }

        public virtual void TraverseChildren(IEventDefinition @event)
        {
        }

        private MetadataVisitor Visitor
        {
            get { return PreorderVisitor ?? new MetadataVisitor(); }
        }
    }
}
