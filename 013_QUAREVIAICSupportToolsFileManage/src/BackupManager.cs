/*
 * Runs settings backup and restore as one background operation, picking the path from the command
 * in the parameters. Backup hands a fixed list of setting files to the compressor. Restore asks
 * the running application to prepare and waits for its reply, then moves the private settings
 * folder aside to a sibling ".FA" folder. It extracts the archive into the freed path, copies back
 * two user files and merges selected ini sections from the old folder. The application is told the
 * restore ended on success and on failure, and on failure the old folder is moved back.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Threading;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.ICSupportTools.Common;
using Microsoft.Win32;

namespace QUAREVIA.ICSupportTools.FileManager
{
    // The BackupManager executes the tasks for backing up and restoring settings.
    internal sealed class BackupManager : LongOperation
    {
        /// <summary>
        /// All three child operations share the worker; the decompressor and merger get consecutive
        /// progress ranges (10 to 70, then 70 to 90), so restore progress moves through them in
        /// order, while the compressor gets none.
        /// </summary>
        public BackupManager(BackgroundWorker worker) : base(worker)
        {
            _fileCompressor = new FileCompressor(worker);
            _fileDecompressor = new FileDecompressor(
                worker,
                new Range<int>(PREPARE_PROGRESS, UNZIP_PROGRESS));
            _quareviaIniMerger = new QuareviaIniMerger(
                worker,
                new Range<int>(UNZIP_PROGRESS, INI_MERGE_PROGRESS));
        }

        protected override void ExecuteInternal(
            object parameters,
            DoWorkEventArgs doWorkEventArgs)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(parameters, nameof(parameters));
            QUAREVIAUtils.VerifyArgument(
                typeof(BackupParameters).IsAssignableFrom(parameters.GetType()),
                "parameters must be of '{0}' type.",
                typeof(BackupParameters));

            var backupParameters = (BackupParameters)parameters;
            // Backup and Export share one path, as do Restore and Import; any other value reaches
            // the Verify call with false.
            switch (backupParameters.Command)
            {
                case BackupCommand.Backup:
                case BackupCommand.Export:
                    backupFiles(
                        backupParameters.BackupFilePath,
                        doWorkEventArgs);
                    break;

                case BackupCommand.Restore:
                case BackupCommand.Import:
                    restoreFiles(
                        backupParameters.BackupFilePath,
                        doWorkEventArgs);
                    break;

                default:
                    QUAREVIAUtils.Verify(false, "Unknown backup command: {0}.", backupParameters.Command);
                    break;
            }
        }

        private void backupFiles(string backupFilePath, DoWorkEventArgs doWorkEventArgs)
        {
            // The compressor gets the archive path, the root of the drive holding the application
            // data path (for example "C:\" when that path is on drive C), an empty array and the
            // list of setting files.
            var compressionParameters = new FileCompressionParameters(
                backupFilePath,
                Directory.GetDirectoryRoot(FileManagerContext.AppDataPath),
                new string[0],
                FileManagerUtil.GetZallabexSettingFiles());
            _fileCompressor.Execute(compressionParameters, doWorkEventArgs);
        }

        private void restoreFiles(string backupFilePath, DoWorkEventArgs doWorkEventArgs)
        {
            // The messenger must exist before the prepare request. The request blocks for up to
            // seven minutes waiting for the ready reply, and the folder is moved only after that
            // exchange.
            QUAREVIAUtils.Verify(
                FileManagerContext.ZallabexInterTaskMessenger != null,
                "PrepareToRestore: InterTaskMessenger is uninitialized.");
            QUAREVIAUtils.Verify(
                FileManagerContext.ZallabexInterTaskMessenger.SendWait(
                    ZallabexInterTaskMessage.CQGPC_IT_PREPARE_TO_RESTORE,
                    ZallabexInterTaskMessage.CQGPC_IT_READY_TO_RESTORE,
                    _zallabexReadyToRestoreTimeout),
                "Response for PrepareToRestore message not received.");

            string settingsPath = FileManagerContext.PrivatePath;
            // Null when the private settings folder does not exist, so a restore needs existing
            // settings to move aside.
            string previousSettingsPath = getPreviousSettingsPath(settingsPath);
            QUAREVIAUtils.VerifyNotNull(previousSettingsPath, "Settings not found to backup.");

            // If the move still fails after every retry, the application is told the restore
            // ended, because it was asked to prepare above; the archive is never opened.
            if (moveSettingsFolder(settingsPath, previousSettingsPath) == false)
            {
                FileManagerContext.ZallabexInterTaskMessenger?.Send(ZallabexInterTaskMessage.CQGPC_IT_RESTORE_ENDED);
                QUAREVIAUtils.Verify(false, "Failed to move old private directory to a new location.");
                return;
            }

            try
            {
                var decompressionParameters = new FileDecompressionParameters(
                    backupFilePath,
                    settingsPath,
                    ROOT_FILE_NAME);
                // Extraction targets the original path, which is now free because its contents
                // were moved away.
                OnProgress(PREPARE_PROGRESS);
                _fileDecompressor.Execute(decompressionParameters, doWorkEventArgs);
                // Order matters: the retained user files overwrite the freshly extracted ones, and
                // then the listed ini sections from the old ini are written into the extracted
                // one.
                copyRetainedFiles(previousSettingsPath, settingsPath);
                mergeQuareviaIni(previousSettingsPath, settingsPath, doWorkEventArgs);

                FileManagerContext.ZallabexInterTaskMessenger?.Send(ZallabexInterTaskMessage.CQGPC_IT_RESTORE_ENDED);

                // On success the previous folder stays at the .FA path; a later restore deletes it
                // when it moves the current folder into that path.
                WaitWhilePaused();
            }
            catch (Exception e)
            {
                // On any failure the partly restored folder is deleted by the move back, the
                // previous settings return to their original path and the application is told the
                // restore ended before the exception is rethrown.
                Log.Error(e, "Failed to restore settings from backup. Reverting changes.");
                moveSettingsFolder(previousSettingsPath, settingsPath);
                FileManagerContext.ZallabexInterTaskMessenger?.Send(ZallabexInterTaskMessage.CQGPC_IT_RESTORE_ENDED);
                throw;
            }
        }

        /// <summary>
        /// Appends ".FA" to the folder name within the same parent: for C:\Data\Private it returns
        /// C:\Data\Private.FA. Returns null when settingsPath does not exist.
        /// </summary>
        private static string getPreviousSettingsPath(string settingsPath)
        {
            var settingsDirInfo = new DirectoryInfo(settingsPath);
            return settingsDirInfo.Exists ? Path.Combine(settingsDirInfo.Parent.FullName, settingsDirInfo.Name + ".FA") : null;
        }

        /// <summary>
        /// Deletes any folder already at the target before moving. Each failure is logged and
        /// followed by a one-second sleep, for up to 30 attempts (about 30 seconds), after which it
        /// returns false.
        /// </summary>
        private static bool moveSettingsFolder(string oldLocation, string newLocation)
        {
            int attempt = 0;
            while (attempt++ < MOVE_OLD_PRIVATE_DIRECTORY_ATTEMPT_COUNT)
            {
                try
                {
                    if (Directory.Exists(newLocation))
                    {
                        Directory.Delete(newLocation, true);
                    }

                    Directory.Move(oldLocation, newLocation);
                    return true;
                }
                catch (Exception e)
                {
                    Log.Debug(e, "Failed to move directory from '{0}' to '{1}'.", oldLocation, newLocation);
                    Thread.Sleep(_moveOldPrivateDirectoryAttemptInterval);
                }
            }

            return false;
        }

        /// <summary>
        /// Missing source files are skipped and copy errors are only logged, so one failure stops
        /// neither the other file nor the restore; existing files at the destination are
        /// overwritten.
        /// </summary>
        private static void copyRetainedFiles(string previousSettingsPath, string settingsPath)
        {
            foreach (var retainedFile in _retainedFiles)
            {
                try
                {
                    string sourcePath = Path.Combine(previousSettingsPath, retainedFile);
                    if (File.Exists(sourcePath))
                    {
                        string destinationPath = Path.Combine(settingsPath, retainedFile);
                        File.Copy(sourcePath, destinationPath, true);
                    }
                }
                catch (Exception e)
                {
                    Log.Debug(e, "Failed to copy retained file: {0}.", retainedFile);
                }
            }
        }

        private void mergeQuareviaIni(
            string previousSettingsPath,
            string settingsPath,
            DoWorkEventArgs doWorkArgs)
        {
            // Merge quarevia.ini files.
            var mergeParameters = new QuareviaIniMergeParameters(previousSettingsPath, settingsPath);
            _quareviaIniMerger.Execute(mergeParameters, doWorkArgs);
        }

        /// <summary>
        /// Only the setter is overridden; it passes the pause state to each child operation so
        /// their own pause checks follow the manager.
        /// </summary>
        public override bool IsPaused
        {
            set
            {
                base.IsPaused = value;
                _fileCompressor.IsPaused = value;
                _fileDecompressor.IsPaused = value;
                _quareviaIniMerger.IsPaused = value;
            }
        }

        private readonly FileCompressor _fileCompressor;
        private readonly FileDecompressor _fileDecompressor;
        private readonly QuareviaIniMerger _quareviaIniMerger;
        private static readonly TimeSpan _zallabexReadyToRestoreTimeout = TimeSpan.FromMinutes(7);
        private static readonly TimeSpan _moveOldPrivateDirectoryAttemptInterval = TimeSpan.FromSeconds(1);
        private const int MOVE_OLD_PRIVATE_DIRECTORY_ATTEMPT_COUNT = 30;
        /// <summary>
        /// File names relative to both the previous and the restored settings folders.
        /// </summary>
        private static readonly string[] _retainedFiles = { "users.dat", "users.idx" };
        /// <summary>
        /// The archive must contain this file; the folder holding it inside the archive selects
        /// which entries are extracted.
        /// </summary>
        private const string ROOT_FILE_NAME = "mainfrm.sav";
        /// <summary>
        /// Restore progress points: 10 before extraction, 70 after extraction, 90 after the ini
        /// merge.
        /// </summary>
        private const int PREPARE_PROGRESS = 10, UNZIP_PROGRESS = 70, INI_MERGE_PROGRESS = 90;
    }

    // The BackupParameters class contains the parameters required by
    // the BackupManager's ExecuteInternal method.
    public sealed class BackupParameters
    {
        private readonly BackupCommand _command;
        private readonly string _backupFilePath;

        /// <summary>
        /// The command is stored as given; the path must be non-null and non-empty.
        /// </summary>
        public BackupParameters(BackupCommand command, string backupFilePath)
        {
            _command = command;
            _backupFilePath = QUAREVIAUtils.EnsureArgumentNotNullOrEmpty(
                backupFilePath,
                nameof(backupFilePath));
        }

        public BackupCommand Command => _command;

        public string BackupFilePath => _backupFilePath;

        public override string ToString()
        {
            return String.Format("Command:{0},BackupFilePath:{1}", Command, BackupFilePath);
        }
    }
}
