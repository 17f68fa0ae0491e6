/*
 * Holds the types of an IVI.NET driver's assembly in six lists by kind. The help builder emits
 * topics in the order of these lists.
 */
using System.Collections.Generic;

namespace ZennoVex.Nimbus.IviNet
{
    /// <summary>
    /// The assembly of an IVI.NET driver and the types it defines, by kind.
    /// </summary>
    public class IviNetAssembly
    {
        /// <summary>
        /// All lists start empty, so they can be filled or enumerated without null checks even when
        /// the assembly has no type of a kind.
        /// </summary>
        public IviNetAssembly()
        {
            Classes = new List<IviNetClass>();
            Interfaces = new List<IviNetInterface>();
            Structs = new List<IviNetStruct>();
            Enums = new List<IviNetEnum>();
            Exceptions = new List<IviNetException>();
            Delegates = new List<IviNetDelegate>();
        }

        public string Name { get; internal set; }

        public List<IviNetClass> Classes { get; private set; }

        public List<IviNetInterface> Interfaces { get; private set; }

        public List<IviNetStruct> Structs { get; private set; }

        public List<IviNetEnum> Enums { get; private set; }

        public List<IviNetException> Exceptions { get; private set; }

        public List<IviNetDelegate> Delegates { get; private set; }
    }
}
