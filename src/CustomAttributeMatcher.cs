using System.Collections.Generic;
using Microsoft.Cci;
using System;

internal static class CustomAttributeMatcher
{
    /// <summary>
    /// Determines if the attributes have an attribute of a particular type.
    /// </summary>
    /// <param name="attributes">The collection of attributes to search in</param>
    /// <param name="attributeType">The type of the attribute</param>
    /// <returns>True when the attribute exists, false otherwise</returns>
    internal static bool HasAttributeOfType(this IEnumerable<ICustomAttribute> attributes, ITypeDefinition attributeType)
    {
        foreach (var attribute in attributes)
        {
            // Compares resolved definitions by reference, so an attribute whose type does not
            // resolve to the same definition object does not match.
            if (attribute.Type.ResolvedType == attributeType)
            {
                return true;
            }
        }
        return false;
    }
}
