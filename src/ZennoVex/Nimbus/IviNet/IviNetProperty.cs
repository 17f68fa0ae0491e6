/*
 * A property of a type. It has parameters only when indexed, and help titles it "Property".
 */
namespace ZennoVex.Nimbus.IviNet
{
    public class IviNetProperty : IviNetMethodAndPropertyBase
    {
    }
}
