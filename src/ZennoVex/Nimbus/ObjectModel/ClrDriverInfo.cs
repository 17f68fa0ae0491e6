/*
 * Collects, once at construction, the Names values of every instance of two given attribute types
 * on a driver assembly, keeping models and families in separate lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace ZennoVex.Nimbus.ObjectModel
{
    /// <summary>
    /// The models and families the driver assembly names in its assembly attributes.
    /// </summary>
    internal class ClrDriverInfo
    {
        internal ClrDriverInfo(Assembly clrDriverAssembly, Type modelsAttribute, Type familiesAttribute)
        {
            this.ModelNames = GetNames(clrDriverAssembly, modelsAttribute);
            this.FamilyNames = GetNames(clrDriverAssembly, familiesAttribute);
        }

        internal List<string> ModelNames { get; private set; }

        internal List<string> FamilyNames { get; private set; }

        private static List<string> GetNames(Assembly assembly, Type attributeType)
        {
            // Inherited attributes are not requested; each attribute's Names array is appended in
            // turn, so attributes naming A,B and C give A,B,C.
            return assembly.GetCustomAttributes(attributeType, false).Cast<Attribute>().SelectMany(a => new AttributeArgumentReader(a).GetValue<string[]>("Names")).ToList();
        }
    }
}
