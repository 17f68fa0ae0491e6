// Stand-in for CCI (Microsoft.Cci, Microsoft.Cci.PeReader): the host that reads assemblies, here
// with Mono.Cecil, and keeps one view of each Cecil definition it hands out.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mono.Cecil;
using Microsoft.Cci.MutableCodeModel;

namespace Microsoft.Cci
{
    public abstract class MetadataReaderHost : IMetadataHost, IDisposable
    {
        private readonly Dictionary<object, object> _views = new Dictionary<object, object>();
        private readonly Dictionary<object, uint> _keys = new Dictionary<object, uint>();

        protected MetadataReaderHost()
        {
            Resolver = new HostResolver();
        }

        public INameTable NameTable
        {
            get { return Microsoft.Cci.NameTable.Instance; }
        }

        internal HostResolver Resolver { get; private set; }

        /// <summary>The method bodies taken out for change, written back when their assembly is written.</summary>
        internal List<MethodBody> OpenBodies = new List<MethodBody>();

        internal IAssembly CoreAssembly
        {
            get { return AssemblyView(Resolver.Resolve(AssemblyNameReference.Parse("mscorlib"))); }
        }

        /// <summary>Reads the assembly at the location once; the references of later reads resolve to it.</summary>
        public IAssembly LoadUnitFrom(string location)
        {
            string folder = Path.GetDirectoryName(Path.GetFullPath(location));
            if (!Resolver.GetSearchDirectories().Contains(folder))
            {
                Resolver.AddSearchDirectory(folder);
            }
            AssemblyDefinition assembly = AssemblyDefinition.ReadAssembly(location, new ReaderParameters { AssemblyResolver = Resolver, InMemory = true });
            return AssemblyView(Resolver.Register(assembly));
        }

        /// <summary>Closes the assemblies that the resolver has read from their files.</summary>
        public void Dispose()
        {
            Resolver.Dispose();
        }

        /// <summary>A number of its own for each definition.</summary>
        internal uint KeyOf(object definition)
        {
            uint key;
            if (!_keys.TryGetValue(definition, out key))
            {
                key = (uint)_keys.Count + 1;
                _keys.Add(definition, key);
            }
            return key;
        }

        internal T View<T>(object definition, Func<T> create) where T : class
        {
            object view;
            if (!_views.TryGetValue(definition, out view))
            {
                view = create();
                _views.Add(definition, view);
            }
            return (T)view;
        }

        internal IAssembly AssemblyView(AssemblyDefinition assembly)
        {
            return View(assembly, () => new AssemblyView(this, assembly));
        }

        /// <summary>
        /// The view of a type: arrays as arrays, generic instances with their arguments, other
        /// specifications as their element type.
        /// </summary>
        internal ITypeReference TypeView(TypeReference type)
        {
            if (type == null)
            {
                return null;
            }
            var array = type as ArrayType;
            if (array != null)
            {
                ITypeReference element = TypeView(array.ElementType);
                return View(Tuple.Create(element, array.Rank), () => new ArrayTypeView(this, array, element));
            }
            var instance = type as GenericInstanceType;
            if (instance != null)
            {
                List<ITypeReference> arguments = instance.GenericArguments.Select(TypeView).ToList();
                return View(instance.FullName, () => new GenericTypeInstanceView(this, instance, arguments));
            }
            var specification = type as TypeSpecification;
            if (specification != null)
            {
                return TypeView(specification.ElementType);
            }
            TypeDefinition definition = type.Resolve();
            return View((object)definition ?? type, () => new TypeView(this, type, definition));
        }

        internal IMethodDefinition MethodView(MethodDefinition method)
        {
            return method == null ? null : View(method, () => new MethodView(this, method));
        }

        internal IPropertyDefinition PropertyView(Mono.Cecil.PropertyDefinition property)
        {
            return View(property, () => new MutableCodeModel.PropertyDefinition(this, property));
        }

        internal IEventDefinition EventView(Mono.Cecil.EventDefinition @event)
        {
            return View(@event, () => new MutableCodeModel.EventDefinition(this, @event));
        }

        /// <summary>A resolver that also answers with the assemblies the host has read by path.</summary>
        internal class HostResolver : DefaultAssemblyResolver
        {
            internal AssemblyDefinition Register(AssemblyDefinition assembly)
            {
                try
                {
                    return Resolve(assembly.Name);
                }
                catch (AssemblyResolutionException)
                {
                    RegisterAssembly(assembly);
                    return assembly;
                }
            }
        }
    }

    /// <summary>Names, one object per distinct string, told apart by their key.</summary>
    internal class NameTable : INameTable
    {
        internal static readonly NameTable Instance = new NameTable();
        private readonly Dictionary<string, IName> _names = new Dictionary<string, IName>();

        public IName GetNameFor(string name)
        {
            lock (_names)
            {
                IName result;
                if (!_names.TryGetValue(name, out result))
                {
                    result = new Name(_names.Count + 1, name);
                    _names.Add(name, result);
                }
                return result;
            }
        }

        private class Name : IName
        {
            internal Name(int key, string value)
            {
                UniqueKey = key;
                Value = value;
            }

            public int UniqueKey { get; private set; }

            public string Value { get; private set; }
        }
    }
}

namespace Microsoft.Cci.PeReader
{
    public class DefaultHost : MetadataReaderHost
    {
    }
}
