/*
 * An exception type; as a member container it gets a help topic titled "... Exception".
 */
namespace ZennoVex.Nimbus.IviNet
{
    public class IviNetException : IviNetTypeMemberContainer
    {
    }
}
