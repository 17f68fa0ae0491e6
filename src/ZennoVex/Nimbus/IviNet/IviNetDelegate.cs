/*
 * A delegate type; as a member container it gets a help topic titled "... Delegate".
 */
namespace ZennoVex.Nimbus.IviNet
{
    public class IviNetDelegate : IviNetTypeMemberContainer
    {
    }
}
