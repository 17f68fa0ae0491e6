/*
 * Adds driver model and family knowledge to the generator base. The constructor reads model and
 * family names from the driver assembly. The helpers use those names to pick a message box lookup
 * method on the driver interface type, or to sort attribute entries by how specific their target
 * is. Subclasses supply a selector delegate that turns each matched attribute into their own entry
 * type.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Microsoft.Cci;
using Microsoft.Cci.MutableCodeModel;

using ZennoVex.Nimbus.ObjectModel;

internal abstract class DriverAwareCodeGenerator : CodeGeneratorBase
{
    #region fields & properties

    private ClrDriverInfo driverInfo;
    private ClrDriverInfo DriverInfo { get => driverInfo; set => driverInfo = value; }

    #endregion

    internal DriverAwareCodeGenerator(CodeGeneratorHost codeGeneratorHost) 
        : base(codeGeneratorHost)
    {
        // Built once per generator from the driver assembly using the Models and Families
        // attribute types, and every name check below queries it.
        DriverInfo = new ClrDriverInfo(codeGeneratorHost.ClrDriverAssembly, codeGeneratorHost.ClrDriverTypes.ModelsAttribute, codeGeneratorHost.ClrDriverTypes.FamiliesAttribute);
    }

    protected bool ContainsModelName(string modelOrFamily)
    {
        return DriverInfo.ModelNames.Contains(modelOrFamily);
    }

    protected bool ContainsFamilyName(string modelOrFamily)
    {
        return DriverInfo.FamilyNames.Contains(modelOrFamily);
    }

    /// <summary>
    /// Family names are checked before model names, so a name found in both selects
    /// ClrGetFamilyMessageBox, and a name found in neither returns null. The lookup runs on the
    /// type from ResolveDriverType, which can itself be null.
    /// </summary>
    protected IMethodDefinition FindStringOverload(IMethodDefinition method, string modelOrFamily)
    {
        ITypeDefinition targetType = ResolveDriverType(method.ContainingTypeDefinition.ResolvedType);

        if (ContainsFamilyName(modelOrFamily))
        {
            return TypeHelper.GetMethod(targetType, CodeGeneratorHost.MetadataHost.NameTable.GetNameFor("ClrGetFamilyMessageBox"), CodeGeneratorHost.MsCorLib.SystemString);
        }
        if (ContainsModelName(modelOrFamily))
        {
            return TypeHelper.GetMethod(targetType, CodeGeneratorHost.MetadataHost.NameTable.GetNameFor("ClrGetModelMessageBox"), CodeGeneratorHost.MsCorLib.SystemString);
        }

        return null;
    }

    /// <summary>
    /// Entries are grouped as family-specific, then model-specific, then attributes with no
    /// families, keeping attribute order within each group. Names that are neither a known family
    /// nor a known model are dropped. Example: attribute A with Families [F1, M1, X] and attribute
    /// B with an empty array give A/F1, A/M1, then B with an empty name.
    /// </summary>
    protected List<T> CollectPropertyAttributes<T>(PropertyDefinition propertyDef, Type clrDriverType, Type attributeType, AttributeValueSelector<T> createInstance)
    {
        List<T> entriesForSpecificFamily = new List<T>();
        List<T> entriesForSpecificModel = new List<T>();
        List<T> entriesForOther = new List<T>();

        AttributeArgumentReader reader;
        string[] families;
        foreach (Attribute attribute in PropertyAttributeReader.GetAttributes(propertyDef, clrDriverType, attributeType))
        {
            reader = new AttributeArgumentReader(attribute);
            families = reader.GetValue<string[]>("Families");
            if (families.Length == 0)
            {
                entriesForOther.Add(createInstance(string.Empty, reader));
                continue;
            }

            foreach (var modelOrFamily in families)
            {
                if (ContainsFamilyName(modelOrFamily))
                {
                    entriesForSpecificFamily.Add(createInstance(modelOrFamily, reader));
                }
                else if (ContainsModelName(modelOrFamily))
                {
                    entriesForSpecificModel.Add(createInstance(modelOrFamily, reader));
                }
            }
        }

        List<T> entries = new List<T>(entriesForSpecificFamily.Count + entriesForSpecificModel.Count + entriesForOther.Count);
        entries.AddRange(entriesForSpecificFamily);
        entries.AddRange(entriesForSpecificModel);
        entries.AddRange(entriesForOther);

        return entries;
    }

    /// <summary>
    /// Receives the matched model or family name, or an empty string for an attribute without
    /// families, plus the reader for that attribute's arguments.
    /// </summary>
    protected delegate T AttributeValueSelector<T>(string modelOrFamily, AttributeArgumentReader attrProperties);
}
