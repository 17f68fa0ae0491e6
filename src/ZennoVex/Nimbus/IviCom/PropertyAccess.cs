/*
 * Access of an IVI-COM property; IsReadable excludes only WriteOnly and IsWritable only ReadOnly.
 */
namespace ZennoVex.Nimbus.IviCom
{
    public enum PropertyAccess
    {
        ReadWrite,
        ReadOnly,
        WriteOnly
    }
}
