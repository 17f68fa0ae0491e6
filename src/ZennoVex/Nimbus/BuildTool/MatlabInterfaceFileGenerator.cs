using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZennoVex.Nimbus.BuildTool.Matlab;
using ZennoVex.Nimbus.IviCom;
using ZennoVex.Utility;

namespace ZennoVex.Nimbus.BuildTool
{
    //---------------------------------------------------------------------------------------
    // class MatlabInterfaceFileGenerator
    //---------------------------------------------------------------------------------------

    /// <summary>
    /// Creates the content of an interface file for Matlab.
    /// </summary>
    /// <remarks>
    /// The interface file content is composed from templates. This class implements the creation of the actual 
    /// interface file content by filling the templates with the instance-specific details.
    /// </remarks>
    public class MatlabInterfaceFileGenerator
    {
        //-----------------------------------------------------------------------------------
        // Operations
        //-----------------------------------------------------------------------------------

        /// <summary>Assembles the Matlab interface file content for the given IVI-COM driver class.</summary>
        /// <param name="driver">The IVI-COM driver containing the class.</param>
        /// <param name="cls">The IVI-COM class for which to generate the interface file.</param>
        /// <param name="intf">The IVI-COM interface representing the default interface of the given IVI-COM class.</param>
        /// <param name="matlabNamespace">The Matlab namespace in which the interface file is created.</param>
        /// <param name="matlabClassName">The name of the Matlab class used to represent the given IVI-COM class.</param>
        /// <returns>The content of the Matlab interface file.</returns>
        public string GetFileContent(IviComDriver driver, IviComClass cls, IviComInterface intf, string matlabNamespace, string matlabClassName)
        {
            #region Validate args

            // Arguments are all checked before any template work, so a null never produces a
            // partly filled file.
            if (driver == null)
            {
                throw new ArgumentNullException("driver");
            }

            if (cls == null)
            {
                throw new ArgumentNullException("cls");
            }

            if (intf == null)
            {
                throw new ArgumentNullException("intf");
            }

            if (matlabNamespace == null)
            {
                throw new ArgumentNullException("matlabNamespace");
            }

            if (matlabClassName == null)
            {
                throw new ArgumentNullException("matlabClassName");
            }

            #endregion

            // Each Replace call below replaces every occurrence of its placeholder across the
            // whole buffer. Text inserted early is therefore still open to the later replacements.
            // If help text or a generated section contains a later placeholder such as
            // {SetPropertiesMethod}, that text is substituted as well.
            StringBuilder fileContent = new StringBuilder(MatlabInterfaceFileTemplate.MatlabInterfaceFileTemplateString);

            // Placeholder matching is case-sensitive, so {ClassName} and {CLASSNAME} are separate
            // slots. The first gets the name as given and the second its upper-case form, for
            // example "Scope" and "SCOPE".
            fileContent.Replace("{ClassName}", matlabClassName);
            fileContent.Replace("{CLASSNAME}", matlabClassName.ToUpper());
            // The class documentation is inserted before the sections that follow. Its text
            // therefore passes through every later replacement in this method.
            fileContent.Replace("{ClassDocumentation}", CreateMatlabHelpText(intf.HelpSummary));
            fileContent.Replace("{InterfaceFileInformationStructDefinition}", CreateMatlabInterfaceFileInformationStructDefinition(intf));
            // This yields an empty string when the interface has no interface reference
            // properties. The placeholder then disappears from the file instead of staying in it.
            fileContent.Replace("{FileNameLookupTable}", CreateMatlabNodesSection(driver, cls, intf, matlabNamespace));
            fileContent.Replace(StringDecoder.Decode("ᒎᒭᓎᓜᓝᓛᓞᓌᓝᓘᓛᒭᓎᓕᓎᓝᓎᒹᓛᓘᓙᓎᓛᓝᓒᓎᓜᒎ"), CreateMatlabInterfaceReferencePropertiesDefinition(intf));
            // The read/write, read-only and write-only sections each cover only properties without
            // parameters. Each is empty when no property of that kind exists.
            fileContent.Replace("{RepeatedCapabilitiesDefinition}", CreateMatlabReadWritePropertiesDefinition(intf));
            fileContent.Replace("{DefaultPropertiesDefinition}", CreateMatlabReadOnlyPropertiesDefinition(intf));
            fileContent.Replace(StringDecoder.Decode("ᒎᓀᓛᓒᓝᓎᒸᓗᓕᓢᒹᓛᓘᓙᓎᓛᓝᓢᒭᓎᓌᓕᓊᓛᓊᓝᓒᓘᓗᓜᒎ"), CreateMatlabWriteOnlyPropertiesDefinition(intf));
            // The set and get sections split the properties by parameter count. Properties with no
            // parameters go to the set section and properties with one or more go to the get
            // section, so each property lands in exactly one of them.
            fileContent.Replace("{SetPropertiesMethod}", CreateMatlabSetPropertiesMethod(driver, cls, intf, matlabNamespace));
            fileContent.Replace("{GetPropertiesMethod}", CreateMatlabGetPropertiesMethod(driver, cls, intf, matlabNamespace));

            return fileContent.ToString();
        }

        /// <summary>Creates the interface file information struct definition for the given interface.</summary>
        /// <param name="intf">The IVI-COM interface.</param>
        /// <returns>The Matlab struct definition.</returns>
        string CreateMatlabInterfaceFileInformationStructDefinition(IviComInterface intf)
        {
            // The collection check alone picks the template. No placeholder inside it is filled
            // here, so any it holds are left for the later replacements in GetFileContent.
            StringBuilder standardInterfacesSection = new StringBuilder();

            if (intf.IsIviComCollectionInterface)
            {
                standardInterfacesSection.Append(MatlabInterfaceFileTemplate.InterfaceFileInformationStructDefinitionAsCollection);
            }
            else
            {
                standardInterfacesSection.Append(MatlabInterfaceFileTemplate.InterfaceFileInformationStructDefinition);
            }

            return standardInterfacesSection.ToString();
        }

        /// <summary>Creates the read/write properties definition for the given interface.</summary>
        /// <param name="intf">The IVI-COM interface.</param>
        /// <returns>The Matlab read/write properties definition.</returns>
        string CreateMatlabReadWritePropertiesDefinition(IviComInterface intf)
        {
            StringBuilder propertiesSection = new StringBuilder();

            // The true flag is passed the same way in every GetAllProperties call in this class.
            // The filter keeps read/write properties that have no parameters.
            IviComProperty[] readWriteProperties = intf.GetAllProperties(true, IsMatlabDefaultPropertiesReadWriteProperty);

            // When nothing matches, an empty string is returned instead of a section header with
            // no entries.
            if (readWriteProperties.Length > 0)
            {
                propertiesSection.Append(MatlabInterfaceFileTemplate.ReadWritePropertiesDefinition);
                // This fills the placeholder inside the section template just appended. The
                // builder holds only that template, so no other text is affected.
                propertiesSection.Replace(StringDecoder.Decode("ᒎᒭᓎᓌᓕᓊᓛᓊᓝᓒᓘᓗᓜᒎ"), CreateMatlabReadWritePropertiesSubsections(readWriteProperties));
            }

            return propertiesSection.ToString();
        }

        /// <summary>Creates the read only properties definition for the given interface.</summary>
        /// <param name="intf">The IVI-COM interface.</param>
        /// <returns>The Matlab read only properties definition.</returns>
        string CreateMatlabReadOnlyPropertiesDefinition(IviComInterface intf)
        {
            StringBuilder propertiesSection = new StringBuilder();

            // The filter keeps read-only properties that have no parameters.
            IviComProperty[] readOnlyProperties = intf.GetAllProperties(true, IsMatlabDefaultPropertiesReadOnlyProperty);

            if (readOnlyProperties.Length > 0)
            {
                propertiesSection.Append(MatlabInterfaceFileTemplate.ReadOnlyPropertiesDefinition);
                propertiesSection.Replace(StringDecoder.Decode("ᒎᒭᓎᓌᓕᓊᓛᓊᓝᓒᓘᓗᓜᒎ"), CreateMatlabReadOnlyPropertiesSubsections(readOnlyProperties));
            }

            return propertiesSection.ToString();
        }

        /// <summary>Creates the write only properties definition for the given interface.</summary>
        /// <param name="intf">The IVI-COM interface.</param>
        /// <returns>The Matlab write only properties definition.</returns>
        string CreateMatlabWriteOnlyPropertiesDefinition(IviComInterface intf)
        {
            StringBuilder propertiesSection = new StringBuilder();

            // The filter keeps write-only properties that have no parameters.
            IviComProperty[] writeOnlyProperties = intf.GetAllProperties(true, IsMatlabDefaultPropertiesWriteOnlyProperty);

            if (writeOnlyProperties.Length > 0)
            {
                propertiesSection.Append(MatlabInterfaceFileTemplate.WriteOnlyPropertiesDefinition);
                propertiesSection.Replace(StringDecoder.Decode("ᒎᒭᓎᓌᓕᓊᓛᓊᓝᓒᓘᓗᓜᒎ"), CreateMatlabWriteOnlyPropertiesSubsections(writeOnlyProperties));
            }

            return propertiesSection.ToString();
        }

        /// <summary>Creates the subsections for the given read/write properties.</summary>
        /// <param name="readWriteProperties">The IVI-COM properties.</param>
        /// <returns>The Matlab read/write properties subsections.</returns>
        string CreateMatlabReadWritePropertiesSubsections(IviComProperty[] readWriteProperties)
        {
            StringBuilder subsections = new StringBuilder();

            // AppendLine adds a line break after each subsection. Three properties therefore give
            // three blocks, each ending in a newline, in the order GetAllProperties returned them.
            foreach (IviComProperty prop in readWriteProperties)
            {
                subsections.AppendLine(CreateMatlabReadWritePropertiesSubsection(prop));
            }

            return subsections.ToString();
        }

