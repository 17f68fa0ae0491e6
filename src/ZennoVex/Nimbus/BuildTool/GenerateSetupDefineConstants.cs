/*
 * Computes values for a setup build from the loaded driver: a two-digit version string, the
 * vendor, and, for COM and .NET drivers, the absolute key file path and public key token. The
 * project type string picks which driver version is read and whether a key is needed; C drivers
 * get empty key values.
 */
using System;

using Microsoft.Build.Framework;
using Microsoft.Build.Utilities;
using ZennoVex.Nimbus.Serialization;
using ZennoVex.Utility;

namespace ZennoVex.Nimbus.BuildTool
{
	public class GenerateSetupDefineConstants : ObjectModelTask
	{
		#region Task properties
		public string DriverKeyFilePath
		{
			private get; set;
		}

		[Required]
		public string NimbusProjectType
		{
			private get; set;
		}
		
		[Required]
		public string DriverProjectFilePath
		{
			private get; set;
		}

		public bool DelaySign
		{
			private get; set;
		}
		#endregion

		#region Output properties
		[Output]
		public string DriverKeyFilePathAbsolute { get; private set; }

		[Output]
		public string DriverPublicKeyToken { get; private set; }

		[Output]
		public string DriverTwoDigitVersionHex { get; private set; }

		[Output]
		public string DriverVendor { get; private set; }
		#endregion

		protected override bool AlwaysErrorIfNimbusProjectFileDoesNotExist
		{
			get
			{
				return true;
			}
		}

		protected override bool InternalExecute()
		{
			Log.LogMessage(" Loading project file {0}... ", NimbusProjectFilePath);

			SetupProjectKind kind;
			System.Version driverVersion;
			// Matching is exact and case-sensitive; any other value logs an error and stops the
			// task before any output is set.
			switch (NimbusProjectType)
			{
				case "IviCom": kind = SetupProjectKind.IviCom; driverVersion = Driver.IviCom.Version; break;
				case "IviNet": kind = SetupProjectKind.IviNet; driverVersion = Driver.IviNet.Version; break;
				case "IviC": kind = SetupProjectKind.IviC; driverVersion = Driver.IviC.Version; break;
				default:
					Log.LogError(" Error, unrecognized driver type: {0}. Must be one of {{IviCom, IviNet, IviC}}.", NimbusProjectType);
					return false;
			}

			// Major and minor are written as decimal digits after 0x, with no hex conversion;
			// version 2.5 gives 0x25.
			DriverTwoDigitVersionHex = string.Format("0x{0}{1}", driverVersion.Major.ToString("D1"), driverVersion.Minor.ToString("D1"));

			// driver vendor
			DriverVendor = Driver.Vendor;

			// driver key path
			if (kind == SetupProjectKind.IviNet || kind == SetupProjectKind.IviCom)
			{
				DriverKeyFilePathAbsolute = DriverKeyFilePath;
				// A relative key path is resolved against the folder of the driver project file,
				// not the current directory.
				if (!System.IO.Path.IsPathRooted(DriverKeyFilePath))
				{
					string projectDir = System.IO.Path.GetDirectoryName(DriverProjectFilePath);
					DriverKeyFilePathAbsolute = PathUtility.AbsolutePathFromRelativePath(DriverKeyFilePath, projectDir);
				}
				if (!System.IO.File.Exists(DriverKeyFilePathAbsolute))
				{
					Log.LogError(" Error, driver key file does not exist: {0}", DriverKeyFilePathAbsolute);
					return false;
				}

				// With delay signing the token is taken from the file read as a public key;
				// otherwise the file is read as a private key.
				DriverPublicKeyToken = DelaySign ? KeyUtility.CreateTokenStringFromPublicKeyFile(DriverKeyFilePathAbsolute) : KeyUtility.CreateTokenStringFromPrivateKeyFile(DriverKeyFilePathAbsolute);
			}
			else if (kind == SetupProjectKind.IviC)
			{
				DriverKeyFilePathAbsolute = string.Empty;
				DriverPublicKeyToken = string.Empty;
			}

			return true;
		}
	}
}
