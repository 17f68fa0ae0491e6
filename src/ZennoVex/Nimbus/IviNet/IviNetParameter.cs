/*
 * A parameter of a method or indexed property. Help shows its Type by full name and its Direction
 * by enum member name.
 */
namespace ZennoVex.Nimbus.IviNet
{
    public class IviNetParameter
    {
        public string Name { get; internal set; }

        public string HelpSummary { get; internal set; }

        public IviNetType Type { get; internal set; }

        public ParameterDirection Direction { get; internal set; }
    }
}
