using System;
using System.Diagnostics.Contracts;
using Microsoft.Cci;
using Microsoft.Cci.Immutable;

/// <summary>
/// A convenient way to create references to types of the core assembly.
/// </summary>
sealed class CoreTypeFactory : Microsoft.Cci.Immutable.PlatformType
{

    /// <summary>
    /// Every CreateCoreReference overload binds the new reference to this host's core assembly.
    /// </summary>
    public CoreTypeFactory(Microsoft.Cci.IMetadataHost host) : base(host) { }

    /// <summary>
    /// Pass through for System assembly
    /// </summary>
    /// <param name="FullyQualifiedName">Array of string</param>
    public INamespaceTypeReference CreateCoreReference(params string[] FullyQualifiedName)
    {
        return base.CreateReference(this.CoreAssemblyRef, FullyQualifiedName);
    }

    /// <summary>
    /// Pass through for System assembly
    /// </summary>
    /// <param name="FullyQualifiedName">Array of string</param>
    /// <param name="isValueType">Is it a value type?</param>
    /// <returns></returns>
    public INamespaceTypeReference CreateCoreReference(bool isValueType, params string[] FullyQualifiedName)
    {
        return base.CreateReference(this.CoreAssemblyRef, isValueType, FullyQualifiedName);
    }

    /// <summary>
    /// Pass through for System assembly
    /// </summary>
    /// <param name="typeCode">PrimitiveTypeCode</param>
    /// <param name="FullyQualifiedName">Array of string</param>
    /// <returns></returns>
    public INamespaceTypeReference CreateCoreReference(PrimitiveTypeCode typeCode, params string[] FullyQualifiedName)
    {
        return base.CreateReference(this.CoreAssemblyRef, typeCode, FullyQualifiedName);
    }

    /// <summary>
    /// Pass through for System assembly
    /// </summary>
    /// <param name="genericParameterCount">Number of generic parameters</param>
    /// <param name="FullyQualifiedName">Array of string</param>
    /// <returns></returns>
    public INamespaceTypeReference CreateCoreReference(ushort genericParameterCount, params string[] FullyQualifiedName)
    {
        return base.CreateReference(this.CoreAssemblyRef, genericParameterCount, FullyQualifiedName);
    }

    public INamespaceTypeReference CreateCoreReference(bool isValueType, ushort genericParameterCount, Microsoft.Cci.PrimitiveTypeCode typeCode, params string[] FullyQualifiedName)
    {
        // The most general overload; the others pass only the arguments they take to the matching
        // base overload.
        return base.CreateReference(this.CoreAssemblyRef, isValueType, genericParameterCount, typeCode, FullyQualifiedName);
    }

}
