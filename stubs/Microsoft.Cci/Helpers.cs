// Stand-in for CCI (Microsoft.Cci): the helpers the build tool calls, over the Cecil-backed views.
using System.Collections.Generic;
using System.Linq;
using Mono.Cecil;

namespace Microsoft.Cci
{
    public static class TypeHelper
    {
        /// <summary>The method of the type with the name and parameter types, or Dummy.Method.</summary>
        public static IMethodDefinition GetMethod(ITypeDefinition declaringType, IName methodName, params ITypeReference[] parameterTypes)
        {
            foreach (IMethodDefinition method in declaringType.GetMembersNamed(methodName, false).OfType<IMethodDefinition>())
            {
                List<IParameterDefinition> parameters = method.Parameters.ToList();
                if (parameters.Count == parameterTypes.Length && parameters.Zip(parameterTypes, (p, t) => !p.IsByReference && TypesAreEquivalent(p.Type, t, false)).All(m => m))
                {
                    return method;
                }
            }
            return Dummy.Method;
        }

        public static string GetTypeName(ITypeReference type)
        {
            return GetTypeName(type, NameFormattingOptions.None);
        }

        public static string GetTypeName(ITypeReference type, NameFormattingOptions options)
        {
            // Works only on type views made by this stub's host, since any other ITypeReference
            // fails the cast; CCI's helper names any type reference.
            return ((TypeView)type).GetName(options);
        }

        /// <summary>
        /// Ignores resolveTypes and compares full names, so same-named types from different
        /// assemblies count as equivalent; CCI compares the types' interned keys instead.
        /// </summary>
        public static bool TypesAreEquivalent(ITypeReference type1, ITypeReference type2, bool resolveTypes)
        {
            return type1 != null && type2 != null && GetTypeName(type1) == GetTypeName(type2);
        }

        public static IAssembly GetDefiningUnit(ITypeDefinition type)
        {
            TypeDefinition definition = ((TypeView)type).Definition;
            return definition == null ? null : ((TypeView)type).Host.AssemblyView(definition.Module.Assembly);
        }
    }

    public static class MemberHelper
    {
        public static IEnumerable<IMethodReference> GetExplicitlyOverriddenMethods(IMethodDefinition method)
        {
            var view = (MethodView)method;
            return view.Definition.Overrides.Select(o => (IMethodReference)view.Host.MethodView(o.Resolve())).Where(m => m != null);
        }

        /// <summary>The methods of the type's interfaces that the method implements by name and signature.</summary>
        public static IEnumerable<IMethodDefinition> GetImplicitlyImplementedInterfaceMethods(IMethodDefinition method)
        {
            var view = (MethodView)method;
            if (!view.Definition.IsVirtual)
            {
                return Enumerable.Empty<IMethodDefinition>();
            }
            string signature = string.Join(",", view.Definition.Parameters.Select(p => p.ParameterType.FullName));
            return view.Definition.DeclaringType.Interfaces.Select(i => i.InterfaceType.Resolve()).Where(i => i != null)
                .SelectMany(i => i.Methods)
                .Where(m => m.Name == view.Definition.Name && string.Join(",", m.Parameters.Select(p => p.ParameterType.FullName)) == signature)
                .Select(view.Host.MethodView);
        }
    }

    public static class AttributeHelper
    {
        public static bool Contains(IEnumerable<ICustomAttribute> attributes, ITypeReference attributeType)
        {
            return attributes.Any(a => TypeHelper.TypesAreEquivalent(a.Type, attributeType, false));
        }
    }

    public static class Dummy
    {
        /// <summary>The method that stands for none.</summary>
        public static readonly IMethodDefinition Method = new MethodView(null, new MethodDefinition(string.Empty, 0, new TypeReference("System", "Void", null, null)));
    }

    public static class SourceDummy
    {
        /// <summary>The location of code that has no place in a source file.</summary>
        public static readonly ILocation PrimarySourceLocation = new NoLocation();

        private class NoLocation : ILocation
        {
        }
    }
}
