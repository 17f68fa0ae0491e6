/*
 * Collects, for each driver method and property that carries attributes of the host's collected
 * attribute type, the strings from each attribute's Values property into MemberAttributeValues,
 * keyed by that member. It relies on the base traverser to pick out driver members and set
 * DriverType. Events are not overridden here, so they never get an entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Cci;

internal class AttributeCollector : DriverMemberTraverser
{
  public AttributeCollector(CodeGeneratorHost codeGeneratorHost)
    : base(codeGeneratorHost)
  {
    this.MemberAttributeValues = new Dictionary<ITypeDefinitionMember, List<string>>();
  }

  /// <summary>
  /// A member is added only when at least one matching attribute was found, so a member without any
  /// has no key rather than an empty list.
  /// </summary>
  public Dictionary<ITypeDefinitionMember, List<string>> MemberAttributeValues { get; set; }

  protected sealed override void VisitDriverMethod(IMethodDefinition methodDefinition)
  {
    List<Attribute> attributes = MethodAttributeExtensions.GetMethodAttributes(methodDefinition, this.DriverType, this.CodeGeneratorHost.ClrDriverTypes.CollectedAttributeType).ToList();
    if (attributes.Count > 0)
    {
      this.AddAttributeValues(methodDefinition, attributes);
    }
  }

  protected sealed override void VisitDriverProperty(IPropertyDefinition propertyDefinition)
  {
    List<Attribute> attributes = PropertyAttributeReader.GetAttributes(propertyDefinition, this.DriverType, this.CodeGeneratorHost.ClrDriverTypes.CollectedAttributeType).ToList();
    if (attributes.Count > 0)
    {
      this.AddAttributeValues(propertyDefinition, attributes);
    }
  }

  private void AddAttributeValues(ITypeDefinitionMember member, IEnumerable<Attribute> attributes)
  {
    List<string> values;
    if (!this.MemberAttributeValues.TryGetValue(member, out values))
    {
      values = new List<string>();
      this.MemberAttributeValues.Add(member, values);
    }
    foreach (Attribute attribute in attributes)
    {
      var reader = new AttributeArgumentReader(attribute);
      IList<string> attributeValues = reader.GetPropertyValue<IList<string>>("Values");
      // Duplicates are dropped and first-seen order is kept: Values ["a","b"] followed by
      // ["b","c"] gives ["a","b","c"].
      foreach (string value in attributeValues)
      {
        if (!values.Contains(value))
        {
          values.Add(value);
        }
      }
    }
  }
}
