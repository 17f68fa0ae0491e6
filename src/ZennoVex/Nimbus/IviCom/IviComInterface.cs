using System;
using System.Collections.Generic;
using System.Linq;

namespace ZennoVex.Nimbus.IviCom
{
    /// <summary>
    /// An interface of the type library, with its methods and properties and the interface it
    /// derives from (null for none).
    /// </summary>
    public class IviComInterface : IviComType
    {
        public IviComInterface()
        {
            Methods = new List<IviComMethod>();
            Properties = new List<IviComProperty>();
        }

        public string NamespaceQualifiedName { get; internal set; }

        public string HelpSummary { get; internal set; }

        public IviComInterface BaseInterface { get; internal set; }

        public List<IviComMethod> Methods { get; private set; }

        public List<IviComProperty> Properties { get; private set; }

        public IviComTypeLibrary ParentTypeLibrary { get; internal set; }

        /// <summary>A repeated-capability collection: it has an item property.</summary>
        public bool IsIviComCollectionInterface
        {
            get { return Properties.Any(p => p.IsRepeatedCapabilityItemProperty); }
        }

        /// <summary>The properties, with those of the base interfaces first when asked for.</summary>
        public IEnumerable<IviComProperty> GetAllProperties(bool includeBaseInterfaces)
        {
            return GetInterfaces(includeBaseInterfaces).SelectMany(i => i.Properties);
        }

        public IviComProperty[] GetAllProperties(bool includeBaseInterfaces, Predicate<IviComProperty> filter)
        {
            return GetAllProperties(includeBaseInterfaces).Where(p => filter(p)).ToArray();
        }

        public IviComMethod[] GetAllMethods(bool includeBaseInterfaces)
        {
            return GetInterfaces(includeBaseInterfaces).SelectMany(i => i.Methods).ToArray();
        }

        /// <summary>This interface, after its bases from the root down when asked for.</summary>
        private IEnumerable<IviComInterface> GetInterfaces(bool includeBaseInterfaces)
        {
            var interfaces = new List<IviComInterface>();
            for (IviComInterface intf = this; intf != null; intf = includeBaseInterfaces ? intf.BaseInterface : null)
            {
                interfaces.Insert(0, intf);
            }
            return interfaces;
        }
    }
}
