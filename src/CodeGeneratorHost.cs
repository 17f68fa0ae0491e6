using System.Reflection;
using Microsoft.Cci;
using ZennoVex.Nimbus.ObjectModel;

/// <summary>
/// What the code generators work with: the metadata host, the core types, the driver assembly as
/// the CLR loaded it, and the types of the driver runtime on the CLR and the CCI side (null when
/// the driver does not reference the runtime).
/// </summary>
internal abstract class CodeGeneratorHost
{
	protected CodeGeneratorHost(MetadataReaderHost host, Assembly clrDriverAssembly)
	{
		this.MetadataHost = host;
		this.MsCorLib = new CoreTypes(host);
		this.ClrDriverAssembly = clrDriverAssembly;
		this.ClrDriverTypes = ClrDriverTypes.Find(clrDriverAssembly);
		if (this.ClrDriverTypes != null)
		{
			this.CciDriverTypes = new CciDriverTypes(host, host.LoadUnitFrom(this.ClrDriverTypes.RuntimeAssembly.Location));
		}
	}

	internal IMetadataHost MetadataHost { get; private set; }

	internal CoreTypes MsCorLib { get; private set; }

	internal Assembly ClrDriverAssembly { get; private set; }

	internal ClrDriverTypes ClrDriverTypes { get; private set; }

	internal CciDriverTypes CciDriverTypes { get; private set; }
}
