/*
 * One named value of an IviNetEnum with its help text, shown as an enum topic row.
 */
namespace ZennoVex.Nimbus.IviNet
{
    public class IviNetEnumMember
    {
        public string Name { get; internal set; }

        public string HelpSummary { get; internal set; }
    }
}
