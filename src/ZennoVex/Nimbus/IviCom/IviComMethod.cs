using System.Collections.Generic;

namespace ZennoVex.Nimbus.IviCom
{
    /// <summary>
    /// A method of an interface; a method with no return value returns IviComPrimitiveType.Void.
    /// </summary>
    public class IviComMethod
    {
        public IviComMethod()
        {
            Parameters = new List<IviComParameter>();
        }

        public string Name { get; internal set; }

        public string HelpSummary { get; internal set; }

        public List<IviComParameter> Parameters { get; private set; }

        public IviComType ReturnValueType { get; internal set; }

        public string ReturnValueHelpSummary { get; internal set; }

        public bool ReturnValueIsArray { get; internal set; }
    }
}
