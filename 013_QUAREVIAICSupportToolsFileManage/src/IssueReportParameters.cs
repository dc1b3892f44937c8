/*
 * Immutable input for IssueReporter: the path of an existing data archive, an optional customer
 * message, and the files to attach to that archive.
 */
using System.Collections.Generic;
using System.Diagnostics;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.ICSupportTools.FileManager
{
  /// <summary>
  ///   Issue report parameters.
  /// </summary>
  internal sealed class IssueReportParameters
  {
    public IssueReportParameters(string dataFilePath, string customerMessage, IEnumerable<string> attachedFiles)
    {
      // The data path is required because it is both opened as a zip for attachments and uploaded;
      // the message may be null or empty, in which case no message element is sent; attachedFiles
      // must not be null but may be empty.
      _dataFilePath = dataFilePath.EnsureArgumentNotNullOrEmpty("dataFilePath");
      _customerMessage = customerMessage;
      _attachedFiles = attachedFiles.EnsureArgumentNotNull("attachedFiles");
    }

    public string DataFilePath
    {
      [DebuggerStepThrough]
      get { return _dataFilePath; }
    }

    public string CustomerMessage
    {
      [DebuggerStepThrough]
      get { return _customerMessage; }
    }

    public IEnumerable<string> AttachedFiles
    {
      [DebuggerStepThrough]
      get { return _attachedFiles; }
    }

    #region Data Members

    private readonly string _dataFilePath;
    private readonly string _customerMessage;
    private readonly IEnumerable<string> _attachedFiles;

    #endregion
  }
}
