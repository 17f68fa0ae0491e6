using System;
using Microsoft.Cci;
using Microsoft.Cci.MutableCodeModel;

namespace ZennoVex.Nimbus.CodeGenerators
{
    /// <summary>
    /// Runs each driver method, property accessor and event accessor of the driver type (of every
    /// driver type when none is given) through the code generator, which changes its body.
    /// </summary>
    internal class DriverCodeWeaver : DriverMemberTraverser
    {
        private readonly Type driverType;
        private readonly CodeGeneratorBase generator;

        internal DriverCodeWeaver(CodeGeneratorHost codeGeneratorHost, Type driverType)
            : base(codeGeneratorHost)
        {
            this.driverType = driverType;
            this.generator = new ModelRestrictionCodeGenerator(codeGeneratorHost);
        }

        protected override void VisitDriverMethod(IMethodDefinition methodDefinition)
        {
            this.Weave(methodDefinition, methodDefinition);
        }

        protected override void VisitDriverProperty(IPropertyDefinition propertyDefinition)
        {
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
            if (accessor == null || (this.driverType != null && this.DriverType != this.driverType))
            {
                return;
            }
            var body = new MethodBody(accessor.ResolvedMethod);
            if (body.Operations != null)
            {
                this.generator.Generate(this.DriverType, body, body.Operations, accessor.ResolvedMethod, member);
            }
        }
    }
}
