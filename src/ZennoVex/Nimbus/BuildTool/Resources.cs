/*
 * Exposes string resources stored under the base name ZennoVex.Nimbus.BuildTool.Resources, with
 * one static property per entry. Each property fetches its string from a shared ResourceManager,
 * using the culture held in Culture. The lookup key is the literal string passed to GetString,
 * which matches the property name for every property except p. Renaming a property therefore does
 * not change which entry it reads, while a key missing from the resource set makes the property
 * return null.
 */
namespace ZennoVex.Nimbus.BuildTool
{
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"), global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  internal class Resources
  {
    /// <summary>
    /// Created on the first access to ResourceManager and reused for every later lookup.
    /// </summary>
    private static global::System.Resources.ResourceManager resourceMan;
    /// <summary>
    /// Stays null until Culture is set, and ResourceManager.GetString treats a null culture as the
    /// current UI culture.
    /// </summary>
    private static global::System.Globalization.CultureInfo resourceCulture;

    /// <summary>
    /// Instances carry no state, since every member is static.
    /// </summary>
    internal Resources()
    {
    }

    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    internal static global::System.Resources.ResourceManager ResourceManager
    { get {
      // The manager is built only when the first resource is requested, not when the class loads.
      if (object.ReferenceEquals(resourceMan, null))
      {
        // typeof(Resources).Assembly ties the lookup to the assembly that holds this class, and
        // the base name must match the embedded resource's name exactly for any entry to be found.
        global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ZennoVex.Nimbus.BuildTool.Resources", typeof(Resources).Assembly);
        resourceMan = temp;
      }
      return resourceMan;
    } }

    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    internal static global::System.Globalization.CultureInfo Culture
    { get {
      // A new value affects every later lookup through the properties below, but not strings that
      // were already read.
      return resourceCulture;
      } set {
      resourceCulture = value;
      } }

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

    /// <summary>
    /// The key keeps every underscore of the property name, so it must be spelled identically in
    /// the resource file.
    /// </summary>
    internal static string Generating_Visual_Studio_Intellisense_file___0___
    {
      get
      { return ResourceManager.GetString("Generating_Visual_Studio_Intellisense_file___0___", resourceCulture); }
    }

    internal static string Unknown_DriverKind_0_
    {
      get
      { return ResourceManager.GetString("Unknown_DriverKind_0_", resourceCulture); }
    }

    internal static string typeLib
    {
      get
      { return ResourceManager.GetString("typeLib", resourceCulture); }
    }

    /// <summary>
    /// Short keys such as doc, name or param are read like every other entry, through the shared
    /// manager and the current Culture.
    /// </summary>
    internal static string doc
    {
      get
      { return ResourceManager.GetString("doc", resourceCulture); }
    }

    internal static string assembly
    {
      get
      { return ResourceManager.GetString("assembly", resourceCulture); }
    }

    internal static string name
    {
      get
      { return ResourceManager.GetString("name", resourceCulture); }
    }

    internal static string members
    {
      get
      { return ResourceManager.GetString("members", resourceCulture); }
    }

    internal static string member
    {
      get
      { return ResourceManager.GetString("member", resourceCulture); }
    }

    internal static string summary
    {
      get
      { return ResourceManager.GetString("summary", resourceCulture); }
    }

    internal static string returns
    {
      get
      { return ResourceManager.GetString("returns", resourceCulture); }
    }

    internal static string param
    {
      get
      { return ResourceManager.GetString("param", resourceCulture); }
    }

    internal static string value
    {
      get
      { return ResourceManager.GetString("value", resourceCulture); }
    }

    /// <summary>
    /// P and p read different entries: this property uses the key P, while p reads p_Property.
    /// </summary>
    internal static string P
    {
      get
      { return ResourceManager.GetString("P", resourceCulture); }
    }

    /// <summary>
    /// A resource name may not differ from another (P) only in case, so this one is stored as
    /// p_Property.
    /// </summary>
    internal static string p
    {
      get
      { return ResourceManager.GetString("p_Property", resourceCulture); }
    }

    /// <summary>
    /// F and M follow the same pattern as P, each reading the entry named by its own single-letter
    /// key.
    /// </summary>
    internal static string F
    {
      get
      { return ResourceManager.GetString("F", resourceCulture); }
    }

    internal static string M
    {
      get
      { return ResourceManager.GetString("M", resourceCulture); }
    }

    internal static string dot
    {
      get
      { return ResourceManager.GetString("dot", resourceCulture); }
    }

    /// <summary>
    /// The key is the property name verbatim, trailing underscore included.
    /// </summary>
    internal static string dot_get_
    {
      get
      { return ResourceManager.GetString("dot_get_", resourceCulture); }
    }

    internal static string dot_set_
    {
      get
      { return ResourceManager.GetString("dot_set_", resourceCulture); }
    }

    internal static string Generating_Matlab_wrapper_installer___0____
    {
      get
      { return ResourceManager.GetString("Generating_Matlab_wrapper_installer___0____", resourceCulture); }
    }

    internal static string GenerateMatlabWrapperWxs_XmlToFormat
    {
      get
      { return ResourceManager.GetString("GenerateMatlabWrapperWxs_XmlToFormat", resourceCulture); }
    }

    internal static string IviNet_MatlabWrapper_Wxs_DeviceDirInnerXml_0_XmlToFormat
    {
      get
      { return ResourceManager.GetString("IviNet_MatlabWrapper_Wxs_DeviceDirInnerXml_0_XmlToFormat", resourceCulture); }
    }

    internal static string IviExpert_MatlabWrapper_Wxs_DirInnerXml_0_XmlToFormat
    {
      get
      { return ResourceManager.GetString("IviExpert_MatlabWrapper_Wxs_DirInnerXml_0_XmlToFormat", resourceCulture); }
    }

    internal static string IviExpert_MatlabWrapper_Wxs_Component_0_XmlToFormat
    {
      get
      { return ResourceManager.GetString("IviExpert_MatlabWrapper_Wxs_Component_0_XmlToFormat", resourceCulture); }
    }

    internal static string IviExpert_MatlabWrapper_Wxs_ComponentRef_0_XmlToFormat
    {
      get
      { return ResourceManager.GetString("IviExpert_MatlabWrapper_Wxs_ComponentRef_0_XmlToFormat", resourceCulture); }
    }

    /// <summary>
    /// The next property's key differs only by the added task part, and each reads its own entry.
    /// </summary>
    internal static string TheNimbusProjectFilePath_0_DoesNotExist
    {
      get
      { return ResourceManager.GetString("TheNimbusProjectFilePath_0_DoesNotExist", resourceCulture); }
    }

    internal static string SkippingTask_0_BecauseTheNimbusProjectFilePath_1_DoesNotExist
    {
      get
      { return ResourceManager.GetString("SkippingTask_0_BecauseTheNimbusProjectFilePath_1_DoesNotExist", resourceCulture); }
    }

    /// <summary>
    /// The leading underscore is part of the key, so _Com reads the entry named "_Com", not "Com".
    /// </summary>
    internal static string _Com
    {
      get
      { return ResourceManager.GetString("_Com", resourceCulture); }
    }

    internal static string _Net
    {
      get
      { return ResourceManager.GetString("_Net", resourceCulture); }
    }

    internal static string _C
    {
      get
      { return ResourceManager.GetString("_C", resourceCulture); }
    }

    /// <summary>
    /// Read the same way as the rest, with the exact property name as the key and the shared
    /// Culture.
    /// </summary>
    internal static string Unknown_driver_type_in_Nimbus_project_file_0_
    {
      get
      { return ResourceManager.GetString("Unknown_driver_type_in_Nimbus_project_file_0_", resourceCulture); }
    }
  }
}
