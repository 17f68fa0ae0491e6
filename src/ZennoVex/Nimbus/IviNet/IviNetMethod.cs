namespace ZennoVex.Nimbus.IviNet
{
    /// <summary>
    /// A method or constructor; one with no return value returns IviNetPrimitiveType.Void.
    /// </summary>
    public class IviNetMethod : IviNetMethodAndPropertyBase
    {
        public bool IsConstructor { get; internal set; }

        public IviNetType ReturnValueType { get; internal set; }

        public string ReturnValueHelpSummary { get; internal set; }
    }
}
