namespace ZennoVex.Nimbus.IviCom
{
    /// <summary>
    /// A creatable class of the type library.
    /// </summary>
    public class IviComClass
    {
        public string Name { get; internal set; }

        public string NamespaceQualifiedName { get; internal set; }

        public string HelpSummary { get; internal set; }

        public IviComInterface DefaultInterface { get; internal set; }
    }
}
