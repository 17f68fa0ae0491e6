/*
 * Walks assembly metadata with the CCI traverser and calls a Visit hook only for methods,
 * properties and events that are driver members. Each namespace type sets DriverType before its
 * members are walked, and the member overrides read that shared state to decide whether to call a
 * hook. The traversal overrides are sealed, so subclasses change behaviour only through the three
 * virtual Visit methods.
 */
using System;
using Microsoft.Cci;
using ZennoVex.Nimbus.CodeGenerators;

internal abstract class DriverMemberTraverser : MetadataTraverser
{
  public DriverMemberTraverser(CodeGeneratorHost codeGeneratorHost)
  {
    this.PreorderVisitor = new MetadataVisitor();
    // Only declarations are inspected; method bodies are not walked.
    this.TraverseIntoMethodBodies = false;
    this.CodeGeneratorHost = codeGeneratorHost;
    this.MethodAttributeType = this.CodeGeneratorHost.CciDriverTypes.NimbusMethodAttributeTypeDefinition;
    this.PropertyAttributeType = this.CodeGeneratorHost.CciDriverTypes.NimbusPropertyAttributeTypeDefinition;
    this.EventAttributeType = this.CodeGeneratorHost.CciDriverTypes.NimbusEventAttributeTypeDefinition;
  }
  
  protected CodeGeneratorHost CodeGeneratorHost { get; private set; }
  protected internal Type DriverType { get; private set; }
  protected ITypeDefinition MethodAttributeType { get; private set; }
  protected ITypeDefinition PropertyAttributeType { get; private set; }
  protected ITypeDefinition EventAttributeType { get; private set; }

  public sealed override void TraverseChildren(INamespaceTypeDefinition typeDefinition)
  {
    if (this.CodeGeneratorHost.CciDriverTypes.IsDriverType(typeDefinition.ResolvedType))
    {
      string typeName = TypeNameResolver.GetGenericTypeName(typeDefinition);
      // Assembly.GetType returns null when no type has this name, and then the members below skip
      // their hooks just as they do for a non-driver type.
      this.DriverType = this.CodeGeneratorHost.ClrDriverAssembly.GetType(typeName);
    }
    else
    {
      // Resetting to null makes every member of a non-driver type skip its hook; without it, the
      // previous driver type's value would carry over.
      this.DriverType = null;
    }
    base.TraverseChildren(typeDefinition);
  }

  public sealed override void TraverseChildren(IMethodDefinition methodDefinition)
  {
    // The base walk runs first, so the hook fires only after the member's own children have been
    // traversed.
    base.TraverseChildren(methodDefinition);
    if (this.DriverType == null || !this.IsDriverMethod(methodDefinition))
    {
      return;
    }
    this.VisitDriverMethod(methodDefinition);
  }

  public sealed override void TraverseChildren(IPropertyDefinition propertyDefinition)
  {
    base.TraverseChildren(propertyDefinition);
    if (this.DriverType == null || !this.IsDriverProperty(propertyDefinition))
    {
      return;
    }
    this.VisitDriverProperty(propertyDefinition);
  }

  public sealed override void TraverseChildren(IEventDefinition eventDefinition)
  {
    base.TraverseChildren(eventDefinition);
    if (this.DriverType == null || !this.IsDriverEvent(eventDefinition))
    {
      return;
    }
    this.VisitDriverEvent(eventDefinition);
  }

  protected virtual void VisitDriverMethod(IMethodDefinition methodDefinition)
  {
  }

  protected virtual void VisitDriverProperty(IPropertyDefinition propertyDefinition)
  {
  }

  protected virtual void VisitDriverEvent(IEventDefinition eventDefinition)
  {
  }

  protected bool IsDriverMethod(IMethodDefinition methodDefinition)
  {
    return this.IsDriverMember(methodDefinition, this.MethodAttributeType);
  }

  protected bool IsDriverProperty(IPropertyDefinition propertyDefinition)
  {
    return this.IsDriverMember(propertyDefinition, this.PropertyAttributeType);
  }

  protected bool IsDriverEvent(IEventDefinition eventDefinition)
  {
    return this.IsDriverMember(eventDefinition, this.EventAttributeType);
  }

  private bool IsDriverMember(ITypeDefinitionMember member, ITypeDefinition attributeTypeDefinition)
  {
    bool isDriverType = this.CodeGeneratorHost.CciDriverTypes.IsDriverType(member.ContainingTypeDefinition);
    bool hasAttribute = AttributeHelper.Contains(member.Attributes, attributeTypeDefinition);
    // A member counts only when its containing type is a driver type and it carries the given
    // attribute; an attributed member of any other type yields false.
    return isDriverType ? hasAttribute : false;
  }
}
