/*
 * MATLAB source fragments, held as C# verbatim strings, from which a generated wrapper class is
 * assembled. There is one outer classdef template with a slot for each section, plus smaller
 * blocks for property sections, property accessors, wrapper methods, argument-check notes, node
 * notes, and the saving and restoring of COM array settings. Mixed-case and upper-case
 * placeholders such as {ClassName} and {CLASSNAME} are separate names; the upper-case form appears
 * in the help lines, where MATLAB convention writes the name in capitals.
 */
namespace ZennoVex.Nimbus.BuildTool.Matlab
{
    /// <summary>
    /// The pieces of MATLAB source that MatlabInterfaceFileGenerator fills into an interface file: a
    /// classdef that wraps one COM object of the driver. Each holds the {...} placeholders that the
    /// generator fills for it.
    /// </summary>
    internal static class MatlabInterfaceFileTemplate
    {
        /// <summary>
        /// The wrapper is a handle class whose hidden, privately set ComObject holds the COM object
        /// its constructor receives; every accessor and method block below reaches the instrument
        /// through that property.
        /// </summary>
        internal const string MatlabInterfaceFileTemplateString =
@"classdef {ClassName} < handle
%{CLASSNAME} MATLAB wrapper of a COM object of an IVI-COM driver.
{ClassDocumentation}
%
%   obj = {ClassName}(comObject) wraps the given COM object.
{FileNameLookupTable}
    properties (SetAccess = private, Hidden)
        % The wrapped COM object.
        ComObject
    end

{InterfaceFileInformationStructDefinition}
{RepeatedCapabilitiesDefinition}
{DefaultPropertiesDefinition}
    methods
        function obj = {ClassName}(comObject)
            %{CLASSNAME} Wraps the given COM object.
            obj.ComObject = comObject;
        end
    end

{SetPropertiesMethod}
{GetPropertiesMethod}
end
";

        /// <summary>
        /// The two InterfaceFileInformation blocks differ only in IsCollection: false here, true in
        /// the collection variant below.
        /// </summary>
        internal const string InterfaceFileInformationStructDefinition =
@"    properties (Constant, Hidden)
        % The wrapped interface is a plain interface of the driver.
        InterfaceFileInformation = struct('IsCollection', false);
    end
";

        internal const string InterfaceFileInformationStructDefinitionAsCollection =
@"    properties (Constant, Hidden)
        % The wrapped interface is a collection of repeated capabilities, reached by name.
        InterfaceFileInformation = struct('IsCollection', true);
    end
";

        internal const string ReadWritePropertiesDefinition =
@"    properties (Dependent)
        % Read/write properties of the instrument.
    end
";

        /// <summary>
        /// Dependent properties store no value of their own; SetAccess = private makes these
        /// read-only from outside, and GetAccess = private in the next block makes those
        /// write-only.
        /// </summary>
        internal const string ReadOnlyPropertiesDefinition =
@"    properties (Dependent, SetAccess = private)
        % Read-only properties of the instrument.
    end
";

        internal const string WriteOnlyPropertiesDefinition =
@"    properties (Dependent, GetAccess = private)
        % Write-only properties of the instrument.
    end
";

        /// <summary>
        /// Each subsection ends on the property name with no newline, so whatever text follows it
        /// determines the line break.
        /// </summary>
        internal const string ReadWritePropertiesSubsection =
@"        %{PROPERTYNAME} (read/write)
{Description}
        {PropertyName}";

        internal const string ReadOnlyPropertiesSubsection =
@"        %{PROPERTYNAME} (read-only)
{Description}
        {PropertyName}";

        internal const string WriteOnlyPropertiesSubsection =
@"        %{PROPERTYNAME} (write-only)
{Description}
        {PropertyName}";

        internal const string SetPropertiesMethod =
@"    methods
    end
";

        internal const string SetPropertiesMethodPart =
@"        % {PropertyName}
";

        /// <summary>
        /// Defines a get accessor that wraps the returned COM object in the
        /// {Namespace}.{PropertyName} class, giving a node its own wrapper; the next block returns
        /// the COM value unchanged.
        /// </summary>
        internal const string SetPropertiesMethodValueAssignmentForInterfaceReference =
@"        function value = get.{PropertyName}(obj)
            value = {Namespace}.{PropertyName}(obj.ComObject.{repCapPropertyName});
        end
";

        internal const string SetPropertiesMethodValueAssignment =
@"        function value = get.{PropertyName}(obj)
            value = obj.ComObject.{repCapPropertyName};
        end
";

        /// <summary>
        /// Defines a set accessor; {propertyVariable} stands before the indentation, so its text
        /// must supply its own indentation and line end, and an empty fill leaves just the
        /// assignment.
        /// </summary>
        internal const string GetPropertiesMethodAccessAssignment =
@"        function set.{PropertyName}(obj, value)
{propertyVariable}            obj.ComObject.{repCapPropertyName} = value;
        end
";

        internal const string GetPropertiesMethod =
@"    methods
    end
";

