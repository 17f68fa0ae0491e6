/*
 * Defines the fixed set of automation types, each as a single shared instance. The constructor is
 * private and the class sealed, so no other instances can exist, and comparing by reference
 * identifies a type.
 */
namespace ZennoVex.Nimbus.IviCom
{
    /// <summary>
    /// The automation types; each has one shared instance, compared by reference.
    /// </summary>
    public sealed class IviComPrimitiveType : IviComType
    {
        public static readonly IviComPrimitiveType Void = new IviComPrimitiveType("Void");
        public static readonly IviComPrimitiveType Boolean = new IviComPrimitiveType("Boolean");
        public static readonly IviComPrimitiveType Double = new IviComPrimitiveType("Double");
        public static readonly IviComPrimitiveType Int16 = new IviComPrimitiveType("Int16");
        public static readonly IviComPrimitiveType Int32 = new IviComPrimitiveType("Int32");
        public static readonly IviComPrimitiveType String = new IviComPrimitiveType("String");

        /// <summary>
        /// Name is what the help pages print, e.g. "Int32", and the interop documentation ids
        /// prefix it with "System.".
        /// </summary>
        private IviComPrimitiveType(string name)
        {
            Name = name;
        }
    }
}