        /// <summary>Creates the subsections for the given read only properties.</summary>
        /// <param name="readOnlyProperties">The IVI-COM properties.</param>
        /// <returns>The Matlab read only properties subsections.</returns>
        string CreateMatlabReadOnlyPropertiesSubsections(IviComProperty[] readOnlyProperties)
        {
            StringBuilder subsections = new StringBuilder();

            foreach (IviComProperty prop in readOnlyProperties)
            {
                subsections.AppendLine(CreateMatlabReadOnlyPropertiesSubsection(prop));
            }

            return subsections.ToString();
        }

        /// <summary>Creates the subsections for the given write only properties.</summary>
        /// <param name="writeOnlyProperties">The IVI-COM properties.</param>
        /// <returns>The Matlab write only properties subsections.</returns>
        string CreateMatlabWriteOnlyPropertiesSubsections(IviComProperty[] writeOnlyProperties)
        {
            StringBuilder subsections = new StringBuilder();

            foreach (IviComProperty prop in writeOnlyProperties)
            {
                subsections.AppendLine(CreateMatlabWriteOnlyPropertiesSubsection(prop));
            }

            return subsections.ToString();
        }

        /// <summary>Creates the read/write properties subsection for the given IVI-COM property.</summary>
        /// <param name="prop">The IVI-COM property.</param>
        /// <returns>The Matlab read/write properties subsection.</returns>
        string CreateMatlabReadWritePropertiesSubsection(IviComProperty prop)
        {
            // {PropertyName} is replaced before {PROPERTYNAME}. Because the match is
            // case-sensitive, the order does not change the result. "Voltage" fills both as
            // "Voltage" and "VOLTAGE".
            StringBuilder subsection = new StringBuilder(MatlabInterfaceFileTemplate.ReadWritePropertiesSubsection);

            subsection.Replace("{PropertyName}", prop.Name);
            subsection.Replace("{PROPERTYNAME}", prop.Name.ToUpper());
            // HelpSummary must not be null, because CreateMatlabHelpText reads its Length.
            subsection.Replace("{Description}", CreateMatlabHelpText(prop.HelpSummary));

            return subsection.ToString();
        }

        /// <summary>Creates the read only properties subsection for the given IVI-COM property.</summary>
        /// <param name="prop">The IVI-COM property.</param>
        /// <returns>The Matlab read only properties subsection.</returns>
        string CreateMatlabReadOnlyPropertiesSubsection(IviComProperty prop)
        {
            StringBuilder subsection = new StringBuilder(MatlabInterfaceFileTemplate.ReadOnlyPropertiesSubsection);

            subsection.Replace("{PropertyName}", prop.Name);
            subsection.Replace("{PROPERTYNAME}", prop.Name.ToUpper());
            subsection.Replace("{Description}", CreateMatlabHelpText(prop.HelpSummary));

            return subsection.ToString();
        }

        /// <summary>Creates the write only properties subsection for the given IVI-COM property.</summary>
        /// <param name="prop">The IVI-COM property.</param>
        /// <returns>The Matlab write only properties subsection.</returns>
        string CreateMatlabWriteOnlyPropertiesSubsection(IviComProperty prop)
        {
            StringBuilder subsection = new StringBuilder(MatlabInterfaceFileTemplate.WriteOnlyPropertiesSubsection);

            subsection.Replace("{PropertyName}", prop.Name);
            subsection.Replace("{PROPERTYNAME}", prop.Name.ToUpper());
            subsection.Replace("{Description}", CreateMatlabHelpText(prop.HelpSummary));

            return subsection.ToString();
        }

        /// <summary>Creates the interface file set properties method for the given interface.</summary>
        /// <param name="driver">The IVI-COM driver containing the class.</param>
        /// <param name="cls">The IVI-COM class for which to generate the interface file.</param>
        /// <param name="intf">The IVI-COM interface representing the default interface of the given IVI-COM class.</param>
        /// <param name="matlabNamespace">The Matlab namespace in which the interface file is created.</param>
        /// <returns>The Matlab set properties method.</returns>
        string CreateMatlabSetPropertiesMethod(IviComDriver driver, IviComClass cls, IviComInterface intf, string matlabNamespace)
        {
            StringBuilder setPropertiesMethod = new StringBuilder();

            // This selects only properties without parameters, the exact complement of the filter
            // in CreateMatlabGetPropertiesMethod. An interface with only parameterized properties
            // gets an empty set section.
            IviComProperty[] topLevelProperties = intf.GetAllProperties(true,
                delegate(IviComProperty prop) { return prop.Parameters.Count == 0; });

            if (topLevelProperties.Length > 0)
            {
                setPropertiesMethod.Append(MatlabInterfaceFileTemplate.SetPropertiesMethod);
                // The part list is built only when at least one property qualifies. This keeps the
                // method template out of the file when it would have no body.
                setPropertiesMethod.Replace(StringDecoder.Decode("ᒎᒭᓎᓏᓒᓗᓒᓝᓒᓘᓗᓜᒎ"), 
                    CreateMatlabSetPropertiesMethodParts(driver, cls, intf, topLevelProperties, matlabNamespace));
            }

            return setPropertiesMethod.ToString();
        }

        /// <summary>Creates set properties method code for the given property list, with each property in a single part.</summary>
        /// <param name="driver">The IVI-COM driver containing the class.</param>
        /// <param name="cls">The IVI-COM class for which to generate the interface file.</param>
        /// <param name="intf">The IVI-COM interface representing the default interface of the given IVI-COM class.</param>
        /// <param name="propertiesList">The IVI-COM properties.</param>
        /// <param name="matlabNamespace">The Matlab namespace in which the interface file is created.</param>
        /// <returns>The generated code.</returns>
        string CreateMatlabSetPropertiesMethodParts(IviComDriver driver, IviComClass cls, IviComInterface intf, IviComProperty[] propertiesList, string matlabNamespace)
        {
            StringBuilder methodParts = new StringBuilder();

            foreach (IviComProperty property in propertiesList)
            {
                // One part per property, each followed by a line break, in the order of the array.
                methodParts.AppendLine(CreateMatlabSetPropertiesMethodPart(driver, cls, intf, property, matlabNamespace));
            }

            return methodParts.ToString();
        }

        /// <summary>Creates set properties method code for the given property.</summary>
        /// <param name="driver">The IVI-COM driver containing the class.</param>
        /// <param name="cls">The IVI-COM class for which to generate the interface file.</param>
        /// <param name="intf">The IVI-COM interface representing the default interface of the given IVI-COM class.</param>
        /// <param name="property">The IVI-COM Property.</param>
        /// <param name="matlabNamespace">The Matlab namespace in which the interface file is created.</param>
        /// <returns>The generated code.</returns>
        string CreateMatlabSetPropertiesMethodPart(IviComDriver driver, IviComClass cls, IviComInterface intf, IviComProperty property, string matlabNamespace)
        {
            StringBuilder contentPart = new StringBuilder(MatlabInterfaceFileTemplate.SetPropertiesMethodPart);

            // The base part carries only the property name. The readable and writable pieces are
            // then appended after the filled template, not substituted into it.
            contentPart.Replace("{PropertyName}", property.Name);

            // Both checks run, so a property that is readable and writable gets both pieces, in
            // this order: the readable piece first, then the writable piece.
            if (property.IsReadable)
            {
                contentPart.Append(CreateMatlabSetPropertiesMethodValueAssignment(driver, cls, intf, property, matlabNamespace));
            }

            if (property.IsWritable)
            {
                contentPart.Append(CreateMatlabSetPropertiesMethodAccessAssignment(driver, cls, intf, property));
            }

            return contentPart.ToString();
        }

        /// <summary>Creates set properties method assignment part.</summary>
        /// <param name="driver">The IVI-COM driver containing the class.</param>
        /// <param name="cls">The IVI-COM class for which to generate the interface file.</param>
        /// <param name="intf">The IVI-COM interface representing the default interface of the given IVI-COM class.</param>
        /// <param name="property">The IVI-COM Property.</param>
        /// <param name="matlabNamespace">The Matlab namespace in which the interface file is created.</param>
        /// <returns>The generated code.</returns>
        string CreateMatlabSetPropertiesMethodValueAssignment(IviComDriver driver, IviComClass cls, IviComInterface intf, IviComProperty property, string matlabNamespace)
        {
            StringBuilder valueAssignment;
           
            // Interface reference properties use a template that also needs the Matlab namespace.
            // The {Namespace} fill only applies in this branch, since the plain template is not
            // given a namespace.
            if (property.IsInterfaceReferenceProperty)
            {
                valueAssignment = new StringBuilder(MatlabInterfaceFileTemplate.SetPropertiesMethodValueAssignmentForInterfaceReference);
                valueAssignment.Replace("{Namespace}", matlabNamespace);
            }
            else
            {
                valueAssignment = new StringBuilder(MatlabInterfaceFileTemplate.SetPropertiesMethodValueAssignment);
            }

            valueAssignment.Replace("{PropertyName}", property.Name);
            // GetPropertyMethodName adds a suffix only when the property is one of its interface's
            // interface reference properties. For every other property, this slot receives the
            // plain name.
            valueAssignment.Replace("{repCapPropertyName}", GetPropertyMethodName(property));

            return valueAssignment.ToString();
        }

        /// <summary>Creates set properties method access assignment part.</summary>
        /// <param name="driver">The IVI-COM driver containing the class.</param>
        /// <param name="cls">The IVI-COM class for which to generate the interface file.</param>
        /// <param name="intf">The IVI-COM interface representing the default interface of the given IVI-COM class.</param>
        /// <param name="property">The IVI-COM Property.</param>
        /// <returns>The generated code.</returns>
        string CreateMatlabSetPropertiesMethodAccessAssignment(IviComDriver driver, IviComClass cls, IviComInterface intf, IviComProperty property)
        {
            StringBuilder accessAssignment = new StringBuilder(MatlabInterfaceFileTemplate.GetPropertiesMethodAccessAssignment);

            accessAssignment.Replace("{PropertyName}", property.Name);
            accessAssignment.Replace("{repCapPropertyName}", GetPropertyMethodName(property));
            // The checked variable is always "value", and error messages name the property. For an
            // unsupported type, the check is empty and the slot is removed.
            accessAssignment.Replace("{propertyVariable}", CreateMatlabParameterCheck(property.Type, property.IsArray, "value", property.Name));

            return accessAssignment.ToString();
        }

