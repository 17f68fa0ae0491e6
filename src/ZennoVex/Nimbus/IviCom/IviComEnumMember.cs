/*
 * One named value of an IviComEnum with its help text, shown as a row in enum help topics.
 */
namespace ZennoVex.Nimbus.IviCom
{
    public class IviComEnumMember
    {
        public string Name { get; internal set; }

        public string HelpSummary { get; internal set; }
    }
}
