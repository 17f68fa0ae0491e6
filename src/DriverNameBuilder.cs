using ZennoVex.Nimbus;
using ZennoVex.Nimbus.IviNet;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

/// <summary>
/// Generates the text of an IVI-NET member name and parameter list (Fully Qualified Names only)
/// Mostly copied from IVI-NET code generator pass, MemberNameGenerator
/// </summary>
class DriverNameBuilder
{
    /// <summary>
    /// Constructor for DriverNameBuilder
    /// </summary>
    /// <param name="driver">Internal data structure for .NET and IVI-COM interfaces</param>
    public DriverNameBuilder(IviNetDriver driver)
    {
        Driver = driver;
    }

    private IviNetDriver Driver { get; set; }

    /// <summary>
    /// Gets text of an IVI-NET member name
    /// </summary>
    /// <param name="member">The .NET member to parse</param>
    /// <returns>A string containing the fullname of the IVI-NET member</returns>
    public string BuildMemberName(IviNetTypeMember member)
    {
        if (member == null)
        {
            throw new ArgumentNullException("member");
        }

        // member name
        IviNetMethod method = member as IviNetMethod;
        // Constructors take the doc-id name "#ctor", so a constructor's own name never reaches the
        // output.
        string memberName = method != null ? (method.IsConstructor ? "#ctor" : method.Name) : member.Name;

        // create doc id
        StringBuilder id = new StringBuilder(member.ParentType.NamespaceQualifiedName + '.');

        IviNetInterface interfaceType;
        // The shown lookup never yields an interface, so this branch is not taken and the id is
        // namespace-qualified parent type, a dot, then the member name.
        if (TryGetImplementedInterface(member, out interfaceType))
        {
            // Dots inside the interface name become '#' so the interface part reads as one segment
            // of the id, e.g. "A.B.IFoo" gives "A#B#IFoo#".
            id.Append(interfaceType.NamespaceQualifiedName.Replace('.', '#'));
            id.Append('#');
        }

        id.Append(memberName);

        return id.ToString();
    }

    /// <summary>
    /// Gets IVI-NET interface that a member implements (hard coded to fail/return false)
    /// </summary>
    /// <param name="member">The .NET member to parse</param>
    /// <param name="implementedInterface">Returns the .NET interface this member implements</param>
    /// <returns>True if it found an interface, or false otherwise (always false)</returns>
    private bool TryGetImplementedInterface(IviNetTypeMember member, out IviNetInterface implementedInterface)
    {
        implementedInterface = null;

        // Materialized once so the count check and the index read see the same sequence.
        List<IviNetInterface> implementedInterfaces = member.GetImplementedInterfaces().ToList();

        // not found
        if (implementedInterfaces.Count == 0 || implementedInterfaces.Count > 1)
        {
            return false;
        }

        // check IIviDriver
        IviNetInterface interfaceType = implementedInterfaces[0];

        IviNetClass parentClass = member.ParentType as IviNetClass;
        if (parentClass != null && parentClass.IsDriverNode)
        {
            // Members of a driver-node class that implement the root interface or IIviDriver are
            // never reported as interface implementations.
            if (interfaceType.IsRootInterface || interfaceType == Driver.IviNetTypeCache.InherentTypes.IIviDriver)
            {
                return false;
            }
        }

        // Fixed to false, so implementedInterface stays null for every member and the method
        // always returns false.
        bool found = false;
        if (found)
        {
            implementedInterface = interfaceType;
        }
        return found;
    }

    /// <summary>
    /// Gets text of IVI-NET parameter list
    /// </summary>
    /// <param name="member">IviNetMethodAndPropertyBase</param>
    /// <returns>A string containing the parameter list of the member</returns>
    public string BuildParameterList(IviNetMethodAndPropertyBase member)
    {
        if (member == null)
        {
            throw new ArgumentNullException("member");
        }

        return GetParameters(member.Parameters);
    }


    /// <summary>
    /// Gets text of IVI-NET parameter list
    /// </summary>
    /// <param name="member">IviNetMethodAndPropertyBase</param>
    /// <returns>A string containing the parameter list of the member</returns>
    public string BuildParameterClause(IviNetMethodAndPropertyBase member)
    {
        // Same output as BuildParameterList; both delegate to GetParameters.
        if (member == null)
        {
            throw new ArgumentNullException("member");
        }

        return GetParameters(member.Parameters);
    }

    private string GetParameters(NamedItemCollection<IviNetParameter> parameters)
    {
        // see cref="http://msdn.microsoft.com/en-us/library/fsbx0t7x.aspx">ECMA-334 24.3 Processing of C# documentation files</see>
        // for more information.

        StringBuilder paramList = new StringBuilder();

        // parameters
        if (parameters.Count > 0)
        {
            // A member with no parameters yields an empty string, not "()".
            paramList.Append('(');
            for (int i = 0; i < parameters.Count; i++)
            {
                if (i > 0)
                {
                    // Types are joined by a bare comma with no space, as documentation ids
                    // require, e.g. "(System.Int32,System.String@)".
                    paramList.Append(',');
                }
                paramList.Append(GetParameter(parameters[i]));
            }
            paramList.Append(')');
        }
        return paramList.ToString();
    }

    /// <summary>
    /// Gets IVI-NET parameter name
    /// </summary>
    /// <param name="parameter">IviNetParameter</param>
    /// <returns>string of IviNetParameter name</returns>
    private string GetParameter(IviNetParameter parameter)
    {
        return GetParameter(parameter.Type, parameter.Type.IsArray, parameter.Direction);
    }

    /// <summary>
    /// Gets IVI-NET parameter name
    /// </summary>
    /// <param name="type">IviNetType</param>
    /// <param name="isArray">Is the parameter an array</param>
    /// <param name="direction">ParameterDirection</param>
    /// <returns>string of parameter name</returns>
    private string GetParameter(IviNetType type, bool isArray, ParameterDirection direction)
    {
        // A trailing '&' is removed before '@' is added so a by-reference type is never marked
        // twice.
        StringBuilder param = new StringBuilder(type.NamespaceQualifiedName.TrimEnd('&'));

        // If the direction is not In, then we denote the parameter as a reference
        if (direction != ParameterDirection.In)
        {
            // Out and InOut both map to '@'; documentation ids do not tell them apart.
            param.Append('@');
        }

        return param.ToString();
    }
}
