namespace ZennoVex.Nimbus.BuildTool
{
  /// <summary>
  /// Strongly typed accessor for the tool's embedded string resources; each property looks up its
  /// string by a key that must match a resource name.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"), global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  internal class Resources
  {
    private static global::System.Resources.ResourceManager resourceMan;
    private static global::System.Globalization.CultureInfo resourceCulture;

    internal Resources()
    {
    }

    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    internal static global::System.Resources.ResourceManager ResourceManager
    { get {
      // Creates the manager on first use only. The check is not locked, so two threads may each
      // create one, and the last assignment wins.
      if (object.ReferenceEquals(resourceMan, null))
      {
        // The base name must match the embedded resource's manifest name, or every lookup fails at
        // run time.
        global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ZennoVex.Nimbus.BuildTool.Resources", typeof(Resources).Assembly);
        resourceMan = temp;
      }
      return resourceMan;
    } }

    /// <summary>
    /// When this is null, lookups use the current UI culture; setting it changes every lookup that
    /// follows.
    /// </summary>
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    internal static global::System.Globalization.CultureInfo Culture
    { get {
      return resourceCulture;
      } set {
      resourceCulture = value;
      } }

    /// <summary>
    /// Lookups return null when the key is missing for the culture and its fallbacks.
    /// </summary>
    internal static string IviCDriverLoadError
    {
      get
      { return ResourceManager.GetString("IviCDriverLoadError", resourceCulture); }
    }

    internal static string JavaDriverLoadError
    {
      get
      { return ResourceManager.GetString("JavaDriverLoadError", resourceCulture); }
    }

    internal static string CilDriverLoadError
    {
      get
      { return ResourceManager.GetString("CilDriverLoadError", resourceCulture); }
    }

    internal static string CilDriverLoadErrorCLIHostDetail
    {
      get
      { return ResourceManager.GetString("CilDriverLoadErrorCLIHostDetail", resourceCulture); }
    }

    internal static string CilDriverLoadErrorNoCLIHostDetail
    {
      get
      { return ResourceManager.GetString("CilDriverLoadErrorNoCLIHostDetail", resourceCulture); }
    }

    internal static string CilDriverLoadErrorBadPEDetail
    {
      get
      { return ResourceManager.GetString("CilDriverLoadErrorBadPEDetail", resourceCulture); }
    }

    internal static string CilDriverLoadErrorDetail
    {
      get
      { return ResourceManager.GetString("CilDriverLoadErrorDetail", resourceCulture); }
    }
  }
}
