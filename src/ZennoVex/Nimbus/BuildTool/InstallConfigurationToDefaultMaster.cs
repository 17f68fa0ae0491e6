using System;
using System.IO;
using Microsoft.Build.Framework;
using ZennoVex.IviConfigStoreUtility;
using ZennoVex.Utility;

namespace ZennoVex.Nimbus.BuildTool
{
    /// <summary>
    /// Task to load a configuration store file from disk to the IVI Default Master configuration store file
    /// </summary>
    public sealed class InstallConfigurationToDefaultMaster : NimbusBuildTask
    {
        /// <summary>
        /// The full path to the configuration store file (.IviConfigurationStore) that contains the configuration to install
        /// </summary>
        [Required]
        public string ConfigStoreFilePath
        { get; set; }

        /// <summary>
        /// Installs the configuration found in the configuration store file into the IVI Default Master configuration store
        /// </summary>
        /// <returns>True for success, false for failure</returns>
        public override bool Execute()
        {
            try
            {
                Log.LogMessage(MessageImportance.High, "Installing configurations from VI software resources to the IVI-COM Default Master...");

                // The file is checked first so that a missing path gets its own message rather
                // than an exception from the install call.
                if (!File.Exists(ConfigStoreFilePath))
                {
                    Log.LogError("Could not install the configuration to the IVI-COM Default Master configuration store because the configuration store file was not found at '{0}'.", ConfigStoreFilePath);
                    return false;
                }

                ConfigStoreUtility.InstallConfigurationToDefaultMaster(ConfigStoreFilePath);
                return true;
            }
            catch (Exception ex)
            {
                // Any failure from the configuration store install is logged and turned into a
                // false result instead of an exception escaping the task.
                Log.LogErrorFromException(ex);
                return false;
            }
        }
    }
}
