// Stand-in for CCI (Microsoft.Cci): the metadata definitions as views of Mono.Cecil's.
using System;
using System.Collections.Generic;
using System.Linq;
using Mono.Cecil;

namespace Microsoft.Cci
{
    internal class AssemblyView : IAssembly
    {
        internal AssemblyView(MetadataReaderHost host, AssemblyDefinition definition)
        {
            Host = host;
            Definition = definition;
        }

        internal MetadataReaderHost Host { get; private set; }

        internal AssemblyDefinition Definition { get; private set; }

        public string Location
        {
            get { return Definition.MainModule.FileName; }
        }

        internal IEnumerable<INamespaceTypeDefinition> NamespaceTypes
        {
            get { return Definition.MainModule.Types.Select(t => (INamespaceTypeDefinition)Host.TypeView(t)); }
        }
    }

    /// <summary>A type; a generic parameter or other type that does not resolve has no members.</summary>
    internal class TypeView : INamespaceTypeDefinition
    {
        private readonly MetadataReaderHost _host;

        /// <summary>
        /// Every type view, including nested types, generic parameters and arrays, is an
        /// INamespaceTypeDefinition here; in CCI a nested type is an INestedTypeDefinition and not
        /// a namespace type.
        /// </summary>
        internal TypeView(MetadataReaderHost host, TypeReference reference, TypeDefinition definition)
        {
            _host = host;
            Reference = reference;
            Definition = definition;
        }

        internal MetadataReaderHost Host
        {
            get { return _host; }
        }

        internal TypeReference Reference { get; private set; }

        internal TypeDefinition Definition { get; private set; }

        /// <summary>
        /// Returns this view even when the type did not resolve, whereas CCI hands back a dummy
        /// definition; here an unresolved type shows only as having no members.
        /// </summary>
        public ITypeDefinition ResolvedType
        {
            get { return this; }
        }

        public uint InternedKey
        {
            // Keyed by the resolved definition, so a generic instance such as List<int> shares the
            // key of its generic type definition; CCI gives each distinct type its own interned
            // key.
            get { return _host.KeyOf((object)Definition ?? Reference); }
        }

        public IEnumerable<ITypeReference> Interfaces
        {
            get { return Definition == null ? Enumerable.Empty<ITypeReference>() : Definition.Interfaces.Select(i => _host.TypeView(i.InterfaceType)); }
        }

        public IEnumerable<ITypeReference> BaseClasses
        {
            get { return Definition == null || Definition.BaseType == null ? Enumerable.Empty<ITypeReference>() : new[] { _host.TypeView(Definition.BaseType) }; }
        }

        /// <summary>Neither an interface nor a value type.</summary>
        public bool IsClass
        {
            get { return Definition != null && !Definition.IsInterface && !Definition.IsValueType; }
        }

        public bool IsGeneric
        {
            get { return Reference.HasGenericParameters; }
        }

        public ushort GenericParameterCount
        {
            get { return (ushort)Reference.GenericParameters.Count; }
        }

        internal IEnumerable<IMethodDefinition> Methods
        {
            get { return Definition == null ? Enumerable.Empty<IMethodDefinition>() : Definition.Methods.Select(_host.MethodView); }
        }

        internal IEnumerable<IPropertyDefinition> Properties
        {
            get { return Definition == null ? Enumerable.Empty<IPropertyDefinition>() : Definition.Properties.Select(_host.PropertyView); }
        }

        internal IEnumerable<IEventDefinition> Events
        {
            get { return Definition == null ? Enumerable.Empty<IEventDefinition>() : Definition.Events.Select(_host.EventView); }
        }

        public IEnumerable<ITypeDefinitionMember> GetMembersNamed(IName name, bool ignoreCase)
        {
            StringComparison comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            // Only methods, properties and events are searched, so fields and nested types of that
            // name are not found, whereas CCI returns every member with the name.
            return Methods.Where(m => string.Equals(m.Name.Value, name.Value, comparison)).Cast<ITypeDefinitionMember>()
                .Concat(Properties.Where(p => string.Equals(p.Name.Value, name.Value, comparison)))
                .Concat(Events.Where(e => string.Equals(e.Name.Value, name.Value, comparison)));
        }

        /// <summary>Namespace and name, nested types after their declaring type, without generic arity.</summary>
        internal virtual string GetName(NameFormattingOptions options)
        {
            string name = Reference.Name;
            int backtick = name.IndexOf('`');
            if (backtick >= 0)
            {
                name = name.Substring(0, backtick);
            }
            if (Reference.DeclaringType != null && !Reference.IsGenericParameter)
            {
                char separator = (options & NameFormattingOptions.UseReflectionStyleForNestedTypeNames) != 0 ? '+' : '.';
                return ((TypeView)_host.TypeView(Reference.DeclaringType)).GetName(options) + separator + name;
            }
            return string.IsNullOrEmpty(Reference.Namespace) ? name : Reference.Namespace + "." + name;
        }
    }

