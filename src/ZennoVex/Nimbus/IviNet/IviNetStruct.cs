/*
 * A structure type; as a member container it gets a help topic titled "... Structure".
 */
namespace ZennoVex.Nimbus.IviNet
{
    public class IviNetStruct : IviNetTypeMemberContainer
    {
    }
}