        /// <summary>Creates the interface file get properties method for the given interface.</summary>
        /// <param name="driver">The IVI-COM driver containing the class.</param>
        /// <param name="cls">The IVI-COM class for which to generate the interface file.</param>
        /// <param name="intf">The IVI-COM interface representing the default interface of the given IVI-COM class.</param>
        /// <param name="matlabNamespace">The Matlab namespace in which the interface file is created.</param>
        /// <returns>The Matlab get properties method.</returns>
        string CreateMatlabGetPropertiesMethod(IviComDriver driver, IviComClass cls, IviComInterface intf, string matlabNamespace)
        {
            StringBuilder getPropertiesMethod = new StringBuilder();

            // Methods and parameterized properties share one section. Methods are emitted first,
            // then the properties, in the order shown in CreateMatlabGetPropertiesMethodParts.
            IviComMethod[] topLevelMethods = intf.GetAllMethods(true);
            // This selects only properties with one or more parameters, the complement of the
            // filter in CreateMatlabSetPropertiesMethod.
            IviComProperty[] topLevelProperties = intf.GetAllProperties(true,
                delegate(IviComProperty prop) { return prop.Parameters.Count > 0; });

            // The section is emitted if either list is non-empty. An interface with neither
            // methods nor parameterized properties gets no get section.
            if (topLevelMethods.Length > 0 || topLevelProperties.Length > 0)
            {
                getPropertiesMethod.Append(MatlabInterfaceFileTemplate.GetPropertiesMethod);
                getPropertiesMethod.Replace(StringDecoder.Decode("ᒎᒭᓎᓏᓒᓗᓒᓝᓒᓘᓗᓜᒎ"),
                    CreateMatlabGetPropertiesMethodParts(driver, cls, intf, topLevelMethods, topLevelProperties, matlabNamespace));
            }

            return getPropertiesMethod.ToString();
        }

        /// <summary>Creates get properties method code for the given method and property lists, with each item in a single part.</summary>
        /// <param name="driver">The IVI-COM driver containing the class.</param>
        /// <param name="cls">The IVI-COM class for which to generate the interface file.</param>
        /// <param name="intf">The IVI-COM interface representing the default interface of the given IVI-COM class.</param>
        /// <param name="methodsList">The IVI-COM methods.</param>
        /// <param name="propertiesList">The IVI-COM properties.</param>
        /// <param name="matlabNamespace">The Matlab namespace in which the interface file is created.</param>
        /// <returns>The generated code.</returns>
        string CreateMatlabGetPropertiesMethodParts(IviComDriver driver, IviComClass cls, IviComInterface intf, IviComMethod[] methodsList, IviComProperty[] propertiesList, string matlabNamespace)
        {
            StringBuilder methodParts = new StringBuilder();

            foreach (IviComMethod method in methodsList)
            {
                // Parts are appended without a separating line break, so each part template must
                // supply its own line endings.
                methodParts.Append(CreateMatlabGetPropertiesMethodPart(driver, cls, intf, method, matlabNamespace));
            }

            foreach (IviComProperty property in propertiesList)
            {
                // The part for each property is chosen by its access kind. An access value other
                // than these three emits nothing for that property.
                switch (property.Access)
                {
                    case PropertyAccess.ReadWrite:
                        methodParts.Append(CreateMatlabGetPropertiesMethodPart(driver, cls, intf, property, matlabNamespace));
                        break;
                    case PropertyAccess.WriteOnly:
                        methodParts.Append(CreateMatlabGetPropertiesMethodPartWriteOnly(driver, cls, intf, property, matlabNamespace));
                        break;
                    case PropertyAccess.ReadOnly:
                        methodParts.Append(CreateMatlabGetPropertiesMethodPartReadOnly(driver, cls, intf, property, matlabNamespace));
                        break;
                }
            }

            return methodParts.ToString();
        }

        /// <summary>Creates get properties method code for the given read/write property.</summary>
        /// <param name="driver">The IVI-COM driver containing the class.</param>
        /// <param name="cls">The IVI-COM class for which to generate the interface file.</param>
        /// <param name="intf">The IVI-COM interface representing the default interface of the given IVI-COM class.</param>
        /// <param name="property">The IVI-COM Property.</param>
        /// <param name="matlabNamespace">The Matlab namespace in which the interface file is created.</param>
        /// <returns>The generated code.</returns>
        string CreateMatlabGetPropertiesMethodPart(IviComDriver driver, IviComClass cls, IviComInterface intf, IviComProperty property, string matlabNamespace)
        {
            // Every variant of this part uses the same template. The variants differ only in the
            // argument counts, the call line and the conditions block. Any slot a variant does not
            // use is cleared to an empty string, so no placeholder text is left in the output.
            StringBuilder contentPart = new StringBuilder(MatlabInterfaceFileTemplate.GetPropertiesMethodPart);
            
            contentPart.Replace("{MethodName}", property.Name);
            contentPart.Replace(StringDecoder.Decode("ᒎᒶᓎᓝᓑᓘᓍᒷᓊᓖᓎᒾᓙᓙᓎᓛᒎ"), property.Name.ToUpper());
            contentPart.Replace(StringDecoder.Decode("ᒎᒶᓎᓝᓑᓘᓍᒼᓞᓖᓖᓊᓛᓢᒎ"), CreateMatlabHelpText(property.HelpSummary));
            // The expected input count is the parameter count plus one, and the output count is
            // the parameter count plus two. With 2 parameters, the template gets 3 and 4.
            contentPart.Replace("{nargchk_in}", (property.Parameters.Count + 1).ToString());
            contentPart.Replace("{nargchk_out}", (property.Parameters.Count + 2).ToString());
            contentPart.Replace("{GetPropertiesMethodInArguments}", CreateMatlabGetPropertiesMethodInArguments(property));
            // A read/write property always assigns a single RetVal, unlike methods, whose output
            // line is built from their out parameters.
            contentPart.Replace("{GetPropertiesMethodLine}", "[RetVal] = ");
            contentPart.Replace("{GetPropertiesMethodOutArguments}", CreateMatlabGetPropertiesMethodOutArguments(property));
            // Properties have no array marshalling, so all array initialization, cleanup and
            // restore slots are emptied here.
            contentPart.Replace("{IviComPropertyReferenceInitializationLineInOut}", String.Empty);
            contentPart.Replace("{IviComPropertyReferenceInitializationLineIn}", String.Empty);
            contentPart.Replace("{IviComPropertyReferenceInitializationLineOut}", String.Empty);
            contentPart.Replace(StringDecoder.Decode("ᒎᒼᓊᓏᓎᒪᓛᓛᓊᓢᒼᓒᓗᓐᓕᓎᒭᓒᓖᒻᓎᓜᓝᓘᓛᓎᒸᓗᒮᓡᓌᓎᓙᓝᓒᓘᓗᒎ"), String.Empty);
            contentPart.Replace(StringDecoder.Decode("ᒎᒼᓊᓏᓎᒪᓛᓛᓊᓢᒫᓢᒻᓎᓏᒯᓕᓊᓐᒼᓝᓘᓛᓎᒎ"), String.Empty);
            contentPart.Replace(StringDecoder.Decode("ᒎᒼᓊᓏᓎᒪᓛᓛᓊᓢᒫᓢᒻᓎᓏᒮᓗᓊᓋᓕᓎᒎ"), String.Empty);
            contentPart.Replace(StringDecoder.Decode("ᒎᒼᓊᓏᓎᒪᓛᓛᓊᓢᒫᓢᒻᓎᓏᒻᓎᓜᓝᓘᓛᓎᒎ"), String.Empty);
            contentPart.Replace(StringDecoder.Decode("ᒎᒼᓊᓏᓎᒪᓛᓛᓊᓢᒫᓢᒻᓎᓏᒻᓎᓜᓝᓘᓛᓎᒸᓗᒮᓡᓌᓎᓙᓝᓒᓘᓗᒎ"), String.Empty);
            contentPart.Replace("{GetPropertiesMethodConditions}", CreateMatlabGetPropertiesMethodConditions(driver, cls, intf, property, matlabNamespace));

            return contentPart.ToString();
        }

