namespace ZennoVex.Nimbus.IviNet
{
    /// <summary>
    /// An interface; the root interface is the one the driver's main class implements.
    /// </summary>
    public class IviNetInterface : IviNetTypeMemberContainer
    {
        public bool IsRootInterface { get; internal set; }
    }
}
