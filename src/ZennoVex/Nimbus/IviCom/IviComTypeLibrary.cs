using System.Collections.Generic;
using System.Linq;

namespace ZennoVex.Nimbus.IviCom
{
    /// <summary>
    /// The type library of an IVI-COM driver, with the name of its interop assembly.
    /// </summary>
    public class IviComTypeLibrary
    {
        public IviComTypeLibrary()
        {
            Classes = new List<IviComClass>();
            Interfaces = new NamedItemCollection<IviComInterface>();
            Enums = new List<IviComEnum>();
        }

        public string AssemblyName { get; internal set; }

        public List<IviComClass> Classes { get; private set; }

        public NamedItemCollection<IviComInterface> Interfaces { get; private set; }

        public List<IviComEnum> Enums { get; private set; }

        /// <summary>The class a client creates first; the driver's entry point.</summary>
        public IviComClass RootClass { get; internal set; }

        /// <summary>The class whose default interface has the given name, or null.</summary>
        public IviComClass FindClassImplementingInterface(string interfaceName)
        {
            return Classes.FirstOrDefault(c => c.DefaultInterface != null && c.DefaultInterface.Name == interfaceName);
        }

        /// <summary>The properties of the interface that return an interface and take no parameters.</summary>
        public IviComProperty[] FindInterfaceReferenceProperties(IviComInterface intf, bool includeBaseInterfaces)
        {
            return intf.GetAllProperties(includeBaseInterfaces, p => p.IsInterfaceReferenceProperty);
        }
    }
}
