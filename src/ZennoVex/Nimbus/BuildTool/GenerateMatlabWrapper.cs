/*
 * Writes MATLAB helper files for a COM driver as an MSBuild task: it makes sure the output folder
 * exists, then passes the driver loaded by the base task to MatlabBuilder.
 */
using Microsoft.Build.Framework;
using Microsoft.Build.Utilities;
using ZennoVex.Nimbus.Serialization;
using ZennoVex.Nimbus.IviCom;
using ZennoVex.Utility;
using ZennoVex.Nimbus.Help;

namespace ZennoVex.Nimbus.BuildTool
{
    public sealed class GenerateMatlabWrapper : ObjectModelTask
    {
        #region Task properties

        [Required]
        public string OutputFolder
        {
            get; set;
        }

        #endregion

        #region Methods

        protected override bool AlwaysErrorIfNimbusProjectFileDoesNotExist
        {
            get
            {
                return false;
            }
        }

        protected override bool InternalExecute()
        {
            Log.LogMessage(MessageImportance.High, " Creating Matlab helper... ");
            FolderUtility.EnsureExists(OutputFolder);

            // The cast throws InvalidCastException if the loaded driver is not an IviComDriver.
            IviComDriver driver = (IviComDriver)Driver;
            new MatlabBuilder().BuildMatlab(driver, OutputFolder);
            return true;
        }

        #endregion
    }
}
