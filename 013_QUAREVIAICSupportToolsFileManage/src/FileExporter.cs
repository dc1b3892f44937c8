/*
 * Runs an export as one LongOperation made of three child operations that share one
 * BackgroundWorker: a system status dump, a listing of registered COM objects written into the log
 * folder, and compression of the chosen files into an archive. The child progress ranges split the
 * bar: COM collection reports within 0–60 and compression within 70–100, with the exporter itself
 * reporting 70 just before compressing. Which files are chosen depends on the data kind:
 * age-limited logs plus additional files, or all logs plus setting files not already among the
 * logs. Pause changes are copied to every child.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;

namespace QUAREVIA.ICSupportTools.FileManager
{
  /// <summary>
  ///   Exports files.
  /// </summary>
  internal sealed class FileExporter : LongOperation
  {
    #region Construction

    /// <summary>
    ///   Initializes a new instance of the <see cref="FileExporter" /> class.
    /// </summary>
    /// <param name="worker">Background worker.</param>
    public FileExporter(BackgroundWorker worker) : base(worker)
    {
      // A child progress of 50 maps to 0 + 60*50/100 = 30 on the shared bar; compression 50 maps
      // to 70 + 30*50/100 = 85.
      _comObjectsInfoCollector = new ComObjectsInfoCollector(worker, new Range<int>(0, 60));
      _fileCompressor = new FileCompressor(worker, new Range<int>(70, 100));
      _systemStatusDumper = new SystemStatusDumper(worker);
    }

    #endregion

    #region Properties

    #region LongOperation Implementation

    /// <seealso cref="LongOperation.IsPaused" />
    public override bool IsPaused
    {
      set
      {
        base.IsPaused = value;

        // Each child checks its own IsPaused, so the value is copied to all three.
        _comObjectsInfoCollector.IsPaused = value;
        _fileCompressor.IsPaused = value;
        _systemStatusDumper.IsPaused = value;
      }
    }
    #endregion

    #endregion

    #region Operations

    #region LongOperation Implementation

    /// <seealso cref="LongOperation.ExecuteInternal" />
    protected override void ExecuteInternal(object parameters, DoWorkEventArgs doWorkEventArgs)
    {
      QUAREVIAUtils.VerifyArgumentNotNull(parameters, "parameters");
      // The class is sealed, so only an exact FileExportParameters instance passes this check.
      QUAREVIAUtils.VerifyArgument(typeof(FileExportParameters).IsAssignableFrom(parameters.GetType()),
                              "parameters must be of '{0}' type.", typeof(FileExportParameters));

      FileExportParameters fileExportParameters = (FileExportParameters)parameters;

      _systemStatusDumper.Execute(null, doWorkEventArgs);

      // Written before the file lists are built; whether it ends up in the archive depends on the
      // configured log masks.
      var comObjectsInfoCollectorParameters =
        new ComObjectsInfoCollectorParameters(Path.Combine(FileManagerContext.ZallabexLogPath, "RegisteredComObjects.txt"));

      _comObjectsInfoCollector.Execute(comObjectsInfoCollectorParameters, doWorkEventArgs);

      var logFiles = new CaseInsensitiveStringSet();
      var settingFiles = new CaseInsensitiveStringSet();

      switch (fileExportParameters.CollectedDataInfo.DataKind)
      {
        case CollectedDataKind.LogsOnly:
         // Only this branch applies the day limit and the additional files.
         logFiles.UnionWith(FileManagerUtil.GetZallabexLogFiles(fileExportParameters.CollectedDataInfo.LogDayLimit));

         if (!CollectionsUtil.IsEmpty(fileExportParameters.AdditionalFiles))
         {

           logFiles.UnionWith(fileExportParameters.AdditionalFiles);
         }
         break;
         case CollectedDataKind.LogsAndSettings:
        // A limit of 0 disables the age filter, so every matching log file is taken.
        logFiles.UnionWith(FileManagerUtil.GetZallabexLogFiles(0));
        settingFiles.UnionWith(FileManagerUtil.GetZallabexSettingFiles());
        // Removing logs from the settings set keeps a file that matches both masks from being
        // archived twice; both sets compare case-insensitively.
        settingFiles.ExceptWith(logFiles);

        break;
        default:
        QUAREVIAUtils.Verify(false, "Unknown collected data kind: {0}.", fileExportParameters.CollectedDataInfo.DataKind);
        break;
      }
      

      // A cancel during the first two steps skips compression entirely; reporting 70 fills the gap
      // between the end of the COM range (60) and the start of the compressor's range.
      if (!IsStopRequested)
      {
        OnProgress(70);

        compressFiles(logFiles, settingFiles, fileExportParameters.ArchiveFilePath, doWorkEventArgs);
      }
    }
   
    #endregion

    private void compressFiles(IEnumerable<string> logFiles, IEnumerable<string> settingFiles, string archiveFilePath,
                               DoWorkEventArgs doWorkEventArgs)
    {
      // The second argument is the root of the app data path, e.g. C:\ when that path is on drive
      // C.
      var fileCompressionParameters = new FileCompressionParameters(archiveFilePath,
                                                                    Directory.GetDirectoryRoot(
                                                                      FileManagerContext.AppDataPath),
                                                                    logFiles,
                                                                    settingFiles);
      // The archive's folder is created if needed before the compressor writes into it.
      DirectoryUtil.EnsureDirectoryExists(Path.GetDirectoryName(archiveFilePath));
      _fileCompressor.Execute(fileCompressionParameters, doWorkEventArgs);
    }

    #endregion

    #region Data Members

    private readonly FileCompressor _fileCompressor;
    private readonly ComObjectsInfoCollector _comObjectsInfoCollector;
    private readonly SystemStatusDumper _systemStatusDumper;

    #endregion
  }
}
