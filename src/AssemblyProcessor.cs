/*
 * Rewrites a compiled assembly with Microsoft CCI and stages the result beside the original.
 * transformAssemblyImpl loads the target's references into a CCI host and reads its PDB when one
 * is present. It then writes the transformed assembly, plus symbols if a PDB was read, to the Tmp_
 * paths. enableAssemblyImpl copies those Tmp_ files over the target paths, so it only has an
 * effect after a transformation. The other two methods take positional values from args.Arguments.
 */
using System;
using System.IO;
using System.Reflection;
using Microsoft.Cci;
using ZennoVex.Nimbus.ObjectModel;
using Assembly = System.Reflection.Assembly;
using HostEnvironment = Microsoft.Cci.PeReader.DefaultHost;

internal partial class AssemblyProcessor
{
	#region methods

	#region class: private methods

	private static void transformAssemblyImpl(ProcessorOptions args)
	{
		BuildLog.AddMessage("Automatically transforming assembly '{0}' ...", args.TargetAssemblyPath);

		//create target dir if not exists
		if (!Directory.Exists(args.TargetDirPath))
		{
			Directory.CreateDirectory(args.TargetDirPath);
		}

		//initialize MSCI environment
		HostEnvironment host = new HostEnvironment();
		// Stays null when no symbols path is given or the file is absent; that null selects the
		// plain PeWriter overload below, so the output then carries no symbols.
		Microsoft.Cci.PdbReader pdbReader = null;

		//add search folder for references
		loadUnit(host, args.TargetAssemblyPath);

		//load PDB
		if (!string.IsNullOrEmpty(args.TargetSymbolsPath) && File.Exists(args.TargetSymbolsPath))
		{
			using (FileStream pdbStream = File.OpenRead(args.TargetSymbolsPath))
			{
				pdbReader = new Microsoft.Cci.PdbReader(pdbStream, host);
			}
		}

		//load assemblies
		using (host)
		using (pdbReader)
		{
			AssemblyHost assemblyHost = new AssemblyHost(host, args.TargetAssemblyPath, pdbReader);

			// When transformation is disabled, nothing is written to the Tmp_ paths and the target
			// file is left as it is.
			if (!assemblyHost.IsAssemblyTransformationDisabled())
			{
				AttributeCollector traverser = new AttributeCollector(assemblyHost);
				traverser.Traverse(assemblyHost.CciDriverAssembly);

				IAssembly transformedAssembly = assemblyHost.CreateTransformedAssembly(traverser.DriverType);

				using (FileStream assemblyStream = File.Create(args.Tmp_TargetAssemblyPath))
				{
					if (pdbReader != null)
					{
						using (PdbWriter pdbWriter = new PdbWriter(args.Tmp_TargetSymbolsPath, pdbReader, false))
						{
							ILGenerator.LocalScopeProvider scopeProvider = new ILGenerator.LocalScopeProvider(pdbReader);
							PeWriter.WritePeToStream(transformedAssembly, host, assemblyStream, pdbReader, scopeProvider, pdbWriter);
						}
					}
					else
					{
						PeWriter.WritePeToStream(transformedAssembly, host, assemblyStream);
					}
				}
			}
			else
			{
				BuildLog.AddWarning("Assembly '{0}' contains no Nimblified components. Transformation is skipped!", args.TargetAssemblyPath);
			}
		}
	}

	private static void enableAssemblyImpl(ProcessorOptions args)
	{
		BuildLog.AddMessage("Enable assembly '{0}' ...", args.TargetAssemblyPath);

		if (File.Exists(args.Tmp_TargetAssemblyPath))
		{
			// The third argument allows overwriting the existing target; each file is copied only
			// if its Tmp_ counterpart exists, so symbols are skipped when none were written.
			File.Copy(args.Tmp_TargetAssemblyPath, args.TargetAssemblyPath, true);
		}

		if (File.Exists(args.Tmp_TargetSymbolsPath))
		{
			File.Copy(args.Tmp_TargetSymbolsPath, args.TargetSymbolsPath, true);
		}
	}

