/*
 * Renders the driver's IVI.NET assembly description as a string in the .NET XML documentation
 * layout. A doc root holds the assembly name and a members list, and each member element has a
 * name attribute with an ID prefix (T, M, P, F, E) and the help text as its summary. ToXmlString
 * walks the type kinds, then each type's methods, properties and events, or each enum's values.
 * DriverNameBuilder supplies the member names and parameter text for methods, properties and
 * events.
 */
using System;
using System.Xml;
using System.Text;
using ZennoVex.Nimbus.IviNet;

internal class IviNetXmlExporter
{
  IviNetDriver driver;
  DriverNameBuilder nameBuilder;

  public IviNetXmlExporter(IviNetDriver driver)
  {
    if (driver == null)
    {
      throw new ArgumentNullException("driver");
    }
    this.driver = driver;
    this.nameBuilder = new DriverNameBuilder(driver);
  }

  public string ToXmlString()
  {
    var settings = new XmlWriterSettings();
    settings.Indent = true;
    settings.IndentChars = "  ";
    settings.Encoding = Encoding.UTF8;
    settings.OmitXmlDeclaration = true;
    var sb = new StringBuilder();
    // The writer is disposed before the builder is read, so all buffered output, including closing
    // tags, reaches sb; the declaration is omitted, so the string starts at the doc element.
    using (var xw = XmlWriter.Create(sb, settings))
    {
      this.WriteMembers(xw);
    }
    return sb.ToString();
  }

  void WriteMembers(XmlWriter xw)
  {
    xw.WriteStartElement("doc");
    this.WriteAssembly(xw);
    this.WriteTypes(xw);
    xw.WriteEndElement();
  }

  void WriteAssembly(XmlWriter xw)
  {
    xw.WriteStartElement("assembly");
    xw.WriteElementString("name", this.driver.IviNet.Assembly.Name);
    xw.WriteEndElement();
  }

  void WriteTypes(XmlWriter xw)
  {
    xw.WriteStartElement("members");
    // Types are written grouped by kind in this fixed order: classes, interfaces, structs, enums,
    // exceptions, delegates.
    foreach (var type in this.driver.IviNet.Assembly.Classes)
    {
      this.WriteType(xw, type);
    }
    foreach (var type in this.driver.IviNet.Assembly.Interfaces)
    {
      this.WriteType(xw, type);
    }
    foreach (var type in this.driver.IviNet.Assembly.Structs)
    {
      this.WriteType(xw, type);
    }
    foreach (var type in this.driver.IviNet.Assembly.Enums)
    {
      this.WriteType(xw, type);
    }
    foreach (var type in this.driver.IviNet.Assembly.Exceptions)
    {
      this.WriteType(xw, type);
    }
    foreach (var type in this.driver.IviNet.Assembly.Delegates)
    {
      this.WriteType(xw, type);
    }
    xw.WriteEndElement();
  }

  void WriteType(XmlWriter xw, IviNetClass type)
  {
    // The cast selects the shared container overload; passing the uncast value would resolve to
    // this same overload again and recurse without end.
    this.WriteType(xw, (IviNetTypeMemberContainer)type);
  }

  void WriteType(XmlWriter xw, IviNetInterface type)
  {
    this.WriteType(xw, (IviNetTypeMemberContainer)type);
  }

  void WriteType(XmlWriter xw, IviNetStruct type)
  {
    this.WriteType(xw, (IviNetTypeMemberContainer)type);
  }

  void WriteType(XmlWriter xw, IviNetException type)
  {
    this.WriteType(xw, (IviNetTypeMemberContainer)type);
  }

  void WriteType(XmlWriter xw, IviNetDelegate type)
  {
    this.WriteType(xw, (IviNetTypeMemberContainer)type);
  }

  void WriteType(XmlWriter xw, IviNetTypeMemberContainer tmc)
  {
    this.WriteEmptyMember(xw, 'T', tmc.NamespaceQualifiedName, tmc.HelpSummary);
    this.WriteTypeMembers(xw, tmc);
  }

  void WriteType(XmlWriter xw, IviNetEnum e)
  {
    this.WriteEmptyMember(xw, 'T', e.NamespaceQualifiedName, e.HelpSummary);
    // Enums get no method, property or event entries; each value is written as its own field entry
    // after the type entry.
    foreach (var em in e.Members)
    {
      this.WriteMember(xw, e, em);
    }
  }

  void WriteMember(XmlWriter xw, IviNetEnum e, IviNetEnumMember em)
  {
    // The ID is the enum's qualified name plus the value name, e.g. enum A.B.Mode with value Fast
    // gives the name F:A.B.Mode.Fast.
    this.WriteEmptyMember(xw, 'F', e.NamespaceQualifiedName + "." + em.Name, em.HelpSummary);
  }

  void WriteTypeMembers(XmlWriter xw, IviNetTypeMemberContainer tmc)
  {
    foreach (var method in tmc.Methods)
    {
      this.WriteMember(xw, method);
    }
    foreach (var property in tmc.Properties)
    {
      this.WriteMember(xw, property);
    }
    foreach (var evt in tmc.Events)
    {
      this.WriteMember(xw, evt);
    }
  }

  void WriteMember(XmlWriter xw, IviNetMethod method)
  {
    this.WriteStartMember(xw, 'M', this.nameBuilder.BuildMemberName(method) + this.nameBuilder.BuildParameterList(method), method.HelpSummary);
    foreach (var param in method.Parameters)
    {
      this.WriteMember(xw, param);
    }
    // Parameter entries come first inside the still-open member element, and a returns element
    // follows only for non-void methods.
    if (method.ReturnValueType != IviNetPrimitiveType.Void)
    {
      xw.WriteElementString("returns", method.ReturnValueHelpSummary);
    }
    xw.WriteEndElement();
  }

  void WriteMember(XmlWriter xw, IviNetProperty property)
  {
    this.WriteStartMember(xw, 'P', this.nameBuilder.BuildMemberName(property) + this.nameBuilder.BuildParameterClause(property), property.HelpSummary);
    foreach (var param in property.Parameters)
    {
      this.WriteMember(xw, param);
    }
    xw.WriteEndElement();
  }

  void WriteMember(XmlWriter xw, IviNetEvent evt)
  {
    this.WriteEmptyMember(xw, 'E', this.nameBuilder.BuildMemberName(evt), evt.HelpSummary);
  }

  void WriteMember(XmlWriter xw, IviNetParameter param)
  {
    this.WriteParameter(xw, param.Name, param.HelpSummary);
  }

  void WriteParameter(XmlWriter xw, string name, string value)
  {
    xw.WriteStartElement("param");
    xw.WriteAttributeString("name", name);
    // WriteString escapes markup characters, so help text containing < or & still yields
    // well-formed XML.
    xw.WriteString(value);
    xw.WriteEndElement();
  }

  /// <summary>
  /// Leaves the member element open so that callers can append param or returns children; each
  /// caller must write the matching end element.
  /// </summary>
  void WriteStartMember(XmlWriter xw, char memberType, string name, string helpSummary)
  {
    xw.WriteStartElement("member");
    xw.WriteAttributeString("name", string.Format("{0}:{1}", memberType, name));
    xw.WriteElementString("summary", helpSummary);
  }

  void WriteEmptyMember(XmlWriter xw, char memberType, string name, string helpSummary)
  {
    this.WriteStartMember(xw, memberType, name, helpSummary);
    xw.WriteEndElement();
  }
}
