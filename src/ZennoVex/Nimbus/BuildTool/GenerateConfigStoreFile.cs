using System.IO;
using Microsoft.Build.Framework;

namespace ZennoVex.Nimbus.BuildTool
{
    /// <summary>
    /// Creates a Configuration Store File
    /// </summary>
    public sealed class GenerateConfigStoreFile : NimbusToolTask
    {
        #region Instance and Property Definitions

        /// <summary>
        /// The full path to the target assembly file
        /// </summary>
        [Required]
        public string TargetAssemblyPath { get; set; }

        /// <summary>
        /// The location to generate the Configuration Store File
        /// </summary>
        [Required]
        public string ConfigStoreFilePath { get; set; }

        #endregion

        #region Behavior Methods
        #region Specified In NimbusToolTask

        /// <summary>
        /// Generates the command line commands required to generate a Configuration Store File.
        /// </summary>
        /// <returns>The command line representing the TargetAssemblyPath, IntermediateOutputDirectory and ConfigStoreFilePath parameters.</returns>
        protected override string GenerateCommandLineCommands()
        {
            // Each argument is put in quotes so paths with spaces survive. A path ending in a
            // backslash would escape its closing quote, which is why the intermediate directory
            // has its trailing slash removed.
            return string.Format("\"{0}\" " +
                                 "\"{1}\" " +
                                 "\"{2}\"", TargetAssemblyPath, RemoveTrailingSlash(IntermediateOutputDirectory), ConfigStoreFilePath);
        }
        
        #endregion
        #region NimbusToolTask Members

        /// <inherits />
        public override bool Execute()
        {
            Log.LogMessage("Generating Configuration Store file...");

            // The base call runs the tool and gives the result, so success depends only on the
            // tool's exit code.
            return base.Execute();
        }

        #endregion
        #endregion
    }
}
