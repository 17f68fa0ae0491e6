using Microsoft.Build.Framework;

namespace ZennoVex.Nimbus.BuildTool
{
    public sealed class WeaveDriver : NimbusToolTask
    {
        // The full path to the driver that will be instrumented
        [Required]
        public string TargetAssemblyPath
        { get; set; }

        /// <summary>
        /// Generate the string that provides the full combination of all the command line options to send to the code weaving tool
        /// </summary>
        protected override string GenerateCommandLineCommands()
        {
            // The switch is empty, so the command line starts with a space before the quoted
            // driver path.
            const string generateUnmetDependencyEventHandlers = "";

            // generate the command line
            return string.Format("{0} \"{1}\" \"{2}\"", generateUnmetDependencyEventHandlers, TargetAssemblyPath, RemoveTrailingSlash(IntermediateOutputDirectory));
        }
    }
}
