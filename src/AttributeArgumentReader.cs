using System;
using System.Reflection;

/// <summary>
/// Reads the named arguments of an attribute instance: its properties, or its fields.
/// </summary>
internal class AttributeArgumentReader
{
	private const BindingFlags InstanceMembers = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
	private readonly Attribute attribute;

	internal AttributeArgumentReader(Attribute attribute)
	{
		this.attribute = attribute;
	}

	internal T GetPropertyValue<T>(string propertyName)
	{
		return (T)this.attribute.GetType().GetProperty(propertyName, InstanceMembers).GetValue(this.attribute, null);
	}

	/// <summary>
	/// The property of that name, else the field.
	/// </summary>
	internal T GetValue<T>(string name)
	{
		PropertyInfo property = this.attribute.GetType().GetProperty(name, InstanceMembers);
		return property != null ? (T)property.GetValue(this.attribute, null) : (T)this.attribute.GetType().GetField(name, InstanceMembers).GetValue(this.attribute);
	}
}
