using System;
using System.Reflection;

/// <summary>
/// Runs a function against an assembly in a separate, temporary application domain, so the
/// assembly's file is not held by the calling domain once the work ends.
/// </summary>
internal static class AssemblyInspector
{
  private static string StartupAssemblyPath { get; set; }

  static AssemblyInspector()
  {
    // The directory is taken from this path where the domain is created.
    StartupAssemblyPath = typeof(AssemblyInspector).Assembly.Location;
  }

  /// <summary>
  /// The result crosses the domain boundary, so it must be serializable or marshal-by-reference;
  /// null means either the function returned null or loading or the call failed.
  /// </summary>
  internal static object InvokeInIsolation(string assemblyPath, MethodInvoker function, object parameter, bool loadFull)
  {
    if (assemblyPath == null)
    {
      throw new ArgumentNullException("assemblyPath");
    }
    if (function == null)
    {
      throw new ArgumentNullException("function");
    }
    if (!System.IO.File.Exists(assemblyPath))
    {
      throw new System.IO.FileNotFoundException(
        "An assembly with a name matching the assemblyPath parameter cannot be found in the directory specified.", 
        System.IO.Path.GetFileName(assemblyPath)
        );
    }
    // The new domain's base directory is this tool's folder, so dependencies of the tool resolve
    // there.
    AppDomain appDomain = AppDomain.CreateDomain("NimbusBuildTool", null, System.IO.Path.GetDirectoryName(StartupAssemblyPath), string.Empty, false);
    try
    {
      var invokerType = typeof(RemoteInvoker);

      // The instance is created from the assembly file, not loaded from a byte stream.
      var remoteInvoker = (RemoteInvoker)appDomain.CreateInstanceFromAndUnwrap(invokerType.Assembly.Location, invokerType.FullName);
      return remoteInvoker.Invoke(assemblyPath, function, parameter, loadFull);
    }
    finally
    {
      // The domain is unloaded even when the call throws, which releases the loaded assembly.
      AppDomain.Unload(appDomain);
    }
  }

  /// <summary>
  /// Deriving from MarshalByRefObject lets the caller hold a proxy while this code runs inside the
  /// isolated domain.
  /// </summary>
  class RemoteInvoker : MarshalByRefObject
  {
    internal object Invoke(string assemblyPath, MethodInvoker function, object parameter, bool loadFull)
    {
      // Load the assembly into this app domain...
      try
      {
        Assembly assembly;
        // A reflection-only load allows metadata inspection without running the assembly's code; a
        // full load is needed when code or attribute instances must be created.
        if (loadFull)
        {
          assembly = Assembly.LoadFrom(assemblyPath);
        }
        else
        {
          assembly = Assembly.ReflectionOnlyLoadFrom(assemblyPath);
        }

        // And then invoke a function on it.
        return function(assemblyPath, assembly, parameter);
      }
      catch
      {
      }

      return null;
    }
  }
}
