/*
 * Base for build tasks that read a Nimbus project file and the driver model it describes. Setting
 * NimbusProjectFilePath fixes DriverKind from the file extension and installs a new lazy loader,
 * so the file is parsed only when a subclass first reads Driver, and anew after each set. Execute
 * checks that the file exists before calling InternalExecute. Subclasses choose through
 * AlwaysErrorIfNimbusProjectFileDoesNotExist whether a missing file fails the build or only skips
 * the task.
 */
namespace ZennoVex.Nimbus.BuildTool
{
    using System;
    using System.IO;

    using ZennoVex.Nimbus.IviCom;
    using ZennoVex.Nimbus.IviC;
    using ZennoVex.Nimbus.IviNet;
    using ZennoVex.Nimbus.ObjectModel;
    using ZennoVex.Nimbus.Serialization;
    using Microsoft.Build.Framework;

    public abstract class ObjectModelTask : NimbusBuildTask
    {
        private Lazy<DriverBase> _driver;
        private string _nimbusProjectFilePath;



        protected abstract bool AlwaysErrorIfNimbusProjectFileDoesNotExist { get; }
        protected abstract bool InternalExecute();

        [Required]
        public string NimbusProjectFilePath
        {
            get { return _nimbusProjectFilePath; }
            set
            {

                // Kind is taken from the trimmed value; an unknown extension throws here, when the
                // property is set.
                DriverKind = GetDriverKind(value.Trim());
                _nimbusProjectFilePath = value.Trim();
                // Each set replaces the Lazy, discarding any driver loaded from an earlier path.
                _driver = new Lazy<DriverBase>(() => LoadDriver());
            }
        }

        protected DriverKind DriverKind { get; private set; }

        protected DriverBase Driver { get { return _driver.Value; } }


        /// <summary>
        /// Sealed so that every subclass gets the file-existence check before its own work.
        /// </summary>
        public sealed override bool Execute()
        {
            if (!File.Exists(NimbusProjectFilePath))
            {
                if (AlwaysErrorIfNimbusProjectFileDoesNotExist)
                {
                    Log.LogError(Resources.TheNimbusProjectFilePath_0_DoesNotExist, NimbusProjectFilePath);
                }
                else
                {
                    Log.LogMessage(MessageImportance.High, Resources.SkippingTask_0_BecauseTheNimbusProjectFilePath_1_DoesNotExist, GetType().Name, NimbusProjectFilePath);
                }
                // Fails only after logging an error; a skipped task succeeds.
                return !AlwaysErrorIfNimbusProjectFileDoesNotExist;
            }
            return InternalExecute();
        }

        private static DriverKind GetDriverKind(string nimbusProjectFilePath)
        {
            var extension = Path.GetExtension(nimbusProjectFilePath);
            // String == is ordinal and case-sensitive, so an extension differing from the resource
            // value only in letter case is reported as unknown.
            if (extension == Resources._Com)
            {
                return DriverKind.IviCom;
            }
            if (extension == Resources._Net)
            {
                return DriverKind.IviNet;
            }
            if (extension == Resources._C)
            {
                return DriverKind.IviC;
            }
            throw new InvalidOperationException(
                string.Format(Resources.Unknown_driver_type_in_Nimbus_project_file_0_, Path.GetExtension(nimbusProjectFilePath), nimbusProjectFilePath));
        }

        private DriverBase LoadDriver()
        {
            // The whole file is read once per Lazy evaluation and deserialized to the concrete
            // driver type matching DriverKind.
            var text = File.ReadAllText(NimbusProjectFilePath);
            switch (DriverKind)
            {
                case DriverKind.IviCom:
                    return XmlImporter.Import<IviComDriver>(text);
                case DriverKind.IviNet:
                    return XmlImporter.Import<IviNetDriver>(text);
                case DriverKind.IviC:
                    return XmlImporter.Import<IviCDriver>(text);
                // DriverKind comes only from GetDriverKind, so this branch is reached only if
                // DriverKind holds some other value.
                default:
                    throw new InvalidOperationException(
                        string.Format(Resources.Unknown_DriverKind_0_, DriverKind.ToString()));
            }
        }
    }
}
