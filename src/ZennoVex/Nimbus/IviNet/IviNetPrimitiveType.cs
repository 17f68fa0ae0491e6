namespace ZennoVex.Nimbus.IviNet
{
    /// <summary>
    /// The type of no value, shared and compared by reference.
    /// </summary>
    public sealed class IviNetPrimitiveType : IviNetType
    {
        public static readonly IviNetPrimitiveType Void = new IviNetPrimitiveType { NamespaceQualifiedName = "System.Void" };
    }
}
