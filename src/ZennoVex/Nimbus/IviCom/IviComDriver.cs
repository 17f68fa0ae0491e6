namespace ZennoVex.Nimbus.IviCom
{
    /// <summary>
    /// An IVI-COM driver; its type library is in the IviCom section.
    /// </summary>
    public class IviComDriver : DriverBase
    {
    }
}
