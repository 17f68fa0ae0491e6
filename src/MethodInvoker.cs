using System.Reflection;

/// <summary>
/// A function that AssemblyInspector runs against an assembly inside an isolated domain.
/// </summary>
internal delegate object MethodInvoker(string assemblyPath, Assembly assembly, object parameter);
