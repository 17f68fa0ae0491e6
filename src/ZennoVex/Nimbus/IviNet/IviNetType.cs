namespace ZennoVex.Nimbus.IviNet
{
    /// <summary>
    /// A type by its namespace-qualified name; an array type's name ends in [].
    /// </summary>
    public class IviNetType
    {
        public string NamespaceQualifiedName { get; internal set; }

        public bool IsArray
        {
            get { return NamespaceQualifiedName.EndsWith("[]"); }
        }
    }
}