        /// <summary>Creates get properties method code for the given write only property.</summary>
        /// <param name="driver">The IVI-COM driver containing the class.</param>
        /// <param name="cls">The IVI-COM class for which to generate the interface file.</param>
        /// <param name="intf">The IVI-COM interface representing the default interface of the given IVI-COM class.</param>
        /// <param name="property">The IVI-COM Property.</param>
        /// <param name="matlabNamespace">The Matlab namespace in which the interface file is created.</param>
        /// <returns>The generated code.</returns>
        string CreateMatlabGetPropertiesMethodPartWriteOnly(IviComDriver driver, IviComClass cls, IviComInterface intf, IviComProperty property, string matlabNamespace)
        {
            StringBuilder contentPart = new StringBuilder(MatlabInterfaceFileTemplate.GetPropertiesMethodPart);

            contentPart.Replace("{MethodName}", property.Name);
            contentPart.Replace(StringDecoder.Decode("ᒎᒶᓎᓝᓑᓘᓍᒷᓊᓖᓎᒾᓙᓙᓎᓛᒎ"), property.Name.ToUpper());
            contentPart.Replace(StringDecoder.Decode("ᒎᒶᓎᓝᓑᓘᓍᒼᓞᓖᓖᓊᓛᓢᒎ"), CreateMatlabHelpText(property.HelpSummary));
            // For write-only parts, both counts are the parameter count plus two. With 1
            // parameter, the template gets 3 and 3.
            contentPart.Replace("{nargchk_in}", (property.Parameters.Count + 2).ToString());
            contentPart.Replace("{nargchk_out}", (property.Parameters.Count + 2).ToString());
            contentPart.Replace("{GetPropertiesMethodInArguments}", CreateMatlabGetPropertiesMethodInArguments(property));
            // No output assignment is written for a write-only property, so the call line is
            // cleared.
            contentPart.Replace("{GetPropertiesMethodLine}", String.Empty);
            contentPart.Replace("{GetPropertiesMethodOutArguments}", CreateMatlabGetPropertiesMethodOutArguments(property));
            contentPart.Replace("{IviComPropertyReferenceInitializationLineInOut}", String.Empty);
            contentPart.Replace("{IviComPropertyReferenceInitializationLineIn}", String.Empty);
            contentPart.Replace("{IviComPropertyReferenceInitializationLineOut}", String.Empty);
            contentPart.Replace(StringDecoder.Decode("ᒎᒼᓊᓏᓎᒪᓛᓛᓊᓢᒼᓒᓗᓐᓕᓎᒭᓒᓖᒻᓎᓜᓝᓘᓛᓎᒸᓗᒮᓡᓌᓎᓙᓝᓒᓘᓗᒎ"), String.Empty);
            contentPart.Replace(StringDecoder.Decode("ᒎᒼᓊᓏᓎᒪᓛᓛᓊᓢᒫᓢᒻᓎᓏᒯᓕᓊᓐᒼᓝᓘᓛᓎᒎ"), String.Empty);
            contentPart.Replace(StringDecoder.Decode("ᒎᒼᓊᓏᓎᒪᓛᓛᓊᓢᒫᓢᒻᓎᓏᒮᓗᓊᓋᓕᓎᒎ"), String.Empty);
            contentPart.Replace(StringDecoder.Decode("ᒎᒼᓊᓏᓎᒪᓛᓛᓊᓢᒫᓢᒻᓎᓏᒻᓎᓜᓝᓘᓛᓎᒎ"), String.Empty);
            contentPart.Replace(StringDecoder.Decode("ᒎᒼᓊᓏᓎᒪᓛᓛᓊᓢᒫᓢᒻᓎᓏᒻᓎᓜᓝᓘᓛᓎᒸᓗᒮᓡᓌᓎᓙᓝᓒᓘᓗᒎ"), String.Empty);
            // The conditions come from the setter template, not the read/write property
            // conditions.
            contentPart.Replace("{GetPropertiesMethodConditions}", CreateMatlabPropertySetterConditions(driver, cls, intf, property, matlabNamespace));

            return contentPart.ToString();
        }

        /// <summary>Creates get properties method code for the given read only property.</summary>
        /// <param name="driver">The IVI-COM driver containing the class.</param>
        /// <param name="cls">The IVI-COM class for which to generate the interface file.</param>
        /// <param name="intf">The IVI-COM interface representing the default interface of the given IVI-COM class.</param>
        /// <param name="property">The IVI-COM Property.</param>
        /// <param name="matlabNamespace">The Matlab namespace in which the interface file is created.</param>
        /// <returns>The generated code.</returns>
        string CreateMatlabGetPropertiesMethodPartReadOnly(IviComDriver driver, IviComClass cls, IviComInterface intf, IviComProperty property, string matlabNamespace)
        {
            StringBuilder contentPart = new StringBuilder(MatlabInterfaceFileTemplate.GetPropertiesMethodPart);

            contentPart.Replace("{MethodName}", property.Name);
            contentPart.Replace(StringDecoder.Decode("ᒎᒶᓎᓝᓑᓘᓍᒷᓊᓖᓎᒾᓙᓙᓎᓛᒎ"), property.Name.ToUpper());
            contentPart.Replace(StringDecoder.Decode("ᒎᒶᓎᓝᓑᓘᓍᒼᓞᓖᓖᓊᓛᓢᒎ"), CreateMatlabHelpText(property.HelpSummary));
            // For read-only parts, both counts are the parameter count plus one. With 2
            // parameters, the template gets 3 and 3.
            contentPart.Replace("{nargchk_in}", (property.Parameters.Count + 1).ToString());
            contentPart.Replace("{nargchk_out}", (property.Parameters.Count + 1).ToString());
            contentPart.Replace("{GetPropertiesMethodInArguments}", CreateMatlabGetPropertiesMethodInArguments(property));
            contentPart.Replace("{GetPropertiesMethodLine}", "[RetVal] = ");
            contentPart.Replace("{GetPropertiesMethodOutArguments}", CreateMatlabGetPropertiesMethodOutArguments(property));
            contentPart.Replace("{IviComPropertyReferenceInitializationLineInOut}", String.Empty);
            contentPart.Replace("{IviComPropertyReferenceInitializationLineIn}", String.Empty);
            contentPart.Replace("{IviComPropertyReferenceInitializationLineOut}", String.Empty);
            contentPart.Replace(StringDecoder.Decode("ᒎᒼᓊᓏᓎᒪᓛᓛᓊᓢᒼᓒᓗᓐᓕᓎᒭᓒᓖᒻᓎᓜᓝᓘᓛᓎᒸᓗᒮᓡᓌᓎᓙᓝᓒᓘᓗᒎ"), String.Empty);
            contentPart.Replace(StringDecoder.Decode("ᒎᒼᓊᓏᓎᒪᓛᓛᓊᓢᒫᓢᒻᓎᓏᒯᓕᓊᓐᒼᓝᓘᓛᓎᒎ"), String.Empty);
            contentPart.Replace(StringDecoder.Decode("ᒎᒼᓊᓏᓎᒪᓛᓛᓊᓢᒫᓢᒻᓎᓏᒮᓗᓊᓋᓕᓎᒎ"), String.Empty);
            contentPart.Replace(StringDecoder.Decode("ᒎᒼᓊᓏᓎᒪᓛᓛᓊᓢᒫᓢᒻᓎᓏᒻᓎᓜᓝᓘᓛᓎᒎ"), String.Empty);
            contentPart.Replace(StringDecoder.Decode("ᒎᒼᓊᓏᓎᒪᓛᓛᓊᓢᒫᓢᒻᓎᓏᒻᓎᓜᓝᓘᓛᓎᒸᓗᒮᓡᓌᓎᓙᓝᓒᓘᓗᒎ"), String.Empty);
            // The conditions come from the getter template. This template uses a different form
            // for repeated capability indexers.
            contentPart.Replace("{GetPropertiesMethodConditions}", CreateMatlabPropertyGetterConditions(driver, cls, intf, property, matlabNamespace));

            return contentPart.ToString();
        }

        /// <summary>Creates get properties method code for the given method.</summary>
        /// <param name="driver">The IVI-COM driver containing the class.</param>
        /// <param name="cls">The IVI-COM class for which to generate the interface file.</param>
        /// <param name="intf">The IVI-COM interface representing the default interface of the given IVI-COM class.</param>
        /// <param name="method">The IVI-COM method.</param>
        /// <param name="matlabNamespace">The Matlab namespace in which the interface file is created.</param>
        /// <returns>The generated code.</returns>
        string CreateMatlabGetPropertiesMethodPart(IviComDriver driver, IviComClass cls, IviComInterface intf, IviComMethod method, string matlabNamespace)
        {
            StringBuilder contentPart = new StringBuilder(MatlabInterfaceFileTemplate.GetPropertiesMethodPart);

            contentPart.Replace("{MethodName}", method.Name);
            contentPart.Replace(StringDecoder.Decode("ᒎᒶᓎᓝᓑᓘᓍᒷᓊᓖᓎᒾᓙᓙᓎᓛᒎ"), method.Name.ToUpper());
            contentPart.Replace(StringDecoder.Decode("ᒎᒶᓎᓝᓑᓘᓍᒼᓞᓖᓖᓊᓛᓢᒎ"), CreateMatlabHelpText(method.HelpSummary));
            // Only In and InOut parameters count as inputs. A method with two In parameters and
            // one Out parameter gives 2 + 1 = 3 for both counts.
            contentPart.Replace("{nargchk_in}", (CountMethodInParameters(method) + 1).ToString());
            contentPart.Replace("{nargchk_out}", (CountMethodInParameters(method) + 1).ToString());
            contentPart.Replace("{GetPropertiesMethodInArguments}", CreateMatlabGetPropertiesMethodInArguments(method));
            // The output line is not forced into brackets here. A single output gives "x = " and
            // several give "[a, b] = ".
            contentPart.Replace("{GetPropertiesMethodLine}", CreateMatlabGetPropertiesMethodLine(method, false));
            contentPart.Replace("{GetPropertiesMethodOutArguments}", CreateMatlabGetPropertiesMethodOutArguments(method));
            // These four array slots are filled only when the method returns an array or has an
            // array parameter. Otherwise each receives an empty string.
            contentPart.Replace("{IviComPropertyReferenceInitializationLineInOut}", CreateMatlabArrayParametersInitialization(method));
            contentPart.Replace("{IviComPropertyReferenceInitializationLineIn}", CreateMatlabArrayParametersCleanup(method));
            contentPart.Replace("{IviComPropertyReferenceInitializationLineOut}", CreateMatlabArrayParametersRestore(method, false));
            // The two restore slots differ only in the template they use, selected by the
            // alternative flag.
            contentPart.Replace(StringDecoder.Decode("ᒎᒼᓊᓏᓎᒪᓛᓛᓊᓢᒼᓒᓗᓐᓕᓎᒭᓒᓖᒻᓎᓜᓝᓘᓛᓎᒸᓗᒮᓡᓌᓎᓙᓝᓒᓘᓗᒎ"), CreateMatlabArrayParametersRestore(method, true));
            // The resized-array slots are filled only for array parameters with InOut direction. A
            // method with only In or only Out arrays leaves them empty.
            contentPart.Replace(StringDecoder.Decode("ᒎᒼᓊᓏᓎᒪᓛᓛᓊᓢᒫᓢᒻᓎᓏᒯᓕᓊᓐᒼᓝᓘᓛᓎᒎ"), CreateMatlabResizedArrayParametersInitialization(method));
            contentPart.Replace(StringDecoder.Decode("ᒎᒼᓊᓏᓎᒪᓛᓛᓊᓢᒫᓢᒻᓎᓏᒮᓗᓊᓋᓕᓎᒎ"), CreateMatlabResizedArrayParametersCleanup(method));
            contentPart.Replace(StringDecoder.Decode("ᒎᒼᓊᓏᓎᒪᓛᓛᓊᓢᒫᓢᒻᓎᓏᒻᓎᓜᓝᓘᓛᓎᒎ"), CreateMatlabResizedArrayParametersRestore(method, false));
            contentPart.Replace(StringDecoder.Decode("ᒎᒼᓊᓏᓎᒪᓛᓛᓊᓢᒫᓢᒻᓎᓏᒻᓎᓜᓝᓘᓛᓎᒸᓗᒮᓡᓌᓎᓙᓝᓒᓘᓗᒎ"), CreateMatlabResizedArrayParametersRestore(method, true));
            contentPart.Replace("{GetPropertiesMethodConditions}", CreateMatlabGetPropertiesMethodConditions(driver, cls, intf, method, matlabNamespace));
            
            return contentPart.ToString();
        }

