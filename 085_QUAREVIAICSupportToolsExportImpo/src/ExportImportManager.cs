/*
 * Runs whole-settings export and import through zip archives chosen in file dialogs, then hands
 * the actual work to a separate file manager program through an inter-task message carrying /e or
 * /i and the quoted path. Export checks the chosen file name before starting. Import first asks
 * the user to confirm replacing the current settings, then opens the archive, reads the version
 * from a quarevia.ini inside it and refuses archives newer than the installed version. Both
 * wizards return true only once the start message has been sent.
 */
using System;
using System.Text;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls;
using QUAREVIA.ICSupportTools.Common;
using QUAREVIA.ICSupportTools.ExportImport.Properties;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Core;
using QUAREVIA.Framework.UI.BrandingContract;
using QUAREVIA.Framework.UI.Branding;

namespace QUAREVIA.ICSupportTools.ExportImport
{
    public sealed class ExportImportManager
    {
        #region Fields

        /// <summary>
        /// Sent as the first token of the command line, followed by the mode switch and path.
        /// </summary>
        private const string FILE_MANAGER_EXE_FILE_NAME = "QUAREVIA.ICSupportTools.FileManager.exe";

        #endregion // Fields

        #region Properties

        /// <summary>
        /// The only instance; the class keeps no instance state, so all its work lives in the
        /// dialogs and static helpers.
        /// </summary>
        public static readonly ExportImportManager Instance = new ExportImportManager();

        #endregion // Properties

        #region Methods

        #region Methods - public

