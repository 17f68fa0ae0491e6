namespace ZennoVex.Nimbus.BuildTool
{
    /// <summary>
    /// The flavour of driver a setup project installs.
    /// </summary>
    public enum SetupProjectKind
    {
        IviCom,
        IviNet,
        IviC
    }
}
