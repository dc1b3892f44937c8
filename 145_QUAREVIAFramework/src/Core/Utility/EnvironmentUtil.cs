using System;
using System.Diagnostics.Eventing.Reader;
using System.Globalization;
using System.Runtime.InteropServices;

namespace QUAREVIA.Framework.Core.Utility
{
    /// <summary>Access to the process environment: command line, culture, Windows error reporting and event logs.</summary>
    public static class EnvironmentUtil
    {
        private const uint SEM_FAILCRITICALERRORS = 0x0001;
        private const uint SEM_NOGPFAULTERRORBOX = 0x0002;
        private const uint SEM_NOOPENFILEERRORBOX = 0x8000;

        private static readonly CultureInfo _systemCulture = CultureInfo.ReadOnly(CultureInfo.CurrentCulture);

        /// <summary>The culture of the user's regional settings, as it was when the process started.</summary>
        public static CultureInfo SystemCulture
        {
            get { return _systemCulture; }
        }

        /// <summary>The command line arguments, with or without the program name in front.</summary>
        public static string[] GetCommandLineArgs(bool includeProgramName)
        {
            string[] arguments = Environment.GetCommandLineArgs();
            if (includeProgramName || arguments.Length == 0)
            {
                return arguments;
            }

            var result = new string[arguments.Length - 1];
            Array.Copy(arguments, 1, result, 0, result.Length);
            return result;
        }

        /// <summary>
        /// Looks for the argument <c>name</c><paramref name="separator"/><c>value</c> (the name
        /// case-insensitive, a leading '/' or '-' ignored) and sets <paramref name="value"/> from the
        /// first one; returns false and leaves <paramref name="value"/> unchanged when there is none.
        /// </summary>
        public static bool TryGetCommandLineArgumentValue(string name, ref string value, string separator)
        {
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(name, "name");
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(separator, "separator");

            string prefix = stripSwitch(name) + separator;
            foreach (string argument in GetCommandLineArgs(false))
            {
                string candidate = stripSwitch(argument);
                if (candidate.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                {
                    value = candidate.Substring(prefix.Length);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Turns off the Windows dialogs for critical errors, crashes and missing files for this
        /// process, so that it fails without waiting for a user. Nothing to do on other systems.
        /// </summary>
        public static void SuppressWindowsErrorDialogsForCurrentProcess()
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                SetErrorMode(SEM_FAILCRITICALERRORS | SEM_NOGPFAULTERRORBOX | SEM_NOOPENFILEERRORBOX);
            }
        }

        /// <summary>Saves the Windows event log <paramref name="logName"/> (with its messages) to <paramref name="destinationPath"/>.</summary>
        public static void BackupEventLog(string logName, string destinationPath)
        {
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(logName, "logName");
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(destinationPath, "destinationPath");

            using (var session = new EventLogSession())
            {
                session.ExportLogAndMessages(logName, PathType.LogName, "*", destinationPath);
            }
        }

        private static string stripSwitch(string argument)
        {
            return argument.TrimStart('/', '-');
        }

        [DllImport("kernel32.dll")]
        private static extern uint SetErrorMode(uint mode);
    }
}
