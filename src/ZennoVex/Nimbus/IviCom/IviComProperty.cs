using System.Collections.Generic;

namespace ZennoVex.Nimbus.IviCom
{
    /// <summary>
    /// A property of an interface. A property that returns an interface is an interface reference
    /// (no parameters) or the item of a repeated capability (indexed by its parameters).
    /// </summary>
    public class IviComProperty
    {
        public IviComProperty()
        {
            Parameters = new List<IviComParameter>();
        }

        public string Name { get; internal set; }

        public string HelpSummary { get; internal set; }

        public List<IviComParameter> Parameters { get; private set; }

        public PropertyAccess Access { get; internal set; }

        public IviComType Type { get; internal set; }

        public bool IsArray { get; internal set; }

        public IviComInterface ParentType { get; internal set; }

        public bool IsReadable
        {
            get { return Access != PropertyAccess.WriteOnly; }
        }

        public bool IsWritable
        {
            get { return Access != PropertyAccess.ReadOnly; }
        }

        public bool IsInterfaceReferenceProperty
        {
            get { return Type is IviComInterface && Parameters.Count == 0; }
        }

        public bool IsRepeatedCapabilityItemProperty
        {
            get { return Type is IviComInterface && Parameters.Count > 0; }
        }

        public AttributeKind Kind
        {
            get { return IsRepeatedCapabilityItemProperty ? AttributeKind.RepCapIndexer : AttributeKind.Attribute; }
        }
    }
}
