using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Cci;
using System.Reflection;
using System.Diagnostics.Contracts;

internal static class MethodAttributeExtensions
{
    /// <summary>
    /// First attribute matching attribute provider
    /// </summary>
    /// <param name="containingCLRType">The CLR Type this provider is sourced from</param>
    /// <param name="CLRAttributeType">The type of the CLR attribute</param>
    /// <returns>First System.Attribute</returns>
    internal static Attribute GetMethodAttribute(this IMethodDefinition methodDef, Type containingCLRType, Type CLRAttributeType)
    {
        return GetMethodAttribute(methodDef, containingCLRType, CLRAttributeType, false);
    }

    /// <summary>
    /// First attribute matching attribute provider
    /// </summary>
    /// <param name="containingCLRType">The CLR Type this provider is sourced from</param>
    /// <param name="CLRAttributeType">The type of the CLR attribute</param>
    /// <returns>First System.Attribute</returns>
    internal static Attribute GetMethodAttribute(this IMethodDefinition methodDef, Type containingCLRType, Type CLRAttributeType, bool inherit)
    {
        return GetMethodAttributes(methodDef, containingCLRType, CLRAttributeType, inherit).FirstOrDefault();
    }

    /// <summary>
    /// All attributes matching attribute provider
    /// </summary>
    /// <param name="containingCLRType">The CLR Type this provider is sourced from</param>
    /// <param name="CLRAttributeType">The type of the CLR attribute</param>
    /// <returns>IEnumerable<Attribute></returns>
    internal static IEnumerable<Attribute> GetMethodAttributes(this IMethodDefinition methodDef, Type containingCLRType, Type CLRAttributeType)
    {
        return GetMethodAttributes(methodDef, containingCLRType, CLRAttributeType, false);
    }

    /// <summary>
    /// All attributes matching attribute provider
    /// </summary>
    /// <param name="containingCLRType">The CLR Type this provider is sourced from</param>
    /// <param name="CLRAttributeType">The type of the CLR attribute</param>
    /// <param name="inherit">Do we include inherited attributes</param>
    /// <returns>IEnumerable<Attribute></returns>
    internal static IEnumerable<Attribute> GetMethodAttributes(this IMethodDefinition methodDef, Type containingCLRType, Type CLRAttributeType, bool inherit)
    {
        // Unlike the event path, a method with no match yields an empty sequence instead of
        // throwing.
        System.Reflection.MethodInfo clrMethod = methodDef.FindMatchingMethod(containingCLRType);
        if (clrMethod != null)
        {
            foreach (Attribute attr in clrMethod.GetCustomAttributes(CLRAttributeType, inherit))
            {
                yield return attr;
            }
        }
    }

    /// <summary>
    /// Retrieves an implementation of this method provider from a type (class).
    /// </summary>
    /// <param name="methodDef">The methodDef</param>
    /// <param name="containingCLRType">The type containing the methodDef (argument) To find an implementation in</param>
    /// <returns>A System.Reflection.MethodInfo, or null</returns>
    internal static System.Reflection.MethodInfo FindMatchingMethod(this IMethodDefinition methodDef, Type containingCLRType)
    {
        // Static methods are excluded, so a static method never matches even with equal name and
        // signature.
        const BindingFlags INSTANCE_PUBLIC_AND_NONPUBLIC = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        // The cheap name, generic and count checks come before the per-parameter comparison, and
        // && short-circuits, so the indexed loop runs only when both parameter lists have the same
        // length.
        var result = from m in containingCLRType.GetMethods(INSTANCE_PUBLIC_AND_NONPUBLIC)
                     where   // Match the method names
                             (m.Name == methodDef.Name.Value) &&

                             // Match generic and normal methods
                             (m.IsGenericMethod == methodDef.IsGeneric) &&

                             // Check generic types
                             (m.GetGenericArguments().Length == methodDef.GenericParameterCount) &&

                             // Check parameters count
                             (m.GetParameters().Length == methodDef.ParameterCount) &&

                             // Check parameters
                             ((Func<bool>)(() =>
                             {
                                 var methodParameters = m.GetParameters();
                                 // Copied to a list for indexed access in step with the reflection
                                 // parameter array.
                                 var definitionParameters = methodDef.Parameters.ToList();
                                 for (int index = 0; index < methodParameters.Length; ++index)
                                 {
                                     if (!ParameterMatcher.MatchesParameter(definitionParameters[index], methodParameters[index]))
                                     {
                                         return false;
                                     }
                                 }
                                 return true;
                             }))()
                     select m;

        // With overloads that ParameterMatcher cannot tell apart, the first method GetMethods
        // returns wins.
        return result.FirstOrDefault();
    }

    /// <summary>
    /// Determines whether the member explicitly overrides another member.
    /// </summary>
    /// <param name="implementingMethod">The method that may contain implementation(s) it overrides</param>
    /// <param name="declaringMethod">The method that might be overridden</param>
    /// <returns>A boolean of whether the methods override</returns>
    internal static bool OverridesExplicitly(this IMethodDefinition implementingMethod, IMethodDefinition declaringMethod)
    {
        // Continue to check each overridden method sequence until one returns true
        uint declaringKey = declaringMethod.ResolvedMethod.InternedKey;
        foreach (IMethodReference methodReference in MemberHelper.GetExplicitlyOverriddenMethods(implementingMethod))
        {
            if (methodReference.ResolvedMethod.InternedKey == declaringKey)
            {
                return true;
            }
        }

        // none matched
        return false;
    }

    /// <summary>
    /// Check if a method implicitly implements an interface method.
    /// </summary>
    /// <param name="implementingMethod">The method that may implicitly implement interface method(s)</param>
    /// <param name="declaringMethod">The interface method that might be implemented</param>
    /// <returns>A boolean of whether the method implicitly implements the other</returns>
    internal static bool ImplementsImplicitly(this IMethodDefinition implementingMethod, IMethodDefinition declaringMethod)
    {
        // Continue to check each implemented method sequence until one returns true
        uint declaringKey = declaringMethod.ResolvedMethod.InternedKey;
        // Each item is cast to IMethodDefinition by foreach; a sequence item of another type
        // throws InvalidCastException.
        foreach (IMethodDefinition methodReference in MemberHelper.GetImplicitlyImplementedInterfaceMethods(implementingMethod))
        {
            if (methodReference.ResolvedMethod.InternedKey == declaringKey)
            {
                return true;
            }
        }

        // none matched
        return false;
    }
}
