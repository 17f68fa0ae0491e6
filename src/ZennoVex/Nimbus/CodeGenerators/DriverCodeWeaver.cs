/*
 * Walks the driver members of each driver type and hands each accessor body to
 * ModelRestrictionCodeGenerator. The owning property or event is passed along so the generator can
 * read its attributes. Absent accessors and bodies without operations are left alone.
 */
using Microsoft.Cci;
using Microsoft.Cci.MutableCodeModel;

namespace ZennoVex.Nimbus.CodeGenerators
{
    /// <summary>
    /// Runs each driver method, property accessor and event accessor of every driver type through
    /// the code generator, which changes its body; the walk sets DriverType for each type.
    /// </summary>
    internal class DriverCodeWeaver : DriverMemberTraverser
    {
        private readonly CodeGeneratorBase generator;

        internal DriverCodeWeaver(CodeGeneratorHost codeGeneratorHost)
            : base(codeGeneratorHost)
        {
            // Every member goes through this one generator.
            this.generator = new ModelRestrictionCodeGenerator(codeGeneratorHost);
        }

        protected override void VisitDriverMethod(IMethodDefinition methodDefinition)
        {
            this.Weave(methodDefinition, methodDefinition);
        }

        protected override void VisitDriverProperty(IPropertyDefinition propertyDefinition)
        {
            // A missing getter or setter is null, and Weave returns without doing anything.
            this.Weave(propertyDefinition.Getter, propertyDefinition);
            this.Weave(propertyDefinition.Setter, propertyDefinition);
        }

        protected override void VisitDriverEvent(IEventDefinition eventDefinition)
        {
            this.Weave(eventDefinition.Adder, eventDefinition);
            this.Weave(eventDefinition.Remover, eventDefinition);
        }

        private void Weave(IMethodReference accessor, ITypeDefinitionMember member)
        {
            if (accessor == null)
            {
                return;
            }
            // A body whose Operations is null is skipped rather than handed to the generator.
            var body = new MethodBody(accessor.ResolvedMethod);
            if (body.Operations != null)
            {
                this.generator.Generate(this.DriverType, body, body.Operations, accessor.ResolvedMethod, member);
            }
        }
    }
}
