namespace ZennoVex.Nimbus.IviNet
{
    /// <summary>
    /// The types a driver uses that it does not define itself.
    /// </summary>
    public class IviNetTypeCache
    {
        public IviNetTypeCache()
        {
            InherentTypes = new IviNetInherentTypes();
        }

        public IviNetInherentTypes InherentTypes { get; private set; }
    }
}
