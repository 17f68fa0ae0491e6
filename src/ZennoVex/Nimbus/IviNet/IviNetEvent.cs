/*
 * An event of a type. It has no parameters, so its help topic has no parameter table.
 */
namespace ZennoVex.Nimbus.IviNet
{
    public class IviNetEvent : IviNetTypeMember
    {
    }
}
