namespace ZennoVex.Nimbus.IviC
{
    /// <summary>
    /// An IVI-C driver: what every driver holds.
    /// </summary>
    public class IviCDriver : DriverBase
    {
    }
}
