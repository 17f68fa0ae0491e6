/*
 * Finds the names a driver member is restricted to and, for each name that has a matching string
 * overload on the driver, inserts IL at each return operation that calls that overload on the
 * driver object with the name. Properties get their names through CollectPropertyAttributes;
 * events and methods read the Families argument of their Nimbus attributes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Cci;
using Microsoft.Cci.MutableCodeModel;
using ZennoVex.Nimbus.ObjectModel;

namespace ZennoVex.Nimbus.CodeGenerators
{
    /// <summary>
    /// Weaves a driver member restricted to models or families (the Families of its Nimbus
    /// attribute): before each return it calls the driver object's string overload for each name,
    /// ClrGetFamilyMessageBox for each family, then ClrGetModelMessageBox for each model.
    /// </summary>
    internal sealed class ModelRestrictionCodeGenerator : DriverAwareCodeGenerator
    {
        internal ModelRestrictionCodeGenerator(CodeGeneratorHost codeGeneratorHost)
            : base(codeGeneratorHost)
        {
        }

        protected override void GenerateCode(Type clrDriverType, MethodBody methodBody, List<IOperation> operations, IMethodDefinition method, ITypeDefinitionMember memberDef)
        {
            var property = memberDef as PropertyDefinition;
            var @event = memberDef as EventDefinition;
            ClrDriverTypes types = this.CodeGeneratorHost.ClrDriverTypes;
            // OrderBy is stable, so names that ContainsFamilyName accepts come first and otherwise
            // keep attribute order: for Families SD100, SD1000, if only SD1000 is a family name
            // the order becomes SD1000, SD100.
            IEnumerable<string> restrictions = property != null
                ? this.CollectPropertyAttributes(property, clrDriverType, types.NimbusPropertyAttribute, (name, reader) => name)
                : (@event != null
                    ? EventAttributeExtensions.GetEventAttributes(@event, clrDriverType, types.NimbusEventAttribute)
                    : MethodAttributeExtensions.GetMethodAttributes(method, clrDriverType, types.NimbusMethodAttribute))
                    .SelectMany(attribute => new AttributeArgumentReader(attribute).GetValue<string[]>("Families"))
                    .OrderBy(name => this.ContainsFamilyName(name) ? 0 : 1).ToList(); // families first, as for properties

            foreach (string name in restrictions)
            {
                IMethodDefinition overload = this.FindStringOverload(method, name);
                // A name with no overload, or whose overload resolves to CCI's Dummy.Method
                // placeholder, adds no code.
                if (overload == null || overload == Dummy.Method)
                {
                    continue;
                }
                foreach (IOperation returnOperation in this.GetReturnOperations(operations))
                {
                    // Three operations per return: load argument 0 as the call target, push the
                    // name as a string, and callvirt the overload.
                    this.InsertOperationsAfter(operations, returnOperation, new List<Operation>
                    {
                        new Operation { OperationCode = OperationCode.Ldarg_0 },
                        new Operation { OperationCode = OperationCode.Ldstr, Value = name },
                        new Operation { OperationCode = OperationCode.Callvirt, Value = overload },
                    });
                }
            }
        }
    }
}