        /// <summary>Creates the call code for the given method.</summary>
        /// <param name="driver">The IVI-COM driver containing the class.</param>
        /// <param name="cls">The IVI-COM class for which to generate the interface file.</param>
        /// <param name="intf">The IVI-COM interface representing the default interface of the given IVI-COM class.</param>
        /// <param name="method">The IVI-COM method.</param>
        /// <param name="matlabNamespace">The Matlab namespace in which the interface file is created.</param>
        /// <returns>The generated code.</returns>
        string CreateMatlabGetPropertiesMethodConditions(IviComDriver driver, IviComClass cls, IviComInterface intf, IviComMethod method, string matlabNamespace)
        {
            // Unlike the method part, the conditions template always takes a bracketed output
            // list. The true flag below forces brackets even for a single output.
            StringBuilder getPropertiesMethodConditions = new StringBuilder(MatlabInterfaceFileTemplate.GetPropertiesMethodConditions);
            getPropertiesMethodConditions.Replace("{MethodName}", method.Name);

            getPropertiesMethodConditions.Replace("{IviComParameterInitializationLineInOut}", CreateMatlabMethodCallInArguments(method));
            getPropertiesMethodConditions.Replace("{IviComParameterInitializationLineIn}", CreateMatlabGetPropertiesMethodLine(method, true));

            return getPropertiesMethodConditions.ToString();
        }

        /// <summary>Creates the access code for the given read/write property.</summary>
        /// <param name="driver">The IVI-COM driver containing the class.</param>
        /// <param name="cls">The IVI-COM class for which to generate the interface file.</param>
        /// <param name="intf">The IVI-COM interface representing the default interface of the given IVI-COM class.</param>
        /// <param name="property">The IVI-COM property.</param>
        /// <param name="matlabNamespace">The Matlab namespace in which the interface file is created.</param>
        /// <returns>The generated code.</returns>
        string CreateMatlabGetPropertiesMethodConditions(IviComDriver driver, IviComClass cls, IviComInterface intf, IviComProperty property, string matlabNamespace)
        {
            StringBuilder getPropertiesMethodConditions = new StringBuilder(MatlabInterfaceFileTemplate.GetPropertiesMethodPropertyConditions);

            // For a read-only property, the value check is an empty string, so that slot drops out
            // of the property conditions template.
            getPropertiesMethodConditions.Replace(StringDecoder.Decode("ᒎᒬᓑᓎᓌᓔᒹᓛᓘᓙᓎᓛᓝᓢᒿᓊᓕᓞᓎᒪᓛᓐᒎ"), CreateMatlabPropertyValueCheck(property));
            getPropertiesMethodConditions.Replace("{PropertyName}", property.Name);
            getPropertiesMethodConditions.Replace(StringDecoder.Decode("ᒎᒰᓎᓝᓝᓎᓛᒬᓊᓕᓕᒲᓗᓙᓞᓝᒹᓊᓛᓊᓖᓎᓝᓎᓛᓜᒎ"), CreateMatlabPropertyGetterCallInArguments(property));
            getPropertiesMethodConditions.Replace(StringDecoder.Decode("ᒎᒼᓎᓝᓝᓎᓛᒬᓊᓕᓕᒲᓗᓙᓞᓝᒹᓊᓛᓊᓖᓎᓝᓎᓛᓜᒎ"), CreateMatlabPropertySetterCallInArguments(property));
            // This is the same count as the read/write part's input count: the parameter count
            // plus one.
            getPropertiesMethodConditions.Replace("{nargchk_in}", (property.Parameters.Count + 1).ToString());

            return getPropertiesMethodConditions.ToString();
        }

        /// <summary>Creates the getter code for the given read only property.</summary>
        /// <param name="driver">The IVI-COM driver containing the class.</param>
        /// <param name="cls">The IVI-COM class for which to generate the interface file.</param>
        /// <param name="intf">The IVI-COM interface representing the default interface of the given IVI-COM class.</param>
        /// <param name="property">The IVI-COM property.</param>
        /// <param name="matlabNamespace">The Matlab namespace in which the interface file is created.</param>
        /// <returns>The generated code.</returns>
        string CreateMatlabPropertyGetterConditions(IviComDriver driver, IviComClass cls, IviComInterface intf, IviComProperty property, string matlabNamespace)
        {
            StringBuilder getter = new StringBuilder();

            // Repeated capability indexers use their own getter template, which needs the
            // namespace. All other kinds share the plain getter.
            if (property.Kind == AttributeKind.RepCapIndexer)
            {
                getter.Append(MatlabInterfaceFileTemplate.PropertyGetterForRepCapIndexer);
                getter.Replace("{Namespace}", matlabNamespace);
            }
            else
            {
                getter.Append(MatlabInterfaceFileTemplate.PropertyGetter);
            }

            getter.Replace("{PropertyName}", property.Name);
            getter.Replace(StringDecoder.Decode("ᒎᒰᓎᓝᓝᓎᓛᒬᓊᓕᓕᒲᓗᓙᓞᓝᒹᓊᓛᓊᓖᓎᓝᓎᓛᓜᒎ"), CreateMatlabPropertyGetterCallInArguments(property));

            return getter.ToString();
        }

        /// <summary>Creates the setter code for the given write only property.</summary>
        /// <param name="driver">The IVI-COM driver containing the class.</param>
        /// <param name="cls">The IVI-COM class for which to generate the interface file.</param>
        /// <param name="intf">The IVI-COM interface representing the default interface of the given IVI-COM class.</param>
        /// <param name="property">The IVI-COM property.</param>
        /// <param name="matlabNamespace">The Matlab namespace in which the interface file is created.</param>
        /// <returns>The generated code.</returns>
        string CreateMatlabPropertySetterConditions(IviComDriver driver, IviComClass cls, IviComInterface intf, IviComProperty property, string matlabNamespace)
        {
            StringBuilder setter = new StringBuilder(MatlabInterfaceFileTemplate.PropertySetter);

            setter.Replace("{PropertyName}", property.Name);
            setter.Replace(StringDecoder.Decode("ᒎᒼᓎᓝᓝᓎᓛᒬᓊᓕᓕᒲᓗᓙᓞᓝᒹᓊᓛᓊᓖᓎᓝᓎᓛᓜᒎ"), CreateMatlabPropertySetterCallInArguments(property));

            return setter.ToString();
        }

        /// <summary>Creates the array parameters initialization code for the given method.</summary>
        /// <param name="method">The IVI-COM method.</param>
        /// <returns>The generated code, or an empty string if the method uses no arrays.</returns>
        string CreateMatlabArrayParametersInitialization(IviComMethod method)
        {
            StringBuilder code = new StringBuilder();

            // An array-returning method triggers this even when none of its parameters is an
            // array.
            if (IsMatlabPropertiesMethodWithArrays(method))
            {
                code.Append(MatlabInterfaceFileTemplate.ArrayParametersInitialization);
            }

            return code.ToString();
        }

        /// <summary>Creates the array parameters cleanup code for the given method.</summary>
        /// <param name="method">The IVI-COM method.</param>
        /// <returns>The generated code, or an empty string if the method uses no arrays.</returns>
        string CreateMatlabArrayParametersCleanup(IviComMethod method)
        {
            StringBuilder code = new StringBuilder();

            if (IsMatlabPropertiesMethodWithArrays(method))
            {
                code.Append(MatlabInterfaceFileTemplate.ArrayParametersCleanup);
            }

            return code.ToString();
        }

        /// <summary>Creates the array parameters restore code for the given method.</summary>
        /// <param name="method">The IVI-COM method.</param>
        /// <param name="alternative">True to use the alternative restore template.</param>
        /// <returns>The generated code, or an empty string if the method uses no arrays.</returns>
        string CreateMatlabArrayParametersRestore(IviComMethod method, bool alternative)
        {
            StringBuilder code = new StringBuilder();

            if (IsMatlabPropertiesMethodWithArrays(method))
            {
                if (alternative)
                {
                    code.Append(MatlabInterfaceFileTemplate.ArrayParametersRestoreAlternative);
                }
                else
                {
                    code.Append(MatlabInterfaceFileTemplate.ArrayParametersRestore);
                }
            }

            return code.ToString();
        }

