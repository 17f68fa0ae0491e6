/*
 * Base for generators that add IL to driver member methods. Generate drops methods an attribute
 * marks to be skipped, and abstract, static and constructor methods, then hands the rest to the
 * subclass's GenerateCode. The constructor resolves System.Object and its ClrHandleHooklessEvent
 * method once for subclasses to use. Helpers map a target class to its driver interface type,
 * collect the Ret operations in a range, and insert new operations after an existing one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Cci;
using Microsoft.Cci.MutableCodeModel;

using ZennoVex.Nimbus.ObjectModel;

internal abstract class CodeGeneratorBase
{
    #region fields & properties

    private CodeGeneratorHost codeGeneratorHost;
    protected CodeGeneratorHost CodeGeneratorHost { get => codeGeneratorHost; private set => codeGeneratorHost = value; }

    /// <summary>
    /// Set to System.Object in the constructor, and the private setters keep it from being
    /// reassigned later.
    /// </summary>
    private ITypeDefinition targetClassOrAccessorType;
    protected ITypeDefinition TargetClassOrAccessorType { get => targetClassOrAccessorType; private set => targetClassOrAccessorType = value; }

    private IMethodDefinition targetHooklessEventHandleMethod;
    protected IMethodDefinition TargetHooklessEventHandleMethod { get => targetHooklessEventHandleMethod; private set => targetHooklessEventHandleMethod = value; }

    #endregion

    protected abstract void GenerateCode(Type clrDriverType, MethodBody methodBody, List<IOperation> operations, IMethodDefinition method, ITypeDefinitionMember memberDef);

    internal CodeGeneratorBase(CodeGeneratorHost codeGeneratorHost)
    {
        CodeGeneratorHost = codeGeneratorHost;

        TargetClassOrAccessorType = codeGeneratorHost.MsCorLib.CreateCoreReference("System", "Object").ResolvedType;
        // The method is looked up by name on System.Object, so its value is whatever
        // TypeHelper.GetMethod finds there for that name.
        TargetHooklessEventHandleMethod = TypeHelper.GetMethod(TargetClassOrAccessorType, codeGeneratorHost.MetadataHost.NameTable.GetNameFor("ClrHandleHooklessEvent"));
    }

    internal void Generate(Type clrDriverType, MethodBody methodBody, List<IOperation> operations, IMethodDefinition method, ITypeDefinitionMember memberDef)
    {
        // The attribute check runs before the method-kind check, so its warnings are logged even
        // for methods the next check would skip.
        if (IgnoreClrDriver(clrDriverType, method, memberDef))
        {
            return;
        }

        if (method.IsAbstract || method.IsStatic || method.IsConstructor || method.IsStaticConstructor)
        {
            return;
        }

        GenerateCode(clrDriverType, methodBody, operations, method, memberDef);
    }

    /// <summary>
    /// Reads IgnoreClrDriver attributes for the member. It uses the property or event reader when
    /// memberDef is one of those and the method reader otherwise, and returns true as soon as one
    /// attribute has IgnoreClrDriver set to true.
    /// </summary>
    private bool IgnoreClrDriver(Type clrDriverType, IMethodDefinition method, ITypeDefinitionMember memberDef)
    {
        try
        {
            IEnumerable<Attribute> attributes = null;

            PropertyDefinition propertyDef = memberDef as PropertyDefinition;
            EventDefinition eventDef = memberDef as EventDefinition;
            if (propertyDef != null)
            {
                attributes = PropertyAttributeReader.CreateAttributeEnumerable(propertyDef, clrDriverType, CodeGeneratorHost.ClrDriverTypes.IgnoreClrDriverAttribute, true);
            }
            else if (eventDef != null)
            {
                attributes = EventAttributeExtensions.GetEventAttributes(eventDef, clrDriverType, CodeGeneratorHost.ClrDriverTypes.IgnoreClrDriverAttribute, true);
            }
            else
            {
                attributes = MethodAttributeExtensions.GetMethodAttributes(method, clrDriverType, CodeGeneratorHost.ClrDriverTypes.IgnoreClrDriverAttribute, true);
            }
            // When there are no matching attributes, the method is generated normally.
            if (attributes == null || attributes.Count() == 0)
            {
                return false;
            }

            AttributeArgumentReader reader;

            foreach (Attribute attribute in attributes)
            {
                reader = new AttributeArgumentReader(attribute);
                if (reader.GetValue<bool>("IgnoreClrDriver"))
                {
                    return true;
                }
            }
        }
        catch (Exception e)
        {
            // Any failure while reading attributes is logged as a warning, and the method is then
            // skipped rather than generated.
            BuildLog.AddWarning(e);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns IObjectNode for an object-node driver class that does not implement the accessor
    /// interface, IObjectProxy for an object-proxy driver class, and otherwise null. A class that
    /// implements the accessor interface goes on to the proxy check, so it gets null unless it is
    /// also a proxy driver.
    /// </summary>
    protected ITypeDefinition ResolveDriverType(ITypeDefinition targetClassType)
    {
        ITypeReference accessorType = targetClassType.Interfaces.FirstOrDefault(IsAccessorType);
        if (accessorType == null && CodeGeneratorHost.CciDriverTypes.IsObjectNodeDriverType(targetClassType))
        {
            return CodeGeneratorHost.CciDriverTypes.GetIObjectNodeType();
        }
        if (CodeGeneratorHost.CciDriverTypes.IsObjectProxyDriverType(targetClassType))
        {
            return CodeGeneratorHost.CciDriverTypes.GetIObjectProxyType();
        }
        return null;
    }

    protected List<IOperation> GetReturnOperations(List<IOperation> operations)
    {
        if (operations.Count == 0) return new List<IOperation>();
        return GetReturnOperations(operations, operations[0], operations[operations.Count - 1]);
    }

    /// <summary>
    /// Returns the Ret operations whose list positions lie between the two given operations,
    /// inclusive, sorted by offset. Example: for [A, Ret1, B, Ret2] with A and B as bounds, only
    /// Ret1 is returned. IndexOf gives -1 for an operation not in the list, so a missing first
    /// bound starts at the beginning and a missing last bound gives an empty result.
    /// </summary>
    protected List<IOperation> GetReturnOperations(List<IOperation> operations, IOperation firstInstruction, IOperation lastInstruction)
    {
        if (operations.Count == 0) return new List<IOperation>();
        int indexOfFirstInstruction = operations.IndexOf(firstInstruction);
        int indexOfLastInstruction = operations.IndexOf(lastInstruction);
        return operations.Where(op => (operations.IndexOf(op) >= indexOfFirstInstruction && operations.IndexOf(op) <= indexOfLastInstruction && op.OperationCode == OperationCode.Ret))
                         .OrderBy(o => o.Offset).ToList();
    }

    /// <summary>
    /// Turns the given operation into a Nop in place, keeping its offset and location, then inserts
    /// the replacement followed by a new Ret directly after it. The operation must be a mutable
    /// Operation, since it is cast and overwritten.
    /// </summary>
    protected void InsertOperationsAfter(List<IOperation> operations, IOperation operation, List<Operation> replacement)
    {
        Operation op = operation as Operation;
        Operation placeHolder = new Operation();
        placeHolder.OperationCode = Microsoft.Cci.OperationCode.Nop;
        placeHolder.Offset = operation.Offset;
        placeHolder.Location = operation.Location;
        op.Copy(placeHolder, null);
        operations.InsertRange(operations.IndexOf(operation) + 1, replacement.Concat(new Operation[] { new Operation { OperationCode = Microsoft.Cci.OperationCode.Ret, Location = SourceDummy.PrimarySourceLocation } }));
    }

    private bool IsAccessorType(ITypeReference interfaceType)
    {
        // Interfaces are matched by interned key, so two references to the same type compare equal
        // even when they are different objects.
        return (interfaceType.ResolvedType.InternedKey == CodeGeneratorHost.CciDriverTypes.GetIAccessorType().InternedKey);
    }
}
