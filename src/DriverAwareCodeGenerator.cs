using System;
using System.Linq;
using System.Collections.Generic;
using Microsoft.Cci;
using Microsoft.Cci.MutableCodeModel;

using ZennoVex.Nimbus.ObjectModel;

internal abstract class DriverAwareCodeGenerator : CodeGeneratorBase
{
    #region fields & properties

    private ClrDriverInfo nimbusTypes;
    private ClrDriverInfo NimbusTypes { get => nimbusTypes; set => nimbusTypes = value; }

    #endregion

    internal DriverAwareCodeGenerator(CodeGeneratorHost codeGeneratorHost) 
        : base(codeGeneratorHost)
    {
        NimbusTypes = new ClrDriverInfo(codeGeneratorHost.ClrDriverAssembly, codeGeneratorHost.ClrDriverTypes.ModelsAttribute, codeGeneratorHost.ClrDriverTypes.FamiliesAttribute);
    }

    protected bool ContainsPrimaryName(string attributeName)
    {
        return NimbusTypes.ModelAttributes.Contains(attributeName);
    }

    protected bool ContainsSecondaryName(string attributeName)
    {
        return NimbusTypes.FamilyAttributes.Contains(attributeName);
    }

    protected IMethodDefinition FindStringOverload(IMethodDefinition method, string attributeName)
    {
        ITypeDefinition targetType = ResolveDriverType(method.ContainingTypeDefinition.ResolvedType);

        if (ContainsSecondaryName(attributeName))
        {
            return TypeHelper.GetMethod(targetType, CodeGeneratorHost.MetadataHost.NameTable.GetNameFor("ClrGetFamilyMessageBox"), CodeGeneratorHost.MsCorLib.SystemString);
        }
        if (ContainsPrimaryName(attributeName))
        {
            return TypeHelper.GetMethod(targetType, CodeGeneratorHost.MetadataHost.NameTable.GetNameFor("ClrGetModelMessageBox"), CodeGeneratorHost.MsCorLib.SystemString);
        }

        return null;
    }

    protected List<T> CollectPropertyAttributes<T>(PropertyDefinition propertyDef, Type clrDriverType, Type attributeType, AttributeValueSelector<T> createInstance)
    {
        List<T> entriesForSpecificFamily = new List<T>();
        List<T> entriesForSpecificModel = new List<T>();
        List<T> entriesForOther = new List<T>();

        AttributeArgumentReader mwAh;
        string[] family;
        foreach (Attribute mwAttribute in PropertyAttributeReader.GetAttributes(propertyDef, clrDriverType, attributeType))
        {
            mwAh = new AttributeArgumentReader(mwAttribute);
            family = mwAh.GetValue<string[]>("Families");
            if (family.Length == 0)
            {
                entriesForOther.Add(createInstance(string.Empty, mwAh));
                continue;
            }

            foreach (var f in family)
            {
                if (ContainsSecondaryName(f))
                {
                    entriesForSpecificFamily.Add(createInstance(f, mwAh));
                }
                else if (ContainsPrimaryName(f))
                {
                    entriesForSpecificModel.Add(createInstance(f, mwAh));
                }
            }
        }

        List<T> entries = new List<T>(entriesForSpecificFamily.Count + entriesForSpecificModel.Count + entriesForOther.Count);
        entries.AddRange(entriesForSpecificFamily);
        entries.AddRange(entriesForSpecificModel);
        entries.AddRange(entriesForOther);

        return entries;
    }

    protected delegate T AttributeValueSelector<T>(string modelOrFamily, AttributeArgumentReader attrProperties);
}
