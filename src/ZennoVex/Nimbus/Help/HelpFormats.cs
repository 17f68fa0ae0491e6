using System;

namespace ZennoVex.Nimbus.Help
{
    /// <summary>
    /// The help formats to build, combined as flags.
    /// </summary>
    [Flags]
    public enum HelpFormats
    {
        None = 0,
        Help1 = 1,
        Help2 = 2,
        Help3 = 4,
        All = Help1 | Help2 | Help3
    }
}
