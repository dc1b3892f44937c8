/*
 * Immutable description of what a collection run should gather: the data kind, a flag for
 * selecting additional files, and a log age limit in days, where 0 means logs of any age are kept.
 */
using System.Diagnostics;

namespace QUAREVIA.ICSupportTools.FileManager
{
  /// <summary>
  ///   Describes which data is collected.
  /// </summary>
  internal sealed class CollectedDataInfo
  {
    /// <summary>
    /// Defaults to no additional files and a day limit of 0, which the log-file query treats as no
    /// age filter.
    /// </summary>
    public CollectedDataInfo(CollectedDataKind dataKind) : this(dataKind, false, 0)
    {
    }

    public CollectedDataInfo(CollectedDataKind dataKind, bool selectAdditionalFiles, uint logDayLimit)
    {
      _dataKind = dataKind;
      _selectAdditionalFiles = selectAdditionalFiles;
      _logDayLimit = logDayLimit;
    }

    public CollectedDataKind DataKind
    {
      [DebuggerStepThrough]
      get { return _dataKind; }
    }

    public bool SelectAdditionalFiles
    {
      [DebuggerStepThrough]
      get { return _selectAdditionalFiles; }
    }

    public uint LogDayLimit
    {
      [DebuggerStepThrough]
      get { return _logDayLimit; }
    }

    #region Overridden methods
    public override string ToString()
    {
      // Used for log output; a limit of 0 prints as 0 rather than as "no limit".
      return string.Format("DataKind:{0},SelectAdditionalFiles:{1},LogDayLimit:{2}", DataKind,
                           SelectAdditionalFiles, LogDayLimit);
    }

    #endregion
    #region Data Members

    private readonly CollectedDataKind _dataKind;
    private readonly bool _selectAdditionalFiles;
    private readonly uint _logDayLimit;

    #endregion
  }
}