        /// <summary>Creates the initialization code for in/out array parameters of the given method.</summary>
        /// <param name="method">The IVI-COM method.</param>
        /// <returns>The generated code, or an empty string if the method has no in/out arrays.</returns>
        string CreateMatlabResizedArrayParametersInitialization(IviComMethod method)
        {
            StringBuilder code = new StringBuilder();

            // Only InOut array parameters count here. An array return value alone does not.
            if (IsMatlabPropertiesMethodWithArraysToBeResized(method))
            {
                code.Append(MatlabInterfaceFileTemplate.ResizedArrayParametersInitialization);
            }

            return code.ToString();
        }

        /// <summary>Creates the cleanup code for in/out array parameters of the given method.</summary>
        /// <param name="method">The IVI-COM method.</param>
        /// <returns>The generated code, or an empty string if the method has no in/out arrays.</returns>
        string CreateMatlabResizedArrayParametersCleanup(IviComMethod method)
        {
            StringBuilder code = new StringBuilder();

            if (IsMatlabPropertiesMethodWithArraysToBeResized(method))
            {
                code.Append(MatlabInterfaceFileTemplate.ResizedArrayParametersCleanup);
            }

            return code.ToString();
        }

        /// <summary>Creates the restore code for in/out array parameters of the given method.</summary>
        /// <param name="method">The IVI-COM method.</param>
        /// <param name="alternative">True to use the alternative restore template.</param>
        /// <returns>The generated code, or an empty string if the method has no in/out arrays.</returns>
        string CreateMatlabResizedArrayParametersRestore(IviComMethod method, bool alternative)
        {
            StringBuilder code = new StringBuilder();

            if (IsMatlabPropertiesMethodWithArraysToBeResized(method))
            {
                if (alternative)
                {
                    code.Append(MatlabInterfaceFileTemplate.ResizedArrayParametersRestoreAlternative);
                }
                else
                {
                    code.Append(MatlabInterfaceFileTemplate.ResizedArrayParametersRestore);
                }
            }

            return code.ToString();
        }

        /// <summary>Returns the number of parameters of the given method that are not output-only.</summary>
        /// <param name="method">The IVI-COM method.</param>
        /// <returns>The number of in and in/out parameters.</returns>
        int CountMethodInParameters(IviComMethod method)
        {
            int count = 0;

            foreach (IviComParameter parameter in method.Parameters)
            {
                // Both In and InOut count, so the result matches the number of inputs written by
                // CreateMatlabGetPropertiesMethodInArguments for the same method.
                if (parameter.Direction != ParameterDirection.Out)
                {
                    count++;
                }
            }

            return count;
        }

        /// <summary>Creates the output arguments assignment for the given method.</summary>
        /// <param name="method">The IVI-COM method.</param>
        /// <param name="forceBrackets">True to enclose the output arguments in square brackets in any case.</param>
        /// <returns>The Matlab code.</returns>
        string CreateMatlabGetPropertiesMethodLine(IviComMethod method, bool forceBrackets)
        {
            // Every parameter that is not In, meaning Out and InOut, becomes an output name in
            // declaration order. A non-void return value adds repCapIdentifier as the last output.
            StringBuilder getPropertiesMethodLine = new StringBuilder();

            foreach (IviComParameter parameter in method.Parameters)
            {
                if (parameter.Direction != ParameterDirection.In)
                {
                    getPropertiesMethodLine.Append(" " + parameter.Name);
                    getPropertiesMethodLine.Append(',');
                }
            }

            if (method.ReturnValueType != IviComPrimitiveType.Void)
            {
                // This is appended without a comma, so it is always the last name. With it
                // present, no trailing comma remains to remove.
                getPropertiesMethodLine.Append(" repCapIdentifier");
            }

            // With no outputs at all, the result is an empty string, even when brackets are
            // forced. No "=" is written.
            if (getPropertiesMethodLine.Length > 0)
            {
                // Remove last comma if necessary:
                if (getPropertiesMethodLine[getPropertiesMethodLine.Length - 1] == ',')
                {
                    getPropertiesMethodLine.Remove(getPropertiesMethodLine.Length - 1, 1);
                }

                // Add square brackets if there is more than one output argument:
                if (getPropertiesMethodLine.ToString().Contains(",") || forceBrackets)
                {
                    getPropertiesMethodLine.Insert(0, '[');
                    getPropertiesMethodLine.Append(']');
                }

                getPropertiesMethodLine.Append(" = ");
            }

            return getPropertiesMethodLine.ToString();
        }

        /// <summary>Creates the argument checks for the in and in/out parameters of the given method.</summary>
        /// <param name="method">The IVI-COM method.</param>
        /// <returns>The Matlab code.</returns>
        string CreateMatlabGetPropertiesMethodOutArguments(IviComMethod method)
        {
            StringBuilder getPropertiesMethodOutArguments = new StringBuilder();

            foreach (IviComParameter parameter in method.Parameters)
            {
                // Checks are written for In and InOut parameters in declaration order. Out
                // parameters get none, because the caller does not supply them.
                if (parameter.Direction == ParameterDirection.In || parameter.Direction == ParameterDirection.InOut)
                {
                    getPropertiesMethodOutArguments.Append(CreateMatlabParameterCheck(parameter.Type, parameter.IsArray, parameter.Name, parameter.Name));
                }
            }

            return getPropertiesMethodOutArguments.ToString();
        }

        /// <summary>Creates the argument checks for the in parameters of the given property.</summary>
        /// <param name="property">The IVI-COM property.</param>
        /// <returns>The Matlab code.</returns>
        string CreateMatlabGetPropertiesMethodOutArguments(IviComProperty property)
        {
            StringBuilder getPropertiesMethodOutArguments = new StringBuilder();

            foreach (IviComParameter parameter in property.Parameters)
            {
                // Only In parameters are checked for properties. InOut property parameters get no
                // check, unlike the method overload.
                if (parameter.Direction == ParameterDirection.In)
                {
                    getPropertiesMethodOutArguments.Append(CreateMatlabParameterCheck(parameter.Type, parameter.IsArray, parameter.Name, parameter.Name));
                }
            }

            return getPropertiesMethodOutArguments.ToString();
        }

        /// <summary>Creates the argument check for the value of the given property.</summary>
        /// <param name="property">The IVI-COM property.</param>
        /// <returns>The Matlab code, or an empty string for read only properties.</returns>
        string CreateMatlabPropertyValueCheck(IviComProperty property)
        {
            StringBuilder valueCheck = new StringBuilder();

            // Read-only properties take no value argument, so no value check is written for them.
            if (property.Access != PropertyAccess.ReadOnly)
            {
                valueCheck.Append(CreateMatlabParameterCheck(property.Type, property.IsArray, "value", GetPropertyMethodName(property)));
            }

            return valueCheck.ToString();
        }

        /// <summary>Creates the argument check for a parameter of the given type.</summary>
        /// <param name="type">The IVI-COM type.</param>
        /// <param name="isArray">True if type is an array type.</param>
        /// <param name="parameterName">The name of the checked Matlab variable.</param>
        /// <param name="displayName">The name shown in error messages.</param>
        /// <returns>The Matlab code, or an empty string for unsupported types.</returns>
        string CreateMatlabParameterCheck(IviComType type, bool isArray, string parameterName, string displayName)
        {
            StringBuilder parameterCheck = new StringBuilder();

            // The type is compared against the listed primitive types, in array and scalar forms.
            // Any other type, such as an enum or an interface, gets an empty check. Both
            // replacements below then do nothing.
            if (isArray)
            {
                if (type == IviComPrimitiveType.Boolean)
                {
                    parameterCheck.Append(MatlabInterfaceFileTemplate.ArrayParameterCheckBoolean);
                }
                else if (type == IviComPrimitiveType.Double)
                {
                    parameterCheck.Append(MatlabInterfaceFileTemplate.ArrayParameterCheckDouble);
                }
                else if (type == IviComPrimitiveType.Int16)
                {
                    parameterCheck.Append(MatlabInterfaceFileTemplate.ArrayParameterCheckInt16);
                }
                else if (type == IviComPrimitiveType.Int32)
                {
                    parameterCheck.Append(MatlabInterfaceFileTemplate.ArrayParameterCheckInt32);
                }
                else if (type == IviComPrimitiveType.String)
                {
                    parameterCheck.Append(MatlabInterfaceFileTemplate.ArrayParameterCheckString);
                }
            }
            else if (type == IviComPrimitiveType.Boolean)
            {
                parameterCheck.Append(MatlabInterfaceFileTemplate.ParameterCheckBoolean);
            }
            else if (type == IviComPrimitiveType.Double)
            {
                parameterCheck.Append(MatlabInterfaceFileTemplate.ParameterCheckDouble);
            }
            else if (type == IviComPrimitiveType.Int16)
            {
                parameterCheck.Append(MatlabInterfaceFileTemplate.ParameterCheckInt16);
            }
            else if (type == IviComPrimitiveType.Int32)
            {
                parameterCheck.Append(MatlabInterfaceFileTemplate.ParameterCheckInt32);
            }
            else if (type == IviComPrimitiveType.String)
            {
                parameterCheck.Append(MatlabInterfaceFileTemplate.ParameterCheckString);
            }

            // The variable placeholder and the display-name placeholder are filled separately. The
            // caller can check one name, such as "value", while error messages show another, such
            // as the property name.
            parameterCheck.Replace(StringDecoder.Decode("ᒎᒹᓊᓛᓊᓖᒷᓊᓖᓎᒎ"), parameterName);
            parameterCheck.Replace(StringDecoder.Decode("ᒎᒹᓊᓛᓊᓖᒭᓒᓜᓙᓕᓊᓢᒷᓊᓖᓎᒎ"), displayName);

            return parameterCheck.ToString();
        }

