// Stand-in for CCI (Microsoft.Cci): the metadata interfaces the build tool reads, as views of
// Mono.Cecil's definitions.
using System.Collections.Generic;

namespace Microsoft.Cci
{
    public interface IName
    {
        int UniqueKey { get; }
        string Value { get; }
    }

    public interface INameTable
    {
        IName GetNameFor(string name);
    }

    public interface IMetadataHost
    {
        INameTable NameTable { get; }
    }

    /// <summary>
    /// Empty here, whereas CCI's assembly reference carries the assembly's name, version and
    /// culture.
    /// </summary>
    public interface IAssemblyReference
    {
    }

    public interface IAssembly : IAssemblyReference
    {
        string Location { get; }
    }

    public interface ILocation
    {
    }

    public interface ICustomAttribute
    {
        ITypeReference Type { get; }
    }

    public interface ITypeReference
    {
        ITypeDefinition ResolvedType { get; }
        uint InternedKey { get; }
    }

    /// <summary>
    /// Declares far fewer members than CCI's ITypeDefinition, which also has Methods, Fields,
    /// Properties and NestedTypes; here the views expose methods, properties and events only as
    /// internal members.
    /// </summary>
    public interface ITypeDefinition : ITypeReference
    {
        IEnumerable<ITypeReference> Interfaces { get; }
        IEnumerable<ITypeReference> BaseClasses { get; }
        bool IsClass { get; }
        bool IsGeneric { get; }
        ushort GenericParameterCount { get; }
        IEnumerable<ITypeDefinitionMember> GetMembersNamed(IName name, bool ignoreCase);
    }

    public interface INamespaceTypeReference : ITypeReference
    {
    }

    public interface INamespaceTypeDefinition : ITypeDefinition, INamespaceTypeReference
    {
    }

    public interface IArrayType : ITypeDefinition
    {
        ITypeReference ElementType { get; }
    }

    public interface ITypeDefinitionMember
    {
        ITypeDefinition ContainingTypeDefinition { get; }
        IEnumerable<ICustomAttribute> Attributes { get; }
    }

    public interface IMethodReference
    {
        IMethodDefinition ResolvedMethod { get; }
        uint InternedKey { get; }
    }

    public interface IMethodDefinition : IMethodReference, ITypeDefinitionMember
    {
        bool IsAbstract { get; }
        bool IsStatic { get; }
        bool IsConstructor { get; }
        bool IsStaticConstructor { get; }
        IName Name { get; }
        bool IsGeneric { get; }
        ushort GenericParameterCount { get; }
        ushort ParameterCount { get; }
        IEnumerable<IParameterDefinition> Parameters { get; }
    }

    public interface IParameterDefinition
    {
        bool IsByReference { get; }
        bool IsOut { get; }
        bool IsModified { get; }
        ITypeReference Type { get; }
    }

    public interface IPropertyDefinition : ITypeDefinitionMember
    {
        IName Name { get; }
        IEnumerable<IParameterDefinition> Parameters { get; }
        IMethodReference Getter { get; }
        IMethodReference Setter { get; }
    }

    public interface IEventDefinition : ITypeDefinitionMember
    {
        IName Name { get; }
        IMethodReference Adder { get; }
        IMethodReference Remover { get; }
    }

    /// <summary>
    /// One IL instruction: its opcode, operand and offset in the method body.
    /// </summary>
    public interface IOperation
    {
        ILocation Location { get; }
        uint Offset { get; }
        OperationCode OperationCode { get; }
        object Value { get; }
    }
}
