namespace ZennoVex.Nimbus.IviNet
{
    /// <summary>
    /// The interfaces of the IVI.NET shared components that every driver implements; a driver's
    /// reference to one by name resolves to the instance here.
    /// </summary>
    public class IviNetInherentTypes
    {
        public IviNetInherentTypes()
        {
            IIviDriver = new IviNetInterface { NamespaceQualifiedName = "Ivi.Driver.IIviDriver", HelpSummary = string.Empty };
        }

        public IviNetInterface IIviDriver { get; private set; }
    }
}
