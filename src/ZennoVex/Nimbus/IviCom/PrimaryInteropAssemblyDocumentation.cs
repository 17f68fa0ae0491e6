using System.Collections.Generic;
using System.Linq;

namespace ZennoVex.Nimbus.IviCom
{
    /// <summary>
    /// The parameter lists of documentation ids of the members of a type library's primary interop
    /// assembly, e.g. "(System.Int32,System.Double[]@)": empty for no parameters, arrays with [],
    /// parameters that are not In marked by reference with @.
    /// </summary>
    public static class PrimaryInteropAssemblyDocumentation
    {
        public static string GetMethodParametersSignature(IviComMethod method)
        {
            return GetSignature(method.Parameters.Select(GetParameterType));
        }

        public static string GetPropertyIndexParametersSignature(IviComProperty property)
        {
            return GetSignature(property.Parameters.Select(GetParameterType));
        }

        public static string GetPropertyGetterParametersSignature(IviComProperty property)
        {
            return GetPropertyIndexParametersSignature(property);
        }

        /// <summary>The index parameters, then the value.</summary>
        public static string GetPropertySetterParametersSignature(IviComProperty property)
        {
            return GetSignature(property.Parameters.Select(GetParameterType).Concat(new[] { GetTypeName(property.Type, property.IsArray) }));
        }

        private static string GetSignature(IEnumerable<string> parameterTypes)
        {
            string list = string.Join(",", parameterTypes);
            return list.Length == 0 ? string.Empty : "(" + list + ")";
        }

        private static string GetParameterType(IviComParameter parameter)
        {
            return GetTypeName(parameter.Type, parameter.IsArray) + (parameter.Direction == ParameterDirection.In ? string.Empty : "@");
        }

        private static string GetTypeName(IviComType type, bool isArray)
        {
            string name = type is IviComInterface ? ((IviComInterface)type).NamespaceQualifiedName
                : type is IviComEnum ? ((IviComEnum)type).NamespaceQualifiedName
                : "System." + type.Name;
            return isArray ? name + "[]" : name;
        }
    }
}