        /// <summary>Creates the input argument list of the given property.</summary>
        /// <param name="property">The IVI-COM property.</param>
        /// <returns>The Matlab code.</returns>
        string CreateMatlabGetPropertiesMethodInArguments(IviComProperty property)
        {
            StringBuilder getPropertiesMethodInArguments = new StringBuilder();

            // Each argument is written with a leading comma, so the list can follow an existing
            // first argument in the template. For parameters ch and idx, the result is ",ch,idx".
            // With no parameters, the result is empty.
            foreach (IviComParameter parameter in property.Parameters)
            {
                getPropertiesMethodInArguments.Append(",");
                getPropertiesMethodInArguments.Append(parameter.Name);
            }

            // Any property that is not read-only gets a trailing ",value". This keeps the argument
            // list in step with the value check and the setter call arguments.
            if (property.Access != PropertyAccess.ReadOnly)
            {
                getPropertiesMethodInArguments.Append(",");
                getPropertiesMethodInArguments.Append("value");
            }

            return getPropertiesMethodInArguments.ToString();
        }

        /// <summary>Creates the input argument list of the given method.</summary>
        /// <param name="method">The IVI-COM method.</param>
        /// <returns>The Matlab code.</returns>
        string CreateMatlabGetPropertiesMethodInArguments(IviComMethod method)
        {
            StringBuilder getPropertiesMethodInArguments = new StringBuilder();

            foreach (IviComParameter parameter in method.Parameters)
            {
                // Out parameters are left out, so the argument list matches
                // CountMethodInParameters. Two In parameters and one Out parameter give 2 names.
                if (parameter.Direction != ParameterDirection.Out)
                {
                    getPropertiesMethodInArguments.Append(",");
                    getPropertiesMethodInArguments.Append(parameter.Name);
                }
            }

            return getPropertiesMethodInArguments.ToString();
        }

        /// <summary>Returns the given type converted to a Matlab type.</summary>
        /// <param name="type">The IVI-COM type.</param>
        /// <param name="isArray">True if type is an array type.</param>
        /// <returns>The Matlab type.</returns>
        string CreateMatlabSetVariableString(IviComType type, bool isArray)
        {
            // Enum and interface types are identified by runtime type before any name is compared.
            // An enum always maps to int32 whatever its own name is.
            if (type is IviComEnum)
            {
                return "int32";
            }
            if (type is IviComInterface)
            {
                return string.Empty;
            }

            // From here, the mapping compares the type name exactly, including case. An unmatched
            // name falls through to an empty string.
            string typeName = type.Name;

            if (typeName == StringDecoder.Decode("ᒫᓘᓘᓕᓎᓊᓗ"))
            {
                return "logical";
            }
            if (typeName == StringDecoder.Decode("ᒫᓢᓝᓎ"))
            {
                return StringDecoder.Decode("ᓞᓒᓗᓝᒡ");
            }
            if (typeName == StringDecoder.Decode("ᒭᓘᓞᓋᓕᓎ"))
            {
                return "double";
            }
            if (typeName == StringDecoder.Decode("ᒲᓗᓝᒚᒟ"))
            {
                return "int16";
            }
            if (typeName == StringDecoder.Decode("ᒲᓗᓝᒜᒛ"))
            {
                return "int32";
            }
            if (typeName == StringDecoder.Decode("ᒲᓗᓝᒟᒝ"))
            {
                return StringDecoder.Decode("ᓒᓗᓝᒟᒝ");
            }
            if (typeName == StringDecoder.Decode("ᒼᓒᓗᓐᓕᓎ"))
            {
                return StringDecoder.Decode("ᓜᓒᓗᓐᓕᓎ");
            }
            // The string type maps to one Matlab type for a scalar and another for an array. This
            // is the only branch where isArray changes the result.
            if (typeName == StringDecoder.Decode("ᒼᓝᓛᓒᓗᓐ"))
            {
                if (!isArray)
                {
                    return StringDecoder.Decode("ᓌᓑᓊᓛ");
                }
                else
                {
                    return StringDecoder.Decode("ᓌᓎᓕᓕᓜᓝᓛ");
                }
            }

            return string.Empty;
        }

        /// <summary>Creates the Matlab call arguments for the given IVI-COM method.</summary>
        /// <param name="method">The IVI-COM method.</param>
        /// <returns>The Matlab call arguments.</returns>
        string CreateMatlabMethodCallInArguments(IviComMethod method)
        {
            StringBuilder callInArguments = new StringBuilder();

            foreach (IviComParameter parameter in method.Parameters)
            {
                // In and InOut parameters are passed as "[type name]". Out parameters get a
                // placeholder form chosen by array-ness and element type.
                switch (parameter.Direction)
                {
                    case ParameterDirection.In:
                    case ParameterDirection.InOut:
                        callInArguments.Append(string.Format(
                            "[{0} {1}]", CreateMatlabSetVariableString(parameter.Type, parameter.IsArray), parameter.Name));
                        break;
                    default:
                        if (parameter.IsArray)
                        {
                            if (parameter.Type == IviComPrimitiveType.String)
                            {
                                callInArguments.Append(string.Format(
                                    "[{0} mins, maxs), -1]", CreateMatlabSetVariableString(parameter.Type, parameter.IsArray)));
                            }
                            else
                            {
                                callInArguments.Append(string.Format(
                                    "[{0}, n0]", CreateMatlabSetVariableString(parameter.Type, parameter.IsArray)));
                            }
                        }
                        else
                        {
                            if (parameter.Type == IviComPrimitiveType.Boolean)
                            {
                                callInArguments.Append("bool yuck");
                            }
                            else
                            {
                                callInArguments.Append(string.Format(
                                    StringDecoder.Decode("ᓤᒙᓦᒑᒙᒒ"), CreateMatlabSetVariableString(parameter.Type, parameter.IsArray)));
                            }
                        }
                        break;
                }

                // A comma follows every argument, including the last. The Trim below removes the
                // trailing one, and a method with no parameters yields an empty string.
                callInArguments.Append(',');
            }

            return callInArguments.ToString().Trim(new char[] { ',' });
        }

        /// <summary>Creates the Matlab getter call arguments for the given IVI-COM property.</summary>
        /// <param name="property">The IVI-COM property.</param>
        /// <returns>The Matlab call arguments.</returns>
        string CreateMatlabPropertyGetterCallInArguments(IviComProperty property)
        {
            StringBuilder callInArguments = new StringBuilder();

            // This builds the same argument forms as CreateMatlabMethodCallInArguments, but over
            // the property's parameters.
            foreach (IviComParameter parameter in property.Parameters)
            {
                switch (parameter.Direction)
                {
                    case ParameterDirection.In:
                    case ParameterDirection.InOut:
                        callInArguments.Append(string.Format(
                            "[{0} {1}]", CreateMatlabSetVariableString(parameter.Type, parameter.IsArray), parameter.Name));
                        break;
                    default:
                        if (parameter.IsArray)
                        {
                            if (parameter.Type == IviComPrimitiveType.String)
                            {
                                callInArguments.Append(string.Format(
                                    "[{0} mins, maxs), -1]", CreateMatlabSetVariableString(parameter.Type, parameter.IsArray)));
                            }
                            else
                            {
                                callInArguments.Append(string.Format(
                                    "[{0}, n0]", CreateMatlabSetVariableString(parameter.Type, parameter.IsArray)));
                            }
                        }
                        else
                        {
                            if (parameter.Type == IviComPrimitiveType.Boolean)
                            {
                                callInArguments.Append("bool yuck");
                            }
                            else
                            {
                                callInArguments.Append(string.Format(
                                    StringDecoder.Decode("ᓤᒙᓦᒑᒙᒒ"), CreateMatlabSetVariableString(parameter.Type, parameter.IsArray)));
                            }
                        }
                        break;
                }

                callInArguments.Append(',');
            }

            return callInArguments.ToString().Trim(new char[] { ',' });
        }

        /// <summary>Creates the Matlab setter call arguments for the given IVI-COM property.</summary>
        /// <param name="property">The IVI-COM property.</param>
        /// <returns>The Matlab call arguments, ending with the new value.</returns>
        string CreateMatlabPropertySetterCallInArguments(IviComProperty property)
        {
            StringBuilder callInArguments = new StringBuilder();

            // This builds the same argument forms as the getter arguments, except that the
            // trailing comma is kept, because "value" is always appended last. A property without
            // parameters gives just "value".
            foreach (IviComParameter parameter in property.Parameters)
            {
                switch (parameter.Direction)
                {
                    case ParameterDirection.In:
                    case ParameterDirection.InOut:
                        callInArguments.Append(string.Format(
                            "[{0} {1}]", CreateMatlabSetVariableString(parameter.Type, parameter.IsArray), parameter.Name));
                        break;
                    default:
                        if (parameter.IsArray)
                        {
                            if (parameter.Type == IviComPrimitiveType.String)
                            {
                                callInArguments.Append(string.Format(
                                    "[{0} mins, maxs), -1]", CreateMatlabSetVariableString(parameter.Type, parameter.IsArray)));
                            }
                            else
                            {
                                callInArguments.Append(string.Format(
                                    "[{0}, n0]", CreateMatlabSetVariableString(parameter.Type, parameter.IsArray)));
                            }
                        }
                        else
                        {
                            if (parameter.Type == IviComPrimitiveType.Boolean)
                            {
                                callInArguments.Append("bool yuck");
                            }
                            else
                            {
                                callInArguments.Append(string.Format(
                                    StringDecoder.Decode("ᓤᒙᓦᒑᒙᒒ"), CreateMatlabSetVariableString(parameter.Type, parameter.IsArray)));
                            }
                        }
                        break;
                }

                callInArguments.Append(',');
            }

            callInArguments.Append("value");

            return callInArguments.ToString();
        }

