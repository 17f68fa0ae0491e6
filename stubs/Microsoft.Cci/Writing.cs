// Stand-in for CCI (Microsoft.Cci): symbol reading and writing and the writing of an assembly, with
// Mono.Cecil and its portable PDB support.
using System;
using System.IO;
using System.Linq;
using Mono.Cecil;
using Mono.Cecil.Cil;

namespace Microsoft.Cci
{
    /// <summary>The symbols of an assembly, read whole from the stream given.</summary>
    public class PdbReader : IDisposable
    {
        public PdbReader(Stream pdbStream, IMetadataHost host)
        {
            using (var copy = new MemoryStream())
            {
                pdbStream.CopyTo(copy);
                Bytes = copy.ToArray();
            }
        }

        internal byte[] Bytes { get; private set; }

        public void Dispose()
        {
        }
    }

    /// <summary>Where the symbols of a written assembly go.</summary>
    public class PdbWriter : IDisposable
    {
        public PdbWriter(string fileName, PdbReader pdbReader, bool allowMultipleCopies)
        {
            FileName = fileName;
        }

        internal string FileName { get; private set; }

        public void Dispose()
        {
        }
    }

    public class ILGenerator
    {
        /// <summary>The local scopes of the methods, which the symbols read carry.</summary>
        public class LocalScopeProvider
        {
            public LocalScopeProvider(PdbReader pdbReader)
            {
            }
        }
    }

    public static class PeWriter
    {
        public static void WritePeToStream(IAssembly module, IMetadataHost host, Stream stream)
        {
            WritePeToStream(module, host, stream, null, null, null);
        }

        /// <summary>Writes the assembly with its changed method bodies, and its symbols when a writer is given.</summary>
        public static void WritePeToStream(IAssembly module, IMetadataHost host, Stream stream, PdbReader sourceLocationProvider, ILGenerator.LocalScopeProvider localScopeProvider, PdbWriter pdbWriter)
        {
            var assembly = (AssemblyView)module;
            foreach (MutableCodeModel.MethodBody body in assembly.Host.OpenBodies.Where(b => b.Module == assembly.Definition.MainModule))
            {
                body.Write();
            }
            var parameters = new WriterParameters();
            if (pdbWriter == null)
            {
                assembly.Definition.Write(stream, parameters);
                return;
            }
            using (FileStream symbols = File.Create(pdbWriter.FileName))
            {
                parameters.WriteSymbols = true;
                parameters.SymbolStream = symbols;
                parameters.SymbolWriterProvider = new PortablePdbWriterProvider();
                assembly.Definition.Write(stream, parameters);
            }
        }
    }
}
