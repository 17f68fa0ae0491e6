// Stand-in for the driver runtime library: the types a driver assembly uses and the code-weaving
// build tool looks for by name, with only the members the tool reads.
using System;
using System.Collections.Generic;

namespace ZennoVex.Nimbus.Driver
{
    /// <summary>
    /// Marks a member of a driver type that the build tool weaves: Families names the models or
    /// families the member is restricted to; IgnoreClrDriver leaves the member as it is.
    /// </summary>
    public abstract class NimbusMemberAttribute : Attribute
    {
        protected NimbusMemberAttribute()
        {
            Families = new string[0];
        }

        public string[] Families { get; set; }

        public bool IgnoreClrDriver { get; set; }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class NimbusMethodAttribute : NimbusMemberAttribute
    {
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class NimbusPropertyAttribute : NimbusMemberAttribute
    {
    }

    [AttributeUsage(AttributeTargets.Event)]
    public sealed class NimbusEventAttribute : NimbusMemberAttribute
    {
    }

    /// <summary>The instrument models the driver supports.</summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class ModelsAttribute : Attribute
    {
        public ModelsAttribute(params string[] names)
        {
            Names = names;
        }

        public string[] Names { get; private set; }
    }

    /// <summary>The model families the driver supports.</summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class FamiliesAttribute : Attribute
    {
        public FamiliesAttribute(params string[] names)
        {
            Names = names;
        }

        public string[] Names { get; private set; }
    }

    /// <summary>Values the build tool collects from a driver member.</summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
    public sealed class CollectedAttribute : Attribute
    {
        public CollectedAttribute(params string[] values)
        {
            Values = values;
        }

        public IList<string> Values { get; private set; }
    }

    /// <summary>An object that gives access to a node of another driver object.</summary>
    public interface IAccessor
    {
    }

    /// <summary>A node of a driver's object hierarchy; the woven members call it before they return.</summary>
    public interface IObjectNode
    {
        void ClrGetModelMessageBox(string model);

        void ClrGetFamilyMessageBox(string family);
    }

    /// <summary>A proxy of a driver object; the woven members call it before they return.</summary>
    public interface IObjectProxy
    {
        void ClrGetModelMessageBox(string model);

        void ClrGetFamilyMessageBox(string family);
    }
}
