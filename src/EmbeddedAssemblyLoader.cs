using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Resources;

/// <summary>
/// Loads assemblies that are embedded as resources
/// </summary>
internal static class EmbeddedAssemblyLoader
{
    #region Fields

    private static readonly object s_Sync = new object();
    private static Assembly s_MeAssembly;
    private static Dictionary<string, Assembly> s_AssemblyLookupTable = new Dictionary<string, Assembly>();

    #endregion

    #region Constructor / Destructor


    /// <summary>
    /// Static constructor for class.
    /// </summary>
    static EmbeddedAssemblyLoader()
    {
        // Captured before the handler is attached so the handler never sees a null assembly.
        s_MeAssembly = Assembly.GetExecutingAssembly();
        // Registering in the static constructor makes the handler attach once per AppDomain,
        // however often Initialize is called.
        AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(AssemblyResolveHandler);
    }
    #endregion

    #region Public methods


    /// <summary>
    /// Initialize the assemblies.
    /// </summary>
    internal static void Initialize()
    {
        // Calling this method triggers the static constructor, which registers the resolve handler
    }


    #endregion

    #region Event handlers


    /// <summary>
    /// Resolves assemblies that are embedded as resources.
    /// </summary>
    /// <param name="sender">Sender of the event.</param>
    /// <param name="e">Assembly resolution arguments.</param>
    /// <returns>The assembly that was found; null if not found.</returns>
    private static Assembly AssemblyResolveHandler(Object sender, ResolveEventArgs e)
    {
        // A request for this assembly's own full name returns it directly instead of searching
        // resources.
        if (IsFullyQualifiedForThisAssembly(e.Name))
            return s_MeAssembly;

        Assembly assembly = null;

        AssemblyName an = new AssemblyName(e.Name);
        string basename = an.Name + ".dll";
        String resourceName = string.Format("{0}.{1}", "GeneratedNimbusFiles", basename);

        // The lock keeps concurrent resolves from loading the same image twice and from touching
        // the dictionary together.
        lock (s_Sync)
        {
            // Load the assembly, unless it has already been loaded.
            if (!s_AssemblyLookupTable.TryGetValue(resourceName, out assembly))
            {
                using (Stream input = s_MeAssembly.GetManifestResourceStream(resourceName))
                {
                    // A missing resource returns null so other resolve handlers or the default
                    // probe can continue.
                    if (input != null)
                    {
                        byte[] imageBytes = new byte[input.Length];

                        // A single Read call is assumed to fill the whole buffer.
                        input.Read(imageBytes, 0, imageBytes.Length);

                        assembly = Assembly.Load(imageBytes);
                        if (assembly != null)
                        {
                            // Only successful loads are cached, so a name without a resource is
                            // looked up again on every request.
                            s_AssemblyLookupTable.Add(resourceName, assembly);
                        }
                    }
                }
            }
        }
        return assembly;
    }

    private static bool IsFullyQualifiedForThisAssembly(string name)
    {
        return new AssemblyName(name).FullName == s_MeAssembly.GetName().FullName;
    }

    #endregion
}
