namespace ZennoVex.Nimbus.IviNet
{
    /// <summary>
    /// An IVI.NET driver; its assembly is in the IviNet section.
    /// </summary>
    public class IviNetDriver : DriverBase
    {
        public IviNetDriver()
        {
            IviNetTypeCache = new IviNetTypeCache();
        }

        public IviNetTypeCache IviNetTypeCache { get; private set; }
    }
}
