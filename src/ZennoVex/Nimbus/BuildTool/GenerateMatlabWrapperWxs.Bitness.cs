namespace ZennoVex.Nimbus.BuildTool
{
    public partial class GenerateMatlabWrapperWxs
    {
        /// <summary>
        /// The architecture's part of element ids: X64 or X86.
        /// </summary>
        private static string GetBitness(Bitness bitness)
        {
            return bitness.ToString();
        }

        /// <summary>
        /// The attribute that marks a WiX component as 64-bit, with its leading space; nothing for
        /// 32-bit.
        /// </summary>
        private static string GetWin64Attribute(Bitness bitness)
        {
            return bitness == Bitness.X64 ? " Win64=\"yes\"" : string.Empty;
        }
    }
}
