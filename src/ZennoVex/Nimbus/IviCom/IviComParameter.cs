/*
 * A parameter of an IVI-COM method or indexed property. Type and IsArray together give the shown
 * type, e.g. Double with IsArray gives Double[].
 */
namespace ZennoVex.Nimbus.IviCom
{
    public class IviComParameter
    {
        public string Name { get; internal set; }

        public string HelpSummary { get; internal set; }

        public ParameterDirection Direction { get; internal set; }

        public IviComType Type { get; internal set; }

        public bool IsArray { get; internal set; }
    }
}