        public bool StartExportOfAllSettingsWizard()
        {
            SaveFileDialog saveDialog = new SaveFileDialog();
            saveDialog.Filter = "Zip Archives (*.zip)|*.zip";

            string filePath = getInitialExportFilePath();
            saveDialog.InitialDirectory = System.IO.Path.GetDirectoryName(filePath);
            saveDialog.FileName = System.IO.Path.GetFileName(filePath);

            try
            {
                // The file name is checked only after OK, since the && stops at a cancelled
                // dialog.
                if ((saveDialog.ShowDialog() == DialogResult.OK) &&
                    CheckFileNameValid(saveDialog.FileName))
                {
                    // Quoting the path keeps a path with spaces as one argument for the file
                    // manager.
                    startFileManager(string.Format("/e \"{0}\"", saveDialog.FileName));
                    return true;
                }
            }
            catch (System.IO.PathTooLongException pathTooLongException)
            {
                MessageBox.Show(pathTooLongException.Message, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            return false;
        }

        public bool StartImportOfAllSettingsWizard()
        {
            OpenFileDialog openDialog = new OpenFileDialog();
            openDialog.Filter = "Zip Archives (*.zip)|*.zip";

            try
            {
                // The confirmation comes first, so cancelling it means the archive is never
                // opened; the version check reads the archive only after consent.
                if ((openDialog.ShowDialog() == DialogResult.OK) &&
                    replaceCurrentSettings(openDialog.FileName) &&
                    checkVersionOfImportedSettings(openDialog.FileName))
                {
                    startFileManager(string.Format("/i \"{0}\"", openDialog.FileName));
                    return true;
                }
            }
            catch (System.IO.PathTooLongException pathTooLongException)
            {
                MessageBox.Show(pathTooLongException.Message, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            return false;
        }

        /// <summary>
        /// A null or empty name fails the argument check. Otherwise the name is rejected for any
        /// invalid path character, or when the name without folder and extension is longer than 50
        /// characters: "settings.zip" (8) passes, and only the base name is counted, never the
        /// folder.
        /// </summary>
        public static bool CheckFileNameValid(string fileName)
        {
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(fileName, "fileName");

            if (fileName.IndexOfAny(System.IO.Path.GetInvalidPathChars()) >= 0)
            {
                MessageBox.Show(Resources.FileNameInvalid, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            if (System.IO.Path.GetFileNameWithoutExtension(fileName).Length > 50)
            {
                MessageBox.Show(Resources.FileNameLengthExceeded, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            return true;
        }

        #endregion // Methods - public

        #region Methods - private

        /// <summary>
        /// Returns false when the archive is unreadable, when the installed version is unknown, or
        /// when the archive's version is newer than the installed one. If quarevia.ini is present
        /// but holds no readable version, the import is allowed.
        /// </summary>
        private static bool checkVersionOfImportedSettings(string zipFileName)
        {
            Version installedVersion = getVersionFromString(ICUtil.GetQuareviaVersion());
            Version importedVersion = null;

            // With no installed version the archive is not read at all, and the check at the end
            // returns false after the warning.
            if (installedVersion == null)
            {
                Log.Error("Installed QUAREVIA version not found in quarevia.ini.");
            }
            else
            {
                try
                {
                    bool quareviaIniFoundInArchive = false;
                    using (System.IO.FileStream fileStream = System.IO.File.OpenRead(zipFileName))
                    using (ZipFile zipFileObj = new ZipFile(fileStream))
                        foreach (ZipEntry zipEntryObj in zipFileObj)
                        {
                            // The match is on file name only, ignoring case, so a quarevia.ini in
                            // any folder of the archive counts. If several match, each one is
                            // read, and a null result from any of them returns true at once.
                            if (zipEntryObj.IsFile && (string.Compare(System.IO.Path.GetFileName(zipEntryObj.Name), "quarevia.ini", true) == 0))
                            {
                                quareviaIniFoundInArchive = true;
                                // GetTempFileName returns a full path and creates an empty file
                                // there, so Combine yields that same path and File.Create
                                // overwrites it.
                                string tempFilePath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.IO.Path.GetTempFileName());
                                byte[] buffer;
                                try
                                {
                                    using (System.IO.FileStream tmpfileStream = System.IO.File.Create(tempFilePath))
                                    {
                                        // A 16384-byte buffer for copying the entry out of the
                                        // archive.
                                        buffer = new byte[4096 * 4];
                                        StreamUtils.Copy(zipFileObj.GetInputStream(zipEntryObj), tmpfileStream, buffer);
                                    }

                                    IniFile iniFile = new IniFile(tempFilePath);

                                    // The QUAREVIAInfo key is preferred. The DataServer version is
                                    // read only when the first key is missing or cannot be parsed.
                                    importedVersion = getVersion(iniFile, "QUAREVIAInfo", "CurrentQUAREVIAVersion");
                                    if (importedVersion == null)
                                    {
                                        importedVersion = getVersion(iniFile, "DataServer", "DataServerVersion");
                                    }
                                }
                                finally
                                {
                                    // The temp copy is removed even when copying or parsing
                                    // throws.
                                    if (System.IO.File.Exists(tempFilePath))
                                    {
                                        System.IO.File.Delete(tempFilePath);
                                    }
                                }

                                if (importedVersion == null)
                                {
                                    Log.Warn("QUAREVIA version not found in quarevia.ini.");
                                    return true;
                                }
                            }
                        }

                    if (!quareviaIniFoundInArchive)
                    {
                        // When no quarevia.ini is found, this is expected to throw. The catch
                        // below then reports the archive as corrupt and returns false.
                        QUAREVIAUtils.Verify(false, "quarevia.ini not found in archive.");
                    }
                }
                catch (Exception ex)
                {
                    Log.Error(ex, "Failed to check QUAREVIA version in archive.");
                    MessageBox.Show(Resources.ArchiveIsCorrupt, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
            }

            // Past the archive loop importedVersion is non-null whenever installedVersion is, so
            // this rejects only a strictly newer archive: installed 5.2 against imported 5.3 is
            // refused, while equal versions pass.
            if ((installedVersion == null) || (importedVersion > installedVersion))
            {
                MessageBox.Show(
                    string.Format(Resources.ImportedSettingsVersionIsGreaterThanInstalledVersionFormat, BrandingHelper.Instance.FullProductName),
                    "Warning",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return false;
            }

            return true;
        }

        private static Version getVersion(IniFile iniFile, string sectionName, string keyName)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(iniFile, "iniFile");
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(sectionName, "sectionName");
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(keyName, "keyName");

            try
            {
                string value = iniFile.ReadValue(sectionName, keyName, "");
                if (string.IsNullOrEmpty(value))
                {
                    return null;
                }

                // Each 'x' becomes '.', so "4x3x0" parses as 4.3.0; a value that still fails to
                // parse is logged and treated as missing.
                return new Version(value.Replace('x', '.'));
            }
            catch(Exception ex)
            {
                Log.Warn(ex, "Failed to get version from quarevia.ini at [{0}].[{1}].", sectionName, keyName);
                return null;
            }
        }

        /// <summary>
        /// Same conversion as getVersion for the installed version string; null or empty returns
        /// null without logging.
        /// </summary>
        private static Version getVersionFromString(string versionString)
        {
            if (string.IsNullOrEmpty(versionString))
            {
                return null;
            }

            try
            {
                return new Version(versionString.Replace('x', '.'));
            }
            catch(Exception ex)
            {
                Log.Warn(ex, "Failed to get version from string: {0}.", versionString);
                return null;
            }
        }

        private static void startFileManager(string commandLineArguments)
        {
            try
            {
                // The flag argument is 1, and the text is sent UTF-16 encoded. A Win32Exception is
                // only logged, so the calling wizard still returns true.
                ZallabexInterTaskMessenger.Send("cqgsp", ZallabexInterTaskMessage.StartExportImportModule, Convert.ToInt32(true), FILE_MANAGER_EXE_FILE_NAME + " " + commandLineArguments, Encoding.Unicode);
            }
            catch (System.ComponentModel.Win32Exception exception)
            {
                Log.Error("{0}. System Error: {1}", exception.Message, exception.ErrorCode);
            }
        }

        /// <summary>
        /// The default export file goes on the current user's desktop, and its folder and name seed
        /// the save dialog.
        /// </summary>
        private static string getInitialExportFilePath()
        {
            // The name has the form quarevia<version>_<serial>-all_<yyyyMMdd>.zip, for example a
            // date of 2024-03-05 gives "..._20240305.zip".
            string pacFileName = string.Format(
                "quarevia{0}_{1}-all_{2:yyyyMMdd}.zip",
                ICUtil.GetQuareviaVersion(),
                ICUtil.GetSerialNumber(),
                DateTime.Today);

            // Special folder lookup gives the desktop path for the current user.
            return System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), pacFileName);
        }

        private static bool replaceCurrentSettings(string filePath)
        {
            // The product name and the chosen path are filled into the warning text.
            DialogResult result = MessageBox.Show(
                string.Format(Resources.ReplaceCurrentSettingsWarning, "QUAREVIA", filePath),
                "Warning",
                MessageBoxButtons.OKCancel,
                MessageBoxIcon.Warning);

            // Only OK confirms; Cancel or closing the box returns false and stops the import.
            return (result == DialogResult.OK);
        }

        #endregion // Methods - private

        #endregion // Methods
    }
}