        /// <summary>
        /// narginchk takes a minimum and a maximum input count, so both placeholders hold input
        /// bounds even though one is named out; the slots after it appear in the written order, and
        /// the method closes with end followed by a blank line.
        /// </summary>
        internal const string GetPropertiesMethodPart =
@"        function {GetPropertiesMethodLine}{MethodName}(obj{GetPropertiesMethodInArguments})
            narginchk({nargchk_in}, {nargchk_out});
{GetPropertiesMethodOutArguments}{IviComPropertyReferenceInitializationLineInOut}{IviComPropertyReferenceInitializationLineIn}{GetPropertiesMethodConditions}{IviComPropertyReferenceInitializationLineOut}        end

";

        internal const string GetPropertiesMethodConditions =
@"            {IviComParameterInitializationLineIn}invoke(obj.ComObject, '{MethodName}', {IviComParameterInitializationLineInOut});
";

        /// <summary>
        /// One method both reads and writes: with exactly {nargchk_in} inputs it gets, otherwise it
        /// sets; filled with 1, Name(obj) reads and Name(obj, value) writes.
        /// </summary>
        internal const string GetPropertiesMethodPropertyConditions =
@"            if nargin == {nargchk_in}
                RetVal = get(obj.ComObject, '{PropertyName}');
            else
                set(obj.ComObject, '{PropertyName}', value);
            end
";

        internal const string PropertyGetterForRepCapIndexer =
@"            RetVal = {Namespace}.{PropertyName}(get(obj.ComObject, '{PropertyName}'));
";

        internal const string PropertyGetter =
@"            RetVal = get(obj.ComObject, '{PropertyName}');
";

        internal const string PropertySetter =
@"            set(obj.ComObject, '{PropertyName}', value);
";

        /// <summary>
        /// feature switches COM arrays to single-dimension SAFEARRAYs; its result is kept in
        /// safeArraySetting so the later blocks can pass it back.
        /// </summary>
        internal const string ArrayParametersInitialization =
@"            % Arrays cross to COM as one-dimensional SAFEARRAYs.
            safeArraySetting = feature('COM_SafeArraySingleDim', 1);
";

        /// <summary>
        /// onCleanup restores the setting when restoreSafeArraySetting is destroyed, which also
        /// happens when the method exits through an error.
        /// </summary>
        internal const string ArrayParametersCleanup =
@"            restoreSafeArraySetting = onCleanup(@() feature('COM_SafeArraySingleDim', safeArraySetting));
";

        internal const string ArrayParametersRestore =
@"            feature('COM_SafeArraySingleDim', safeArraySetting);
";

        /// <summary>
        /// Clearing the cleanup object runs its restore at once, whereas the Restore block above
        /// sets the value directly.
        /// </summary>
        internal const string ArrayParametersRestoreAlternative =
@"            clear restoreSafeArraySetting;
";

        /// <summary>
        /// The resized-array blocks follow the same pattern: start an empty cell, clear it on
        /// cleanup, reset it directly, or clear the cleanup object to run it.
        /// </summary>
        internal const string ResizedArrayParametersInitialization =
@"            % In/out arrays may come back with another length.
            resizedArrays = {};
";

        internal const string ResizedArrayParametersCleanup =
@"            clearResizedArrays = onCleanup(@() clear('resizedArrays'));
";

        internal const string ResizedArrayParametersRestore =
@"            resizedArrays = {};
";

        internal const string ResizedArrayParametersRestoreAlternative =
@"            clear clearResizedArrays;
";

        /// <summary>
        /// The check blocks, scalar and array alike, are comment lines only and add no run-time
        /// test.
        /// </summary>
        internal const string ArrayParameterCheckBoolean =
@"            % Checked argument: an array of logical values.
";

        internal const string ArrayParameterCheckDouble =
@"            % Checked argument: an array of real numbers.
";

        internal const string ArrayParameterCheckInt16 =
@"            % Checked argument: an array of 16-bit integers.
";

        internal const string ArrayParameterCheckInt32 =
@"            % Checked argument: an array of 32-bit integers.
";

        internal const string ArrayParameterCheckString =
@"            % Checked argument: a cell array of character vectors.
";

        internal const string ParameterCheckBoolean =
@"            % Checked argument: a logical scalar.
";

        internal const string ParameterCheckDouble =
@"            % Checked argument: a real scalar.
";

        internal const string ParameterCheckInt16 =
@"            % Checked argument: a 16-bit integer scalar.
";

        internal const string ParameterCheckInt32 =
@"            % Checked argument: a 32-bit integer scalar.
";

        internal const string ParameterCheckString =
@"            % Checked argument: a character vector.
";

        internal const string NoteNodes =
@"%
%   Nodes, each wrapped by a class of its own:
";

        /// <summary>
        /// One help line per node, under the NoteNodes heading, naming the node's wrapper class.
        /// </summary>
        internal const string RepCapNoteNode =
@"%     {PropertyName} - {Namespace}.{PropertyName}
";

        internal const string InterfaceReferencePropertyDefinition =
@"        {PropertyName} % A node of this object.
";

        /// <summary>
        /// The fallback help text has no line end, so the surrounding text must supply it.
        /// </summary>
        internal const string TextParagraphNoHelpDescriptionAvailable =
@"% No description is available.";
    }
}
