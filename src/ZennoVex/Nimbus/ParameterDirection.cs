namespace ZennoVex.Nimbus
{
    /// <summary>
    /// How a parameter passes its value: into the call, out of it, or both.
    /// </summary>
    public enum ParameterDirection
    {
        In,
        Out,
        InOut
    }
}