    /// <summary>An instance of a generic type, named with its type arguments.</summary>
    internal class GenericTypeInstanceView : TypeView
    {
        private readonly List<ITypeReference> _arguments;

        internal GenericTypeInstanceView(MetadataReaderHost host, GenericInstanceType instance, List<ITypeReference> arguments)
            : base(host, instance, instance.ElementType.Resolve())
        {
            _arguments = arguments;
        }

        internal override string GetName(NameFormattingOptions options)
        {
            return base.GetName(options) + "<" + string.Join(", ", _arguments.Select(a => TypeHelper.GetTypeName(a, options))) + ">";
        }
    }

    internal class ArrayTypeView : TypeView, IArrayType
    {
        private readonly int _rank;

        /// <summary>
        /// An array view has no Cecil definition, so its BaseClasses are empty and IsClass is
        /// false, whereas CCI gives an array System.Array as its base class.
        /// </summary>
        internal ArrayTypeView(MetadataReaderHost host, ArrayType array, ITypeReference elementType)
            : base(host, array, null)
        {
            ElementType = elementType;
            _rank = array.Rank;
        }

        public ITypeReference ElementType { get; private set; }

        internal override string GetName(NameFormattingOptions options)
        {
            return TypeHelper.GetTypeName(ElementType, options) + "[" + new string(',', _rank - 1) + "]";
        }
    }

    internal class MethodView : IMethodDefinition
    {
        private readonly MetadataReaderHost _host;

        internal MethodView(MetadataReaderHost host, MethodDefinition definition)
        {
            _host = host;
            Definition = definition;
        }

        internal MetadataReaderHost Host
        {
            get { return _host; }
        }

        internal MethodDefinition Definition { get; private set; }

        public IMethodDefinition ResolvedMethod
        {
            get { return this; }
        }

        public uint InternedKey
        {
            get { return _host == null ? 0 : _host.KeyOf(Definition); }
        }

        public ITypeDefinition ContainingTypeDefinition
        {
            get { return Definition.DeclaringType == null ? null : (ITypeDefinition)_host.TypeView(Definition.DeclaringType); }
        }

        public IEnumerable<ICustomAttribute> Attributes
        {
            get { return Definition.CustomAttributes.Select(a => (ICustomAttribute)new AttributeView(_host, a)); }
        }

        public bool IsAbstract
        {
            get { return Definition.IsAbstract; }
        }

        public bool IsStatic
        {
            get { return Definition.IsStatic; }
        }

        public bool IsConstructor
        {
            get { return Definition.IsConstructor && !Definition.IsStatic; }
        }

        public bool IsStaticConstructor
        {
            get { return Definition.IsConstructor && Definition.IsStatic; }
        }

        public IName Name
        {
            get { return NameTable.Instance.GetNameFor(Definition.Name); }
        }

        public bool IsGeneric
        {
            get { return Definition.HasGenericParameters; }
        }

        public ushort GenericParameterCount
        {
            get { return (ushort)Definition.GenericParameters.Count; }
        }

        public ushort ParameterCount
        {
            get { return (ushort)Definition.Parameters.Count; }
        }

        public IEnumerable<IParameterDefinition> Parameters
        {
            get { return Definition.Parameters.Select(p => (IParameterDefinition)new ParameterView(_host, p)); }
        }
    }

    /// <summary>A parameter; a by-reference parameter has the type it refers to.</summary>
    internal class ParameterView : IParameterDefinition
    {
        private readonly MetadataReaderHost _host;
        private readonly ParameterDefinition _definition;

        internal ParameterView(MetadataReaderHost host, ParameterDefinition definition)
        {
            _host = host;
            _definition = definition;
        }

        public bool IsByReference
        {
            get { return _definition.ParameterType.IsByReference; }
        }

        public bool IsOut
        {
            get { return _definition.IsOut; }
        }

        public bool IsModified
        {
            get { return _definition.ParameterType is IModifierType; }
        }

        public ITypeReference Type
        {
            get { return _host.TypeView(_definition.ParameterType); }
        }
    }

    internal class AttributeView : ICustomAttribute
    {
        private readonly MetadataReaderHost _host;
        private readonly CustomAttribute _attribute;

        internal AttributeView(MetadataReaderHost host, CustomAttribute attribute)
        {
            _host = host;
            _attribute = attribute;
        }

        public ITypeReference Type
        {
            get { return _host.TypeView(_attribute.AttributeType); }
        }
    }
}
