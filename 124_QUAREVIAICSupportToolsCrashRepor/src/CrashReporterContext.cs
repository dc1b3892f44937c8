/*
 * Holds process-wide crash reporter state in static fields. Initialize reads the log path, serial
 * number and temp path once and marks the context ready; the three matching properties verify that
 * flag before returning. Files registered as temporary are deleted on Deinitialize, which also
 * clears the flag so Initialize can run again. The other classes reach the supervisor and the
 * branding through here.
 */
using System;
using System.Collections.Generic;
using System.IO;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Branding;
using QUAREVIA.Framework.UI.BrandingContract;
using QUAREVIA.ICSupportTools.Common;

namespace QUAREVIA.ICSupportTools.CrashReporter
{
    public static class CrashReporterContext
    {
        /// <summary>
        /// Case-insensitive, so a path registered twice with different casing is kept and deleted
        /// once.
        /// </summary>
        private static readonly HashSet<string> _temporaryFiles = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        private static bool _isInitialized;

        private static string _zallabexLogPath;
        private static string _serialNumber;
        private static string _tempPath;
        private static CrashReportSupervisor _supervisor;

        public static void Initialize()
        {
            // Repeated calls keep the values read the first time.
            if (_isInitialized)
                return;

            _zallabexLogPath = ICUtil.GetZallabexLogPath();
            _serialNumber = ICUtil.GetSerialNumber();
            _tempPath = getTempPath();

            _isInitialized = true;
        }

        public static void Deinitialize()
        {
            if (_isInitialized)
            {
                // Only an initialized context deletes files; registrations made before Initialize
                // stay in the set.
                clearTemporaryFiles();
                _isInitialized = false;
            }
        }

        public static void RegisterTemporaryFile(string filePath)
        {
            _temporaryFiles.Add(filePath);
        }

        private static void verifyInitialized()
        {
            QUAREVIAUtils.Verify(_isInitialized, "File manager context is not initialized.");
        }

        private static string getTempPath()
        {
            try
            {
                return ZallabexPathFinder.GetRegistryValue("temp");
            }
            catch (Exception ex)
            {
                Log.Warn(ex, "Failed to get '{0}' via ZallabexPathFinder.", "temp");

                // The fallback is a fresh GUID-named path under the system temp folder; the folder
                // itself is not created here.
                return Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            }
        }

        private static void clearTemporaryFiles()
        {
            foreach (string filePath in _temporaryFiles)
            {
                try
                {
                    // A failed delete is logged and skipped, so one stuck file does not stop the
                    // rest.
                    DirectoryUtil.DeleteFileSafe(filePath);
                }
                catch (Exception ex)
                {
                    Log.Debug(ex, "Failed to delete temporary file: {0}.", filePath);
                }
            }

            // Cleared even when some deletes failed, so those files are not retried.
            _temporaryFiles.Clear();
        }

        public static string ZallabexLogPath
        {
            get
            {
                verifyInitialized();
                return _zallabexLogPath;
            }
        }

        public static string SerialNumber
        {
            get
            {
                verifyInitialized();
                return _serialNumber;
            }
        }

        public static string TempPath
        {
            get
            {
                verifyInitialized();
                return _tempPath;
            }
        }

        public static BrandingHelper Branding
        {
            get
            {
                // Initializes the shared branding instance on first use.
                if (!BrandingHelper.Instance.Initialized)
                {
                    BrandingHelper.Instance.Initialize(new OBVONIABrandInfo(), new IcSupportIniFileAccessor());
                }

                return BrandingHelper.Instance;
            }
        }

        public static CrashReportSupervisor Supervisor
        {
            get
            {
                // Must be assigned before any read; the dialog, operation and permission checks
                // all read it.
                QUAREVIAUtils.VerifyNotNull(_supervisor, "Supervisor not initialized.");
                return _supervisor;
            }
            set
            {
                _supervisor = value;
            }
        }
    }
}