	private static void writeResponseFileImpl(ProcessorOptions args)
	{
		// With no arguments nothing is written; Arguments[0] is both the output path and the first
		// of the values handed to ResponseFileArguments.
		if (args.Arguments.Count < 1)
		{
			return;
		}

		ResponseFileArguments responseArgs = new ResponseFileArguments(args.Arguments);
		ResponseFileWriter responseWriter = new ResponseFileWriter(responseArgs);
		string content = responseWriter.GetContent();

		string outFilePath = args.Arguments[0];
		File.WriteAllText(outFilePath, content);
	}

	private static void updateAssemblyImpl(ProcessorOptions args)
	{
		// Needs five positional values: target path, source path, identity name and two response
		// ids; with fewer the call silently does nothing.
		if (args.Arguments.Count < 5)
		{
			return;
		}

		string targetAsmPath = args.Arguments[0];
		string sourceAsmPath = args.Arguments[1];
		string asmIdentityName = args.Arguments[2];
		string ifaceRespId = args.Arguments[3];
		string svcRespId = args.Arguments[4];

		//check files existance
		if (!File.Exists(targetAsmPath))
		{
			throw new FileNotFoundException(
				string.Format("Error reading Nimbus assembly file '{0}'.", targetAsmPath));
		}
		if (!File.Exists(sourceAsmPath))
		{
			throw new FileNotFoundException(
				string.Format("Error reading Nimbus assembly file '{0}'.", sourceAsmPath));
		}

		string rawResult;
		int resultCode = ToolRunner.Run(args.Arguments, targetAsmPath, sourceAsmPath, asmIdentityName, ifaceRespId, svcRespId, out rawResult);
		// A nonzero code from ToolRunner becomes an exception whose message adds the tool's raw
		// output on a new line.
		if (resultCode != 0)
		{
			throw new InvalidOperationException(
				string.Format(
					"An error occured while updating assembly with Nimbus definitions: {0}{1}",
					Environment.NewLine, rawResult));
		}
	}

	private static void loadUnit(Microsoft.Cci.MetadataReaderHost host, string targetAssemblyPath)
	{
		string targetAsmFolderPath = Path.GetDirectoryName(targetAssemblyPath);
		Assembly asm = Assembly.LoadFrom(targetAssemblyPath);
		// Resolves a failed reference by simple name from the target's folder, trying Name.dll
		// first and then Name.exe; when neither exists the .exe load throws, which is logged as a
		// warning and turned into null, so the load fails normally.
		ResolveEventHandler assemblyResolveHandler = delegate(object sender, System.ResolveEventArgs args)
		{
			try
			{
				AssemblyName asmName = new AssemblyName(args.Name);
				string dllPath = Path.Combine(targetAsmFolderPath, asmName.Name + ".dll");
				Assembly referencedAssembly = File.Exists(dllPath) ? Assembly.LoadFrom(dllPath) : null;
				if (referencedAssembly == null)
				{
					referencedAssembly = Assembly.LoadFrom(Path.Combine(targetAsmFolderPath, asmName.Name + ".exe"));
				}

				return referencedAssembly;
			}
			catch (Exception e)
			{
				BuildLog.AddWarning(e);
				return null;
			}
		};

		//set custom assmbly resolve event
		foreach (AssemblyName asmName in asm.GetReferencedAssemblies())
		{
			// The handler is attached only around each Assembly.Load and removed in finally, so it
			// does not stay registered after this method, even when Load throws and the exception
			// reaches the caller.
			AppDomain.CurrentDomain.AssemblyResolve += assemblyResolveHandler;

			try
			{
				Assembly loadedRefAsm = Assembly.Load(asmName);
				host.LoadUnitFrom(loadedRefAsm.Location);
			}
			finally
			{
				AppDomain.CurrentDomain.AssemblyResolve -= assemblyResolveHandler;
			}
		}
	}

	#endregion

	#endregion
}
