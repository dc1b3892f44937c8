/*
 * Immutable bundle passed to FileExporter.Execute as its untyped parameters: what to collect,
 * optional extra files, and the path of the archive to write.
 */
using System.Diagnostics;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.ICSupportTools.FileManager
{
  /// <summary>
  ///   Export parameters.
  /// </summary>
  internal sealed class FileExportParameters
  {
    public FileExportParameters(CollectedDataInfo collectedDataInfo, string[] additionalFiles,
      string archiveFilePath)
    {
      // The data description and archive path are checked here, so a bad call fails at
      // construction instead of inside the background run; additionalFiles may be null or empty,
      // and the exporter then skips it.
      _collectedDataInfo = collectedDataInfo.EnsureArgumentNotNull("collectedDataInfo");
      _additionalFiles = additionalFiles;
      _archiveFilePath = archiveFilePath.EnsureArgumentNotNullOrEmpty("archiveFilePath");
    }

    public CollectedDataInfo CollectedDataInfo
    {
      [DebuggerStepThrough]
      get { return _collectedDataInfo; }
    }

    public string[] AdditionalFiles
    {
      [DebuggerStepThrough]
      get { return _additionalFiles; }
    }

    public string ArchiveFilePath
    {
      [DebuggerStepThrough]
      get { return _archiveFilePath; }
    }

    #region Overridden methods
    public override string ToString()
    {
      // AdditionalFiles goes through ToDisplayString because an array's own ToString shows only
      // its type name.
      return string.Format("ArchiveFilePath:{0},AdditionalFiles:{1},CollectedDataInfo:{2}", ArchiveFilePath,
                           AdditionalFiles.ToDisplayString(), CollectedDataInfo);
    }

    #endregion
    #region Data Members

    private readonly CollectedDataInfo _collectedDataInfo;
    private readonly string[] _additionalFiles;
    private readonly string _archiveFilePath;

    #endregion
  }
}