        /// <summary>Creates the nodes section for the interface reference properties of the given interface.</summary>
        /// <param name="driver">The IVI-COM driver containing the class.</param>
        /// <param name="cls">The IVI-COM class for which to generate the interface file.</param>
        /// <param name="intf">The IVI-COM interface representing the default interface of the given IVI-COM class.</param>
        /// <param name="matlabNamespace">The Matlab namespace in which the interface file is created.</param>
        /// <returns>The Matlab nodes section.</returns>
        string CreateMatlabNodesSection(IviComDriver driver, IviComClass cls, IviComInterface intf, string matlabNamespace)
        {
            StringBuilder nodesSection = new StringBuilder();

            // Only interface reference properties produce nodes. The note header is written once,
            // and only if at least one such property exists.
            IviComProperty[] interfaceReferenceProperties = intf.GetAllProperties(true, IsMatlabRepeatedCapabilitiesInterfaceReferencePropertyProperty);

            if (interfaceReferenceProperties.Length > 0)
            {
                nodesSection.Append(MatlabInterfaceFileTemplate.NoteNodes);
                nodesSection.Append(CreateMatlabNoteNodes(driver, cls, intf, interfaceReferenceProperties, matlabNamespace));
            }

            return nodesSection.ToString();
        }

        /// <summary>Creates Matlab nodes for the given property list.</summary>
        /// <param name="driver">The IVI-COM driver containing the class.</param>
        /// <param name="cls">The IVI-COM class for which to generate the interface file.</param>
        /// <param name="intf">The IVI-COM interface representing the default interface of the given IVI-COM class.</param>
        /// <param name="propertiesList">The IVI-COM properties.</param>
        /// <param name="matlabNamespace">The Matlab namespace in which the interface file is created.</param>
        /// <returns>The Matlab nodes.</returns>
        string CreateMatlabNoteNodes(IviComDriver driver, IviComClass cls, IviComInterface intf, IviComProperty[] propertiesList, string matlabNamespace)
        {
            StringBuilder nodes = new StringBuilder();

            foreach (IviComProperty property in propertiesList)
            {
                // Nodes are appended without separators, in the order GetAllProperties returned
                // them.
                nodes.Append(CreateMatlabNoteNode(driver, cls, intf, property, matlabNamespace));
            }

            return nodes.ToString();
        }

        /// <summary>Creates a Matlab node for the given property.</summary>
        /// <param name="driver">The IVI-COM driver containing the class.</param>
        /// <param name="cls">The IVI-COM class for which to generate the interface file.</param>
        /// <param name="intf">The IVI-COM interface representing the default interface of the given IVI-COM class.</param>
        /// <param name="property">The IVI-COM property.</param>
        /// <param name="matlabNamespace">The Matlab namespace in which the interface file is created.</param>
        /// <returns>The Matlab node.</returns>
        string CreateMatlabNoteNode(IviComDriver driver, IviComClass cls, IviComInterface intf, IviComProperty property, string matlabNamespace)
        {
            StringBuilder node = new StringBuilder(MatlabInterfaceFileTemplate.RepCapNoteNode);

            node.Replace("{Namespace}", matlabNamespace);
            node.Replace("{PropertyName}", property.Name);

            return node.ToString();
        }

        /// <summary>Creates the definitions for the interface reference properties of the given interface.</summary>
        /// <param name="intf">The IVI-COM interface.</param>
        /// <returns>The Matlab definitions.</returns>
        string CreateMatlabInterfaceReferencePropertiesDefinition(IviComInterface intf)
        {
            StringBuilder definitions = new StringBuilder();

            // This uses the same filter as CreateMatlabNodesSection, so each node has a matching
            // property definition, in the same order.
            foreach (IviComProperty property in intf.GetAllProperties(true, IsMatlabRepeatedCapabilitiesInterfaceReferencePropertyProperty))
            {
                definitions.Append(CreateMatlabInterfaceReferencePropertyDefinition(property));
            }

            return definitions.ToString();
        }

        /// <summary>Creates the definition for the given interface reference property.</summary>
        /// <param name="property">The IVI-COM property.</param>
        /// <returns>The Matlab definition.</returns>
        string CreateMatlabInterfaceReferencePropertyDefinition(IviComProperty property)
        {
            StringBuilder definition = new StringBuilder(MatlabInterfaceFileTemplate.InterfaceReferencePropertyDefinition);

            definition.Replace("{PropertyName}", property.Name);

            return definition.ToString();
        }

        /// <summary>Formats the given string as used in the Matlab help text.</summary>
        /// <param name="text">The text to format.</param>
        /// <returns>The formatted text.</returns>
        string CreateMatlabHelpText(string text)
        {
            // The text must not be null, because Length is read directly. An empty summary is
            // replaced by the standard "no description" paragraph and is not converted.
            if (text.Length > 0)
            {
                return TextUtil.TextToMatlabHelpString(text);
            }
            else
            {
                return MatlabInterfaceFileTemplate.TextParagraphNoHelpDescriptionAvailable;
            }
        }

        //-----------------------------------------------------------------------------------
        // Private methods
        //-----------------------------------------------------------------------------------

        /// <summary>Returns true if the given IVI-COM property has parameters.</summary>
        /// <param name="property">The IVI-COM property.</param>
        /// <returns>True if the given IVI-COM property has parameters.</returns>
        static bool IsMatlabRepeatedCapabilitiesProperty(IviComProperty property)
        {
            // The set/get split and the default-property filters all rest on this parameter count.
            // A property with at least one parameter counts as a repeated capability property.
            return property.Parameters.Count > 0;
        }

        /// <summary>Returns true if the given IVI-COM property has no parameters.</summary>
        /// <param name="property">The IVI-COM property.</param>
        /// <returns>True if the given IVI-COM property has no parameters.</returns>
        static bool IsMatlabDefaultProperty(IviComProperty property)
        {
            return !IsMatlabRepeatedCapabilitiesProperty(property);
        }

        /// <summary>Returns true if the given IVI-COM property is a read write property without parameters.</summary>
        /// <param name="property">The IVI-COM property.</param>
        /// <returns>True if the given IVI-COM property is a read write property without parameters.</returns>
        static bool IsMatlabDefaultPropertiesReadWriteProperty(IviComProperty property)
        {
            return property.Access == PropertyAccess.ReadWrite && IsMatlabDefaultProperty(property);
        }

        /// <summary>Returns true if the given IVI-COM property is a write only property without parameters.</summary>
        /// <param name="property">The IVI-COM property.</param>
        /// <returns>True if the given IVI-COM property is a write only property without parameters.</returns>
        static bool IsMatlabDefaultPropertiesWriteOnlyProperty(IviComProperty property)
        {
            return property.Access == PropertyAccess.WriteOnly && IsMatlabDefaultProperty(property);
        }

        /// <summary>Returns true if the given IVI-COM property is a read only property without parameters.</summary>
        /// <param name="property">The IVI-COM property.</param>
        /// <returns>True if the given IVI-COM property is a read only property without parameters.</returns>
        static bool IsMatlabDefaultPropertiesReadOnlyProperty(IviComProperty property)
        {
            return property.Access == PropertyAccess.ReadOnly && IsMatlabDefaultProperty(property);
        }

        /// <summary>Returns true if the given IVI-COM property is an interface reference property.</summary>
        /// <param name="property">The IVI-COM property.</param>
        /// <returns>True if the given IVI-COM property is an interface reference property.</returns>
        static bool IsMatlabRepeatedCapabilitiesInterfaceReferencePropertyProperty(IviComProperty property)
        {
            return property.IsInterfaceReferenceProperty;
        }

        /// <summary>Returns true if the given method returns an array or has array parameters.</summary>
        /// <param name="method">The IVI-COM method.</param>
        /// <returns>True if the given method uses arrays.</returns>
        private static bool IsMatlabPropertiesMethodWithArrays(IviComMethod method)
        {
            // A method returning an array needs the array handling even without array parameters,
            // so the parameter scan is skipped in that case.
            bool arrayReplacementNeeded = method.ReturnValueIsArray;

            if (!arrayReplacementNeeded)
            {
                foreach (IviComParameter parameter in method.Parameters)
                {
                    if (parameter.IsArray)
                    {
                        arrayReplacementNeeded = true;
                        break;
                    }
                }
            }

            return arrayReplacementNeeded;
        }

        /// <summary>Returns true if the given method has in/out array parameters.</summary>
        /// <param name="method">The IVI-COM method.</param>
        /// <returns>True if the given method has in/out array parameters.</returns>
        private static bool IsMatlabPropertiesMethodWithArraysToBeResized(IviComMethod method)
        {
            bool arrayReplacementNeeded = false;

                foreach (IviComParameter parameter in method.Parameters)
                {
                    // Only InOut arrays need resizing, because their length can change across the
                    // call.
                    if (parameter.IsArray && (parameter.Direction == ParameterDirection.InOut))
                    {
                        arrayReplacementNeeded = true;
                        break;
                    }
                }

            return arrayReplacementNeeded;
        }

        /// <summary>Returns the name of the repCapIdentifier or accessor of the repCapIdentifier IVI-COM interface.</summary>
        /// <param name="property">The IVI-COM property.</param>
        /// <returns>The repCapIdentifier or accessor of the IVI-COM interface.</returns>
        /// <remarks>The returned name will be either the property name, or the property name 
        /// concatenated with a suffix if it is one of the interface reference properties.</remarks>
        private static string GetPropertyMethodName(IviComProperty property)
        {
            // The cast assumes the property's parent type is an interface. Any other parent type
            // throws InvalidCastException.
            IviComInterface propertyInterface = (IviComInterface)property.ParentType;

            // The match is by name against the interface's interface reference properties. A match
            // adds the suffix, so "Channels" becomes "ChannelsRepCapIdentifier". The list is
            // looked up again on every call.
            foreach (IviComProperty interfaceReferenceProperty in propertyInterface.ParentTypeLibrary.FindInterfaceReferenceProperties(propertyInterface, false))
            {
                if (interfaceReferenceProperty.Name == property.Name)
                {
                    return property.Name + "RepCapIdentifier";
                }
            }

            return property.Name;
        }
    }
}
