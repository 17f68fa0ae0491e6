using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("ZennoVex.Nimbus.BuildTool.Tests")]
