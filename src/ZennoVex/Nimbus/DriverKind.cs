namespace ZennoVex.Nimbus
{
    /// <summary>
    /// The kind of driver a Nimbus project file describes, told by its extension.
    /// </summary>
    public enum DriverKind
    {
        IviCom,
        IviNet,
        IviC
    }
}
