namespace ZennoVex.Nimbus.IviCom
{
    /// <summary>
    /// A type that a property, parameter or return value of an IVI-COM member has.
    /// </summary>
    public abstract class IviComType
    {
        public string Name { get; internal set; }
    }
}
